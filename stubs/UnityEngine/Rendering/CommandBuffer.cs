// Stand-in for UnityEngine.Rendering.CommandBuffer and CameraEvent (Unity engine): the draw commands are kept in a
// list; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum CameraEvent { BeforeForwardOpaque = 10 }

	public class CommandBuffer : IDisposable
	{
		internal readonly List<KeyValuePair<Renderer, Material>> m_Draws = new List<KeyValuePair<Renderer, Material>>();

		public void DrawRenderer(Renderer renderer, Material material, int submeshIndex = 0, int shaderPass = -1)
		{
			m_Draws.Add(new KeyValuePair<Renderer, Material>(renderer, material));
		}

		public void Clear() { m_Draws.Clear(); }
		public void Dispose() { m_Draws.Clear(); }
	}
}
