/*
 * Credits window that locks clicks to itself while shown and releases the lock when hidden; its
 * footer OK button hides it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class windowCredits : ui_window {
	[System.NonSerialized]
	public static windowCredits instance;	
	
	override public void Awake(){
		instance = this;
		
	}
	override public void Start(){
		// Outside play mode, the button is not wired.
		if(!Application.isPlaying)return;
		(transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Ok(); };
		
	}
	override public void Show(){
		clickManager.instance.Lock(transform);			
		base.Show();
	}
	override public void Hide(){		
		clickManager.instance.Unlock();
		base.Hide();
	}
	override public void Ok(){		
		Hide();			
	}
	
}
