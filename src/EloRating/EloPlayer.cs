/*
 * Declares no members; MessagePack would key any member added later by its name.
 */
using MessagePack;

namespace EloRating
{
	[MessagePackObject(true)]
	public class EloPlayer
	{
	}
}
