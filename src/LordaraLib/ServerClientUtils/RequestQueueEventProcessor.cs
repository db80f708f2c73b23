using UnityDI;
using UnityEngine;

namespace LordaraLib.ServerClientUtils
{
	/// <summary>Pumps the RequestQueue every frame, so its answers arrive on the main thread.</summary>
	public class RequestQueueEventProcessor : MonoBehaviour
	{
		[Dependency] private RequestQueue _requestQueue;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
		}

		private void Update()
		{
			if (_requestQueue != null)
				_requestQueue.ProcessEvents();
		}
	}
}
