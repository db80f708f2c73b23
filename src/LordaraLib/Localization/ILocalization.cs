namespace LordaraLib.Localization
{
	/// <summary>
	/// The localized texts by key.
	/// </summary>
	public interface ILocalization
	{
		string Get(string key);
	}
}
