using System.Collections.Generic;
using UnityEngine;

namespace AlteDex
{
	/// <summary>
	/// The effect pools by name. "GeneratedPool" is made on first use, on an object kept across scenes.
	/// </summary>
	public static class F3DPoolManager
	{
		const string GeneratedPool = "GeneratedPool";

		static Dictionary<string, F3DPool> s_Pools;

		public static Dictionary<string, F3DPool> Pools
		{
			get
			{
				if (s_Pools == null || s_Pools[GeneratedPool] == null)
				{
					var go = new GameObject(GeneratedPool);
					Object.DontDestroyOnLoad(go);
					s_Pools = new Dictionary<string, F3DPool> { { GeneratedPool, go.AddComponent<F3DPool>() } };
				}
				return s_Pools;
			}
		}
	}
}
