using System.Linq;
using System.Text;

namespace LordaraLib.SharedLogic
{
	/// <summary>
	/// Rejects player names that contain an offensive word, also when it is spelled with digits or symbols
	/// for letters or split by separators ("f.u_c k", "5h1t").
	/// </summary>
	public static class BadWordsFilter
	{
		private static readonly string[] Words =
		{
			"fuck", "shit", "cunt", "bitch", "whore", "slut", "nigger", "nigga", "faggot", "asshole", "dick", "pussy",
			"хуй", "хуе", "пизд", "ебат", "ебан", "бля", "сука", "муда", "пидор",
		};

		public static bool IsBadWord(string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			var plain = Normalize(text);
			return Words.Any(plain.Contains);
		}

		private static string Normalize(string text)
		{
			var result = new StringBuilder(text.Length);
			foreach (var c in text.ToLowerInvariant())
			{
				switch (c)
				{
					case '0': result.Append('o'); break;
					case '1': case '!': case '|': result.Append('i'); break;
					case '3': result.Append('e'); break;
					case '4': case '@': result.Append('a'); break;
					case '5': case '$': result.Append('s'); break;
					case '7': result.Append('t'); break;
					default:
						if (char.IsLetter(c))
							result.Append(c);
						break;
				}
			}
			return result.ToString();
		}
	}
}
