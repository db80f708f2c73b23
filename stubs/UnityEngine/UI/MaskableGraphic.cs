// Stand-in for UnityEngine.UI.MaskableGraphic (Unity engine UI): a Graphic a Mask can clip.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}
}
