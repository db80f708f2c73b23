namespace LordaraLib.SharedLogic
{
	/// <summary>
	/// The game's definitions as the shared logic receives them.
	/// </summary>
	public interface IGameDefinitions
	{
	}
}
