// Stand-in for tk2dCameraAnchor (2D Toolkit 2.x): keeps its camera and pixel offset.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
	Camera anchorCamera;
	Vector2 anchorOffsetPixels;

	public Camera AnchorCamera
	{
		get { return anchorCamera; }
		set { anchorCamera = value; }
	}

	public Vector2 AnchorOffsetPixels
	{
		get { return anchorOffsetPixels; }
		set { anchorOffsetPixels = value; }
	}
}
