/*
 * A shared-logic module whose state, EmptyState, declares no members.
 */
using LordaraLib.SharedLogicBase;

namespace LordaraLib.SharedLogic.Modules
{
	public class RewardsModule : SharedLogicModule<EmptyState>
	{
	}
}
