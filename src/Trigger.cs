/*
 * Forwards this object's physics trigger callbacks to C# events.
 */
using System;
using UnityEngine;

public class Trigger : MonoBehaviour
{
	/// <summary>
	/// The empty starting handlers let the events be invoked with no subscribers.
	/// </summary>
	public event Action<Collider> OnEnter = collider => { };
	public event Action<Collider> OnStay = collider => { };
	public event Action<Collider> OnExit = collider => { };

	private void OnTriggerEnter(Collider collider)
	{
		OnEnter(collider);
	}

	private void OnTriggerStay(Collider collider)
	{
		OnStay(collider);
	}

	private void OnTriggerExit(Collider collider)
	{
		OnExit(collider);
	}
}
