using UnityEngine;

namespace LordaraLib.Utils
{
	/// <summary>
	/// A long-lived object that runs coroutines for code that is not a MonoBehaviour.
	/// </summary>
	public class UpdateProvider : MonoBehaviour
	{
	}
}
