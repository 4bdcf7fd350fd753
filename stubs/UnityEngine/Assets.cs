// Stand-in for part of the Unity engine: the asset types Resources.Load hands out (text, audio, textures).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override string ToString() { return text; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get { return 0; } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}
