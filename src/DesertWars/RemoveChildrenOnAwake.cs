/*
 * Destroys every child of this object when it wakes.
 */
using UnityEngine;

namespace DesertWars
{
	public class RemoveChildrenOnAwake : MonoBehaviour
	{
		private void Awake()
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
		}
	}
}
