/*
 * Scrolls a map background vertically in two ways: by hovering the mouse near the top or bottom of
 * a 768-unit-high area, or by dragging a slider pin. Start connects the pin's drag events to the
 * drag methods. The slided flag is set while a drag is in progress, and while it is set Update
 * skips hover scrolling and leaves the pin alone. Update also fades the up and down arrows and
 * their highlights.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MapScroll : MonoBehaviour
{
	private Transform back;

	private Transform pin;

	private tk2dBaseSprite up;

	private tk2dBaseSprite up_hl;

	private tk2dBaseSprite down;

	private tk2dBaseSprite down_hl;

	private bool slided;

	public virtual void Start()
	{
		back = transform.FindChild("back");
		pin = transform.FindChild("buttons/slider/pin");
		dragable component = (dragable)pin.GetComponent(typeof(dragable));
		component.OnDragBegin = delegate { pinDragStart(); };
		component.OnDrag = delegate(Vector3 v) { pinDrag(v); };
		component.OnDragEnd = delegate { pinDragEnd(); };
		up = (tk2dBaseSprite)transform.FindChild("buttons/up").GetComponent(typeof(tk2dBaseSprite));
		// Each arrow's highlight sprite is its first child transform.
		up_hl = (tk2dBaseSprite)((Component)up.transform.GetChild(0)).GetComponent(typeof(tk2dBaseSprite));
		down = (tk2dBaseSprite)transform.FindChild("buttons/down").GetComponent(typeof(tk2dBaseSprite));
		down_hl = (tk2dBaseSprite)((Component)down.transform.GetChild(0)).GetComponent(typeof(tk2dBaseSprite));
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	/// <summary>
	/// Inverse of the background's x scale; the lowest scroll limit is -667/Scale, so localScale.x
	/// 2 gives a limit of -1334.
	/// </summary>
	public virtual float Scale
	{
		get
		{
			return 1f / back.localScale.x;
		}
	}

	public virtual void Update()
	{
		if (!slided)
		{
			float num = mouse.Pos().y;
			float num2 = 0f;
			// No scrolling outside 0..768, in the middle band 200..568, or with the pointer
			// off-screen horizontally; both highlights then fade at 3 alpha per second, capped at
			// their arrow's alpha.
			if (num > 768f || num < 0f || (num >= 200f && num <= 568f) || Input.mousePosition.x < 0f || !(Input.mousePosition.x <= (float)Screen.width))
			{
				up_hl.color = new Color
				{
					r = up_hl.color.r, 
					g = up_hl.color.g, 
					b = up_hl.color.b, 
					a = Mathf.Clamp(up_hl.color.a - Time.deltaTime * 3f, 0f, up.color.a)
				};
				down_hl.color = new Color
				{
					r = down_hl.color.r, 
					g = down_hl.color.g, 
					b = down_hl.color.b, 
					a = Mathf.Clamp(down_hl.color.a - Time.deltaTime * 3f, 0f, down.color.a)
				};
			}
			else if (num > 568f)
			{
				// Speed grows with distance past 568: y=668 gives -20, moving the background 400
				// units per second after the 20x factor below.
				num2 = (568f - num) / 5f;
				up_hl.color = new Color
				{
					r = up_hl.color.r, 
					g = up_hl.color.g, 
					b = up_hl.color.b, 
					a = Mathf.Clamp(up_hl.color.a + Time.deltaTime * 3f, 0f, up.color.a)
				};
				down_hl.color = new Color
				{
					r = down_hl.color.r, 
					g = down_hl.color.g, 
					b = down_hl.color.b, 
					a = Mathf.Clamp(down_hl.color.a - Time.deltaTime * 3f, 0f, down.color.a)
				};
			}
			else if (num < 200f)
			{
				// y=100 gives +20, scrolling the opposite way.
				num2 = (200f - num) / 5f;
				down_hl.color = new Color
				{
					r = down_hl.color.r, 
					g = down_hl.color.g, 
					b = down_hl.color.b, 
					a = Mathf.Clamp(down_hl.color.a + Time.deltaTime * 3f, 0f, down.color.a)
				};
				up_hl.color = new Color
				{
					r = up_hl.color.r, 
					g = up_hl.color.g, 
					b = up_hl.color.b, 
					a = Mathf.Clamp(up_hl.color.a - Time.deltaTime * 3f, 0f, up.color.a)
				};
			}
			Vector3 localPosition = back.localPosition;
			localPosition.y = Mathf.Clamp(back.localPosition.y + num2 * Time.deltaTime * 20f, -667f / Scale, 384f);
			back.localPosition = localPosition;
			Vector3 localPosition2 = pin.localPosition;
			// Maps the background range onto the pin's track: the lowest limit puts the pin at
			// 480, and 384 puts it at 20.
			localPosition2.y = 480f - (back.localPosition.y + 667f / Scale) / (667f / Scale + 384f) * 460f;
			pin.localPosition = localPosition2;
		}
		// The up arrow fades out at the lower limit and the down arrow fades out at 384; otherwise
		// each fades back in.
		Color color = new Color
		{
			r = up.color.r, 
			g = up.color.g, 
			b = up.color.b, 
			a = Mathf.Clamp(up.color.a + Time.deltaTime * 3f * ((!(back.localPosition.y <= -667f / Scale)) ? 1f : (-1f)), 0f, 1f)
		};
		up.color = color;
		Color color2 = new Color
		{
			r = down.color.r, 
			g = down.color.g, 
			b = down.color.b, 
			a = Mathf.Clamp(down.color.a + Time.deltaTime * 3f * ((!(back.localPosition.y >= 384f)) ? 1f : (-1f)), 0f, 1f)
		};
		down.color = color2;
	}

	public virtual void pinDragStart()
	{
		slided = true;
	}

	public virtual void pinDrag(Vector2 v)
	{
		print(RuntimeServices.op_Addition("d:", v));
		// Inverse of the pin mapping, over the fixed range -667..384 (a span of 1051): v.y 20
		// gives 384, and v.y 480 gives -667.
		float y = Mathf.Clamp((460f - (v.y - 20f)) / 460f * 1051f - 667f, -667f, 384f);
		Vector3 localPosition = back.localPosition;
		localPosition.y = y;
		back.localPosition = localPosition;
	}

	public virtual void pinDragEnd()
	{
		slided = false;
	}

	public virtual void Main()
	{
	}
}
