using System;
using DesertWars;
using UnityEngine;

namespace Example
{
	public static partial class Host
	{
		static void RegisterTutorialPrefabs()
		{
		}
	}
}
