using System;
using UnityEngine;

namespace Example
{
	/// The host's part of the game: registers what the editor would have authored and runs the frame loop.
	public static class Program
	{
		public static void Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
			Engine.RunFrames(frames);
		}
	}
}
