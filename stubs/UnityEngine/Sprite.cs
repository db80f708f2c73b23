// Stand-in for UnityEngine.Sprite (Unity engine): 2D art; a placeholder carries only its name.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Sprite() { }
	}
}
