// Stand-in for UnityEngine.GameObject (Unity 4): component list (Transform first), active state with the life-cycle
// calls it implies, GetComponent/AddComponent (placeholders on scene objects), Find by path.
using System;
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform tr;
		internal bool activeSelfFlag = true;
		internal bool asset;      // loaded by Resources.Load: never awake, not in the scene
		internal bool host;       // scene object or placeholder under one: missing children/components are made on demand
		internal bool deferred;   // created between Engine.BeginScene and EndScene: Awake waits for EndScene
		int layerValue;

		public GameObject(string name) : this(name, false) { }
		internal GameObject() : this("New Game Object", false) { }

		internal GameObject(string name, bool asset) {
			this.name = name;
			this.asset = asset;
			tr = new Transform();
			Attach(tr);
			Engine.Register(this);
		}

		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && !asset) Engine.behaviours.Add(mb);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get { return layerValue; } set { layerValue = value; } }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy {
			get { return !asset && activeSelfFlag && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.RefreshTree(this);
		}
		public void SetActiveRecursively(bool state) {
			SetAll(tr, state);
			Engine.RefreshTree(this);
		}
		static void SetAll(Transform t, bool state) {
			t.go.activeSelfFlag = state;
			foreach (var c in t.children) SetAll(c, state);
		}

		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }
		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }

		public Component AddComponent(Type componentType) {
			if (componentType == typeof(Transform)) return tr;
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (host || asset) Serialization.Init(c);
			Engine.Refresh(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// The first component of that type, without placeholders.
		internal Component FindComponent(Type type) {
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(Type type) {
			var c = FindComponent(type);
			// On a scene object, or on a placeholder under one, a missing component is created on
			// the spot: Collider becomes BoxCollider, Renderer becomes MeshRenderer, and an
			// abstract or base type gives none. So this stub can return a component where Unity
			// returns null.
			if (c == null && host && !destroyed) {
				var concrete = Engine.ConcreteType(type);
				if (concrete != null) c = AddComponent(concrete);
			}
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponentInChildren(Type type) {
			var all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			var found = new List<Component>();
			Collect(tr, type, includeInactive, found);
			var result = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}
		static void Collect(Transform t, Type type, bool includeInactive, List<Component> found) {
			if (!includeInactive && !t.go.activeInHierarchy) return;
			foreach (var c in t.go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (var child in t.children) Collect(child, type, includeInactive, found);
		}

		// "/A/B" or "A/B": root A (active), then its child path; a plain name: any active object of that name.
		public static GameObject Find(string name) {
			if (name.IndexOf('/') < 0) {
				foreach (var go in Engine.objects) if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
				return null;
			}
			var path = name.TrimStart('/');
			int cut = path.IndexOf('/');
			var rootName = cut < 0 ? path : path.Substring(0, cut);
			foreach (var go in Engine.objects) {
				if (go.destroyed || go.tr.parentTr != null || go.name != rootName || !go.activeSelfFlag) continue;
				var t = cut < 0 ? go.tr : go.tr.Find(path.Substring(cut + 1));
				return t != null && t.go.activeInHierarchy ? t.go : null;
			}
			return null;
		}
	}
}
