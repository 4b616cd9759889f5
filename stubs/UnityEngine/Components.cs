// Stand-in for Unity 4's built-in components that the game touches: Renderer (Mesh/SkinnedMesh/Sprite), MeshFilter,
// Collider/BoxCollider, Camera (1:1 screen/world), and particles and animations that only keep their state.
using System;
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine {
	public class Renderer : Component {
		internal bool enabledFlag = true;
		internal Material mat;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		// No mesh is drawn: the bounds are a point at the object's position.
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material material {
			get { return mat ?? (mat = new Material((Shader)null) { name = name }); }
			set { mat = value; }
		}
		public Material sharedMaterial { get { return material; } set { mat = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public sealed class SpriteRenderer : Renderer {
		internal Color col = Color.white;
		public Color color { get { return col; } set { col = value; } }
	}

	public sealed class MeshFilter : Component {
		internal Mesh m;
		/// <summary>
		/// Returns the shared mesh itself, or a new empty one, not the copy that Unity makes on
		/// first access.
		/// </summary>
		public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
		public Mesh sharedMesh { get { return m; } set { m = value; } }
	}

	public class Collider : Component {
		internal bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public Bounds bounds { get { return GetBounds(); } }
		internal virtual Bounds GetBounds() { return new Bounds(transform.position, Vector3.zero); }
	}

	public sealed class BoxCollider : Collider {
		internal Vector3 c, s = Vector3.one;
		public Vector3 center { get { return c; } set { c = value; } }
		public Vector3 size { get { return s; } set { s = value; } }
		public Vector3 extents { get { return s * 0.5f; } set { s = value * 2f; } }
		internal override Bounds GetBounds() {
			var l = transform.lossyScale;
			return new Bounds(transform.position + new Vector3(c.x * l.x, c.y * l.y, c.z * l.z),
				new Vector3(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y), Math.Abs(s.z * l.z)));
		}
	}

	public enum CameraClearFlags { SolidColor = 2, Depth = 3 }

	public sealed class Camera : Behaviour {
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// Draws nothing, where Unity renders the camera's view.
		/// </summary>
		public void Render() { }

		// The main camera: the first enabled camera on an active object named like one, else the first enabled camera.
		public static Camera main {
			// Unity goes by the MainCamera tag instead and gives null when no camera has it; this
			// stub falls back to any enabled camera.
			get {
				Camera first = null;
				foreach (var go in Engine.objects) {
					if (go.destroyed || !go.activeInHierarchy) continue;
					var cam = go.FindComponent(typeof(Camera)) as Camera;
					if (cam == null || !cam.enabled) continue;
					if (go.name == "cam_main" || go.name == "Main Camera") return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera current { get { return main; } }

		/// <summary>
		/// Screen and world points are the same here, where Unity projects them through the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1)); }
	}

	public sealed class ParticleSystem : Component {
		internal bool playing, emission = true;
		public bool isPlaying { get { return playing; } }
		public bool enableEmission { get { return emission; } set { emission = value; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class ParticleEmitter : Component {
		internal bool emitting;
		internal int emitted;   // Emit() calls; no particle lives, so particleCount stays 0
		public bool emit { get { return emitting; } set { emitting = value; } }
		public int particleCount { get { return 0; } }
		public void Emit() { emitted++; }
	}

	public sealed class AnimationState {
		public float speed { get; set; } = 1f;
		public float time { get; set; }
	}

	public class Animation : Behaviour {
		internal bool playing;
		internal string played;   // the last clip asked for ("" = the default clip)
		internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public bool isPlaying { get { return playing; } }
		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState();
				return s;
			}
		}
		public bool Play() { return Play(""); }
		/// <summary>
		/// Always true and never checks that the clip exists; Unity returns false when it cannot
		/// play it.
		/// </summary>
		public bool Play(string animation) { played = animation; playing = true; return true; }
		public void Stop() { playing = false; }
	}

	public sealed class RuntimeAnimatorController : Object { }

	public sealed class Animator : Behaviour {
		internal string state;   // the last state played
		internal Dictionary<int, bool> bools = new Dictionary<int, bool>();
		internal string trigger;   // the last trigger set
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public void Play(string stateName) { state = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
		public void SetBool(int id, bool value) { bools[id] = value; }
		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
		public void SetTrigger(string name) { trigger = name; }
		public static int StringToHash(string name) {
			unchecked {
				int h = (int)2166136261;
				foreach (char ch in name) h = (h ^ ch) * 16777619;
				return h;
			}
		}
	}
}
