/*
 * Enum declared without members. Only its default value 0 exists, and it has no name.
 */
namespace S
{
	public enum MatchResult
	{
	}
}
