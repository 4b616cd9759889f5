/*
 * Tutorial popup window. Awake wires the header close button and the "don't show" checkbox;
 * hovering either one lights its "hl" child sprite. Clicking the checkbox flips
 * Tutorial.instance.dontshowagain, and Check redraws the box from that flag. The window shows
 * without fading and holds peltaviaTools.Lock for the duration of the show. Closing hides the
 * window and hands Tutorial.instance.Close to Hide.
 */
using System;
using UnityEngine;


[Serializable]
public class windowTutorial: ui_window {
	[NonSerialized]
	static public windowTutorial instance;
	/// <summary>
	/// Cached in Awake; Check reads its "on" and "off" children.
	/// </summary>
	Transform checkbox;
	/// <summary>
	/// The control whose highlight is currently lit, or null once btnOut has run.
	/// </summary>
	Transform btn;

	public override void Awake () {
		instance = this;
		clickable _btn = (clickable)transform.FindChild("window/header/button_x").GetComponent(typeof(clickable));
		_btn.OnClick = delegate { Close(); };
		_btn.OnIn = btnIn;
		_btn.OnOut = delegate { btnOut(); };

		checkbox = transform.FindChild("window/content/dontshow/cb");
		_btn = (clickable)checkbox.GetComponent(typeof(clickable));
		_btn.OnIn = btnIn;
		_btn.OnOut = delegate { btnOut(); };
		_btn.OnClick = delegate { Switch(); };
	}

	public virtual void btnIn (GameObject ob) {
		// Turns off the previous highlight first, so only one control stays lit at a time.
		if(btn) btnOut();
		btn = ob.transform;
		tk2dSprite sp = (tk2dSprite)btn.FindChild("hl").GetComponent(typeof(tk2dSprite));
		Color col = sp.color;
		col.a = 1;
		sp.color = col;
	}

	public virtual void btnOut () {
		// Relies on btn having been set by an earlier btnIn.
		tk2dSprite sp = (tk2dSprite)btn.FindChild("hl").GetComponent(typeof(tk2dSprite));
		Color col = sp.color;
		col.a = 0;
		sp.color = col;
		btn = null;
	}

	public virtual void Switch() {
		Tutorial.instance.dontshowagain = !Tutorial.instance.dontshowagain;
		Check();
	}
	
	public virtual void Check() {
		// The two children are always set opposite to each other, so exactly one shows for the
		// current flag.
		checkbox.FindChild("on").active = Tutorial.instance.dontshowagain;
		checkbox.FindChild("off").active = !Tutorial.instance.dontshowagain;
	}

	public override void Show () {
		ShowWithoutFade();
	}

	public override void OnWindowShowBegin () {
		peltaviaTools.Lock(true);
	}

	public override void OnWindowShowEnd () {
		peltaviaTools.Lock(false);
	}

	public override void Hide () {
		base.Hide ();
	}

	public override void Close () {
		Hide(new Action(Tutorial.instance.Close));
	}
}
