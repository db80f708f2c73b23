// Stand-in for PhotonView (Photon PUN classic): a networked object's identity (view id, owner, instantiation data),
// its RPCs and the components whose OnPhotonSerializeView PhotonNetwork calls while the view is mine.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	/// The owner's actor number; 0 for a scene object. Setting viewID sets it to viewID / MAX_VIEW_IDS.
	public int ownerId;
	public List<Component> ObservedComponents;

	[NonSerialized] int m_ViewId;
	[NonSerialized] internal bool m_RuntimeInstantiated;

	public int viewID
	{
		get { return m_ViewId; }
		set
		{
			if (m_Awoken) PhotonNetwork.UnregisterView(this);
			m_ViewId = value;
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			if (m_Awoken) PhotonNetwork.RegisterView(this);
		}
	}

	public object[] instantiationData { get; internal set; }
	public int OwnerActorNr { get { return ownerId; } }
	public bool isSceneView { get { return m_ViewId / PhotonNetwork.MAX_VIEW_IDS == 0; } }
	public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }

	/// Mine if I own it, or if I am the master client and its owner is not in the room (scene objects).
	public bool isMine
	{
		get { return ownerId == PhotonNetwork.player.ID || (PhotonNetwork.FindPlayer(ownerId) == null && PhotonNetwork.isMasterClient); }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters);
	}

	void Awake()
	{
		PhotonNetwork.OnViewAwake(this);
		PhotonNetwork.RegisterView(this);
	}

	void OnDestroy() { PhotonNetwork.UnregisterView(this); }

	public override string ToString()
	{
		return string.Format("View ({0}) on {1}{2}", m_ViewId, gameObject == null ? "GO==null" : gameObject.name, isSceneView ? " (scene)" : string.Empty);
	}
}
