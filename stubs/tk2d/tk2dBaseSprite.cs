// Stand-in for tk2dBaseSprite (2D Toolkit): a sprite's state (collection, sprite id and name, color, scale, size)
// and SetSprite; its mesh is a plain quad of its size.
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Host;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	tk2dSpriteCollectionData collection;
	int _spriteId;
	Color _color = Color.white;
	Vector3 _scale = Vector3.one;
	internal string spriteName;
	// the sprite's size and anchor in world units (from the texture region for CreateFromTexture; a blank sprite is 1x1)
	internal Vector2 size = Vector2.one, anchorPixels = new Vector2(0.5f, 0.5f);

	// a placeholder's GetComponent(typeof(tk2dBaseSprite)) adds a tk2dSprite
#pragma warning disable CA2255	// it must run before any tk2d type is touched
	[ModuleInitializer]
#pragma warning restore CA2255
	internal static void Register()
	{
		Engine.ConcreteTypes[typeof(tk2dBaseSprite)] = typeof(tk2dSprite);
	}

	// tk2d sprites require a MeshRenderer, and a MeshFilter that holds the sprite's quad
	void Awake()
	{
		if (!GetComponent<Renderer>())
			gameObject.AddComponent<MeshRenderer>();
		MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
		if (!filter)
			filter = gameObject.AddComponent<MeshFilter>();
		if (filter.sharedMesh == null)
		{
			Bounds b = GetBounds();
			filter.mesh = new Mesh {
				vertices = new Vector3[] { b.min, new Vector3(b.min.x, b.max.y, 0), b.max, new Vector3(b.max.x, b.min.y, 0) },
				uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) },
				triangles = new int[] { 0, 1, 2, 0, 2, 3 } };
		}
	}

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set { collection = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			_spriteId = value;
			spriteName = collection != null ? collection.NameOf(value) : null;
		}
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public bool SetSprite(string spriteName)
	{
		return SetSprite(collection, spriteName);
	}

	// A collection without art (or none: then the shared blank one) learns the names it is asked for.
	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection != null ? newCollection : tk2dSpriteCollectionData.Blank;
		_spriteId = collection.Learn(spriteName);
		this.spriteName = spriteName;
		return _spriteId >= 0;
	}

	// local bounds of the sprite's quad: size scaled, placed by the anchor (tk2d anchors count y from the top)
	public Bounds GetBounds()
	{
		Vector3 center = new Vector3((size.x / 2 - anchorPixels.x) * _scale.x, (anchorPixels.y - size.y / 2) * _scale.y, 0);
		return new Bounds(center, new Vector3(size.x * Mathf.Abs(_scale.x), size.y * Mathf.Abs(_scale.y), 0));
	}
}
