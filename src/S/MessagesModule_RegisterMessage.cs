/*
 * Empty MessagesModule_RegisterMessage command, with no serialized fields.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class MessagesModule_RegisterMessage
	{
	}
}
