// Stand-in for tk2dSpriteCollectionData (2D Toolkit): a sprite collection without art; it keeps a table of sprite
// names, learning each name that a sprite is set to (a name never set is not in it, as in tk2d).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	List<string> spriteNames = new List<string>();
	static tk2dSpriteCollectionData blank;

	// the collection of sprites that were given none
	internal static tk2dSpriteCollectionData Blank
	{
		get { return blank != null ? blank : (blank = tk2dSystem.CreateAsset<tk2dSpriteCollectionData>("BlankSpriteCollection")); }
	}

	public int GetSpriteIdByName(string name, int defaultValue)
	{
		if (name == null)
			return defaultValue;
		int id = spriteNames.IndexOf(name);
		return id < 0 ? defaultValue : id;
	}

	internal int Learn(string name)
	{
		if (name != null && spriteNames.IndexOf(name) < 0)
			spriteNames.Add(name);
		return GetSpriteIdByName(name, -1);
	}

	internal string NameOf(int id)
	{
		return id >= 0 && id < spriteNames.Count ? spriteNames[id] : null;
	}
}
