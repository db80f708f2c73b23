/*
 * Wraps a request's answer as raw bytes for MessagePack transport.
 */
using MessagePack;

namespace S
{
	/// <summary>
	/// True keys each member by its name, so Data travels under "Data".
	/// </summary>
	[MessagePackObject(true)]
	public class DataCollection
	{
		/// <summary>The serialized answer.</summary>
		public byte[] Data;
	}
}
