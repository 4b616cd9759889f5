// Stand-in for tk2dSystem (2D Toolkit): loads tk2d resources by name: a prefab placeholder that holds the asset,
// else a blank asset of that name (loaded once).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSystem : ScriptableObject
{
	static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

	public static T LoadResourceByName<T>(string name) where T : Object
	{
		Object asset;
		if (loaded.TryGetValue(name, out asset) && asset)
			return (T)asset;
		GameObject prefab = Resources.Load(name, typeof(GameObject)) as GameObject;
		T result = prefab != null ? prefab.GetComponent(typeof(T)) as T : null;
		loaded[name] = result = result ?? CreateAsset<T>(name);
		return result;
	}

	// an asset object (not in the scene) that holds a blank component
	internal static T CreateAsset<T>(string name) where T : Object
	{
		return (T)(Object)new GameObject(name, true).AddComponent(typeof(T));
	}
}
