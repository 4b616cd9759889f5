// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity 4): the owner object, the shortcut properties
// (renderer, collider, ...) through GetComponent, the obsolete `active`, `enabled` with OnEnable/OnDisable.
using System;
using UnityEngine.Host;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		internal override string GetName() { return go != null ? go.name : base.GetName(); }
		internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public bool active { get { return go.active; } set { go.active = value; } }

		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }
		public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }
		public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }
		public ParticleSystem particleSystem { get { return GetComponent(typeof(ParticleSystem)) as ParticleSystem; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() { return (T)(object)go.GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t, false); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return go.GetComponentsInChildren(t, includeInactive); }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.Refresh(this);
			}
		}
	}
}
