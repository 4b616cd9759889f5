/*
 * Runs the options window, with three volume sliders, fullscreen and custom-cursor checkboxes, and
 * Ok, Cancel, Credits and Game-mode buttons, all wired in Start. Show snapshots the current config
 * so that Cancel can roll it back, while Ok keeps the already-applied values and saves through
 * Players. A slider drag runs from SliderDragBegin, which captures the pressed slider's pin and
 * progress bar, through SliderDrag, which turns cursor x into pin position, bar width and volume,
 * to SliderDragEnd, which releases them. Update keeps the screen size at the native or the
 * 1366x768 windowed resolution when fullscreen changes outside the checkbox.
 */
using UnityEngine;

[System.Serializable]
public class windowOptions : ui_window {
	public static windowOptions instance;

	/// <summary>
	/// Set only between SliderDragBegin and SliderDragEnd; SliderDrag does nothing while either is
	/// null.
	/// </summary>
	Transform pin=null;
	tk2dSlicedSprite progress=null;

	/// <summary>
	/// Snapshot taken by SaveSettings on Show and written back by RestoreSettings on Cancel.
	/// </summary>
	int restore_volMuz;
	int restore_volSnd;
	int restore_volVoi;
	bool restore_FullScreen=false;
	bool restore_CustomCursor;

	// маловероятно что эти параметры когда-нибудь будут меняться в процессе игры
	Resolution[] resolutions;
	/// <summary>
	/// The last entry of Screen.resolutions, used whenever fullscreen is switched on.
	/// </summary>
	Resolution native;
	Resolution windowed;

	public windowOptions() {}

