using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// An empty Unity component; attaching it to an object adds no behaviour.
	/// </summary>
	public class ParticlesCache : MonoBehaviour
	{
	}
}
