// Stand-in for tk2dCamera (2D Toolkit 1.x/2.x): a pixel-perfect camera; its resolution is the screen's.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionHeight = 768;	// the game is laid out for 1366x768
	public bool forceResolutionInEditor;
	public Vector4 viewportRegion;

	public Vector2 resolution
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	public Vector2 ScreenOffset
	{
		get { return Vector2.zero; }
	}

	public Rect ScreenExtents
	{
		get { return new Rect(ScreenOffset.x, ScreenOffset.y, resolution.x, resolution.y); }
	}
}
