namespace LordaraLib.UI
{
	/// <summary>
	/// A screen that Gui tells when it is shown and when it comes to the front.
	/// </summary>
	public interface IScreen
	{
		void OnScreenEvent(ScreenEvent evt);
	}
}
