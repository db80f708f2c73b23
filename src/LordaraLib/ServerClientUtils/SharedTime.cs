using System;
using UnityEngine;

namespace LordaraLib.ServerClientUtils
{
	/// <summary>
	/// The time shared with the profile server, in UTC: this machine's clock moved by the difference
	/// the server's last answer showed (none before the first answer). It never goes back past a time it has shown.
	/// </summary>
	public class SharedTime : MonoBehaviour
	{
		private TimeSpan _offset = TimeSpan.Zero;
		private DateTime _shown;

		public DateTime Now
		{
			get { return _shown = DateTime.UtcNow + _offset; }
		}

		/// <summary>
		/// Called with the server's current UTC time when it answers. The answer was made before it arrived, maybe
		/// before commands that ran here since: the clock goes back at most to the last time it showed.
		/// </summary>
		public void SetServerTime(DateTime serverUtcNow)
		{
			var utc = serverUtcNow.Kind == DateTimeKind.Local ? serverUtcNow.ToUniversalTime() : serverUtcNow;
			_offset = (utc > _shown ? utc : _shown) - DateTime.UtcNow;
		}
	}
}
