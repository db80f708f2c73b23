/*
 * Enum with no members. default(NetworkType) is 0, and that value has no name.
 */
namespace S
{
	public enum NetworkType
	{
	}
}
