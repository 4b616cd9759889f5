// Stand-in for LevelLoader (Unity Serializer): applies saved data (see LevelSerializer) to the live objects of the
// tree found by path, then sends the loaded scripts of active objects Unity Serializer's message OnDeserialized.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Host;
using Object = UnityEngine.Object;

/// <summary>
/// Unity Serializer's own LevelLoader is a MonoBehaviour that applies a save over several frames;
/// this one is a plain object, and its Load applies the whole save at once before LoadObjectTree
/// calls onComplete.
/// </summary>
public class LevelLoader
{
	readonly JsonObject data;
	Transform root;

	internal LevelLoader(byte[] bytes)
	{
		data = JsonNode.Parse(bytes).AsObject();
	}

	internal void Load()
	{
		root = Engine.Walk(null, (string)data["root"]);
		if (root == null)
			return;
		List<Component> loaded = new List<Component>();
		foreach (JsonNode o in data["objects"].AsArray())
		{
			Transform t = Engine.Walk(root, (string)o["path"]);
			if (t != null)
				foreach (JsonNode c in o["components"].AsArray())
				{
					Component component = LevelSerializer.ComponentOf(t.gameObject, (string)c["type"], (int)c["index"]);
					if (component)
					{
						DecodeFields(c["fields"].AsObject(), component, component.GetType());
						loaded.Add(component);
					}
				}
		}
		foreach (Component c in loaded)
			if (c && c.gameObject.activeInHierarchy)
				if (c is MonoBehaviour)
					Engine.Call((MonoBehaviour)c, "OnDeserialized");
	}

	void DecodeFields(JsonObject fields, object target, Type type)
	{
		Dictionary<string, FieldInfo> known = LevelSerializer.Fields(type);
		foreach (KeyValuePair<string, JsonNode> kv in fields)
		{
			FieldInfo f;
			object value;
			if (known.TryGetValue(kv.Key, out f) && Decode(kv.Value, f.FieldType, f.GetValue(target), out value))
				f.SetValue(target, value);
		}
	}

	// The value for a field of that type; objects, arrays and Lists are filled in place where the field holds one.
	bool Decode(JsonNode node, Type type, object existing, out object value)
	{
		value = null;
		if (node == null)
			return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
		type = Nullable.GetUnderlyingType(type) ?? type;
		if (typeof(Object).IsAssignableFrom(type))
			return DecodeReference(node.AsObject(), type, out value);
		if (type.IsEnum)
			return Enum.TryParse(type, (string)node, out value);
		if (type == typeof(string) || type.IsPrimitive || type == typeof(decimal))
		{
			value = JsonSerializer.Deserialize(node, type, LevelSerializer.Json);
			return true;
		}
		if (type == typeof(byte[]))
		{
			value = Convert.FromBase64String((string)node);
			return true;
		}
		if (node is JsonArray)
		{
			JsonArray items = (JsonArray)node;
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
			IList old = existing as IList, list;
			if (element == null || !typeof(IList).IsAssignableFrom(type))
				return false;
			if (type.IsArray)
				list = old != null && old.Count == items.Count ? old : Array.CreateInstance(element, items.Count);
			else
				list = old ?? (IList)Activator.CreateInstance(type);
			object[] decoded = new object[items.Count];
			for (int i = 0; i < items.Count; i++)
				if (!Decode(items[i], element, old != null && i < old.Count ? old[i] : null, out decoded[i]))
					decoded[i] = old != null && i < old.Count ? old[i] : null;
			if (!type.IsArray)
				list.Clear();
			for (int i = 0; i < decoded.Length; i++)
				if (type.IsArray)
					list[i] = decoded[i];
				else
					list.Add(decoded[i]);
			value = list;
			return true;
		}
		if (node is JsonObject)
		{
			JsonObject fields = (JsonObject)node;
			Type t = fields["$type"] != null ? Type.GetType((string)fields["$type"]) ?? type : type;
			object target = existing != null && existing.GetType() == t ? existing : New(t);
			DecodeFields(fields, target, t);
			value = target;
			return true;
		}
		return false;
	}

	static object New(Type t)
	{
		if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			return Activator.CreateInstance(t, true);
		return RuntimeHelpers.GetUninitializedObject(t);
	}

	bool DecodeReference(JsonObject r, Type type, out object value)
	{
		value = null;
		Transform t = Engine.Walk(root, (string)r["$ref"]);
		if (t == null)
			return false;
		value = r["$type"] == null ? (object)t.gameObject : LevelSerializer.ComponentOf(t.gameObject, (string)r["$type"], (int)r["$i"]);
		return value != null && type.IsInstanceOfType(value);
	}
}
