/*
 * Formats values into an existing StringBuilder with the invariant culture, so decimal points and
 * dates come out the same on every machine. Each method returns the same builder, so calls can be
 * chained.
 */
using System.Globalization;
using System.Text;

/// <summary>
/// Appending to a StringBuilder without building intermediate strings at the call site.
/// Global, as every caller sees it.
/// </summary>
public static class StringBuilderExtensions
{
	/// <summary>
	/// Example: ConcatFormat("{0:F1}", 2.5) appends "2.5" whatever the thread culture. A
	/// placeholder index beyond the arguments given, such as {1} here, makes AppendFormat throw a
	/// FormatException.
	/// </summary>
	public static StringBuilder ConcatFormat(this StringBuilder builder, string format, object arg0)
	{
		return builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0);
	}

	public static StringBuilder ConcatFormat(this StringBuilder builder, string format, object arg0, object arg1)
	{
		return builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
	}

	public static StringBuilder ConcatFormat(this StringBuilder builder, string format, object arg0, object arg1, object arg2)
	{
		return builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
	}

	public static StringBuilder ConcatFormat(this StringBuilder builder, string format, object arg0, object arg1, object arg2, object arg3)
	{
		return builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0, arg1, arg2, arg3);
	}

	/// <summary>
	/// Appends the int directly, with no format string to parse.
	/// </summary>
	public static StringBuilder Concat(this StringBuilder builder, int value)
	{
		return builder.Append(value);
	}
}
