/*
 * A shared-logic module over RandomModuleState that adds no commands or members.
 */
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	public class RandomModule : SharedLogicModule<RandomModuleState>
	{
	}
}
