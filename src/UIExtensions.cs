using UnityEngine;

/// <summary>
/// Global helpers for UI objects.
/// </summary>
public static class UIExtensions
{
	/// <summary>Sets the active state only when it changes, sparing the enable/disable work otherwise.</summary>
	public static void SetActiveFast(this GameObject gameObject, bool active)
	{
		if (gameObject.activeSelf != active)
			gameObject.SetActive(active);
	}
}
