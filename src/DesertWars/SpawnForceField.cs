/*
 * Inspector-editable pair of a force-field collider and its team.
 */
using System;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
	[Serializable]
	public class SpawnForceField
	{
		public Collider ForceField;
		public Team Team;
	}
}
