// Stand-in for ProBuilder2.Common.pb_Object (ProBuilder 2): an editable mesh of faces over a vertex list, with a
// colour per vertex. ToMesh builds its Unity mesh and gives the renderer the faces' material; the refreshes copy
// the colours into that mesh.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
	[RequireComponent(typeof(MeshRenderer))]
	public class pb_Object : MonoBehaviour
	{
		Vector3[] m_Vertices = new Vector3[0];
		pb_Face[] m_Faces = new pb_Face[0];
		Color[] m_Colors = new Color[0];
		internal Mesh mesh;

		public pb_Face[] faces { get { return m_Faces; } }
		public Vector3[] vertices { get { return m_Vertices; } }

		internal void SetData(Vector3[] vertices, pb_Face[] faces)
		{
			m_Vertices = vertices;
			m_Faces = faces;
			m_Colors = Enumerable.Repeat(Color.white, vertices.Length).ToArray();
		}

		public void SetFaceMaterial(pb_Face[] faces, Material material)
		{
			foreach (var face in faces) face.material = material;
		}

		public void SetFaceColor(pb_Face face, Color color)
		{
			foreach (int i in face.distinctIndices) m_Colors[i] = color;
		}

		public void ToMesh()
		{
			if (mesh == null) mesh = new Mesh { name = "pb_Mesh" + GetInstanceID() };
			mesh.Clear();
			mesh.SetVertices(m_Vertices.ToList());
			mesh.SetTriangles(m_Faces.SelectMany(f => f.indices).ToList(), 0);
			GetComponent<MeshRenderer>().sharedMaterial = m_Faces.Select(f => f.material).FirstOrDefault(m => m != null);
		}

		public void Refresh(RefreshMask mask) { RefreshColors(); }

		public void RefreshColors()
		{
			if (mesh != null) mesh.SetColors(new List<Color>(m_Colors));
		}
	}
}
