// Stand-in for part of the Unity engine: Screen, a fixed phone screen of 640x960 pixels.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}
}
