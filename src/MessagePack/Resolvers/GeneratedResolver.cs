using MessagePack.Formatters;

namespace MessagePack.Resolvers
{
	/// <summary>Resolves the game's serializable types through the generated table.</summary>
	public sealed class GeneratedResolver : IFormatterResolver
	{
		public static readonly GeneratedResolver Instance = new GeneratedResolver();

		private GeneratedResolver()
		{
		}

		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			return FormatterCache<T>.Formatter;
		}

		private static class FormatterCache<T>
		{
			public static readonly IMessagePackFormatter<T> Formatter =
				(IMessagePackFormatter<T>)GeneratedResolverPluginsGetFormatterHelper.GetFormatter(typeof(T));
		}

		/// <summary>Makes MessagePackSerializer use this resolver, falling back to the standard one.</summary>
		[global::UnityEngine.RuntimeInitializeOnLoadMethod(global::UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void Register()
		{
			MessagePackSerializer.DefaultOptions = MessagePackSerializerOptions.Standard.WithResolver(
				CompositeResolver.Create(Instance, StandardResolver.Instance));
		}
	}
}
