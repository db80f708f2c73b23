// Stand-in for ProBuilder2.Common.Axis and RefreshMask (ProBuilder 2).
namespace ProBuilder2.Common
{
	public enum Axis { Up }

	public enum RefreshMask { All }
}
