namespace LordaraLib.SharedLogic
{
	/// <summary>The player's shared logic: its live modules.</summary>
	public interface ISharedLogic
	{
		T GetModule<T>() where T : class;
	}
}
