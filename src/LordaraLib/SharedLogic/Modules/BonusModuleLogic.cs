/*
 * A shared-logic module over BonusModuleState that adds no commands or members.
 */
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	public class BonusModuleLogic : SharedLogicModule<BonusModuleState>
	{
	}
}
