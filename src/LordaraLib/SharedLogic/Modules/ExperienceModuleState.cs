/*
 * Level, experience within the level, and wins, serialized by MessagePack under their member
 * names.
 */
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class ExperienceModuleState
	{
		public int Level;
		/// <summary>Experience within the level.</summary>
		public int Exp;
		public int MatchesWon;
	}
}
