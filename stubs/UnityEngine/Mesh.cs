// Stand-in for UnityEngine.Mesh (Unity engine): keeps the vertex data and the index lists of its submeshes.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	public sealed class Mesh : Object
	{
		List<Vector3> m_Vertices = new List<Vector3>();
		List<Color> m_Colors = new List<Color>();
		List<Vector2>[] m_UVs = new List<Vector2>[8];
		List<int[]> m_Indices = new List<int[]>();
		List<MeshTopology> m_Topologies = new List<MeshTopology>();

		public Mesh() { }

		public Vector3[] vertices { get { return m_Vertices.ToArray(); } }
		public int vertexCount { get { return m_Vertices.Count; } }

		/// A hint that the mesh changes often; nothing to do here.
		public void MarkDynamic() { }

		public void Clear()
		{
			m_Vertices.Clear();
			m_Colors.Clear();
			m_UVs = new List<Vector2>[8];
			m_Indices.Clear();
			m_Topologies.Clear();
		}

		public void SetVertices(List<Vector3> inVertices) { m_Vertices = new List<Vector3>(inVertices); }
		public void SetColors(List<Color> inColors) { m_Colors = new List<Color>(inColors); }
		public void SetUVs(int channel, List<Vector2> uvs) { m_UVs[channel] = new List<Vector2>(uvs); }

		public void GetUVs(int channel, List<Vector2> uvs)
		{
			uvs.Clear();
			if (m_UVs[channel] != null) uvs.AddRange(m_UVs[channel]);
		}

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			while (m_Indices.Count <= submesh)
			{
				m_Indices.Add(new int[0]);
				m_Topologies.Add(MeshTopology.Triangles);
			}
			m_Indices[submesh] = (int[])indices.Clone();
			m_Topologies[submesh] = topology;
		}

		public void SetTriangles(List<int> triangles, int submesh) { SetIndices(triangles.ToArray(), MeshTopology.Triangles, submesh); }

		public void GetIndices(List<int> indices, int submesh)
		{
			indices.Clear();
			if (submesh < m_Indices.Count) indices.AddRange(m_Indices[submesh]);
		}

		/// The submesh as triangles: quads are split in two, lines and points give none.
		public void GetTriangles(List<int> triangles, int submesh)
		{
			triangles.Clear();
			if (submesh >= m_Indices.Count) return;
			var source = m_Indices[submesh];
			if (m_Topologies[submesh] == MeshTopology.Triangles) triangles.AddRange(source);
			else if (m_Topologies[submesh] == MeshTopology.Quads)
				for (int i = 0; i + 3 < source.Length; i += 4)
					triangles.AddRange(new[] { source[i], source[i + 1], source[i + 2], source[i], source[i + 2], source[i + 3] });
		}

		/// Sends the data to the GPU; there is none here, so the data stays readable.
		public void UploadMeshData(bool markNoLongerReadable) { }
	}
}
