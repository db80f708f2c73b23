namespace DesertWars
{
	/// <summary>
	/// A tab's page that TabElement tells when its tab is shown or hidden.
	/// </summary>
	public interface ITabPage
	{
		void SetActive(bool isActive);
	}
}
