/*
 * A shared-logic module over MessagesModuleState that adds no commands or members.
 */
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	public class MessagesModule : SharedLogicModule<MessagesModuleState>
	{
	}
}
