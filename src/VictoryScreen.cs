/*
 * Unity component whose Start and Update callbacks are empty.
 */
using UnityEngine;

public class VictoryScreen : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
