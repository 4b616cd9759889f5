// Stand-in for UnityEngine.Transform (Unity 4): hierarchy, Find/FindChild by path (placeholders under scene objects),
// GetChild, child enumeration; world position = parent position + local position, Euler angles add up, no matrices.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos, localEuler, localScl = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentTr; }
			set { SetParent(value, true); }
		}

		// Unity keeps the world position (and rotation) when the parent changes; keepWorld=false keeps the local values.
		internal void SetParent(Transform value, bool keepWorld) {
			if ((object)value == parentTr) return;
			for (var t = value; t != null; t = t.parentTr) if (t == this) return;
			var pos = position; var euler = WorldEuler();
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = value;
			if (value != null) value.children.Add(this);
			if (keepWorld) { position = pos; localEuler = euler - (value != null ? value.WorldEuler() : Vector3.zero); }
			Host.Engine.RefreshTree(go);
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 position {
			get { return parentTr != null ? parentTr.position + localPos : localPos; }
			set { localPos = parentTr != null ? value - parentTr.position : value; }
		}
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 lossyScale {
			get {
				var s = localScl;
				for (var t = parentTr; t != null; t = t.parentTr) s = new Vector3(s.x * t.localScl.x, s.y * t.localScl.y, s.z * t.localScl.z);
				return s;
			}
		}

		Vector3 WorldEuler() { return parentTr != null ? parentTr.WorldEuler() + localEuler : localEuler; }
		public Vector3 localEulerAngles { get { return Quaternion.Normalize(localEuler); } set { localEuler = value; } }
		public Vector3 eulerAngles {
			get { return Quaternion.Normalize(WorldEuler()); }
			set { localEuler = parentTr != null ? value - parentTr.WorldEuler() : value; }
		}
		public Quaternion localRotation {
			get { return new Quaternion { euler = localEuler }; }
			set { localEuler = value.euler; }
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { localEuler = localEuler + new Vector3(xAngle, yAngle, zAngle); }

		public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4(); } }
		public Vector3 InverseTransformPoint(Vector3 position) { return position - this.position; }

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) {
			// under a placeholder host the scene's unnamed children (e.g. a text's shadow) are blank placeholders
			while (index >= children.Count && index >= 0 && go.host && !go.asset && !go.destroyed) {
				var blank = new GameObject(children.Count.ToString());
				blank.host = true;
				blank.tr.SetParent(this, false);
			}
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}
		public bool IsChildOf(Transform parent) {
			for (var t = this; t != null; t = t.parentTr) if (t == parent) return true;
			return false;
		}

		// Walks "a/b/c" from here; under a placeholder host a missing step is created as a blank child.
		public Transform Find(string name) {
			var t = this;
			foreach (var step in name.Split('/')) {
				if (step.Length == 0) continue;
				Transform next = null;
				foreach (var c in t.children) if (c.go.name == step) { next = c; break; }
				if (next == null) {
					if (!t.go.host || t.go.asset || t.go.destroyed) return null;
					var blank = new GameObject(step);
					blank.host = true;
					blank.tr.SetParent(t, false);
					next = blank.tr;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		// Like Unity's, the enumerator walks the live child list by index.
		public IEnumerator GetEnumerator() { return new ChildEnumerator(this); }
		sealed class ChildEnumerator : IEnumerator {
			readonly Transform owner; int index = -1;
			public ChildEnumerator(Transform owner) { this.owner = owner; }
			public object Current { get { return owner.children[index]; } }
			public bool MoveNext() { return ++index < owner.children.Count; }
			public void Reset() { index = -1; }
		}
	}

	// Unity's own exception type, for the errors the engine raises.
	class UnityException : Exception {
		public UnityException(string message) : base(message) { }
	}
}
