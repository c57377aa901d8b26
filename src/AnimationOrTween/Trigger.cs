namespace AnimationOrTween
{
	/// <summary>
	/// Trigger conditions supported by the Play Tween script.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Values come from position, starting at zero, so new triggers belong after OnSelectFalse.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	} // Note: Reordering entries will break backwards compatibility.
}
