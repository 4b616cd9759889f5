// Stand-in for LevelSerializer (Unity Serializer): saves the fields of the script components in an object tree to
// bytes (UTF-8 JSON) or to a file in the player's folder, and loads them back onto the same live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.Host;
using Object = UnityEngine.Object;

public static class LevelSerializer
{
	public static string companyName = "8floor";
	public static string productName = "ElvenLegend2";
	public static string slash = "\\";

	internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
	{
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
	};
	static readonly Dictionary<Type, Dictionary<string, FieldInfo>> fieldsOf = new Dictionary<Type, Dictionary<string, FieldInfo>>();

	// the folder where the game keeps the player's files, built as the game builds it
	static string Folder
	{
		get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + slash + companyName + slash + productName + slash; }
	}

	public static byte[] SaveObjectTree(GameObject rootOfTree)
	{
		return Encoding.UTF8.GetBytes(new TreeWriter(rootOfTree.transform).Write().ToJsonString(Json));
	}

	public static void SaveObjectTreeToFile(string filename, GameObject rootOfTree)
	{
		string path = Folder + filename;
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir))
			Directory.CreateDirectory(dir);
		File.WriteAllBytes(path, SaveObjectTree(rootOfTree));
	}

	public static void LoadObjectTreeFromFile(string filename, Action<LevelLoader> onComplete = null)
	{
		LoadObjectTree(File.ReadAllBytes(Folder + filename), onComplete);
	}

	public static LevelLoader LoadObjectTree(byte[] data, Action<LevelLoader> onComplete = null)
	{
		LevelLoader loader = new LevelLoader(data);
		loader.Load();
		if (onComplete != null)
			onComplete(loader);
		return loader;
	}

	// The saved fields of a type by name (the most derived wins): public ones, all of a [SerializeAll] class and of a
	// struct; not [NonSerialized], [DoNotSerialize] or delegates; for a component not the engine's own.
	internal static Dictionary<string, FieldInfo> Fields(Type type)
	{
		Dictionary<string, FieldInfo> fields;
		if (fieldsOf.TryGetValue(type, out fields))
			return fields;
		fields = new Dictionary<string, FieldInfo>();
		bool all = type.IsValueType || type.IsDefined(typeof(SerializeAll), true);
		for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && (type.IsValueType || !IsEngineType(t)); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((all || f.IsPublic) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsDefined(typeof(DoNotSerialize), true)
					&& !typeof(Delegate).IsAssignableFrom(f.FieldType) && !fields.ContainsKey(f.Name))
					fields.Add(f.Name, f);
		return fieldsOf[type] = fields;
	}

	internal static bool IsEngineType(Type t)
	{
		return t.Assembly == typeof(LevelSerializer).Assembly;
	}

	// a [Serializable] class of the game (not of the engine or of the framework)
	internal static bool IsSavedClass(Type t)
	{
		return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(t) && t.Assembly != typeof(object).Assembly
			&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
	}

	// A path from a root ("" = the root itself; from null: the scene's roots) made of child names; the k-th (k > 0)
	// of several same-named siblings, or a name that holds '#', gets "#k".
	internal static string PathOf(Transform t, Transform root)
	{
		string path = null;
		for (; t != null && t != root; t = t.parent)
		{
			IEnumerable<Transform> siblings = t.parent != null ? (IEnumerable<Transform>)t.parent.children : Roots();
			int k = 0;
			foreach (Transform s in siblings)
			{
				if (s == t)
					break;
				if (s.name == t.name)
					k++;
			}
			string segment = k > 0 || t.name.Contains("#") ? t.name + "#" + k : t.name;
			path = path == null ? segment : segment + "/" + path;
		}
		return path ?? "";
	}

	static IEnumerable<Transform> Roots()
	{
		foreach (GameObject go in Engine.Roots)
			yield return go.transform;
	}

	// the components of an object with the type's name, the index-th of them
	internal static Component ComponentOf(GameObject go, string typeName, int index)
	{
		foreach (Component c in go.components)
			if (c.GetType().FullName == typeName && index-- == 0)
				return c;
		return null;
	}

	internal static int IndexOf(Component component)
	{
		int index = 0;
		foreach (Component c in component.gameObject.components)
		{
			if (c == component)
				break;
			if (c.GetType() == component.GetType())
				index++;
		}
		return index;
	}

	// Writes {"root": path of the root from the scene, "objects": [{"path", "components": [{"type", "index",
	// "fields": {name: value}}]}]}. Values: JSON numbers/strings/bools, enums by name, byte[] in base64, arrays and
	// Lists as JSON arrays, structs and [Serializable] objects as objects of their fields ("$type" when the runtime
	// type differs), references to objects of the tree as {"$ref": path, "$type": component type, "$i": index}.
	// A field whose value cannot be saved (a reference outside the tree, an unknown type, a cycle) is left out.
	sealed class TreeWriter
	{
		readonly Transform root;
		readonly JsonArray objects = new JsonArray();
		readonly HashSet<object> open = new HashSet<object>(ReferenceEqualityComparer.Instance);

		public TreeWriter(Transform root)
		{
			this.root = root;
		}

		public JsonObject Write()
		{
			Walk(root);
			return new JsonObject { ["root"] = PathOf(root, null), ["objects"] = objects };
		}

		void Walk(Transform t)
		{
			JsonArray components = new JsonArray();
			foreach (Component c in t.gameObject.components)
				if (c && !IsEngineType(c.GetType()))
					components.Add(new JsonObject { ["type"] = c.GetType().FullName, ["index"] = IndexOf(c), ["fields"] = EncodeFields(c, c.GetType()) });
			if (components.Count > 0)
				objects.Add(new JsonObject { ["path"] = PathOf(t, root), ["components"] = components });
			foreach (Transform child in t.children)
				Walk(child);
		}

		JsonObject EncodeFields(object o, Type type)
		{
			JsonObject fields = new JsonObject();
			foreach (FieldInfo f in Fields(type).Values)
			{
				JsonNode node;
				if (Encode(f.GetValue(o), f.FieldType, out node))
					fields[f.Name] = node;
			}
			return fields;
		}

		bool Encode(object value, Type declared, out JsonNode node)
		{
			node = null;
			if (value == null)
				return true;
			Type t = value.GetType();
			if (value is Object)
				return EncodeReference((Object)value, out node);
			if (t.IsEnum)
				node = value.ToString();
			else if (value is string || t.IsPrimitive || value is decimal)
				node = JsonSerializer.SerializeToNode(value, t, Json);
			else if (value is byte[])
				node = Convert.ToBase64String((byte[])value);
			else
			{
				if (!t.IsValueType && !open.Add(value))
					return false;
				try
				{
					Type element = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
						: value is IList && t.IsGenericType ? t.GetGenericArguments()[0] : null;
					if (element != null)
					{
						JsonArray items = new JsonArray();
						foreach (object item in (IList)value)
						{
							JsonNode n;
							if (!Encode(item, element, out n))
								return false;
							items.Add(n);
						}
						node = items;
					}
					else if (t.IsValueType && !t.IsPointer || IsSavedClass(t))
					{
						JsonObject fields = EncodeFields(value, t);
						if (t != declared && !t.IsValueType)
							fields["$type"] = t.AssemblyQualifiedName;
						node = fields;
					}
					else
						return false;
				}
				finally
				{
					open.Remove(value);
				}
			}
			return true;
		}

		bool EncodeReference(Object o, out JsonNode node)
		{
			node = null;
			if (!o)
				return true;
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go == null)
				return false;
			Transform t = go.transform;
			while (t != null && t != root)
				t = t.parent;
			if (t == null)
				return false;
			JsonObject r = new JsonObject { ["$ref"] = PathOf(go.transform, root) };
			if (o is Component)
			{
				r["$type"] = o.GetType().FullName;
				r["$i"] = IndexOf((Component)o);
			}
			node = r;
			return true;
		}
	}
}
