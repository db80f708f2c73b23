// Stand-in for PhotonStream (Photon PUN classic): the values an observed component writes (SendNext) or reads back
// (ReceiveNext) in OnPhotonSerializeView.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
	readonly bool m_Write;
	readonly List<object> m_Written = new List<object>();
	readonly object[] m_Incoming;
	int m_Next;

	public PhotonStream(bool write, object[] incomingData)
	{
		m_Write = write;
		m_Incoming = incomingData ?? new object[0];
	}

	public bool isWriting { get { return m_Write; } }
	public bool isReading { get { return !m_Write; } }

	public void SendNext(object obj)
	{
		if (!m_Write) { Debug.LogError("Error: you cannot write/send to a stream that is in read mode"); return; }
		m_Written.Add(obj);
	}

	public object ReceiveNext()
	{
		if (m_Write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
		return m_Incoming[m_Next++];
	}
}
