/*
 * Achievements window: Start links the OK button to Close, which runs the base hide animation. It
 * also links dragging the slider pin to scrolling the list panel vertically.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class windowAchivments : ui_window 
{
	
	
	[System.NonSerialized]
	public static windowAchivments instance;
	
	
	private dragable slider;
	private Transform pin;
	private Transform scroll;
	private int pinPos;
	
	
	
	
	public virtual void Awake()
	{
		instance = this;
	}
	
	
	
	public virtual void Start()
	{
		if (!Application.isPlaying)
			return;
		
		clickable buttonOk = (clickable)transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable)); 
		buttonOk.OnClick = delegate { Close(); };

		slider = (dragable)transform.FindChild("window/content/slider").GetComponent(typeof(dragable));
		slider.OnDrag = delegate(Vector3 v) { Drag(v); };
		pin = slider.transform.FindChild("pin");
		scroll = transform.FindChild("window/content/List/ScrollPanel");
	}
	
	
	
	public virtual void Close()
	{
		base.Hide();
	}
	
	
	
	public virtual void Drag(Vector2 v)
	{		
		pin.position = new Vector3(pin.position.x,v.y,pin.position.z);
		// The pin is kept between local y -430 and -20, and that 410-unit range maps onto a scroll
		// offset from 0 to 780. For example, y -225 gives offset 390.
		pin.localPosition = new Vector3(pin.localPosition.x,Mathf.Clamp(pin.localPosition.y,-430.0f,-20.0f),pin.localPosition.z);
		float val = -(pin.localPosition.y + 20)/410.0f*780.0f;
		scroll.localPosition = new Vector3(scroll.localPosition.x,val,scroll.localPosition.z);
	}
	
	
	

}
