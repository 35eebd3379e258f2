// Stand-in for Unity's rendering, animation and audio parts: data holders that keep what the scripts set
// (renderers, materials, lights, animators, audio, particles, text meshes); real maths for cameras,
// meshes (arrays, bounds, normals) and textures (pixels, PackTextures); GL records what is drawn; WWW reads local files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
	public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
}

namespace UnityEngine.UI { class NamespaceHolder { } }
namespace UnityEngine.Events { class NamespaceHolder { } }

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ATC_RGBA8 = 36 }

	public sealed class Shader : Object
	{
		/// <summary>
		/// Always gives a shader, even for a name no shader has, where Unity returns null.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		/// <summary>What the scripts set, keyed by property name.</summary>
		public readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
		public Material() : this(null) { }
		public Texture mainTexture { get { return properties.TryGetValue("_MainTex", out object t) ? (Texture)t : null; } set { properties["_MainTex"] = value; } }
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public void SetInt(string propertyName, int value) { properties[propertyName] = value; }
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public void SetVector(string propertyName, Vector4 vector) { properties[propertyName] = vector; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "_ST"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return properties.TryGetValue(propertyName + "_ST", out object o) ? (Vector2)o : Vector2.zero; }
		/// <summary>
		/// Always true and draws nothing.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
		}
		/// <summary>Pixels are made on first write, so a large blank texture costs nothing.</summary>
		public Color GetPixel(int x, int y)
		{
			if (pixels == null) return Color.clear;
			x = Math.Clamp(x, 0, width - 1); y = Math.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			if (pixels == null) pixels = new Color[width * height];
			pixels[y * width + x] = color;
		}
		/// <summary>
		/// Does nothing here, where Unity uploads the pixels to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>Packs the textures into this one, row by row, and returns each one's rect in UV units.</summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding)
		{
			int area = textures.Sum(t => (t.width + padding) * (t.height + padding));
			int w = 1;
			while (w < Math.Max(textures.Max(t => t.width + padding), (int)Math.Ceiling(Math.Sqrt(area)))) w <<= 1;
			List<(int x, int y)> places = new List<(int, int)>();
			int x = 0, y = 0, row = 0;
			foreach (Texture2D t in textures)
			{
				if (x + t.width > w) { x = 0; y += row + padding; row = 0; }
				places.Add((x, y));
				x += t.width + padding;
				row = Math.Max(row, t.height);
			}
			int h = 1;
			while (h < y + row) h <<= 1;
			width = w; height = h; pixels = null;
			Rect[] rects = new Rect[textures.Length];
			for (int i = 0; i < textures.Length; i++)
			{
				Texture2D t = textures[i];
				if (t.pixels != null)
					for (int ty = 0; ty < t.height; ty++)
					for (int tx = 0; tx < t.width; tx++) SetPixel(places[i].x + tx, places[i].y + ty, t.GetPixel(tx, ty));
				rects[i] = new Rect((float)places[i].x / w, (float)places[i].y / h, (float)t.width / w, (float)t.height / h);
			}
			return rects;
		}
	}

	public sealed class Sprite : Object
	{
		/// <summary>Host API: the art behind the sprite (a blank placeholder of its size).</summary>
		public Texture2D texture;
		public static Sprite Create(string name, int width, int height) { return new Sprite { name = name, texture = new Texture2D(width, height) }; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }
		/// <summary>
		/// Does nothing here, where Unity reorders the mesh data for rendering.
		/// </summary>
		public void Optimize() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 lo = vertices[0], hi = vertices[0];
			foreach (Vector3 v in vertices)
			{
				lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
				hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 face = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
				for (int k = 0; k < 3; k++) n[triangles[i + k]] += face;
			}
			normals = n.Select(v => v.normalized).ToArray();
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		/// <summary>
		/// Same mesh as mesh here, where Unity's mesh gives the filter its own copy of the shared
		/// mesh on first read.
		/// </summary>
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Each renderer starts with a new Material of its own and returns whatever was set, where
		/// Unity's material copies the shared material on first read.
		/// </summary>
		public Material material { get; set; } = new Material();
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public sealed class SpriteRenderer : Renderer { public Sprite sprite { get; set; } }

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public int cullingMask { get; set; } = -1;
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		Vector3 CameraSpace(Vector3 screen, float depth)
		{
			float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
			if (orthographic) return new Vector3(nx * orthographicSize * Aspect, ny * orthographicSize, depth);
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(nx * tan * Aspect * depth, ny * tan * depth, depth);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic) return new Ray(transform.position + transform.rotation * CameraSpace(position, 0f), transform.forward);
			return new Ray(transform.position, transform.rotation * CameraSpace(position, 1f));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * CameraSpace(position, position.z); }
	}

	public sealed class Light : Behaviour { public float intensity { get; set; } = 1f; }

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static Color fogColor { get; set; }
	}

	public static class GL
	{
		public const int QUADS = 7;
		/// <summary>Host API: the vertices drawn since the last reset, with the mode of their Begin.</summary>
		public static readonly List<(int mode, Vector3 vertex)> Drawn = new List<(int, Vector3)>();
		static int mode = -1;
		public static void Begin(int m) { mode = m; }
		public static void End() { mode = -1; }
		public static void Vertex3(float x, float y, float z) { Drawn.Add((mode, new Vector3(x, y, z))); }
		/// <summary>
		/// LoadOrtho and the matrix calls do nothing, so Drawn keeps the vertices as given,
		/// untransformed.
		/// </summary>
		public static void LoadOrtho() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		internal static void Reset() { Drawn.Clear(); mode = -1; }
	}

	public sealed class AnimationClip : Object { public float length = 1f; }

	public sealed class Animator : Behaviour
	{
		/// <summary>The state last played and the integer parameters set.</summary>
		public string currentState;
		public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		public void Play(string stateName) { currentState = stateName; }
		/// <summary>
		/// layer and normalizedTime are ignored.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
		public void SetInteger(string name, int value) { integers[name] = value; }
		public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		/// <summary>Host API: clips played with PlayClipAtPoint.</summary>
		public static readonly List<AudioClip> PlayedAtPoint = new List<AudioClip>();
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		/// <summary>
		/// Pause and UnPause do nothing here, so isPlaying stays true while paused, where Unity
		/// reports false; isPlaying also never ends with the clip.
		/// </summary>
		public void Pause() { }
		public void UnPause() { }
		public void Stop() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayedAtPoint.Add(clip); }
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// withChildren is ignored and emission is not simulated.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; }
	}

	/// <summary>Reads file:// URLs and local paths at once: text, bytes, and a blank texture of the PNG's size.</summary>
	public class WWW : IDisposable
	{
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// True at once, since the constructor reads the file before it returns, where Unity's WWW
		/// loads in the background.
		/// </summary>
		public bool isDone { get { return true; } }
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
			try { bytes = File.ReadAllBytes(path); }
			catch (Exception e) { error = e.Message; bytes = new byte[0]; }
		}
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				int w = png ? bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19] : 8;
				int h = png ? bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23] : 8;
				return new Texture2D(w, h) { name = Path.GetFileName(url) };
			}
		}
		public void Dispose() { }
	}
}
