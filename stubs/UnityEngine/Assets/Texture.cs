// Stand-in for the Unity engine: textures with real pixels, PNG size/pixel reading and a real PNG encoder.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12
	}

	public class Texture : Object
	{
		public virtual int width
		{
			get { return 0; }
		}

		public virtual int height
		{
			get { return 0; }
		}
	}

	public class Texture2D : Texture
	{
		private int w;
		private int h;
		private Color[] pixels;
		private byte[] encoded;
		private TextureFormat textureFormat;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		/// <summary>
		/// The format is stored, but mipmap is ignored and no mip levels exist, so miplevel
		/// arguments elsewhere are ignored too. Unity builds a mip chain when mipmap is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			name = "";
			w = width;
			h = height;
			textureFormat = format;
		}

		internal static Texture2D FromFile(string name, byte[] data)
		{
			int width;
			int height;
			if (!Png.ReadSize(data, out width, out height) && !ReadJpegSize(data, out width, out height))
			{
				width = 0;
				height = 0;
			}
			Texture2D texture = new Texture2D(width, height);
			texture.name = name;
			texture.encoded = data;
			return texture;
		}

		public override int width
		{
			get { return w; }
		}

		public override int height
		{
			get { return h; }
		}

		public TextureFormat format
		{
			get { return textureFormat; }
		}

		private Color[] Pixels
		{
			get
			{
				// Only PNG data is decoded. JPEG textures, and PNGs that are interlaced or not 8
				// bits per channel, end up with all-zero pixels here, where Unity decodes them.
				if (pixels == null)
				{
					if (encoded != null)
					{
						pixels = Png.Decode(encoded, w, h);
						encoded = null;
					}
					if (pixels == null)
					{
						pixels = new Color[w * h];
					}
				}
				return pixels;
			}
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h)
			{
				Pixels[y * w + x] = color;
			}
		}

		/// <summary>
		/// Coordinates outside the texture always clamp to the edge, including for
		/// GetPixelBilinear. Unity follows the texture's wrapMode, which repeats by default.
		/// </summary>
		private Color GetPixel(int x, int y)
		{
			if (w == 0 || h == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			x = Math.Clamp(x, 0, w - 1);
			y = Math.Clamp(y, 0, h - 1);
			return Pixels[y * w + x];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			if (w == 0 || h == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			float fx = u * w - 0.5f;
			float fy = v * h - 0.5f;
			int x0 = (int)Math.Floor(fx);
			int y0 = (int)Math.Floor(fy);
			float tx = fx - x0;
			float ty = fy - y0;
			Color a = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Mix(a, b, ty);
		}

		private static Color Mix(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public Color[] GetPixels(int miplevel)
		{
			return GetPixels(0, 0, w, h);
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
				}
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length < w * h)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			Array.Copy(colors, Pixels, w * h);
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			SetPixels(colors);
		}

		/// <summary>
		/// Does nothing: pixels live only in memory here. Unity uploads them to the graphics card.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>
		/// Fills the area with opaque black instead of copying from the screen as Unity does. The
		/// source position is ignored.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int sw = (int)source.width;
			int sh = (int)source.height;
			Color blank = new Color(0f, 0f, 0f, 1f);
			for (int j = 0; j < sh; j++)
			{
				for (int i = 0; i < sw; i++)
				{
					SetPixel(destX + i, destY + j, blank);
				}
			}
		}

		public byte[] EncodeToPNG()
		{
			return Png.Encode(Pixels, w, h);
		}

		/// <summary>
		/// Only PNG is accepted here. Unity's LoadImage also decodes JPEG.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int width;
			int height;
			if (data == null || !Png.ReadSize(data, out width, out height))
			{
				return false;
			}
			w = width;
			h = height;
			pixels = null;
			encoded = data;
			return true;
		}

		private static bool ReadJpegSize(byte[] data, out int width, out int height)
		{
			width = 0;
			height = 0;
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
			{
				return false;
			}
			int p = 2;
			while (p + 9 < data.Length)
			{
				if (data[p] != 0xFF)
				{
					return false;
				}
				byte marker = data[p + 1];
				int length = (data[p + 2] << 8) | data[p + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = (data[p + 5] << 8) | data[p + 6];
					width = (data[p + 7] << 8) | data[p + 8];
					return true;
				}
				p += 2 + length;
			}
			return false;
		}
	}

	internal static class Png
	{
		private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] crcTable;

		public static bool ReadSize(byte[] data, out int width, out int height)
		{
			width = 0;
			height = 0;
			if (data.Length < 24)
			{
				return false;
			}
			for (int i = 0; i < 8; i++)
			{
				if (data[i] != Signature[i])
				{
					return false;
				}
			}
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
			{
				return false;
			}
			width = ReadInt(data, 16);
			height = ReadInt(data, 20);
			return true;
		}

		private static int ReadInt(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}

		public static Color[] Decode(byte[] data, int width, int height)
		{
			int check;
			if (!ReadSize(data, out check, out check) || data[24] != 8 || data[28] != 0)
			{
				return null;
			}
			int colorType = data[25];
			int channels;
			switch (colorType)
			{
				case 0: channels = 1; break;
				case 2: channels = 3; break;
				case 3: channels = 1; break;
				case 4: channels = 2; break;
				case 6: channels = 4; break;
				default: return null;
			}
			byte[] palette = null;
			byte[] paletteAlpha = null;
			MemoryStream idat = new MemoryStream();
			int p = 8;
			while (p + 8 <= data.Length)
			{
				int length = ReadInt(data, p);
				string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				if (type == "IDAT")
				{
					idat.Write(data, p + 8, length);
				}
				else if (type == "PLTE")
				{
					palette = new byte[length];
					Array.Copy(data, p + 8, palette, 0, length);
				}
				else if (type == "tRNS")
				{
					paletteAlpha = new byte[length];
					Array.Copy(data, p + 8, paletteAlpha, 0, length);
				}
				else if (type == "IEND")
				{
					break;
				}
				p += 12 + length;
			}
			int stride = width * channels;
			byte[] raw = new byte[(stride + 1) * height];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
			{
				int read = 0;
				while (read < raw.Length)
				{
					int n = z.Read(raw, read, raw.Length - read);
					if (n == 0)
					{
						return null;
					}
					read += n;
				}
			}
			byte[] prev = new byte[stride];
			byte[] line = new byte[stride];
			Color[] result = new Color[width * height];
			for (int row = 0; row < height; row++)
			{
				int filter = raw[row * (stride + 1)];
				Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? line[i - channels] : 0;
					int b = prev[i];
					int c = i >= channels ? prev[i - channels] : 0;
					int add;
					switch (filter)
					{
						case 1: add = a; break;
						case 2: add = b; break;
						case 3: add = (a + b) / 2; break;
						case 4: add = Paeth(a, b, c); break;
						default: add = 0; break;
					}
					line[i] = (byte)(line[i] + add);
				}
				int y = height - 1 - row;
				for (int x = 0; x < width; x++)
				{
					int o = x * channels;
					Color color;
					switch (colorType)
					{
						case 0:
							color = new Color(line[o] / 255f, line[o] / 255f, line[o] / 255f, 1f);
							break;
						case 2:
							color = new Color(line[o] / 255f, line[o + 1] / 255f, line[o + 2] / 255f, 1f);
							break;
						case 3:
							int index = line[o];
							float alpha = paletteAlpha != null && index < paletteAlpha.Length ? paletteAlpha[index] / 255f : 1f;
							color = palette != null && index * 3 + 2 < palette.Length
								? new Color(palette[index * 3] / 255f, palette[index * 3 + 1] / 255f, palette[index * 3 + 2] / 255f, alpha)
								: new Color(0f, 0f, 0f, alpha);
							break;
						case 4:
							color = new Color(line[o] / 255f, line[o] / 255f, line[o] / 255f, line[o + 1] / 255f);
							break;
						default:
							color = new Color(line[o] / 255f, line[o + 1] / 255f, line[o + 2] / 255f, line[o + 3] / 255f);
							break;
					}
					result[y * width + x] = color;
				}
				byte[] swap = prev;
				prev = line;
				line = swap;
			}
			return result;
		}

		private static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a);
			int pb = Math.Abs(p - b);
			int pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc)
			{
				return a;
			}
			return pb <= pc ? b : c;
		}

		public static byte[] Encode(Color[] pixels, int width, int height)
		{
			MemoryStream output = new MemoryStream();
			output.Write(Signature, 0, Signature.Length);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(output, "IHDR", header);
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				byte[] line = new byte[width * 4 + 1];
				for (int row = 0; row < height; row++)
				{
					int y = height - 1 - row;
					for (int x = 0; x < width; x++)
					{
						Color c = pixels[y * width + x];
						line[1 + x * 4] = ToByte(c.r);
						line[2 + x * 4] = ToByte(c.g);
						line[3 + x * 4] = ToByte(c.b);
						line[4 + x * 4] = ToByte(c.a);
					}
					z.Write(line, 0, line.Length);
				}
			}
			WriteChunk(output, "IDAT", compressed.ToArray());
			WriteChunk(output, "IEND", new byte[0]);
			return output.ToArray();
		}

		private static byte ToByte(float value)
		{
			return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
		}

		private static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream output, string type, byte[] body)
		{
			byte[] chunk = new byte[body.Length + 12];
			WriteInt(chunk, 0, body.Length);
			for (int i = 0; i < 4; i++)
			{
				chunk[4 + i] = (byte)type[i];
			}
			Array.Copy(body, 0, chunk, 8, body.Length);
			WriteInt(chunk, body.Length + 8, (int)Crc(chunk, 4, body.Length + 4));
			output.Write(chunk, 0, chunk.Length);
		}

		private static uint Crc(byte[] data, int offset, int count)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
			{
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
