using UnityEngine;

namespace LordaraLib.ClientConfig
{
	/// <summary>
	/// The client's settings asset. ServerUrl is the profile server's address.
	/// </summary>
	public class Config : ScriptableObject
	{
		public bool UseLocalState;
		public string ServerUrl;
	}
}
