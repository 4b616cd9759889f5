/*
 * Makes an object respond to the mouse by forwarding Unity's `OnMouse*` messages to
 * `clickManager`, which calls the delegate fields below and applies `afterClick`. An object with a
 * child named "_a" or "_d" counts as a button. Its "_a" child fades in while hovered, and its "_d"
 * child shows while pressed and hovered.
 */
using UnityEngine;

public enum doAfterClick { delete, hide, deactivate, nothing }

[System.Serializable]
[SerializeAll]
public class clickable : MonoBehaviour {
	public string command;
	public doAfterClick afterClick = doAfterClick.nothing;
	public bool ClickImportant;

	public virtual void Start() {
		Transform z = transform.FindChild("_a");
		if(z) _a = z.gameObject;
		z = transform.FindChild("_d");
		if(z) _d = z.gameObject;
		_isButton = _a || _d as GameObject;
		MouseOver = false;
		MouseDown = false;
		if(_isButton) {
			_a.renderer.enabled = true;
			_d.renderer.enabled = false;
			// "_a" starts fully transparent and `Update` fades it.
			peltaviaTools.SetColor(_a, new Color(1,1,1,0));
		}
	}
	
	bool _isButton;
	
	public virtual bool isButton {
		get { return _isButton; }
	}
	GameObject _a, _d;
	public bool MouseOver, MouseDown;
	float _tmr = 0, _prevTmr = 0;
	public virtual void Update() {
		if(!_isButton) return;
		
		
		// `_tmr` moves at 3 per second toward 1 while hovered and toward 0 otherwise, clamped, so
		// a full fade takes about a third of a second. The colour is set only when the value
		// changed.
		_tmr += Time.deltaTime * (MouseOver? 1 : -1) * 3;
		_tmr = Mathf.Clamp(_tmr, 0, 1);
		if(_prevTmr != _tmr) peltaviaTools.SetColor(_a, new Color(1,1,1,_tmr));

		_d.renderer.enabled = MouseDown && MouseOver;
		
		_prevTmr = _tmr;
	}

	#region event
	public delegate void del(GameObject ob);
	/// <summary>
	/// Wraps a parameterless `Action` so it can be assigned to a `del` field through the implicit
	/// conversion, ignoring the `GameObject` argument.
	/// </summary>
	public class ClickEvent {
		private System.Action f;
		public ClickEvent(System.Action f) { this.f = f; }
		public static implicit operator del(ClickEvent e) { return delegate { e.f(); }; }
	}
	
	public void OnMouseEnter() {
		clickManager.instance.mouseIn(this);
	}
	
	public void OnMouseExit() {
		clickManager.instance.mouseOut(this);
	}
	
	public void OnMouseDown() {
		clickManager.instance.mouseDown(this);
	}
	
	public void OnMouseUp() {
		clickManager.instance.mouseUp(this);
	}
	
	public void OnMouseUpAsButton() {
		clickManager.instance.mouseClick(this);
	}
	
	public void OnMouseDrag() {
		clickManager.instance.mouseDrag(this);
	}
	
	[DoNotSerialize]
	public del OnIn;
	[DoNotSerialize]
	public del OnOut;
	[DoNotSerialize]
	public del OnDown;
	[DoNotSerialize]
	public del OnUp;
	[DoNotSerialize]
	public del OnClick;
	#endregion
}
