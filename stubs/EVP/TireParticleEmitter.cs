// Stand-in for EVP.TireParticleEmitter (EVP): emits the tire dust of a ground material; emits nothing.
using UnityEngine;

namespace EVP
{
	public class TireParticleEmitter : MonoBehaviour
	{
	}
}
