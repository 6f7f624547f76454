// Stands in for Unity's engine: textures, sprites, image files and HTML colours; textures keep their size, not pixels.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Does nothing in this stub; Unity's Apply uploads changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			return true;
		}

		// Pixels are not kept, so reading from the active render texture changes nothing.
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height) => new RenderTexture { width = width, height = height };

		/// <summary>
		/// Nothing is pooled here, so each GetTemporary call makes a new texture; Unity keeps
		/// released temporaries for reuse.
		/// </summary>
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	// No renderer runs, so a blit copies nothing.
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public sealed class Sprite : Object
	{
		Sprite()
		{
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		// In pixels from the rect's bottom left corner, as in Unity.
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public Bounds bounds
		{
			get
			{
				return new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f),
					new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
			}
		}

		// pivot is given as a fraction of the rect.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	// A texture is saved as a blank PNG of its size; loading a PNG takes its size.
	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			// Only PNG data is accepted, and only the IHDR width and height are read; Unity's
			// LoadImage also reads JPG data and the pixels.
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			return tex.Resize(BigEndian(data, 16), BigEndian(data, 20));
		}

		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			var rows = new byte[(tex.width * 4 + 1) * tex.height];
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest)) z.Write(rows, 0, rows.Length);
			var header = new byte[13];
			Array.Copy(BigEndian(tex.width), header, 4);
			Array.Copy(BigEndian(tex.height), 0, header, 4, 4);
			header[8] = 8;
			header[9] = 6;
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			png.Write(BigEndian(data.Length));
			png.Write(body);
			png.Write(BigEndian((int)~crc));
		}

		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static int BigEndian(byte[] data, int at) { return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3]; }
	}

	public class ColorUtility
	{
		// "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA".
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = default(Color);
			// Only the "#" forms are read here; Unity also accepts colour names such as "red".
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				var doubled = new StringBuilder();
				foreach (char c in hex) doubled.Append(c, 2);
				hex = doubled.ToString();
			}
			if (hex.Length == 6) hex += "FF";
			uint v;
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v)) return false;
			color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
			return true;
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			return string.Concat(Hex(color.r), Hex(color.g), Hex(color.b), Hex(color.a));
		}

		static string Hex(float f) { return ((byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f)).ToString("X2"); }
	}
}
