using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A light flare that FlaresRenderer draws while it is enabled. The timestamp changes whenever the list does.
/// </summary>
public class FlareProxy : MonoBehaviour
{
	public static List<FlareProxy> Instances = new List<FlareProxy>();
	public static int InstanceListTimestamp;

	[SerializeField] private Color _color = Color.white;

	public Color GetColor()
	{
		return _color;
	}

	private void OnEnable()
	{
		Instances.Add(this);
		InstanceListTimestamp++;
	}

	private void OnDisable()
	{
		Instances.Remove(this);
		InstanceListTimestamp++;
	}
}
