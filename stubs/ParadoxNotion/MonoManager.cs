// Stand-in for ParadoxNotion.Services.MonoManager (ParadoxNotion); the files only import the namespace.
using UnityEngine;

namespace ParadoxNotion.Services
{
	public class MonoManager : MonoBehaviour
	{
	}
}
