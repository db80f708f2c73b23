using UnityEngine;

/// <summary>
/// The cameras drawing the world; the top one is the camera the player looks through.
/// </summary>
public class CameraStack : MonoBehaviour
{
	public Camera TopCamera
	{
		get { return Camera.main; }
	}
}
