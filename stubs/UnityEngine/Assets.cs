// Stand-in for part of the Unity engine: the asset types Resources.Load and WWW hand out (text, audio, textures).
namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public sealed class AudioClip : Object { }

	public class Texture : Object { }

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}
}
