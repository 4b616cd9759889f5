// Stand-in for tk2dTiledSprite (2D Toolkit): a tiled sprite; keeps its dimensions.
using UnityEngine;

public class tk2dTiledSprite : tk2dBaseSprite
{
	Vector2 _dimensions = new Vector2(50, 50);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}
