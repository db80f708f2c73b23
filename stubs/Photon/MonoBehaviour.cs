// Stand-in for Photon.MonoBehaviour (Photon PUN classic): a script with its GameObject's PhotonView at hand.
using System;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		[NonSerialized] PhotonView m_PhotonView;

		public PhotonView photonView
		{
			get
			{
				if (m_PhotonView == null) m_PhotonView = GetComponent<PhotonView>();
				return m_PhotonView;
			}
		}
	}
}
