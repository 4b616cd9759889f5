// Stand-in for Unity's serialization defaults: a script that comes from scene or prefab data never has a null
// serialized string, array, List or [Serializable] class field (Unity fills them with "", empty or new instances;
// a class with no parameterless constructor is made without running one, its fields left at their defaults).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	static class Serialization {
		internal static void Init(object target, int depth = 0) {
			if (depth > 7) return;
			for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic || f.GetValue(target) != null) continue;
					var type = f.FieldType;
					if (type == typeof(string)) f.SetValue(target, "");
					else if (type.IsArray && type.GetArrayRank() == 1 && Serializable(type.GetElementType())) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0])) f.SetValue(target, Activator.CreateInstance(type));
					else if (Custom(type)) {
						var value = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
						Init(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}

		static bool Serializable(Type type) {
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type);
		}

		static bool Custom(Type type) {
			return type.IsClass && type != typeof(object) && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
				&& !typeof(IEnumerable).IsAssignableFrom(type);
		}
	}

}
