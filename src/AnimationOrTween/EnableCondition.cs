namespace AnimationOrTween
{
	/// <summary>
	/// Condition that must be met before the script will activate an disabled object.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is zero, so an unset field of this type reads as DoNothing.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
