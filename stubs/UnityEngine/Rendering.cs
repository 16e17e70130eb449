// Stand-in for the Unity engine: renderers, materials, shaders, meshes, TextMesh, textures and sprites (they hold values, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;

		public bool enabled = true;
		public int sortingOrder;

		public Material material
		{
			get { return _material ?? (_material = new Material(Shader.Find("Sprites/Default"))); }
			set { _material = value; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one;
				TextMesh text = GetComponent<TextMesh>();
				MeshFilter filter = GetComponent<MeshFilter>();
				if (text != null) size = text.size;
				else if (filter != null && filter.mesh != null) size = filter.mesh.size;
				Vector3 s = transform.lossyScale;
				return new Bounds(new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}

		internal override void cloned() { if (_material != null) _material = new Material(_material); }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }

		public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			// Any name yields a shader here, created on first request; Unity returns null for a
			// name it cannot find.
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;

		internal Vector3 size
		{
			get
			{
				string[] lines = (text ?? "").Split('\n');
				int longest = 0;
				foreach (string l in lines) longest = Math.Max(longest, l.Length);
				// Estimates half a unit per character and one unit per line, whereas Unity
				// measures the rendered glyphs of the font.
				return new Vector3(longest * 0.5f, lines.Length, 0f);
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;

		internal override void cloned() { if (mesh != null) mesh = new Mesh { vertices = mesh.vertices, uv = mesh.uv }; }
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0];

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
		public int vertexCount { get { return _vertices.Length; } }

		internal Vector3 size
		{
			get
			{
				if (_vertices.Length == 0) return Vector3.zero;
				Vector3 min = _vertices[0], max = _vertices[0];
				foreach (Vector3 v in _vertices)
				{
					min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
					max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
				}
				return max - min;
			}
		}
	}

	public class Texture2D : Object
	{
		Color[] _pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		public int width { get; private set; }
		public int height { get; private set; }

		public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

		public void SetPixels(Color[] colors) { _pixels = (Color[])colors.Clone(); }

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
			return true;
		}

		public void Apply() { }
	}

	public class Sprite : Object
	{
		/// <summary>
		/// The rect and pivot are ignored and no texture is kept, unlike Unity's sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture == null ? "" : texture.name }; }
	}
}
