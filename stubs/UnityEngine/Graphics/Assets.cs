// Stand-in for the Unity engine (not the engine): art assets — materials, shaders, textures, meshes and fonts, kept as plain data.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>A shader is only a name here; Shader.Find hands back one shared shader per name.</summary>
	public partial class Shader : Object
	{
		private static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();

		public Shader() { }

		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			Shader shader;
			if (!_byName.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				_byName[name] = shader;
			}
			return shader;
		}
	}

	/// <summary>
	/// Material: named colour, texture, texture offset/scale and float properties. "_Color" is the main colour
	/// (white until set), "_MainTex" the main texture. HasProperty is true for those two and for any property set.
	/// </summary>
	public partial class Material : Object
	{
		private Shader _shader;
		private int _renderQueue = -1;
		private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		public Material() { }

		public Material(Shader shader) { _shader = shader; }

		/// <summary>A copy of another material (what Renderer.material makes for its own use).</summary>
		public Material(Material source)
		{
			if (source == null)
			{
				return;
			}
			name = source.name;
			_shader = source._shader;
			_renderQueue = source._renderQueue;
			foreach (KeyValuePair<string, Color> p in source._colors) _colors[p.Key] = p.Value;
			foreach (KeyValuePair<string, Texture> p in source._textures) _textures[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source._offsets) _offsets[p.Key] = p.Value;
			foreach (KeyValuePair<string, Vector2> p in source._scales) _scales[p.Key] = p.Value;
			foreach (KeyValuePair<string, float> p in source._floats) _floats[p.Key] = p.Value;
		}

		public Shader shader
		{
			get { return _shader; }
			set { _shader = value; }
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		/// <summary>Explicit queue when set; otherwise 3000 for shaders named "Transparent", else 2000 (geometry).</summary>
		public int renderQueue
		{
			get
			{
				if (_renderQueue >= 0)
				{
					return _renderQueue;
				}
				return (_shader != null && _shader.name != null && _shader.name.Contains("Transparent")) ? 3000 : 2000;
			}
			set { _renderQueue = value; }
		}

		public void SetColor(string propertyName, Color value) { _colors[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color c;
			if (_colors.TryGetValue(propertyName, out c))
			{
				return c;
			}
			return propertyName == "_Color" ? Color.white : Color.clear;
		}

		public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return _textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { _offsets[propertyName] = offset; }

		internal Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return _offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureScale(string propertyName, Vector2 scale) { _scales[propertyName] = scale; }

		internal Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return _scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}

		public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float f;
			return _floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || _colors.ContainsKey(propertyName)
				|| _textures.ContainsKey(propertyName) || _floats.ContainsKey(propertyName);
		}
	}

	/// <summary>Base of the textures: a size in pixels.</summary>
	public partial class Texture : Object
	{
		internal int _width;
		internal int _height;

		public virtual int width { get { return _width; } }
		public virtual int height { get { return _height; } }
	}

	/// <summary>
	/// Readable RGBA texture. Pixels run row by row from the bottom-left. A placeholder (parameterless
	/// constructor) is 64x64 opaque white. LoadImage reads PNG (decoded fully) and JPEG (size from the header,
	/// pixels opaque white: no JPEG decoder here).
	/// </summary>
	public partial class Texture2D : Texture
	{
		internal const int PlaceholderSize = 64;
		private Color[] _pixels;

		public Texture2D() : this(PlaceholderSize, PlaceholderSize) { }

		public Texture2D(int width, int height)
		{
			Allocate(width, height, Color.white);
		}

		private void Allocate(int w, int h, Color fill)
		{
			_width = Math.Max(0, w);
			_height = Math.Max(0, h);
			_pixels = new Color[_width * _height];
			for (int i = 0; i < _pixels.Length; i++)
			{
				_pixels[i] = fill;
			}
		}

		/// <summary>Repeat wrap, as the default texture wrap mode does.</summary>
		public Color GetPixel(int x, int y)
		{
			if (_width == 0 || _height == 0)
			{
				return Color.clear;
			}
			x = ((x % _width) + _width) % _width;
			y = ((y % _height) + _height) % _height;
			return _pixels[y * _width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= _width || y >= _height)
			{
				return;
			}
			_pixels[y * _width + x] = color;
		}

		public Color[] GetPixels()
		{
			return (Color[])_pixels.Clone();
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[_pixels.Length];
			for (int i = 0; i < _pixels.Length; i++)
			{
				result[i] = _pixels[i];
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != _pixels.Length)
			{
				throw new UnityException("SetPixels: array size does not match the texture (" + _width + "x" + _height + ")");
			}
			Array.Copy(colors, _pixels, colors.Length);
		}

		/// <summary>Uploads to the graphics card in the engine; nothing is drawn here, so the pixels are already final.</summary>
		public void Apply() { }

		/// <summary>New size; the pixel contents are undefined afterwards (cleared here).</summary>
		public bool Resize(int width, int height)
		{
			Allocate(width, height, Color.clear);
			return true;
		}

		/// <summary>Loads a PNG or JPEG image; the texture takes the image's size. False (texture unchanged) for other data.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null)
			{
				return false;
			}
			int w, h;
			if (ImageReader.TryReadPng(data, out w, out h, out Color[] pixels))
			{
				_width = w;
				_height = h;
				_pixels = pixels;
				return true;
			}
			if (ImageReader.TryReadPngSize(data, out w, out h) || ImageReader.TryReadJpegSize(data, out w, out h))
			{
				Allocate(w, h, Color.white);
				return true;
			}
			return false;
		}
	}

	/// <summary>Header readers and a PNG decoder (8-bit non-interlaced images; others give the size only).</summary>
	internal static class ImageReader
	{
		private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		private static int BigEndian32(byte[] d, int i)
		{
			return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
		}

		private static bool IsPng(byte[] data)
		{
			if (data.Length < 24)
			{
				return false;
			}
			for (int i = 0; i < 8; i++)
			{
				if (data[i] != PngSignature[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Width and height from the IHDR chunk (bytes 16-23, big-endian).</summary>
		public static bool TryReadPngSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (!IsPng(data))
			{
				return false;
			}
			width = BigEndian32(data, 16);
			height = BigEndian32(data, 20);
			return width > 0 && height > 0;
		}

		/// <summary>Width and height from the first start-of-frame marker.</summary>
		public static bool TryReadJpegSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
			{
				return false;
			}
			int i = 2;
			while (i + 9 < data.Length)
			{
				if (data[i] != 0xFF)
				{
					i++;
					continue;
				}
				byte marker = data[i + 1];
				if (marker == 0xFF)
				{
					i++;
					continue;
				}
				if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
				{
					i += 2;
					continue;
				}
				int segmentLength = (data[i + 2] << 8) | data[i + 3];
				bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
				if (startOfFrame)
				{
					height = (data[i + 5] << 8) | data[i + 6];
					width = (data[i + 7] << 8) | data[i + 8];
					return width > 0 && height > 0;
				}
				i += 2 + segmentLength;
			}
			return false;
		}

		/// <summary>Full decode of 8-bit, non-interlaced PNGs (grey, RGB, palette, grey+alpha, RGBA).</summary>
		public static bool TryReadPng(byte[] data, out int width, out int height, out Color[] pixels)
		{
			pixels = null;
			if (!TryReadPngSize(data, out width, out height))
			{
				return false;
			}
			try
			{
				int bitDepth = data[24], colorType = data[25], interlace = data[28];
				if (bitDepth != 8 || interlace != 0)
				{
					return false;
				}
				int channels;
				switch (colorType)
				{
					case 0: channels = 1; break;
					case 2: channels = 3; break;
					case 3: channels = 1; break;
					case 4: channels = 2; break;
					case 6: channels = 4; break;
					default: return false;
				}
				MemoryStream idat = new MemoryStream();
				byte[] palette = null, paletteAlpha = null;
				int pos = 8;
				while (pos + 8 <= data.Length)
				{
					int length = BigEndian32(data, pos);
					string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
					int start = pos + 8;
					if (length < 0 || start + length > data.Length)
					{
						return false;
					}
					if (type == "IDAT") idat.Write(data, start, length);
					else if (type == "PLTE") { palette = new byte[length]; Array.Copy(data, start, palette, 0, length); }
					else if (type == "tRNS") { paletteAlpha = new byte[length]; Array.Copy(data, start, paletteAlpha, 0, length); }
					else if (type == "IEND") break;
					pos = start + length + 4;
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
						if (n <= 0)
						{
							return false;
						}
						read += n;
					}
				}
				byte[] prev = new byte[stride];
				byte[] cur = new byte[stride];
				pixels = new Color[width * height];
				for (int row = 0; row < height; row++)
				{
					int filter = raw[row * (stride + 1)];
					Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
					for (int i = 0; i < stride; i++)
					{
						int a = i >= channels ? cur[i - channels] : 0;
						int b = prev[i];
						int c = i >= channels ? prev[i - channels] : 0;
						int add;
						switch (filter)
						{
							case 0: add = 0; break;
							case 1: add = a; break;
							case 2: add = b; break;
							case 3: add = (a + b) / 2; break;
							case 4:
								int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
								add = (pa <= pb && pa <= pc) ? a : (pb <= pc ? b : c);
								break;
							default: return false;
						}
						cur[i] = (byte)(cur[i] + add);
					}
					// PNG rows run top-down; texture rows run bottom-up.
					int dest = (height - 1 - row) * width;
					for (int x = 0; x < width; x++)
					{
						int o = x * channels;
						byte r, g, bl, al = 255;
						switch (colorType)
						{
							case 0: r = g = bl = cur[o]; break;
							case 2: r = cur[o]; g = cur[o + 1]; bl = cur[o + 2]; break;
							case 3:
								int idx = cur[o];
								r = palette != null && idx * 3 + 2 < palette.Length ? palette[idx * 3] : (byte)0;
								g = palette != null && idx * 3 + 2 < palette.Length ? palette[idx * 3 + 1] : (byte)0;
								bl = palette != null && idx * 3 + 2 < palette.Length ? palette[idx * 3 + 2] : (byte)0;
								al = paletteAlpha != null && idx < paletteAlpha.Length ? paletteAlpha[idx] : (byte)255;
								break;
							case 4: r = g = bl = cur[o]; al = cur[o + 1]; break;
							default: r = cur[o]; g = cur[o + 1]; bl = cur[o + 2]; al = cur[o + 3]; break;
						}
						pixels[dest + x] = new Color32(r, g, bl, al);
					}
					byte[] t = prev; prev = cur; cur = t;
				}
				return true;
			}
			catch (Exception)
			{
				pixels = null;
				return false;
			}
		}
	}

	/// <summary>Mesh data: vertices, triangles (three indices each) and uv. Local bounds come from the vertices.</summary>
	public partial class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];
		private int[] _triangles = new int[0];
		private Vector2[] _uv = new Vector2[0];

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name;
			_vertices = (Vector3[])source._vertices.Clone();
			_triangles = (int[])source._triangles.Clone();
			_uv = (Vector2[])source._uv.Clone();
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set { _triangles = value != null ? (int[])value.Clone() : new int[0]; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public int vertexCount { get { return _vertices.Length; } }

		/// <summary>Box around the vertices; false when the mesh has none.</summary>
		internal bool TryGetLocalBounds(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			if (_vertices.Length == 0)
			{
				return false;
			}
			min = max = _vertices[0];
			foreach (Vector3 v in _vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			return true;
		}
	}

	/// <summary>Holds the object's mesh. Reading mesh gives this filter its own copy of the shared mesh (or a new empty one).</summary>
	public partial class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;
		private bool _ownsMesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; _ownsMesh = false; }
		}

		public Mesh mesh
		{
			get
			{
				if (!_ownsMesh)
				{
					Mesh copy = m_Mesh != null ? new Mesh(m_Mesh) : new Mesh();
					if (m_Mesh != null)
					{
						copy.name = m_Mesh.name + " Instance";
					}
					m_Mesh = copy;
					_ownsMesh = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; _ownsMesh = true; }
		}
	}

	/// <summary>A font: a name and the material text drawn with it uses (made on first use when no data gives one).</summary>
	public partial class Font : Object
	{
		[SerializeField] private Material m_Material;

		public Font() { }

		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
					m_Material.name = (name ?? "Font") + " Material";
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}
}
