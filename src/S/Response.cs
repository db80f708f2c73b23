using System;
using MessagePack;

namespace S
{
	/// <summary>The profile server's answer; ServerTime is its UTC time, DataCollection the request's own answer.</summary>
	[MessagePackObject(true)]
	public class Response
	{
		public ResponseCode ResponseCode;
		public DateTime ServerTime;
		public DataCollection DataCollection;
	}
}
