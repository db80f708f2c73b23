// Stand-in for UnityEngine.Camera (Unity engine): the camera's settings and its real projection maths; nothing is
// rendered.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);

		public static CameraCallback onPreRender;

		float m_FieldOfView = 60f, m_NearClipPlane = 0.3f, m_FarClipPlane = 1000f;
		float m_Aspect;
		bool m_CustomAspect, m_CustomProjection;
		Matrix4x4 m_ProjectionMatrix;
		RenderTexture m_TargetTexture;
		Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		List<KeyValuePair<CameraEvent, CommandBuffer>> m_CommandBuffers = new List<KeyValuePair<CameraEvent, CommandBuffer>>();

		/// The first enabled camera tagged "MainCamera" in the loaded scenes, the active scene's first (Unity leaves the
		/// order among several open; a battle scene loaded beside the first scene has its own).
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.CompareTag("MainCamera"))
					{
						if (Internal.Lifecycle.RootOf(c.gameObject).m_Scene == Internal.Scenes.Active) return c;
						if (first == null) first = c;
					}
				return first;
			}
		}

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

		/// Width over height of the target (the target texture, else the screen) unless set.
		public float aspect
		{
			get { return m_CustomAspect ? m_Aspect : (float)PixelWidth / PixelHeight; }
			set { m_Aspect = value; m_CustomAspect = true; }
		}

		/// The perspective projection of the field of view, aspect and clip planes unless set.
		public Matrix4x4 projectionMatrix
		{
			get { return m_CustomProjection ? m_ProjectionMatrix : Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane); }
			set { m_ProjectionMatrix = value; m_CustomProjection = true; }
		}

		/// World to camera space, which looks down -z as in OpenGL: the inverse of the transform's position and
		/// rotation (not its scale), then z negated.
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		int PixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
		int PixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

		/// (0,0) bottom left to (1,1) top right; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var view = worldToCameraMatrix.MultiplyPoint3x4(position);
			var clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
			if (clip.w == 0f) return new Vector3(0.5f, 0.5f, -view.z);
			return new Vector3(clip.x / clip.w * 0.5f + 0.5f, clip.y / clip.w * 0.5f + 0.5f, -view.z);
		}

		/// In pixels from the bottom left of the target; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = WorldToViewportPoint(position);
			return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
		}

		public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { m_CommandBuffers.Add(new KeyValuePair<CameraEvent, CommandBuffer>(evt, buffer)); }
		public void RemoveAllCommandBuffers() { m_CommandBuffers.Clear(); }

		/// Renders the camera once: onPreRender is raised for it, then its scripts' image effects (OnRenderImage, each
		/// handing its result to the next, the last into the target texture or the screen); nothing is drawn.
		public void Render()
		{
			try { if (onPreRender != null) onPreRender(this); }
			catch (System.Exception e) { Debug.LogException(e); }
			var effects = new List<MonoBehaviour>();
			foreach (var b in GetComponents<MonoBehaviour>())
				if (b.isActiveAndEnabled && Internal.Lifecycle.FindMethod(b.GetType(), "OnRenderImage", 2) != null) effects.Add(b);
			var src = RenderTexture.GetTemporary(PixelWidth, PixelHeight, 24);
			for (int i = 0; i < effects.Count; i++)
			{
				var dest = i == effects.Count - 1 ? m_TargetTexture : RenderTexture.GetTemporary(PixelWidth, PixelHeight, 24);
				Internal.Lifecycle.InvokeMessage(effects[i], "OnRenderImage", src, dest);
				RenderTexture.ReleaseTemporary(src);
				src = dest;
			}
			if (effects.Count == 0) RenderTexture.ReleaseTemporary(src);
		}

		/// The end of a frame: every enabled camera of the loaded scenes renders.
		internal static void RenderAll()
		{
			foreach (Camera c in FindObjectsOfType(typeof(Camera)))
				if (c.isActiveAndEnabled) c.Render();
		}
	}
}
