/*
 * A shared-logic module over ChipModuleState that adds no commands or members.
 */
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	public class ChipModule : SharedLogicModule<ChipModuleState>
	{
	}
}
