// Stand-in for UnityStandardAssets.ImageEffects.BlurOptimized (Unity Standard Assets): the camera blur effect;
// renders nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
	}
}
