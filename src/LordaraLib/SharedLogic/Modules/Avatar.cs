namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>
	/// A player's avatar; only named by an alias.
	/// </summary>
	public class Avatar
	{
	}
}
