/*
 * Game-over window with buttons for the menu, the map and a restart. It captures input while
 * shown. Each button starts a fade whose callback opens the chosen destination, then hides the
 * window.
 */
using UnityEngine;

[System.Serializable]
public class windowLooser : ui_window {
	[System.NonSerialized]
	public static windowLooser instance;
	
	public override void Awake() {
		instance = this;
	}
	
	public override void Start() {
		(transform.FindChild("window/content/button_menu").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Menu(); };
		(transform.FindChild("window/content/button_map").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Map(); };
		(transform.FindChild("window/content/button_restart").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Restart(); };
	}
	
	public override void Show() {
		clickManager.instance.Lock(transform);
		base.Show();
	}
	
	public override void Hide() {
		clickManager.instance.Unlock();
		base.Hide();
	}
	
	public override void Map() {
		StartCoroutine(fade.instance.In(iUI.instance.MapOpen));
		Hide();
	}
	
	public virtual void Menu() {
		StartCoroutine(fade.instance.In(iUI.instance.MenuOpen));
		Hide();
	}
	
	public override void Restart() {
		// A restart goes through the same fade as the other buttons and then opens the loading
		// screen.
		StartCoroutine(fade.instance.In(LoadLevel));
		Hide();
	}
	
	public override void LoadLevel() {
		Loading.instance.Open();
	}
}
