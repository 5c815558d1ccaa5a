namespace zControls
{
	/// <summary>
	/// Sound slots of the controls. zButton names them SND_CLICK/SND_FOCUS or ClickSound/FocusSound;
	/// zListbox names them by how they play: the click sound (PreventReentry) is not restarted while
	/// it plays, the focus sound (PreventNone) restarts on each selection move.
	/// </summary>
	public enum SoundType
	{
		SND_CLICK = 0,
		SND_FOCUS = 1,
		ClickSound = SND_CLICK,
		FocusSound = SND_FOCUS,
		PreventReentry = SND_CLICK,
		PreventNone = SND_FOCUS
	}
}
