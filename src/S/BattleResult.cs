/*
 * Per-battle outcome record carried inside BattleResultsModule_RegisterResult.
 * MessagePackObject(true) writes each field under its own name as a map key.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class BattleResult
	{
		public int Deaths;
		public int Destroyed;
		public int Collected;
		public float Damage;
		public bool Victory;
		public bool MostKills;
		public bool MostPickups;
		public bool MVP;
	}
}
