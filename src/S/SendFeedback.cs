/*
 * Carries three strings, caption, description and email, each keyed by its field name.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(true)]
	public class SendFeedback
	{
		public string caption;
		public string description;
		public string email;
	}
}
