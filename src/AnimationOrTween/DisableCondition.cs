namespace AnimationOrTween
{
	/// <summary>
	/// Condition that must be met before the script will auto-disable the object it's on at the end of an animation.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction: -1 after Reverse, 1 after Forward, zero never disables.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
