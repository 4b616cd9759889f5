// Stand-in for UnityEngine.Object (Unity 4): name, destroyed objects equal null, Destroy at the end of the frame,
// Instantiate as a deep copy of the object tree, FindObjectsOfType(All).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Host;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objectName;

		public string name {
			get { return GetName(); }
			set { SetName(value); }
		}
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public override string ToString() { return (destroyed ? "null" : name) + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.destroyed; }
		public static bool operator ==(Object x, Object y) {
			if ((object)x == null) return (object)y == null || y.destroyed;
			if ((object)y == null) return x.destroyed;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (obj) Engine.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static Object FindObjectOfType(Type type) {
			var all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type, false); }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindObjects(type, true); }

		public static Object Instantiate(Object original) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Cloner.Clone(go, out _);
			if (original is Component c) {
				Cloner.Clone(c.gameObject, out var map);
				return map[c];
			}
			var copy = (Object)original.MemberwiseClone();
			copy.destroyed = false;
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}

	// Deep copy of an object tree for Instantiate: components' fields are copied by reflection, references that point
	// inside the copied tree are redirected to the copies.
	static class Cloner {
		internal static GameObject Clone(GameObject original, out Dictionary<Object, Object> map) {
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			var copy = CopyTree(original, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			copy.name = original.name + "(Clone)";
			Engine.RefreshTree(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
			var dst = new GameObject(src.name);
			dst.activeSelfFlag = src.activeSelfFlag;
			dst.layer = src.layer;
			var s = src.transform; var d = dst.transform;
			d.localPos = s.localPos; d.localScl = s.localScl; d.localEuler = s.localEuler;
			map[src] = dst; map[s] = d;
			if (parent != null) d.SetParent(parent, false);
			foreach (var c in src.components.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (var child in s.children.ToArray()) CopyTree(child.gameObject, d, map, pairs);
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				// Every instance field is carried over, private ones included, whereas Unity's
				// Instantiate copies only serialized fields (public, or marked SerializeField) and
				// leaves other private fields at the new instance's own values.
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) { f.SetValue(dst, null); continue; }
					f.SetValue(dst, CopyValue(f.GetValue(src), f.GetValue(dst), map));
				}
			}
		}

		static object Redirect(object v, Dictionary<Object, Object> map) {
			return v is Object o && map.TryGetValue(o, out var n) ? n : v;
		}

		// Values and UnityEngine.Object references are copied (redirected into the copy), arrays and Lists are copied;
		// any other object keeps the fresh instance's own value (as Unity, which does not copy what it cannot serialize).
		static object CopyValue(object v, object fresh, Dictionary<Object, Object> map) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return Redirect(v, map);
			if (v is Array a) {
				var copy = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Redirect(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var item in list) copy.Add(Redirect(item, map));
				return copy;
			}
			return fresh ?? v;
		}
	}
}
