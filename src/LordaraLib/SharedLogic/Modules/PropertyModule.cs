using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>Bought properties; the game only listens for a purchase that failed for want of money.</summary>
	public class PropertyModule : SharedLogicModule<PropertyModuleState>
	{
		public readonly ModuleEvent OnFailedToBuy = new ModuleEvent();
	}
}
