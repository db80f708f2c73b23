/*
 * Caches the strings for 0 through 999 and builds remaining-time text in one shared StringBuilder.
 * Each FormatTime call clears and refills that builder, so use a result before the next call.
 */
using LordaraLib.Localization;
using System;
using System.Text;

namespace DesertWars
{
	public static class StringCache
	{
		public static StringBuilder builder;

		private static readonly string[] IntToString;
		static StringCache()
		{
			builder = new StringBuilder(1024);
			IntToString = new string[1000];
			for (var i = 0; i < IntToString.Length; i++)
			{
				IntToString[i] = i.ToString();
			}
		}

		public static string ToStringFast(this int number)
		{
			if (number >= 0 && number < IntToString.Length)
			{
				return IntToString[number];
			}
			return number.ToString();
		}

		public static StringBuilder FormatTime(this TimeSpan remainTime, LocalizationData loc)
		{
			builder.Length = 0;
			return ConcatTime(remainTime, loc);
		}

		/// <summary>
		/// The builder is not cleared here, so text is appended to its contents. For example, 1h 5m
		/// 3s becomes "01:05:03" and 4m 7s becomes "4:07".
		/// </summary>
		public static StringBuilder ConcatTime(TimeSpan remainTime, LocalizationData loc)
		{
			if (remainTime.TotalDays >= 1.0)
			{
				return builder.ConcatFormat(loc.Get("offers_time_long"), remainTime.Days, remainTime.Hours);
			}
			if (remainTime.TotalHours >= 1.0)
			{
				return builder.ConcatFormat("{0:D2}:{1:D2}:{2:D2}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
			}
			return builder.ConcatFormat("{0}:{1:D2}", remainTime.Minutes, remainTime.Seconds);
		}
	}

}
