// Stand-in for ProBuilder2.Common.pb_Face (ProBuilder 2): the triangles of one face, as indices into its object's
// vertices, and the face's material.
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
	public class pb_Face
	{
		internal readonly int[] indices;
		internal Material material;

		public pb_Face(int[] indices) { this.indices = indices; }

		/// Each vertex of the face once.
		public int[] distinctIndices { get { return indices.Distinct().ToArray(); } }
	}
}
