// Stand-in for ProBuilder2.Common.pb_Constant (ProBuilder 2): the material new shapes get.
using UnityEngine;

namespace ProBuilder2.Common
{
	public static class pb_Constant
	{
		public static Material DefaultMaterial { get { return Resources.Load<Material>("Materials/Default_Prototype"); } }
	}
}
