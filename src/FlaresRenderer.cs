/*
 * Image effect that draws every FlareProxy as one merged mesh into an offscreen buffer, shrinks
 * that buffer and runs it through two DoBlur passes, then adds the result onto the frame.
 * RebuildMesh refreshes vertex positions and colours every frame. It rebuilds indices, triangles
 * and UVs only when FlareProxy's instance list timestamp changes. Start must run before the first
 * OnRenderImage, since it creates the mesh and materials that both use.
 */
using System.Collections.Generic;
using UnityEngine;


public class FlaresRenderer : MonoBehaviour 
{
	[SerializeField]
	Material _material;
	[SerializeField]
	Mesh _flareMesh;
	[SerializeField]
	bool _drawOcclusionBuffer = false;
	[SerializeField]
	Texture  _flareTexture;

	Material _flareIntensityMaterial;
	Material _blitAddMaterial;
	Mesh _mesh;
	List<Vector3> _vertices = new List<Vector3>();

	int _instanceListTimestamp;

	List<int> _indices = new List<int>();
	List<int> _triangles = new List<int>();
	List<Color> _colors = new List<Color>();

	void Start()
	{
		_mesh = new Mesh();
		_mesh.MarkDynamic();
		_flareIntensityMaterial = new Material(Shader.Find("Unlit/FlareBuffer"));
		_blitAddMaterial = new Material(Shader.Find("Hidden/AdditiveBlit"));
	}

	void OnDestroy()
	{
		Object.Destroy(_flareIntensityMaterial);
		Object.Destroy(_blitAddMaterial);
		Object.Destroy(_mesh);
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		RebuildMesh();

		var sceneBuffer = RenderTexture.GetTemporary(src.width, src.height, src.depth, src.format);
		
		Graphics.SetRenderTarget( sceneBuffer.colorBuffer, src.depthBuffer);
		// Only colour is cleared, to opaque black. src's depth buffer stays attached and
		// uncleared, so the flare pass draws against the scene depth.
		GL.Clear(false, true, new Color(0, 0, 0, 1));

		_flareIntensityMaterial.SetTexture("_MainTex", _flareTexture);

		// If the flare pass cannot be set, the frame is copied unchanged and the temporary buffer
		// is released before returning.
		if( !_flareIntensityMaterial.SetPass(0))
		{
			Graphics.Blit(src, dest);
			RenderTexture.ReleaseTemporary(sceneBuffer);
			return;
		}

		Graphics.DrawMeshNow(_mesh, Matrix4x4.identity);
		// The buffers are quarter and then eighth resolution; for example, 1920x1080 gives 480x270
		// and 240x135.
		var flareBuffer0 = RenderTexture.GetTemporary( sceneBuffer.width/4, sceneBuffer.height/4, src.depth, src.format);
		var flareBuffer1 = RenderTexture.GetTemporary( flareBuffer0.width/2, flareBuffer0.height/2, src.depth, src.format);
		Graphics.Blit(sceneBuffer, flareBuffer0);
		DoBlur(flareBuffer0, flareBuffer1);
		// The second pass writes back into flareBuffer0, which holds the final flare image.
		DoBlur(flareBuffer1, flareBuffer0);

		// Flares are added into src before src is copied to dest.
		Graphics.Blit(flareBuffer0, src, _blitAddMaterial);
		Graphics.Blit(src, dest);

		// Debug view that overwrites the output with the flare buffer.
		if(_drawOcclusionBuffer)
			Graphics.Blit(flareBuffer0, dest);

		RenderTexture.ReleaseTemporary(sceneBuffer);
		RenderTexture.ReleaseTemporary(flareBuffer0);	
		RenderTexture.ReleaseTemporary(flareBuffer1);	
	}

	void DoBlur(RenderTexture from, RenderTexture to)
	{
		Graphics.SetRenderTarget(to);
		GL.Clear(true, true, new Color(0, 0, 0, 1));
		_material.SetTexture("_FlareBuffer", from);
		_material.SetPass(0);
		Graphics.DrawMeshNow(_mesh, Matrix4x4.identity);
	}

	void RebuildMesh()
	{
		var flares = FlareProxy.Instances;
		var cameraRotation = transform.rotation;
		var cameraForward = -transform.forward;
		
		// When the list changes, the old mesh is cleared before new vertex counts are set, so old
		// indices never refer to vertices that are gone. With no flares the mesh stays empty.
		if( FlareProxy.InstanceListTimestamp != _instanceListTimestamp)
		{
			_mesh.Clear();
			if(flares.Count == 0)
				return;
		} 

		_vertices.Clear();
		_colors.Clear();

		var flareVertices = _flareMesh.vertices;
		for(int i = 0; i < flares.Count; ++i)
		{
			// Flares facing away from the camera get alpha 0. The square root softens the fade: a
			// dot of 0.25 gives 0.5.
			var alpha = Mathf.Clamp01( Vector3.Dot(cameraForward, flares[i].transform.forward));
			alpha = Mathf.Sqrt(alpha);
			for(int j = 0; j < flareVertices.Length; ++j)
				_colors.Add(flares[i].GetColor() * alpha);

			// zero out culled flares
			if( alpha == 0)
			{
				for(int j = 0; j < flareVertices.Length; ++j)
					_vertices.Add( Vector3.zero);
				continue;
			}

			var flareTransform = flares[i].transform;
			// Each copy takes the flare's position and scale but the camera's rotation, so it
			// faces the camera.
			var matrix = Matrix4x4.TRS(flareTransform.position, cameraRotation, flareTransform.localScale);
			for(int j = 0; j < flareVertices.Length; ++j)
				_vertices.Add( matrix.MultiplyPoint3x4( flareVertices[j]));
		}

		_mesh.SetVertices(_vertices);
		_mesh.SetColors(_colors);
		
		// Topology depends only on the flare count, so it is rebuilt only after the list changes.
		if( FlareProxy.InstanceListTimestamp != _instanceListTimestamp)
		{
			_indices.Clear();
			_triangles.Clear();

			_instanceListTimestamp = FlareProxy.InstanceListTimestamp;

			_flareMesh.GetIndices(_indices, 0);
			int indexCount = _indices.Count;
			_flareMesh.GetTriangles(_triangles, 0);
			int triCount = _triangles.Count;

			var uvs = new List<Vector2>();
			_flareMesh.GetUVs(0, uvs);

			// Starts at 1 because the lists already hold flare 0's data. Later flares are shifted
			// by their vertex offset; for example, with a 4-vertex quad, flare 2 starts at index
			// 8.
			for(int i = 1; i < flares.Count; ++i)
			{
				int vertexOffset = i * _flareMesh.vertexCount;
				for(int j = 0; j < indexCount; ++j)
					_indices.Add(_indices[j] + vertexOffset);
				for(int j = 0; j < triCount; ++j)
					_triangles.Add(_triangles[j] + vertexOffset);
				for(int j = 0; j < _flareMesh.vertexCount; ++j)
					uvs.Add(uvs[j]);
			}

			_mesh.SetIndices(_indices.ToArray(), MeshTopology.Triangles,0);
			_mesh.SetTriangles(_triangles, 0);
			_mesh.SetUVs(0, uvs);
		}

		// Passing false keeps the CPU copy, so the vertices can be rewritten next frame.
		_mesh.UploadMeshData(false);
	}
}
