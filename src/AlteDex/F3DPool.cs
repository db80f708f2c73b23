using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlteDex
{
	/// <summary>
	/// Keeps inactive copies of effect prefabs under itself and hands them out; a spawned copy comes back
	/// to the pool, inactive, after ItemLifetime seconds.
	/// </summary>
	public class F3DPool : MonoBehaviour
	{
		const float ItemLifetime = 3f;

		readonly Dictionary<Transform, List<Transform>> _free = new Dictionary<Transform, List<Transform>>();

		/// <summary>
		/// Adds one more ready copy of the prefab, so a later Spawn need not create it.
		/// </summary>
		public void IncrementItemsCount(Transform prefab)
		{
			if (prefab != null)
				Free(prefab).Add(Create(prefab));
		}

		/// <summary>
		/// Places a copy of the prefab (null for none) and activates it; without a parent it stays under
		/// the pool.
		/// </summary>
		public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent = null)
		{
			if (prefab == null)
				return null;
			var free = Free(prefab);
			free.RemoveAll(t => t == null);
			Transform item;
			if (free.Count > 0)
			{
				item = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
			}
			else
			{
				item = Create(prefab);
			}
			item.SetParent(parent != null ? parent : transform, false);
			item.position = position;
			item.rotation = rotation;
			item.gameObject.SetActive(true);
			StartCoroutine(Despawn(prefab, item));
			return item;
		}

		IEnumerator Despawn(Transform prefab, Transform item)
		{
			yield return new WaitForSeconds(ItemLifetime);
			if (item == null)
				yield break;
			item.gameObject.SetActive(false);
			item.SetParent(transform, false);
			Free(prefab).Add(item);
		}

		Transform Create(Transform prefab)
		{
			var item = Instantiate(prefab, transform);
			item.gameObject.SetActive(false);
			return item;
		}

		List<Transform> Free(Transform prefab)
		{
			List<Transform> free;
			if (!_free.TryGetValue(prefab, out free))
			{
				free = new List<Transform>();
				_free.Add(prefab, free);
			}
			return free;
		}
	}
}
