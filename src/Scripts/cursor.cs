/*
 * Draws a mouse cursor through OnGUI in place of the system one. Setting ActiveCursor picks a
 * texture and a hotspot offset, and the hammer cursor also starts AnimHammer, which swings angle
 * for as long as that cursor stays active. Each OnGUI pass hides the system cursor only when the
 * custom cursor is enabled and the mouse is inside the window. UpdateSettings then turns the
 * event's mouse position into the draw rect and the rotation pivot. Awake caches two tk2dCamera
 * objects, found by scene path, that the static position helpers read.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class cursor : MonoBehaviour
{
	[Serializable]
	public enum CursorState
	{
		arrow,
		hammer,
		hand,
		aerin,
		healer,
		gryphon
	}

	[Serializable]
	public enum AlignmentScreenpoint
	{
		TopLeft,
		TopMiddle,
		TopRight,
		LeftMiddle,
		RightMiddle,
		BottomLeft,
		BottomMiddle,
		BottomRight
	}

	[NonSerialized]
	public static cursor instance;

	public Texture2D texture_arrow;

	public Texture2D texture_hammer;

	public Texture2D texture_hand;

	public Texture2D texture_aerin;

	public Texture2D texture_healer;

	public Texture2D texture_gryphon;

	public Texture2D texture;

	public float angle;

	public Vector2 size;

	public Vector2 relativePosition;

	/// <summary>
	/// Top-left corner of the drawn rect: the alignment shift plus the mouse position plus the
	/// offset.
	/// </summary>
	public Vector2 _pos;

	public Rect rect;

	public Vector2 pivot;

	public Vector2 offset;

	public AlignmentScreenpoint ScreenpointToAlign;

	private Transform hammer;

	private bool hammer_anim;

	private Transform _cursors;

	private CursorState _activeCursor;

	[NonSerialized]
	public static tk2dCamera cam;

	[NonSerialized]
	public static tk2dCamera cam_main;

	public cursor()
	{
		_pos = new Vector2(0f, 0f);
		ScreenpointToAlign = AlignmentScreenpoint.TopLeft;
		_activeCursor = CursorState.arrow;
	}

	/// <summary>
	/// Shifts the raw mouse position by how far the screen exceeds the UI camera's resolution; a
	/// 1920x1080 screen with a 1366x768 resolution subtracts (554, 312).
	/// </summary>
	public static Vector2 pos()
	{
		float num = Screen.width - cam.resolution.x;
		float num2 = Screen.height - cam.resolution.y;
		return new Vector2(Input.mousePosition.x - num, Input.mousePosition.y - num2);
	}

	public static Vector2 pos_main()
	{
		float num = Screen.width - cam_main.resolution.x;
		float num2 = Screen.height - cam_main.resolution.y;
		// ScreenToWorldPoint returns a Vector3, and only its x and y are kept in the returned
		// Vector2.
		return cam_main.camera.ScreenToWorldPoint(Input.mousePosition);
	}

	public static Vector2 screen()
	{
		return new Vector2(cam.resolution.x, cam.resolution.y);
	}

	public static Vector2 screenOffset()
	{
		return cam.ScreenOffset;
	}

	public virtual void Awake()
	{
		instance = this;
		hammer = transform.FindChild("cursors/hammer");
		// Both scene paths must exist, or GetComponent is called on a null Find result and throws.
		cam = (tk2dCamera)GameObject.Find("2D/cam_ui").GetComponent(typeof(tk2dCamera));
		cam_main = (tk2dCamera)GameObject.Find("2D/cam_main").GetComponent(typeof(tk2dCamera));
	}

	public virtual void Start()
	{
		_cursors = transform.GetChild(0);
		UpdateSettings();
	}

	public virtual CursorState ActiveCursor
	{
		get
		{
			return _activeCursor;
		}
		set
		{
			// Resetting angle keeps a hammer tilt from carrying over to the next cursor.
			angle = 0f;
			_activeCursor = value;
			if (_activeCursor == CursorState.arrow)
			{
				texture = texture_arrow;
				// The offset is added to the mouse position in GUI coordinates, where y grows
				// downward, so negative values move the texture up and left to put its hotspot on
				// the pointer.
				offset = new Vector2(-2f, -2f);
			}
			else
			{
				if (_activeCursor == CursorState.hammer)
				{
					texture = texture_hammer;
					offset = new Vector2(-17f, -12f);
					StartCoroutine_Auto(AnimHammer());
					return;
				}
				if (_activeCursor == CursorState.hand)
				{
					texture = texture_hand;
					offset = new Vector2(-15f, -11f);
					return;
				}
				if (_activeCursor == CursorState.aerin)
				{
					texture = texture_aerin;
					offset = new Vector2(-32f, -2f);
					return;
				}
				if (_activeCursor == CursorState.healer)
				{
					texture = texture_healer;
					offset = new Vector2(-32f, -2f);
					return;
				}
				if (_activeCursor == CursorState.gryphon)
				{
					texture = texture_gryphon;
					offset = new Vector2(-32f, -2f);
				}
			}
		}
	}

	public virtual IEnumerator AnimHammer()
	{
		// The flag stops a second loop from starting when hammer is assigned again while one is
		// still running.
		if (hammer_anim)
		{
			yield break;
		}
		hammer_anim = true;
		while (ActiveCursor == CursorState.hammer)
		{
			// The phase t*2%1 repeats every half second and sin(phase*pi) rises from 0 to 1 and
			// falls back, so angle swings from 0 to -30 and back; at t=0.25 the phase is 0.5 and
			// angle is -30.
			angle = 0 - Mathf.Sin(Time.realtimeSinceStartup * 2 % 1 * (float)Math.PI) * 30;
			yield return null;
		}
		hammer_anim = false;
	}

	public virtual void UpdateSettings()
	{
		// texture must already be assigned, or reading its width throws.
		size = new Vector2(texture.width, texture.height);
		Vector2 vector = new Vector2(0f, 0f);
		// The alignment point shifts the rect by part of its own size; a 32x32 texture with
		// BottomRight is moved by (32, 32).
		AlignmentScreenpoint screenpointToAlign = ScreenpointToAlign;
		if (screenpointToAlign == AlignmentScreenpoint.TopLeft)
		{
			vector = new Vector2(0f, 0f);
		}
		else if (screenpointToAlign == AlignmentScreenpoint.TopMiddle)
		{
			vector = new Vector2(size.x / 2f, 0f);
		}
		else if (screenpointToAlign == AlignmentScreenpoint.TopRight)
		{
			vector = new Vector2(size.x, 0f);
		}
		else if (screenpointToAlign == AlignmentScreenpoint.LeftMiddle)
		{
			vector = new Vector2(0f, size.y / 2f);
		}
		else if (screenpointToAlign == AlignmentScreenpoint.RightMiddle)
		{
			vector = new Vector2(size.x, size.y / 2f);
		}
		else if (screenpointToAlign == AlignmentScreenpoint.BottomLeft)
		{
			vector = new Vector2(0f, size.y);
		}
		else if (screenpointToAlign == AlignmentScreenpoint.BottomMiddle)
		{
			vector = new Vector2(size.x / 2f, size.y);
		}
		else if (screenpointToAlign == AlignmentScreenpoint.BottomRight)
		{
			vector = new Vector2(size.x, size.y);
		}
		_pos = vector + relativePosition + offset;
		rect = new Rect(_pos.x, _pos.y, size.x, size.y);
		// The pivot is the rect's centre, which the hammer rotates around.
		pivot = new Vector2(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
	}

	public virtual void OnGUI()
	{
		// The system cursor is shown if the custom cursor is off or the mouse is past any window
		// edge; once one check is true, the later checks are skipped.
		bool flag = !config.CustomCursor;
		if (!flag)
		{
			flag = Input.mousePosition.y < 0f;
			if (!flag)
			{
				flag = Input.mousePosition.y > (float)Screen.height;
			}
			if (!flag)
			{
				flag = Input.mousePosition.x < 0f;
			}
			if (!flag)
			{
				flag = Input.mousePosition.x > (float)Screen.width;
			}
		}
		Screen.showCursor = flag;
		if (!Screen.showCursor)
		{
			relativePosition = new Vector2(Event.current.mousePosition.x, Event.current.mousePosition.y);
			UpdateSettings();
			if (ActiveCursor == CursorState.hammer)
			{
				// Saving and restoring GUI.matrix limits the rotation to the hammer texture.
				var matrix = GUI.matrix;
				GUIUtility.RotateAroundPivot(0 - angle, pivot);
				GUI.DrawTexture(rect, texture);
				GUI.matrix = matrix;
			}
			else
			{
				GUI.DrawTexture(rect, texture);
			}
		}
		cam.forceResolutionInEditor = false;
		cam_main.forceResolutionInEditor = false;
	}
}
