/*
 * Tutorial briefing popup. While shown, it locks clicks to its own transform through clickManager;
 * its OK button unlocks them and hides the window, handing Tutorial.instance.Close to Hide.
 */
using System;
using UnityEngine;

[Serializable]
public class windowTutorialBrif: ui_window {
	[NonSerialized]
	static public windowTutorialBrif instance;

	public override void Awake () {
		instance = this;
	}

	public override void Start () {
		clickable btn = (clickable)transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable));
		btn.OnClick = delegate { Ok(); };
	}

	public override void Show () {
		clickManager.instance.Lock(transform);
		base.Show();
	}

	public override void Hide () {
		clickManager.instance.Unlock();
		base.Hide ();
	}

	public override void Ok () {
		clickManager.instance.Unlock();
		Hide(new Action(Tutorial.instance.Close));
	}
}
