namespace AnimationOrTween
{
	/// <summary>
	/// Direction tells the Tween how to behave when toggled.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are explicit and signed, with Reverse and Forward opposite and Toggle at zero
		/// between them.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
