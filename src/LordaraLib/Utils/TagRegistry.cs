using System.Collections.Generic;
using UnityEngine;

namespace LordaraLib.Utils
{
	/// <summary>
	/// Objects by tag. An object found once is remembered, so it is found again after it has been
	/// deactivated (a tag search sees only active objects).
	/// </summary>
	public static class TagRegistry
	{
		private static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

		public static GameObject GetObjectByTag(string tag)
		{
			GameObject found;
			if (Objects.TryGetValue(tag, out found) && found != null)
				return found;
			found = GameObject.FindWithTag(tag);
			if (found != null)
				Objects[tag] = found;
			return found;
		}
	}
}
