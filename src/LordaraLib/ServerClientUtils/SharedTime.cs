using System;
using UnityEngine;

namespace LordaraLib.ServerClientUtils
{
	/// <summary>
	/// The time shared with the profile server, in UTC: this machine's clock moved by the difference
	/// the server's last answer showed (none before the first answer).
	/// </summary>
	public class SharedTime : MonoBehaviour
	{
		private TimeSpan _offset = TimeSpan.Zero;

		public DateTime Now
		{
			get { return DateTime.UtcNow + _offset; }
		}

		/// <summary>Called with the server's current UTC time when it answers.</summary>
		public void SetServerTime(DateTime serverUtcNow)
		{
			var utc = serverUtcNow.Kind == DateTimeKind.Local ? serverUtcNow.ToUniversalTime() : serverUtcNow;
			_offset = utc - DateTime.UtcNow;
		}
	}
}
