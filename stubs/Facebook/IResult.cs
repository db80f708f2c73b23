// Stand-in for Facebook.Unity.IResult (Facebook SDK); the files only import the namespace.
namespace Facebook.Unity
{
	public interface IResult
	{
	}
}
