// Stand-in for part of the Unity engine: Handheld (a full-screen movie is announced on the console).
using System;

namespace UnityEngine
{
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Console.WriteLine("PlayFullScreenMovie: " + path);
			return true;
		}
	}

	public enum FullScreenMovieControlMode { Full }
	public enum FullScreenMovieScalingMode { AspectFit }
}
