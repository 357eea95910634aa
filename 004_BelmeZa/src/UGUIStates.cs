namespace BelmeZa
{
	/// <summary>
	/// Selectable.Transition's members by the same names (the widgets convert by name), plus a
	/// mode that tints and swaps sprites at once.
	/// </summary>
	public enum UGUITransitionState
	{
		None,
		ColorTint,
		SpriteSwap,
		Animation,
		ColorTintAndSpriteSwap
	}

	/// <summary>
	/// Selectable.SelectionState's numbering as the Igloo selectables send it (Disabled is 3).
	/// </summary>
	public enum UGUISelectionState
	{
		Normal = 0,
		Highlighted = 1,
		Pressed = 2,
		Disabled = 3
	}
}
