// Stand-in for the Unity player loop, with the host API that the console player and the tests call (not a Unity
// type): world reset, scene loading, frames (Start, Update, coroutines, LateUpdate, OnGUI, destroys, time), input, GUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Host {
	public static class Engine {
		public static string DataPath = AppContext.BaseDirectory;
		public static Action<string> Log = Console.WriteLine;
		public static int Errors;
		public static Dictionary<Type, Type> ConcreteTypes = new Dictionary<Type, Type> {
			{ typeof(Collider), typeof(BoxCollider) },
			{ typeof(Renderer), typeof(MeshRenderer) },
		};
		public static Vector3 MousePosition;
		public static List<string> GuiLabels = new List<string>();
		public static bool QuitRequested;
		public static List<string> OpenedUrls = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();          // live, not assets, creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static double time, realtime;
		internal static float timeScale = 1f;
		internal static int frameCount;
		internal static bool inFrame, sceneMode, afterEndOfFrame;

		// input: what the host set for the next frame, and what this frame sees
		static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static string textNext = "";
		internal static string text = "";
		internal static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static readonly bool[] mouseDownNext = new bool[3], mouseUpNext = new bool[3];

		// immediate-mode GUI: requests for the next pass, and those of the running pass
		static List<string> pressesNext = new List<string>();
		internal static List<string> presses = new List<string>();
		static Dictionary<int, string> textsNext = new Dictionary<int, string>();
		internal static Dictionary<int, string> texts = new Dictionary<int, string>();
		internal static int textFieldIndex;
		internal static Dictionary<string, int> buttonCounts = new Dictionary<string, int>();
		static Dictionary<int, float> slidersNext = new Dictionary<int, float>();
		internal static Dictionary<int, float> sliders = new Dictionary<int, float>();
		internal static int sliderIndex;

		public static void Reset() {
			foreach (var go in objects) Forget(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear();
			Resources.Clear();
			time = realtime = 0; timeScale = 1f; frameCount = 0;
			inFrame = sceneMode = afterEndOfFrame = false;
			keysNext.Clear(); keys.Clear(); textNext = text = "";
			for (int i = 0; i < 3; i++) mouse[i] = mouseDown[i] = mouseUp[i] = mouseDownNext[i] = mouseUpNext[i] = false;
			MousePosition = Vector3.zero;
			pressesNext.Clear(); presses.Clear(); textsNext.Clear(); texts.Clear(); slidersNext.Clear(); sliders.Clear();
			GuiLabels = new List<string>();
			Errors = 0; QuitRequested = false; OpenedUrls.Clear();
			Screen.Reset(); Random.Reset();
		}
		static void Forget(GameObject go) {
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
		}

		public static void BeginScene() { sceneMode = true; }
		public static void EndScene() {
			sceneMode = false;
			var scene = objects.FindAll(go => go.deferred);
			foreach (var go in scene) go.deferred = false;
			foreach (var go in scene)
				foreach (var c in go.components.ToArray()) Refresh(c);
		}

		public static GameObject[] Roots {
			get { return objects.FindAll(go => !go.destroyed && go.tr.parentTr == null).ToArray(); }
		}

		// like GameObject.Find but also inactive, no placeholders; "name#k" is the k-th of same-named children
		public static GameObject FindPath(string path) {
			var t = Walk(null, path);
			return t != null ? t.go : null;
		}

		// The path "a/b#k/c" walked down from a transform (from the scene roots when null), without placeholders.
		internal static Transform Walk(Transform from, string path) {
			foreach (var step in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				string name = step;
				int k = 0, hash = name.LastIndexOf('#');
				if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash); else k = 0;
				Transform next = null;
				foreach (var c in from != null ? from.children : objects.FindAll(go => !go.destroyed && go.tr.parentTr == null).ConvertAll(go => go.tr))
					if (c.go.name == name && k-- == 0) { next = c; break; }
				if (next == null) return null;
				from = next;
			}
			return from;
		}

		public static void SetMouseButton(int button, bool down) {
			if (mouse[button] == down) return;
			mouse[button] = down;
			if (down) mouseDownNext[button] = true; else mouseUpNext[button] = true;
		}
		public static void PressKey(KeyCode key) { keysNext.Add(key); }
		public static void TypeText(string text) {
			textNext += text;
			if (text.IndexOf('\n') >= 0) keysNext.Add(KeyCode.Return);
			if (text.IndexOf('\b') >= 0) keysNext.Add(KeyCode.Backspace);
		}

		public static bool SendMouseMessage(GameObject go, string message) {
			if (!go || !go.activeInHierarchy) return false;
			if (go.components.Exists(c => c is Collider col && !col.enabled)) return false;   // a switched-off collider takes no mouse
			bool any = false;
			foreach (var c in go.components.ToArray()) {
				if (c is MonoBehaviour mb && mb.live && !mb.destroyed && FindMethod(mb.GetType(), message) != null) {
					any = true;
					Call(mb, message);
				}
			}
			return any;
		}

		public static void PressGuiButton(string label) { pressesNext.Add(label); }
		public static void SetGuiText(int n, string text) { textsNext[n] = text; }
		public static void SetGuiSlider(int n, float value) { slidersNext[n] = value; }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Wait(float seconds) { Frames((int)Math.Round(seconds * 30.0)); }

		public static void Frame() {
			inFrame = true; afterEndOfFrame = false;
			// A key fed by PressKey or TypeText is seen in exactly one frame and then cleared. So
			// GetKey cannot report a key held over several frames the way Unity does.
			var k = keys; keys = keysNext; keysNext = k; keysNext.Clear();
			text = textNext; textNext = "";
			for (int i = 0; i < 3; i++) {
				mouseDown[i] = mouseDownNext[i]; mouseUp[i] = mouseUpNext[i];
				mouseDownNext[i] = mouseUpNext[i] = false;
			}

			for (bool more = true; more; ) {
				more = false;
				foreach (var b in behaviours.ToArray())
					if (b.live && !b.started && !b.destroyed) { b.started = true; more = true; Call(b, "Start"); }
			}
			foreach (var b in behaviours.ToArray()) if (b.live && b.started && !b.destroyed) Call(b, "Update");
			RunCoroutines(false);
			foreach (var b in behaviours.ToArray()) if (b.live && b.started && !b.destroyed) Call(b, "LateUpdate");

			presses = pressesNext; pressesNext = new List<string>();
			texts = textsNext; textsNext = new Dictionary<int, string>();
			sliders = slidersNext; slidersNext = new Dictionary<int, float>();
			textFieldIndex = sliderIndex = 0;
			buttonCounts.Clear();
			GuiLabels = new List<string>();
			// OnGUI runs once per frame here, and button, text and slider requests are matched
			// within this single pass. Unity calls OnGUI several times per frame: for layout, for
			// repaint and for each input event.
			foreach (var b in behaviours.ToArray()) if (b.live && b.started && !b.destroyed) Call(b, "OnGUI");
			foreach (var p in presses) Log("GUI: no button \"" + p + "\" in this pass");
			presses.Clear(); texts.Clear(); sliders.Clear();

			RunCoroutines(true);
			afterEndOfFrame = true;

			var due = pendingDestroys.FindAll(p => p.Value <= time + 1e-6);
			pendingDestroys.RemoveAll(p => p.Value <= time + 1e-6);
			foreach (var p in due) DestroyNow(p.Key);
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);

			keys.Clear(); text = "";
			for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
			// Game time advances by a fixed 1/30 second times timeScale per frame, whereas Unity's
			// step follows the real frame rate; for example, 45 frames at timeScale 0.5 move time
			// by 0.75 seconds.
			time += timeScale / 30.0;
			// Real time likewise advances a fixed 1/30 second per frame rather than following the
			// wall clock as Unity's real time does.
			realtime += 1 / 30.0;
			frameCount++;
			inFrame = false;
		}

		// ---- objects and life cycle (internal: the rest of the stand-ins use these) ----

		internal static void Register(GameObject go) {
			if (go.asset) return;
			objects.Add(go);
			if (sceneMode) { go.host = true; go.deferred = true; }
		}

		// The concrete component type that a placeholder host gets for a GetComponent of this type, or null.
		internal static Type ConcreteType(Type type) {
			if (ConcreteTypes.TryGetValue(type, out var concrete)) return concrete;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour)
				|| type == typeof(MonoBehaviour) || type == typeof(Transform)) return null;
			return type;
		}

		// Brings a script's state in line with its object: Awake once when first active, OnEnable/OnDisable on changes;
		// coroutines stop when the object goes inactive.
		internal static void Refresh(Component c) {
			var mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.go.asset || mb.go.deferred) return;
			if (!mb.go.activeInHierarchy) {
				StopCoroutines(mb);
				if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
				return;
			}
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			bool on = !mb.destroyed && mb.go.activeInHierarchy && mb.enabledFlag;
			if (on && !mb.live) { mb.live = true; Call(mb, "OnEnable"); }
			else if (!on && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
		}
		internal static void RefreshTree(GameObject go) {
			foreach (var c in go.components.ToArray()) Refresh(c);
			foreach (var child in go.tr.children.ToArray()) RefreshTree(child.go);
		}

		internal static void DestroyNow(Object obj) {
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject asset && asset.asset || obj is Component part && part.go.asset) {
				Log("Error: Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (obj is GameObject go) {
				var nodes = new List<GameObject>();
				Collect(go.tr, nodes);
				foreach (var n in nodes)
					foreach (var c in n.components.ToArray())
						if (c is MonoBehaviour mb) {
							StopCoroutines(mb);
							if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
						}
				foreach (var n in nodes)
					foreach (var c in n.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				foreach (var n in nodes) Forget(n);
				if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
			}
			else if (obj is Transform t) Log("Can't destroy Transform component of '" + t.name + "'.");
			else if (obj is Component c) {
				if (c is MonoBehaviour mb) {
					StopCoroutines(mb);
					if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void Collect(Transform t, List<GameObject> nodes) {
			nodes.Add(t.go);
			foreach (var c in t.children) Collect(c, nodes);
		}

		internal static Object[] FindObjects(Type type, bool includeInactive) {
			var found = new List<Object>();
			foreach (var go in objects)
				if (!go.destroyed && (includeInactive || go.activeInHierarchy)) Add(go, type, found);
			if (includeInactive)
				foreach (var asset in Resources.Assets()) {
					var nodes = new List<GameObject>();
					Collect(asset.tr, nodes);
					foreach (var n in nodes) Add(n, type, found);
				}
			var result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}
		static void Add(GameObject go, Type type, List<Object> found) {
			if (type.IsInstanceOfType(go)) found.Add(go);
			foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
		}

		// ---- magic methods ----

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name) {
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, Type.EmptyTypes, null);
			return methods[(type, name)] = m;
		}
		// Calls a magic method if the script has it; an IEnumerator result runs as a coroutine; exceptions are printed.
		internal static void Call(MonoBehaviour b, string name) {
			var m = FindMethod(b.GetType(), name);
			if (m == null) return;
			try {
				// Any magic method that returns an IEnumerator starts a coroutine here, Awake and
				// Update included, while Unity runs such a result as a coroutine for Start and
				// certain event messages but not for Awake or Update.
				if (m.Invoke(b, null) is IEnumerator routine) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
			catch (Exception ex) { Report(ex); }
		}
		internal static void Report(Exception ex) {
			Errors++;
			var trace = ex.StackTrace ?? "";
			int eol = trace.IndexOf('\n');
			Log("Exception: " + ex.GetType().FullName + ": " + ex.Message + " " + (eol >= 0 ? trace.Substring(0, eol) : trace).Trim());
		}

		// ---- coroutines ----

		// Runs a coroutine until it yields something that waits, or ends.
		internal static void Step(Coroutine c) {
			c.readyFrame = 0; c.resumeTime = -1; c.endOfFrame = false; c.waitFor = null;
			while (!c.done) {
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Report(ex); c.done = true; return; }
				if (c.done) return;
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				int next = inFrame ? frameCount + 1 : frameCount;
				if (y is WaitForEndOfFrame) {
					c.endOfFrame = true;
					c.readyFrame = inFrame && !afterEndOfFrame ? frameCount : next;
				}
				else {
					c.readyFrame = next;
					if (y is WaitForSeconds w) c.resumeTime = time + w.seconds;
					else if (y is Coroutine other) c.waitFor = other;
				}
				return;
			}
		}
		static void RunCoroutines(bool endOfFrame) {
			foreach (var c in coroutines.ToArray()) {
				if (c.done) continue;
				if (!c.owner || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (c.endOfFrame != endOfFrame || c.readyFrame > frameCount) continue;
				if (c.resumeTime >= 0 && time + 1e-5 < c.resumeTime) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
		internal static void StopCoroutines(MonoBehaviour b) {
			foreach (var c in coroutines) if (c.owner == (object)b) c.done = true;
		}
	}
}
