/*
 * Runs the player-profile window with Add, Select and Delete buttons wired in Start. Show locks
 * clicks and refreshes Players' selection. Hide loads the user settings, updates the main-menu
 * player name and then unlocks clicks, so both Select and Close apply the active profile.
 */
using UnityEngine;

[System.Serializable]
public class windowProfiles : ui_window {
	public static windowProfiles instance;

	public windowProfiles() { }

	override public void Awake() { instance=this; }
	override public void Start() {
		if (!Application.isPlaying) return;
		((clickable)((Transform)transform.FindChild("window/footer/button_add")).GetComponent(typeof(clickable))).OnClick= delegate { Add(); };
		((clickable)((Transform)transform.FindChild("window/footer/button_select")).GetComponent(typeof(clickable))).OnClick= delegate { Select(); };
		((clickable)((Transform)transform.FindChild("window/footer/button_delete")).GetComponent(typeof(clickable))).OnClick= delegate { Delete(); };
	}
	override public void Show() {
		clickManager.instance.Lock(transform);
		Players.instance.UpdateSelect();
		base.Show();
	}
	override public void Hide() {
		UserSettings.instance.Load();
		Players.instance.SetMainMenuUserName();
		clickManager.instance.Unlock();
		base.Hide();
	}
	virtual public void Add() {
		// At most 10 profiles; beyond that only a log message appears.
		if (Players.instance.UserCount<10) windowNewPlayer.instance.Show(); else Debug.Log("нельзя создать > 10");
	}
	virtual public void Select() {
		// Marks the selected profile active; Hide then loads its settings.
		Players.instance.SetSelectedAsActive();
		Hide();
	}
	virtual public void Delete() {
		Players.instance.Delete();
	}
	override public void Close() {
		Hide();
	}
}
