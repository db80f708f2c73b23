// Stand-in for Pixelplacement.DisplayObject (Pixelplacement Surge); the files only import the namespace.
using UnityEngine;

namespace Pixelplacement
{
	public class DisplayObject : MonoBehaviour
	{
	}
}
