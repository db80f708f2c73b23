using System.Collections.Generic;
using System.Linq;

namespace LordaraLib.SharedLogic.Modules
{
	/// <summary>An item's upgrade levels (level 0 is the unlock) as cars and weapons both step through them.</summary>
	internal static class UpgradeLevels
	{
		public static List<T> Of<T>(List<T> defs, string itemId) where T : UpgradeDef
		{
			return defs.Where(u => u.ItemId == itemId).OrderBy(u => u.Level).ToList();
		}

		/// <summary>The level after the installed one (the first when none is), or the last when all are installed.</summary>
		public static T NextOrLast<T>(List<T> levels, T installed) where T : UpgradeDef
		{
			if (levels.Count == 0)
				return null;
			if (installed == null)
				return levels[0];
			return levels.FirstOrDefault(u => u.Level == installed.Level + 1) ?? levels[levels.Count - 1];
		}

		public static bool IsLast<T>(List<T> levels, T installed) where T : UpgradeDef
		{
			return installed != null && levels.All(u => u.Level <= installed.Level);
		}
	}
}
