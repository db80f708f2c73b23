// Stand-in for UnityEngine.PhysicMaterial (Unity engine): an asset compared by identity.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}
}
