using MessagePack.Resolvers;

namespace MessagePack.Formatters
{
	/// <summary>
	/// Base of the generated formatters: formats T with StandardResolver's own formatter, never
	/// through the composite resolver that asked for it.
	/// </summary>
	public abstract class StandardFormatter<T> : IMessagePackFormatter<T>
	{
		public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
		{
			StandardResolver.Instance.GetFormatter<T>().Serialize(ref writer, value, options);
		}

		public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			return StandardResolver.Instance.GetFormatter<T>().Deserialize(ref reader, options);
		}
	}
}
