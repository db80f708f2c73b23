/*
 * Holds only the custom property key under which player scores are stored.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using ExitGames.UtilityScripts;


public class PunPlayerScores : MonoBehaviour
{
	public const string PlayerScoreProp = "score";
}
