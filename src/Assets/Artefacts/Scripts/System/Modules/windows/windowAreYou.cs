/*
 * Quit-confirmation window: while it is shown, clicks are locked to it. OK hides it and quits the
 * application, and Cancel only hides it.
 */
using UnityEngine;

[System.Serializable]
public class windowAreYou : ui_window 
{
	
	
	
	[System.NonSerialized]
	public static windowAreYou instance;

	
	
	
	
	public virtual void Awake()
	{
		instance = this; 
	}
	
	
	
	public virtual void Start()
	{
		if (!Application.isPlaying)
			return;
		
		((clickable)transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable))).OnClick = 
		delegate { Ok(); };
		((clickable)transform.FindChild("window/footer/button_cancel").GetComponent(typeof(clickable))).OnClick = 
		delegate { Cancel(); };
	}
	
	
	
	public override void Show()
	{
		// The click lock is taken before the show animation and released in Hide, so both buttons
		// leave clicks unlocked.
		clickManager.instance.Lock(transform);
		base.Show();
	}
	
	
	
	public override void Hide()
	{
		clickManager.instance.Unlock();
		base.Hide();
	}
	
	
	
	public virtual void Ok()
	{
        Hide();
		Application.Quit();
	}
	
	
	
	public virtual void Cancel()
	{
		Hide();
	}
}
