// Stands in for Unity's engine: Resources, from Assets/Resources files (text) and what the host registered.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes" };

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (Engine.assets.TryGetValue(path, out Object asset) && asset && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(Application.dataPath, "Resources", path + ext);
				// Each call makes a new TextAsset; Unity returns the same loaded object for a
				// path.
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		// Loaded at once; a coroutine yielding the request goes on in the next frame.
		public static ResourceRequest LoadAsync<T>(string path) where T : Object =>
			new ResourceRequest { asset = Load<T>(path), progress = 1f, isDone = true };

		/// <summary>
		/// Does nothing here; Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { progress = 1f, isDone = true };
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
		internal TextAsset(byte[] bytes) { data = bytes; }

		public string text => System.Text.Encoding.UTF8.GetString(data);
		public byte[] bytes => data;
		public override string ToString() => text;
	}
}
