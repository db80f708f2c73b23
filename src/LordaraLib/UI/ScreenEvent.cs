namespace LordaraLib.UI
{
	/// <summary>
	/// Showed: Gui.Show (or GoBack) has made the screen visible. Enter: the screen has become the front
	/// screen (the top dialog, else the top screen).
	/// </summary>
	public enum ScreenEvent
	{
		Showed,
		Enter,
	}
}
