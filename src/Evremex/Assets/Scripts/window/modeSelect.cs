/*
 * Lets the player pick game mode 1, 2 or 3. A marker follows the clicked mode button, and Ok
 * decides whether and how to apply the choice. A level mode of 0 means no mode has been chosen
 * yet.
 */
using UnityEngine;

[System.Serializable]
public class windowMode : ui_window {
	[System.NonSerialized]
	public static windowMode instance;
	
	private Transform select;
	private int mode;
	
	public override void Awake() {
		instance = this;
	}
	
	public override void Start() {
		// Skips wiring the buttons when not in play mode.
		if (!Application.isPlaying) return;
		(transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Ok(); };
		(transform.FindChild("window/content/mode1").GetComponent(typeof(clickable)) as clickable).OnClick = Select;
		(transform.FindChild("window/content/mode2").GetComponent(typeof(clickable)) as clickable).OnClick = Select;
		(transform.FindChild("window/content/mode3").GetComponent(typeof(clickable)) as clickable).OnClick = Select;
		select = transform.FindChild("window/content/select");
	}
	
	public override void Show() {
		clickManager.instance.Lock(transform);
		// With no mode chosen yet, mode 1 is highlighted by default.
		if (LevelController.instance.Mode == 0) {
			mode = 1;
		} else {
			mode = LevelController.instance.Mode;
		}
		UpdateSelect();
		base.Show();
	}
	
	public override void Hide() {
		clickManager.instance.Unlock();
		base.Hide();
	}
	
	/// <summary>
	/// On the first choice, the mode is applied and the map fades in unless the options window is
	/// open. An unchanged choice just closes the window. A changed choice during an active level
	/// opens the replay window without applying the mode; otherwise it is applied and saved.
	/// </summary>
	public override void Ok() {
		if (LevelController.instance.Mode == 0) {
			LevelController.instance.Mode = mode;
			Hide();
			print(windowOptions.instance.windowState);
			if (windowOptions.instance.windowState != WindowState.opened) StartCoroutine(fade.instance.In(MenuController.instance.MapOpen));
		} else if (LevelController.instance.Mode == mode) {
			Hide();
		} else {
			if (LevelController.instance.active) {
				windowReplay.instance.Show();
			} else {
				LevelController.instance.Mode = mode;
				UserSettings.instance.Save();
				Hide();
			}
		}
	}
	
	public virtual void SetSelectedMode() {
		LevelController.instance.Mode = mode;
	}
	
	public virtual void UpdateSelect() {
		// The marker sits 15 units below the button named "mode" plus the number.
		float y = transform.FindChild("window/content/mode" + mode).localPosition.y - 15;
		Vector3 pos = select.localPosition;
		pos.y = y;
		select.localPosition = pos;
	}
	
	public virtual void Select(GameObject ob) {
		// The mode number comes from the button name after its first four characters, so "mode2"
		// gives 2.
		mode = int.Parse(ob.name.Substring(4));
		UpdateSelect();
	}
	
	public override void Close() {
		Hide();
	}
}
