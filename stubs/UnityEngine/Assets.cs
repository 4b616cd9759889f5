// Stand-in for Unity 4's asset types: Texture, Texture2D (LoadImage reads a PNG's size), RenderTexture,
// MovieTexture (state only, stopping after its length), Material, Shader, Mesh (bounds from its vertices), AudioClip, and their enums.
using System;
using UnityEngine.Host;

namespace UnityEngine {
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureFormat { ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Texture : Object {
		internal int w, h;
		public int width { get { return w; } set { w = value; } }
		public int height { get { return h; } set { h = value; } }
		public int anisoLevel { get; set; }
		public FilterMode filterMode { get; set; }
	}

	public sealed class Texture2D : Texture {
		internal Texture2D() { }
		public Texture2D(int width, int height) { w = width; h = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Both do nothing here, while Unity uploads the pixels or copies them from the active
		/// render target.
		/// </summary>
		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		// No pixels are kept: a PNG gives its width and height (IHDR); anything else is refused.
		public bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public sealed class RenderTexture : Texture {
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
		public static RenderTexture active { get; set; }
		public bool useMipMap { get; set; }
		public bool Create() { return true; }
		public void Release() { }
	}

	public sealed class MovieTexture : Texture {
		public float length = 1f;   // the host's (not Unity's): no video data, a movie plays this many seconds, unscaled
		internal bool playing;
		double endTime;
		AudioClip clip;
		public AudioClip audioClip { get { return clip ?? (clip = new AudioClip { name = name, length = length }); } }
		public bool isPlaying { get { return playing && Engine.realtime < endTime; } }
		public bool isReadyToPlay { get { return true; } }
		public void Play() { playing = true; endTime = Engine.realtime + length; }
		public void Stop() { playing = false; }
	}

	public sealed class AudioClip : Object {
		internal float length = 1f;   // no sound data: every clip plays for one second
		public bool isReadyToPlay { get { return true; } }
	}

	public sealed class Shader : Object {
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		internal Shader shader;
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		/// <summary>
		/// Only _Color is kept, and it is what color returns. Values set through the other calls
		/// are dropped, while Unity stores them on the material.
		/// </summary>
		public void SetColor(string propertyName, Color color) { if (propertyName == "_Color") this.color = color; }
		public void SetFloat(string propertyName, float value) { }
		public void SetTextureOffset(string propertyName, Vector2 offset) { }
		public void SetVector(string propertyName, Vector4 vector) { }
	}

	public sealed class Mesh : Object {
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public void Clear() {
			vertices = new Vector3[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; triangles = new int[0];
		}
		public Bounds bounds {
			get {
				if (vertices == null || vertices.Length == 0) return new Bounds();
				Vector3 min = vertices[0], max = vertices[0];
				foreach (var v in vertices) {
					min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
					max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
			// A set value is dropped here, so the bounds always come from the vertices, while
			// Unity keeps the value that was set.
			set { }
		}
	}
}
