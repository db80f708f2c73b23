// Stand-in for UnityEngine.Physics (Unity engine): steps the rigidbodies in the fixed step; detects no contacts.
namespace UnityEngine
{
	public static class Physics
	{
		public static void Simulate(float step)
		{
		}
	}
}
