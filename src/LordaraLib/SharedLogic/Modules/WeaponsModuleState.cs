using System.Collections.Generic;
using MessagePack;

namespace LordaraLib.SharedLogic.Modules
{
	[MessagePackObject(true)]
	public class WeaponsModuleState
	{
		/// <summary>The unlocked weapons, each with its installed upgrade.</summary>
		public List<WeaponState> Weapons = new List<WeaponState>();
	}
}
