/*
 * Confirms a replay. Ok starts the fade with LoadLevel passed to it, applies the mode chosen in
 * windowMode, and closes this window, the mode, in-game menu and options windows. LoadLevel saves
 * settings, unloads the current level, opens the level named by LevelController, loads it, resets
 * the timer, prepares sound and shows the briefing.
 */
using UnityEngine;

[System.Serializable]
public class windowReplay : ui_window {
	public static windowReplay instance;

	public windowReplay() { }

	override public void Awake() { instance=this; }
	override public void Start() {
		if (!Application.isPlaying) return;
		((clickable)((Transform)transform.FindChild("window/footer/button_ok")).GetComponent(typeof(clickable))).OnClick= delegate { Ok(); };
		((clickable)((Transform)transform.FindChild("window/footer/button_cancel")).GetComponent(typeof(clickable))).OnClick= delegate { Cancel(); };
	}
	override public void Show() {
		clickManager.instance.Lock(transform);
		base.Show();
	}
	override public void Hide() {
		clickManager.instance.Unlock();
		base.Hide();
	}
	override public void Ok() {
		StartCoroutine(fade.instance.In(LoadLevel));
		windowMode.instance.SetSelectedMode();
		Hide();
		windowMode.instance.Hide();
		windowInGameMenu.instance.Hide();
		windowOptions.instance.Hide();
	}
	override public void LoadLevel() {
		UserSettings.instance.Save();
		Loader.instance.Unload();
		LevelController.instance.Open();
		// StartCoroutine returns at the loader's first yield, so the timer, sound and briefing
		// steps run without waiting for the load to finish.
		StartCoroutine(Loader.instance.Load(LevelController.instance.LevelName));
		LevelController.instance.UpdateTimer();
		Loading.instance.PrepareSound();
		windowBriffing.instance.Show();
	}
	override public void Cancel() {
		Hide();
	}
}
