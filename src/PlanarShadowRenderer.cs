/*
 * Renders registered renderers' depth from this object's camera into a shadow texture and
 * publishes it to shaders through global textures, matrices and a keyword. Casters register
 * through the static Instance, which marks the command buffer stale. On the main camera's
 * pre-render, the buffer is rebuilt if needed and the light camera moves to the main camera. It
 * then gets an orthographic projection fitted around the main frustum, clipped to the shadow
 * range, and renders at once. While disabled, the globals hold neutral values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class PlanarShadowRenderer : MonoBehaviour 
{ 
	#region static

	/// <summary>
	/// Set in OnEnable but cleared only in OnDestroy, so a disabled renderer still accepts
	/// registrations.
	/// </summary>
	public static PlanarShadowRenderer Instance { get; private set;}
	#endregion

	[SerializeField]
	int _shadowResolutionX = 1024;
	[SerializeField]
	int _shadowResolutionY = 384;

	[SerializeField]
	RenderTexture _shadowTexture;

	Camera _camera;
	CommandBuffer _commandBuffer;
	bool _shouldUpdateCommandBuffer;
	Material _shadowcasterMaterial;

	List<Renderer> _renderers = new List<Renderer>();

	Color _farClipPlaneDepth;

	[SerializeField]
	float _shadowNearClipPlane = 1.0f;
	[SerializeField]
	float _shadowFarClipPlane = 40.0f;

	ShadowOrthoMatrix _shadowOrthoMatrix = new ShadowOrthoMatrix();
	
	Matrix4x4 _rotationDelta;
	Camera _targetCamera;

	void Start()
	{ 
		// The background is a depth just short of 1, packed into two channels to match the RG16
		// target.
		var depthEncoded = EncodeFloatRG(0.999f);
		_farClipPlaneDepth = new Color(depthEncoded.x, depthEncoded.y, 0, 0);

		_shadowcasterMaterial = new Material(Shader.Find("Unlit/Shadowcaster"));
	}

	void OnEnable()
	{ 
		Instance = this;
		Shader.SetGlobalTexture("_PlanarShadowTexture", Texture2D.whiteTexture);
		Shader.SetGlobalTexture("_PlanarShadowNoise", Texture2D.whiteTexture);
		// A zero-scale matrix collapses every position to one point and is paired with white
		// textures as neutral defaults.
		Shader.SetGlobalMatrix("_PlanarShadowMatrix_VP", Matrix4x4.Scale(Vector3.zero));
		Shader.EnableKeyword("ENABLE_PLANAR_SHADOWS");
		Camera.onPreRender += OnCameraPreRender;
		// Casters enabled before this renderer (as a scene loads) found no Instance to register with.
		foreach(var caster in FindObjectsOfType<PlanarShadowCaster>())
			if(caster.enabled && caster._renderer != null)
				AddRenderer(caster._renderer);
	}

	void OnDisable()
	{ 
		if(_camera != null)
			_camera.targetTexture = null;
 		_camera = null;

 		// _camera was cleared above, so the texture is created again on the next pre-render.
 		DestroyImmediate(_shadowTexture);
		Shader.SetGlobalTexture("_PlanarShadowTexture", Texture2D.whiteTexture);
		Shader.SetGlobalTexture("_PlanarShadowNoise", Texture2D.whiteTexture);
		Shader.SetGlobalMatrix("_PlanarShadowMatrix_VP", Matrix4x4.Scale(Vector3.zero));
		Shader.DisableKeyword("ENABLE_PLANAR_SHADOWS");

		Camera.onPreRender -= OnCameraPreRender;
 	}

	void OnDestroy()
	{
		DestroyImmediate(_shadowcasterMaterial);
		_renderers.Clear();
		Instance = null;
	}

	void Update()
	{
		_targetCamera = Camera.main;
	}

	public void AddRenderer(Renderer renderer)
	{
		// Duplicates are ignored, so a renderer registered twice is drawn once.
		if(_renderers.Contains(renderer))
			return;
		_renderers.Add(renderer);
		_shouldUpdateCommandBuffer = true;
	}

	public void RemoveRenderer(Renderer renderer)
	{
		_renderers.Remove(renderer);
		_shouldUpdateCommandBuffer = true;
	}

	void OnCameraPreRender(Camera cam)
	{	
		// Only Camera.main, captured in Update, triggers a shadow render. The light camera's own
		// Render below also raises onPreRender, and this check skips it.
		if(cam != _targetCamera)
			return;

		// Setup runs on the first main-camera render after enabling and needs a Camera on this
		// object.
		if(_camera == null)
		{
			_camera = GetComponent<Camera>();
			// The texture has a 16-bit depth buffer and two 8-bit colour channels for the encoded
			// depth. Point filtering stops the encoded channels from blending.
			_shadowTexture = new RenderTexture(_shadowResolutionX, _shadowResolutionY, 16, RenderTextureFormat.RG16);
			_shadowTexture.hideFlags = HideFlags.DontSave;
			 
			_shadowTexture.filterMode = FilterMode.Point;
			_camera.backgroundColor = _farClipPlaneDepth;
			_camera.targetTexture = _shadowTexture;
			// OnDisable reset the global to white; the new texture replaces it even with no caster change.
			Shader.SetGlobalTexture("_PlanarShadowTexture", _shadowTexture);
		}

		if(_shouldUpdateCommandBuffer)
		{
			_shouldUpdateCommandBuffer = false;
			if(_commandBuffer != null)
			{
				// This removes every command buffer on the light camera, not only the one added
				// here.
				_camera.RemoveAllCommandBuffers();
				_commandBuffer.Dispose();
			}

			_commandBuffer = GenerateCommandBuffer();
			_camera.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, _commandBuffer);
			Shader.SetGlobalTexture("_PlanarShadowTexture", _shadowTexture);
		}
 
		// The ortho fit reads this transform's view matrix while it sits at the main camera. Only
		// after that does Offset move it back.
		transform.position = _targetCamera.transform.position;
		SetupShadowOrthoMatrix();
		Matrix4x4 orthoMatrix = _shadowOrthoMatrix.CalculateOrthoShadowMatrix();
		transform.position += _shadowOrthoMatrix.Offset;
		_camera.farClipPlane = _shadowOrthoMatrix.FarClipPlane;
		_camera.projectionMatrix = orthoMatrix;

		Matrix4x4 gpuProjectionMatrix = GL.GetGPUProjectionMatrix(orthoMatrix, true);
		Matrix4x4 vpMatrix = gpuProjectionMatrix * transform.worldToLocalMatrix;
		// The main camera's position in shadow clip space, flattened onto the XY plane.
		Vector3 characterPositionVS = vpMatrix.MultiplyPoint(_targetCamera.transform.position);
		characterPositionVS.z = 0;

		// Rotates the map about its view axis so the camera direction points to -X, then shifts it
		// so the camera lands at -0.95. For example, a rotated x of -0.3 gets a shift of -0.65.
		Matrix4x4 rotation = Matrix4x4.Rotate(Quaternion.FromToRotation(characterPositionVS.normalized, Vector3.left));
		Matrix4x4 offset = Matrix4x4.Translate(new Vector3(-1.0f - rotation.MultiplyPoint(characterPositionVS).x + 0.05f, 0, 0));


		vpMatrix = offset * rotation * vpMatrix;
		Shader.SetGlobalMatrix("_PlanarShadowMatrix_VP", vpMatrix);
		// This is the inverse of the same adjusted projection. The view matrix is published
		// separately.
		Shader.SetGlobalMatrix("_PlanarShadowMatrix_PI", (offset * rotation * gpuProjectionMatrix).inverse);
		Shader.SetGlobalMatrix("_PlanarShadowMatrix_V", transform.worldToLocalMatrix);
		Shader.SetGlobalFloat("_PlanarShadowFarClipPlane", _shadowOrthoMatrix.FarClipPlane);

		_camera.Render();
	}

	CommandBuffer GenerateCommandBuffer()
	{
		CommandBuffer cb = new CommandBuffer();
		foreach (var renderer in _renderers)
		{
			cb.DrawRenderer(renderer, _shadowcasterMaterial);
		}

		return cb;
	}

	/// <summary>
	/// Packs a 0..1 value into two channels at steps of 1/255; for example, 0.5 yields about
	/// (0.498, 0.5).
	/// </summary>
	static Vector2 EncodeFloatRG(float v)
	{
		Vector2 enc = new Vector2(1.0f, 255.0f);
		float rg = 1.0f / 255.0f;
		Vector2 result = enc * v;
		result.x = Frac(result.x);
		result.y = Frac(result.y);
		result.x-= result.y * rg;
		return result;
	}

	static float Frac(float value)
	{ 
		// Truncation rounds toward zero, so a negative input gives a negative fraction.
		return value - (float)System.Math.Truncate(value);
	}


	void SetupShadowOrthoMatrix()
	{
		_shadowOrthoMatrix.MainCamera = _targetCamera;
		_shadowOrthoMatrix.LightCamera = _camera;
		_shadowOrthoMatrix.ShadowNearClipPlane = _shadowNearClipPlane;
		_shadowOrthoMatrix.ShadowFarClipPlane = _shadowFarClipPlane;
	}

	/// <summary>
	/// Fits an orthographic projection in the light camera's view space around the main camera's
	/// frustum, cut to the shadow near and far planes.
	/// </summary>
	class ShadowOrthoMatrix
	{
		public Matrix4x4 InverseViewProject;
		/// <summary>
		/// The corners of the clip-space cube, unprojected into light view space.
		/// </summary>
		public static readonly Vector3[] FrustumPoints = 
		{
			new Vector3(1, 1, 1),
			new Vector3(1, -1, 1),
			new Vector3(1, 1, -1),
			new Vector3(1, -1, -1),
			new Vector3(-1, 1, 1),
			new Vector3(-1, -1, 1), 
			new Vector3(-1, 1, -1),
			new Vector3(-1, -1, -1),
		};

		public float FarClipPlane;
		public Vector3 Offset;

		public Camera MainCamera;
		public Camera LightCamera;
		public float ShadowNearClipPlane;
		public float ShadowFarClipPlane;

		List<Vector3> _transformedFrustumPoints = new List<Vector3>(8);

		public Matrix4x4 CalculateOrthoShadowMatrix()
		{
			Matrix4x4 frustumMatrix = CalculateFrustumMatrix();

			_transformedFrustumPoints.Clear();
			for(int i = 0; i < FrustumPoints.Length; i++)
				_transformedFrustumPoints.Add(frustumMatrix.MultiplyPoint(FrustumPoints[i]));

			Bounds bounds = CalculateFrustumBounds(_transformedFrustumPoints);
			Vector3 max = bounds.center + bounds.extents;
			Vector3 min = bounds.center - bounds.extents;
			FarClipPlane = bounds.size.z;
			// Moving back by max.z puts view depths in the range -size.z..0. For example, depths
			// from -30 to -5 become -25 to 0, which lies within ±FarClipPlane.
			Offset = LightCamera.transform.forward * (-(max.z));

			return Matrix4x4.Ortho(min.x, max.x, min.y, max.y, -FarClipPlane, FarClipPlane);
		}

		public Matrix4x4 CalculateViewProjectInverse()
		{
			// Uses the main camera's field of view and aspect but the shadow clip planes, so only
			// that depth range casts into the map.
			Matrix4x4 mainProjection = Matrix4x4.Perspective(MainCamera.fieldOfView, MainCamera.aspect, ShadowNearClipPlane, ShadowFarClipPlane);
			return (mainProjection * MainCamera.worldToCameraMatrix).inverse;
		}

		Matrix4x4 CalculateFrustumMatrix()
		{
			Matrix4x4 worldToShadow = LightCamera.worldToCameraMatrix;
			return worldToShadow * CalculateViewProjectInverse();
		}

		Bounds CalculateFrustumBounds(List<Vector3> frustumPoints)
		{
			// Bounds start as a zero-size box at the origin, so the fitted box also contains the
			// light camera's own position.
			Bounds bounds = new Bounds();
			for(int i = 0; i < frustumPoints.Count; i++)
				bounds.Encapsulate(frustumPoints[i]);
			return bounds;
		}
	}
}
