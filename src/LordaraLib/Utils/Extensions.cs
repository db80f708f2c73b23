using UnityEngine;

namespace LordaraLib.Utils
{
	public static class Extensions
	{
		/// <summary>The first object named <paramref name="name"/> below this one, active or not, depth first.</summary>
		public static GameObject FindInChildren(this GameObject gameObject, string name)
		{
			foreach (Transform child in gameObject.transform)
			{
				if (child.name == name)
					return child.gameObject;
				var found = child.gameObject.FindInChildren(name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// The noun form that goes with the number, by Russian rules: 1, 21 → nominative; 2-4, 22-24 →
		/// genitive; 0, 5-20, 25-30 → plural.
		/// </summary>
		public static string GetDeclension(this int number, string nominative, string genitive, string plural)
		{
			var lastTwo = System.Math.Abs(number) % 100;
			var last = lastTwo % 10;
			if (lastTwo >= 11 && lastTwo <= 14)
				return plural;
			if (last == 1)
				return nominative;
			if (last >= 2 && last <= 4)
				return genitive;
			return plural;
		}
	}
}