	override public void Awake() { instance=this; }
	override public void Start() {
		if (!Application.isPlaying) return;
		dragable dg=null;
		// music
		dg=(dragable)(((Transform)transform.FindChild("window/content/sliders/volume_music/back")).GetComponent(typeof(dragable)));
		dg.OnDown= SliderDragBegin;
		// SliderDrag takes a Vector2, so the Vector3 is converted implicitly; SliderDrag ignores
		// the argument and reads the cursor itself.
		dg.OnDrag= delegate(Vector3 v) { SliderDrag(v); };
		dg.OnDragEnd= SliderDragEnd;
		// A press without movement still ends the drag, so the pin scale is restored and the
		// references are cleared.
		dg.OnClick= SliderDragEnd;
		// sound
		dg=(dragable)(((Transform)transform.FindChild("window/content/sliders/volume_sound/back")).GetComponent(typeof(dragable)));
		dg.OnDown= SliderDragBegin;
		dg.OnDrag= delegate(Vector3 v) { SliderDrag(v); };
		dg.OnDragEnd= SliderDragEnd;
		dg.OnClick= SliderDragEnd;
		// voice
		dg=(dragable)(((Transform)transform.FindChild("window/content/sliders/volume_voice/back")).GetComponent(typeof(dragable)));
		dg.OnDown= SliderDragBegin;
		dg.OnDrag= delegate(Vector3 v) { SliderDrag(v); };
		dg.OnDragEnd= SliderDragEnd;
		dg.OnClick= SliderDragEnd;
		// FullScreen
		((clickable)((Transform)transform.FindChild("window/content/checkboxes/fullscreen/cb")).GetComponent(typeof(clickable))).OnClick= Check;
		// CustomCursor
		((clickable)((Transform)transform.FindChild("window/content/checkboxes/customcursor/cb")).GetComponent(typeof(clickable))).OnClick= Check;
		((clickable)((Transform)transform.FindChild("window/footer/buttonOk")).GetComponent(typeof(clickable))).OnClick= delegate { Ok(); };
		((clickable)((Transform)transform.FindChild("window/footer/buttonCancel")).GetComponent(typeof(clickable))).OnClick= delegate { Cancel(); };
		((clickable)((Transform)transform.FindChild("window/content/button_credits")).GetComponent(typeof(clickable))).OnClick= delegate { Credits(); };
		((clickable)((Transform)transform.FindChild("window/content/button_gamemode")).GetComponent(typeof(clickable))).OnClick= delegate { GameMode(); };
		resolutions=Screen.resolutions;
		native=resolutions[resolutions.Length-1];		
		windowed.width=1366;
		windowed.height=768;
		// full records the last fullscreen state Update has handled, so it can detect a change
		// made outside this window.
		full=Screen.fullScreen;
	}
	bool changeRes=false;
	bool full=false;
	/// <summary>
	/// When fullscreen turns on with the wrong size and full is still false, the native size is
	/// applied once and config and the checkbox follow. For example, toggling from a 1366x768
	/// window gives Screen.fullScreen true and width 1366 against native, so SetResolution switches
	/// to native. If the size already matches, only full is updated. Windowed mode is handled the
	/// same way.
	/// </summary>
	override public void Update() {
		base.Update();
		if (Screen.fullScreen) {
				if (Screen.width!=native.width || Screen.height!=native.height) {
					if (!full) {
						Screen.SetResolution(native.width, native.height, true);
						full=true;
						config.FullScreen=full;
						DrawCheckBox();
					}
				} else {full=true;}
		} else if (!Screen.fullScreen) {
				if (Screen.width!=windowed.width || Screen.height!=windowed.height) {
					if (full) {
						Screen.SetResolution(windowed.width, windowed.height, false);
						full=false;
						config.FullScreen=full;
						DrawCheckBox();
					}
				} else {full=false;}
		}
	}
	override public void Show() {
		// The snapshot must be taken before anything can change; it also syncs config.FullScreen
		// with the real screen state first.
		SaveSettings();
		// Clicks are confined to this window until Hide unlocks them.
		clickManager.instance.Lock(transform);
		DrawCheckBox();
		DrawSliders();
		base.Show();
	}
	override public void Hide() {
		clickManager.instance.Unlock();
		base.Hide();
	}
	override public void Ok() {
		// Sliders and checkboxes write config directly, so Ok only has to persist the values.
		Players.instance.SaveXml();
		Hide();
	}
	override public void Cancel() {
		RestoreSettings();
		Hide();
	}
	virtual public void SaveSettings() {
		restore_volMuz=config.volMuz;
		restore_volSnd=config.volSnd;
		restore_volVoi=config.volVoi;
		config.FullScreen=Screen.fullScreen;
		restore_FullScreen=config.FullScreen;
		restore_CustomCursor=config.CustomCursor;
	}
	virtual public void RestoreSettings() {
		config.volMuz=restore_volMuz;
		config.volSnd=restore_volSnd;
		config.volVoi=restore_volVoi;
		config.FullScreen=restore_FullScreen;
		config.CustomCursor=restore_CustomCursor;
		// The resolution is switched only when the restored setting disagrees with the actual
		// screen state.
		if (!config.FullScreen && Screen.fullScreen) {
			Screen.SetResolution(windowed.width, windowed.height, false);
		} else if (config.FullScreen && !Screen.fullScreen) {
			Screen.SetResolution(native.width, native.height, true);
		}
		// Reapplies volume, since the sliders may have changed it live.
		bgMusic.inst.setVolMus();
	}
	virtual public void Check(GameObject ob) {
		// The checkbox is identified by the name of its parent object, fullscreen or customcursor.
		if ((ob.transform.parent).name=="fullscreen") {
			config.FullScreen=!config.FullScreen;
			if (!config.FullScreen) {
				Screen.SetResolution(windowed.width, windowed.height, false);
			} else {
				Screen.SetResolution(native.width, native.height, true);
			}
		} else if  ((ob.transform.parent).name=="customcursor") {
			config.CustomCursor=!config.CustomCursor;
		}
		DrawCheckBox();
	}
	virtual public void DrawSliders() {
		Transform here;
		here=transform.FindChild("window/content/sliders/volume_music/back");
		// Volume 0..100 maps to pin x -110..110 and bar width 0..232; for example volMuz 50 gives
		// x 0 and width 116.
		float x=-110+config.volMuz/100f*220f;
		Vector3 v3=here.FindChild("pin").localPosition;
		v3.x=x;
		here.FindChild("pin").localPosition=v3;
		float dimensions=config.volMuz/100f*232f;
		Vector2 v2=((tk2dSlicedSprite)here.FindChild("progress").GetComponent(typeof(tk2dSlicedSprite))).dimensions;
		v2.x=dimensions;
		((tk2dSlicedSprite)here.FindChild("progress").GetComponent(typeof(tk2dSlicedSprite))).dimensions=v2;
		
		here=transform.FindChild("window/content/sliders/volume_sound/back");
		x=-110+config.volSnd/100f*220f;
		v3=here.FindChild("pin").localPosition;
		v3.x=x;
		here.FindChild("pin").localPosition=v3;
		dimensions=config.volSnd/100f*232f;
		v2=((tk2dSlicedSprite)here.FindChild("progress").GetComponent(typeof(tk2dSlicedSprite))).dimensions;
		v2.x=dimensions;
		((tk2dSlicedSprite)here.FindChild("progress").GetComponent(typeof(tk2dSlicedSprite))).dimensions=v2;
		
		here=transform.FindChild("window/content/sliders/volume_voice/back");
		x=-110+config.volVoi/100f*220f;
		v3=here.FindChild("pin").localPosition;
		v3.x=x;
		here.FindChild("pin").localPosition=v3;
		dimensions=config.volVoi/100f*232f;
		v2=((tk2dSlicedSprite)here.FindChild("progress").GetComponent(typeof(tk2dSlicedSprite))).dimensions;
		v2.x=dimensions;
		((tk2dSlicedSprite)here.FindChild("progress").GetComponent(typeof(tk2dSlicedSprite))).dimensions=v2;
	}
	virtual public void DrawCheckBox() {
		Transform here;
		here=transform.FindChild("window/content/checkboxes/fullscreen/cb");
		// Each checkbox shows exactly one of its on and off children.
		here.FindChild("on").active=config.FullScreen;
		here.FindChild("off").active=!config.FullScreen;
		here=transform.FindChild("window/content/checkboxes/customcursor/cb");
		here.FindChild("on").active=config.CustomCursor;
		here.FindChild("off").active=!config.CustomCursor;
	}
	virtual public void SliderDragBegin(GameObject ob) {
		pin=ob.transform.FindChild("pin");
		progress=(tk2dSlicedSprite)(((Transform)ob.transform.FindChild("progress")).GetComponent(typeof(tk2dSlicedSprite)));
		// The pin shrinks while it is held; SliderDragEnd sets it back to 1.
		pin.localScale=new Vector3(.8f, .8f, 1);
		// Updates at once on press, so the pin jumps to the cursor.
		SliderDrag(Vector2.zero);
	}
	virtual public void SliderDrag(Vector2 v) {
		if (!pin) return;
		if (!progress) return;
		// The pin moves to the cursor's world x first, then it is clamped in local space to the
		// track.
		Vector3 pos=pin.position;
		pos.x=cursor.pos().x;
		pin.position=pos;
		float x=Mathf.Clamp(pin.localPosition.x, -110, 110);
		Vector3 localPos=pin.localPosition;
		localPos.x=x;
		pin.localPosition=localPos;
		// Inverse of the DrawSliders mapping: local x 55 gives 165/220 = 0.75, so width 174 and
		// volume 75.
		float dimensions=(pin.localPosition.x+110)/220*232;
		Vector2 v2=progress.dimensions;
		v2.x=dimensions;
		progress.dimensions=v2;
		float vol=(pin.localPosition.x+110)/220*100;
		// The pin sits under back, under volume_*, so the grandparent's name chooses the config
		// field.
		if ((pin.parent.parent).name=="volume_music") {
			// The cast truncates, so 74.9 becomes 74.
			config.volMuz=(int)vol;
		} else if ((pin.parent.parent).name=="volume_sound") {
			config.volSnd=(int)vol;
		} else if ((pin.parent.parent).name=="volume_voice") {
			config.volVoi=(int)vol;
		}
		bgMusic.inst.setVolMus();
	}
	virtual public void SliderDragEnd(GameObject ob) {
		// Clearing pin and progress makes later SliderDrag calls no-ops until the next press.
		pin.localScale=new Vector3(1, 1, 1);
		pin=null;
		progress=null;
	}
	override public void GameMode() {
		windowMode.instance.Show();
	}
	virtual public void Credits() {
		windowCredits.instance.Show();
	}
}
