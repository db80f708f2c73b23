namespace LordaraLib.Chests
{
	/// <summary>
	/// The game's side of the chests subsystem, registered in the container by the game.
	/// </summary>
	public interface IChestsConcreteGameInterface
	{
	}
}
