// Stand-in for UnityEngine.Resources (Unity 4): Load(path, type) gives a GameObject from the prefab placeholder file
// DataPath/Assets/Resources/<path>.prefab (or null), and a blank placeholder for textures, audio and other assets.
// Also the prefab placeholder reader (internal class Prefab) that the rest of the stand-ins may reuse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine.Host;

namespace UnityEngine {
	public sealed class Resources {
		static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance) {
			var type = systemTypeInstance;
			if (type == typeof(GameObject) || type == typeof(Object)) return Prefab.Load(path);
			if (typeof(Component).IsAssignableFrom(type)) {
				var go = Prefab.Load(path);
				return go != null ? go.FindComponent(type) : null;
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
			var key = type.FullName + ":" + path;
			if (!blanks.TryGetValue(key, out var blank)) {
				blank = (Object)Activator.CreateInstance(type, true);
				blank.name = path.Substring(path.LastIndexOf('/') + 1);
				blanks[key] = blank;
			}
			return blank;
		}

		internal static void Clear() {
			foreach (var o in blanks.Values) o.destroyed = true;
			blanks.Clear();
			Prefab.Clear();
		}
		internal static IEnumerable<GameObject> Assets() { return Prefab.cache.Values.Where(go => go != null); }
	}

	// Reads the prefab placeholder format (see the team contract): <object name= active= x= y= z=> with <component type=
	// field=value ...> and <object> children in order. Values: numbers, bools, enum names, "x,y[,z]" vectors, "r,g,b,a"
	// colors, ';'-separated arrays and Lists, "@" / "@a/b" references inside the prefab, "res:Path" for Resources.Load.
	internal static class Prefab {
		internal static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

		internal static void Clear() {
			foreach (var go in cache.Values) if (go != null) go.destroyed = true;
			cache.Clear();
		}

		// The asset at Resources path `path` (loaded once; not in the scene, never awake); null when there is no file.
		internal static GameObject Load(string path) {
			if (cache.TryGetValue(path, out var go)) return go;
			var file = Path.Combine(Engine.DataPath, "Assets", "Resources", path + ".prefab");
			if (!File.Exists(file)) return cache[path] = null;
			try {
				return Read(XDocument.Load(file).Root, true, root => cache[path] = root);
			}
			catch (Exception ex) {
				Engine.Log("Error: prefab " + file + ": " + ex.Message);
				return cache[path] = null;
			}
		}

		// Builds the object tree of an <object> element: an asset (asset=true) or ordinary objects in the scene (not awake
		// until the caller refreshes them). `built` sees the root before the fields are set (for self references).
		internal static GameObject Read(XElement element, bool asset, Action<GameObject> built = null) {
			var fields = new List<KeyValuePair<object, XAttribute>>();
			var root = Build(element, null, asset, fields);
			built?.Invoke(root);
			foreach (var f in fields) SetMember(f.Key, f.Value.Name.LocalName, f.Value.Value, root);
			return root;
		}

		static GameObject Build(XElement e, Transform parent, bool asset, List<KeyValuePair<object, XAttribute>> fields) {
			var go = new GameObject((string)e.Attribute("name") ?? "", asset);
			go.activeSelfFlag = !string.Equals((string)e.Attribute("active"), "false", StringComparison.OrdinalIgnoreCase);
			go.tr.localPos = new Vector3(Float(e, "x"), Float(e, "y"), Float(e, "z"));
			if (parent != null) go.tr.SetParent(parent, false);
			foreach (var child in e.Elements()) {
				if (child.Name.LocalName == "object") { Build(child, go.tr, asset, fields); continue; }
				if (child.Name.LocalName != "component") continue;
				var typeName = (string)child.Attribute("type");
				var type = FindType(typeName);
				if (type == null || !typeof(Component).IsAssignableFrom(type)) {
					Engine.Log("Error: prefab object " + go.name + ": unknown component type " + typeName);
					continue;
				}
				var c = go.AddComponent(type);
				foreach (var a in child.Attributes())
					if (a.Name.LocalName != "type") fields.Add(new KeyValuePair<object, XAttribute>(c, a));
			}
			return go;
		}
		static float Float(XElement e, string name) {
			var v = (string)e.Attribute(name);
			return v == null ? 0f : float.Parse(v, CultureInfo.InvariantCulture);
		}

		// A type by name: the game's assembly (Assembly-CSharp) first, then the stand-ins (global, then UnityEngine.*).
		internal static Type FindType(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			var game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
			if (game == null) try { game = Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
			var stubs = typeof(Object).Assembly;
			return game?.GetType(name) ?? stubs.GetType(name) ?? stubs.GetType("UnityEngine." + name);
		}

		// Sets a public or private instance field (or settable property) by name from its text form.
		internal static bool SetMember(object target, string name, string text, GameObject root) {
			for (var t = target.GetType(); t != null; t = t.BaseType) {
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				var f = t.GetField(name, flags);
				if (f != null) { f.SetValue(target, Convert(text, f.FieldType, root)); return true; }
				var p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(text, p.PropertyType, root)); return true; }
			}
			Engine.Log("Error: prefab: " + target.GetType().Name + " has no field " + name);
			return false;
		}

		internal static object Convert(string text, Type type, GameObject root) {
			var inv = CultureInfo.InvariantCulture;
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text.Trim(), true);
			if (type == typeof(bool)) return text.Trim() == "1" || bool.Parse(text.Trim());
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color)) {
				var n = text.Split(',').Select(s => float.Parse(s, inv)).ToArray();
				float At(int i, float d) => i < n.Length ? n[i] : d;
				if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
				if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
				return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
			}
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = text.Length == 0 ? new string[0] : text.Split(';');
				if (type.IsArray) {
					var array = Array.CreateInstance(element, items.Length);
					for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], element, root), i);
					return array;
				}
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in items) list.Add(Convert(item, element, root));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type)) {
				text = text.Trim();
				if (text.StartsWith("res:")) return Resources.Load(text.Substring(4), type);
				if (!text.StartsWith("@")) return null;
				var node = root.tr;
				foreach (var step in text.Substring(1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
					node = node.children.FirstOrDefault(c => c.go.name == step);
					if (node == null) { Engine.Log("Error: prefab " + root.name + ": no object " + text); return null; }
				}
				if (type == typeof(GameObject) || type == typeof(Object)) return node.go;
				if (type == typeof(Transform)) return node;
				return node.go.FindComponent(type);
			}
			return System.Convert.ChangeType(text.Trim(), type, inv);
		}
	}
}
