/*
 * A shared-logic module over MyTestModuleState that adds no commands or members.
 */
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	public class MyTestModuleLogic : SharedLogicModule<MyTestModuleState>
	{
	}
}
