// Stand-in for tk2dSlicedSprite (2D Toolkit): a nine-sliced sprite; keeps its dimensions, anchor and border.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	Vector2 _dimensions = new Vector2(50, 50);
	Anchor _anchor = Anchor.LowerLeft;
	internal float borderLeft, borderBottom, borderRight, borderTop;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}

	public Anchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	/// <summary>
	/// Only stores the borders, while tk2d also rebuilds the sprite.
	/// </summary>
	public void SetBorder(float left, float bottom, float right, float top)
	{
		borderLeft = left;
		borderBottom = bottom;
		borderRight = right;
		borderTop = top;
	}
}
