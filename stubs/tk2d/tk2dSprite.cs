// Stand-in for tk2dSprite (2D Toolkit): the plain sprite; CreateFromTexture builds a one-sprite collection object
// and a sprite object that shows it.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
	public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		if (texture == null)
			return null;
		tk2dSpriteCollectionData data = new GameObject("SpriteCollection").AddComponent<tk2dSpriteCollectionData>();
		GameObject go = new GameObject();
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.SetSprite(data, texture.name);
		sprite.size = new Vector2(region.width, region.height) / size.pixelsPerMeter;
		sprite.anchorPixels = anchor / size.pixelsPerMeter;
		return go;
	}
}
