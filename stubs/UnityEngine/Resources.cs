// Stand-in for part of the Unity engine: Resources.Load from the resources folder; the file's extension decides the type
// (.txt/.bytes/.json/.csv: TextAsset, .prefab: a blank template GameObject, .wav/.ogg/.mp3: AudioClip).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string folder;

		/// <summary>The resources folder: by default src/Resources, found by walking up from the program's folder or the cwd.</summary>
		internal static string Folder
		{
			get { return folder ?? (folder = FindDefault()); }
			set { folder = value; loaded.Clear(); }
		}

		static string FindDefault()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "src", "Resources");
					if (Directory.Exists(candidate)) return candidate;
				}
			return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
		}

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object asset)) return asset;
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
			if (file == null) return null;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".bytes": case ".json": case ".csv":
					asset = new TextAsset { name = name, text = File.ReadAllText(file) }; break;
				case ".prefab":
					asset = new GameObject(name) { template = true }; break;
				case ".wav": case ".ogg": case ".mp3":
					asset = new AudioClip { name = name }; break;
				default: return null;
			}
			return loaded[path] = asset;
		}
		public static void UnloadUnusedAssets() { }
	}
}
