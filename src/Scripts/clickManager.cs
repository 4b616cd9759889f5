/*
 * Routes mouse input to `clickable` components and tracks hover, press, click and drag state for
 * the scene through one static instance. Input arrives in two ways. `clickable` forwards Unity's
 * `OnMouse*` messages to `mouseIn`, `mouseOut`, `mouseDown`, `mouseUp`, `mouseClick` and
 * `mouseDrag`. `SingleTouchUpdate` instead polls the left button itself and picks objects by
 * raycasting through the UI camera first, then the main camera. A press that moves more than
 * `FallOff` pixels before release becomes a drag on the object's `dragable`. `Lock` and `Unlock`
 * keep a stack of transforms, and while it is non-empty only objects under its top pass `CanPass`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[SerializeAll]
public class clickManager : MonoBehaviour {
	/// <summary>
	/// Set in `Awake`; every `clickable` reaches the manager through this field, so a manager must
	/// exist before any `clickable` gets mouse messages.
	/// </summary>
	[System.NonSerialized]
	public static clickManager instance;
	
	public Vector2 mousePosition;
	
	public GameObject clickFX;
	
	/// <summary>
	/// `msDownAt` is the pressed object, `CursorAt` the hovered one, and `ClickAt` the object
	/// clicked this frame; `SingleTouchUpdate` clears `ClickAt` at its start.
	/// </summary>
	public GameObject msDownAt, CursorAt, ClickAt;
	public clickable MouseIn;
	
	public bool msDown;
	
	public bool canupdate = true;
	
	/// <summary>
	/// Lock stack with its top as the last element; `lockParent` mirrors that top element.
	/// </summary>
	public Transform[] Lockers = new Transform[0];
	
	Rect _panelRect;
	/// <summary>
	/// Object pressed in `SingleTouchUpdate`, held until release or until the press turns into a
	/// drag, which clears it.
	/// </summary>
	GameObject _tmp;
	
	/// <summary>
	/// `_c1Pos` is the press position and `_c2Pos` the latest one, both in screen pixels. Example:
	/// a press at (100,100) moved to (108,107) gives a distance of about 10.6, which is more than
	/// `FallOff` (10), so a drag starts.
	/// </summary>
	Vector2 _c1Pos, _c2Pos;
	int FallOff = 10;
	
	public dragable _drag;
	
	/// <summary>
	/// Reruns `Start` so the camera references and half-pixel offsets are set again after
	/// deserialization.
	/// </summary>
	public void OnDeserialized() {
		Start();
	}

	public void Awake()
	{
		instance = this;	
	}

	public void Start() {
		c = Camera.mainCamera.GetComponent< tk2dCamera >();
		cUI = transform.Find("cam_ui").GetComponent< Camera >();
		
		Lockers = new Transform[0];
		
		float off = 0;
		// Under Direct3D 9 both cameras shift by half a pixel, the usual texel-to-pixel alignment
		// offset for that API.
		if(SystemInfo.graphicsDeviceVersion.ToLower().StartsWith("direct3d 9")) off = 0.5f;
		c.transform.localPosition = new Vector3(off, -off,-900);
		cUI.transform.localPosition = new Vector3(off, -off,-500);
	}
	
	/// <summary>
	/// Acts only when the object has an enabled `dragable`. `OnUp` is reported first, so listeners
	/// see the press released, and then the drag begins from the press position `p`.
	/// </summary>
	public void dragStart(GameObject ob, Vector2 p) {
		_drag = ob.GetComponent< dragable >();
		if(_drag && _drag.enabled) {
			if(ob.GetComponent< clickable >().OnUp != null)
				ob.GetComponent< clickable >().OnUp(CursorAt);
			_drag.BeginDrag(p);
		}
	}
	/// <summary>
	/// Does nothing when no drag is active; clearing `_drag` lets `mouseIn`, `mouseOut`,
	/// `mouseClick` and `mouseDrag` stop returning early.
	/// </summary>
	public void dragEnd() {
		if(_drag && _drag.enabled) {
			_drag.EndDrag();
			_drag = null;
		}
	}
	
	GameObject _nowObj;
	
	/// <summary>
	/// Pushes `t` and makes it the lock root, so from now on `CanPass` and `MousePick` admit only
	/// `t` and its descendants.
	/// </summary>
	public void Lock (Transform t) {
		var tt = new List<Transform>(Lockers); tt.Add(t);
		Lockers = tt.ToArray();
		lockParent = t;
		iUI.instance.lockedwindow = true;
	}
	
	/// <summary>
	/// Pops the top of the stack whichever transform the caller meant; on an empty stack nothing is
	/// popped and `lockParent` becomes null.
	/// </summary>
	public void Unlock() {
		if(Lockers.Length > 0) {
			var tt = new List<Transform>(Lockers);
			tt.Remove(Lockers[Lockers.Length-1]);
			Lockers = tt.ToArray();
		}
		if(Lockers.Length > 0)
			lockParent = Lockers[Lockers.Length-1];
		else
			lockParent = null;
		
		
		iUI.instance.lockedwindow = lockParent != null;
	}
	GameObject _previousCursorAt;
	
	public tk2dCamera c;
	Camera cUI;
	tk2dTextMesh t;
	GameObject _panel;
	Transform lockParent;
	
	public delegate void del(GameObject ob);
	
	/// <summary>
	/// Invoked with the clicked object once a click has been handled.
	/// </summary>
	public del AfterClick;
	
	/// <summary>
	/// Ignored for locked-out objects and during a drag. When another object is already hovered and
	/// the new one has a larger z, the call is dropped, so the nearer object keeps the hover. The
	/// fading check runs after `mouseOut`, so during a fade hover is cleared but never set.
	/// </summary>
	public void mouseIn(clickable ob)
	{
		if(!CanPass(ob.transform)) return;
		
		if(_drag) return;
		
		if(ob && MouseIn)
			if(ob.transform.position.z > MouseIn.transform.position.z) return;
		
		if(MouseIn) mouseOut(MouseIn);
		
		if(fade.instance.fading) return;
		MouseIn = ob;
		
		if(ob.enabled) {
			if(canupdate && !fade.instance.fading && !EditorController.MouseOnGUI)
				CursorAt = ob.gameObject;
			ob.MouseOver = true;
			if(ob.OnIn != null)
				ob.OnIn(ob.gameObject);
		}
		
		// The hover sound plays for any `ui_button`, even when its `clickable` is disabled.
		if(ob.GetComponent<ui_button>())
			bgMusic.inst.playforce("button_over");
	}
	
	/// <summary>
	/// Clears `MouseIn` and `CursorAt` even when `ob` is not the currently hovered object.
	/// </summary>
	public void mouseOut(clickable ob)
	{
		if(!CanPass(ob.transform)) return;
		if(_drag) return;
		
		
		
		MouseIn = null;
		
		if(ob.enabled) {
			ob.MouseOver = false;
			if(ob.OnOut != null)
				ob.OnOut(ob.gameObject);
		}
		CursorAt = null;
	}
	
	/// <summary>
	/// Records the press position that `mouseDrag` later compares against `FallOff`; only
	/// button-style clickables get the pressed look.
	/// </summary>
	public void mouseDown(clickable ob)
	{
		if(fade.instance.fading) return;
		if(!CanPass(ob.transform)) return;
		
		msDown = true;
		if(ob.OnDown != null)
			ob.OnDown(ob.gameObject);
		msDownAt = ob.gameObject;
		_c1Pos = Input.mousePosition;
		if(ob.isButton) {
			ob.MouseOver = true;
			ob.MouseDown = true;
		}
	}
	
	
	/// <summary>
	/// Releasing always ends any active drag.
	/// </summary>
	public void mouseUp(clickable ob)
	{
		if(!CanPass(ob.transform)) return;
		msDown = false;
		if(ob.OnUp != null)
			ob.OnUp(ob.gameObject);
		dragEnd();
		msDownAt = null;
	}
	
	public void mouseClick(clickable ob)
	{
		// `OnUp` fires before any guard, so it is delivered even while fading, locked or dragging.
		if(ob && ob.OnUp != null)
			ob.OnUp(ob.gameObject);
		if(fade.instance.fading) return;
		// A click on an object named "null" is dropped when some other object is hovered.
		if(ob && ob != MouseIn && ob.name == "null" &&MouseIn != null) return;
		if(!CanPass(ob.transform)) return;
		if(_drag) return;
		if(ob.OnClick != null) {
			ui_button u = ob.GetComponent< ui_button >() as ui_button;
			if(u) u.Click();
			ob.OnClick(ob.gameObject);
		}
		// `delete` destroys the object at once and skips `AfterClick` and `ClickAt`; `hide` hides
		// the object and disables its `clickable`; `deactivate` turns off the whole hierarchy.
		if(ob.afterClick == doAfterClick.delete) {
			DestroyImmediate(ob.gameObject);
		} else {
			
			if(ob.afterClick == doAfterClick.hide) {
				peltaviaTools.Hide(ob.gameObject);
				ob.enabled = false;
			} else if(ob.afterClick == doAfterClick.deactivate)
				ob.gameObject.SetActiveRecursively(false);
			if(AfterClick != null) AfterClick(ob.gameObject);
			ClickAt = ob.gameObject;
		}
	}
	
	/// <summary>
	/// Starts at most one drag, once the cursor has moved more than `FallOff` from the point
	/// recorded in `mouseDown`.
	/// </summary>
	public void mouseDrag(clickable ob) {
		if(fade.instance.fading) return;
		if(!CanPass(ob.transform)) return;
		if(_drag != null) return;
		_c2Pos = Input.mousePosition;
		if((_c1Pos - _c2Pos).magnitude > FallOff)
			dragStart(ob.gameObject, _c1Pos);
	}
	/// <summary>
	/// Per-frame polling path. It updates hover by picking, stores the press in `_tmp`, and treats
	/// release over the same object as a click. A press that moves past `FallOff` becomes a drag
	/// instead of a click.
	/// </summary>
	public void SingleTouchUpdate ()
	{
		{ ClickAt = null;
			
			bool _msDown = Input.GetMouseButtonDown(0),
				_msUp = Input.GetMouseButtonUp(0);
			msDown = Input.GetMouseButton(0);
				clickable ___c1;
			GameObject w2 = null;
			clickable _mm = null;
			bool mmEnabled = false;
	
			if(canupdate && !fade.instance.fading && !EditorController.MouseOnGUI) {
				// The UI camera has priority; the main camera is tried only when the UI pick finds
				// nothing.
				CursorAt = MousePick(cUI);
				if(!CursorAt)
					CursorAt = MousePick(c.camera);
				
				
				// When the hovered object changes, the previous one gets `OnOut` here and the new
				// one gets `OnIn` below.
				if(_previousCursorAt && CursorAt != _previousCursorAt) {
					
					clickable ___c0 = _previousCursorAt.GetComponent< clickable >();
					
					if(___c0 && ___c0.enabled) {
						___c0.MouseOver = false;
						if(___c0.OnOut != null)
							___c0.OnOut(_previousCursorAt);
					}
				}
				
				
				
				___c1 = null;
				if(CursorAt) {
					
					___c1 = CursorAt.GetComponent< clickable >();
					if(___c1 && _previousCursorAt != CursorAt && ___c1.OnIn != null )
							___c1.OnIn(CursorAt);
					
				}
				
				bool evClick = false;
				if(_msDown) {
					_tmp = CursorAt;
					msDownAt = CursorAt;
					_c1Pos = Input.mousePosition;
					if(CursorAt){
						
						___c1 = CursorAt.GetComponent< clickable >();
						if(___c1 && ___c1.OnDown != null)
							___c1.OnDown(CursorAt);
						
					}
				} else { 
					// A click counts only when the object under the cursor at release is the one
					// pressed. `OnUp` goes to the pressed object's `clickable` but receives
					// `CursorAt`. With nothing pending, the press already became a drag, so the
					// release ends it.
					if(_msUp) {
						if(_tmp) {
							w2 = MousePick(cUI);
							if(!w2) w2 = MousePick(c.camera);
							if(_tmp!= w2) {
								w2 = null;
							} else {
								evClick = true;
							}
							
								___c1 = _tmp.GetComponent< clickable >();
							if(___c1 && ___c1.OnUp != null)
								___c1.OnUp(CursorAt);
							
							
							print ("evClick=" + evClick + ", __cl="+___c1);
							
							_tmp = null;
						} else
							dragEnd();
					} else {
						// While the button is held, moving past `FallOff` starts a drag and clears
						// `_tmp`, so the later release produces no click.
						if(_tmp != null) {
							_c2Pos = Input.mousePosition;
							
							if((_c1Pos - _c2Pos).magnitude > FallOff){
								dragStart(_tmp, _c1Pos);
								
								___c1 = _tmp.GetComponent< clickable >();
								
								if(___c1 && ___c1.OnUp != null)
									___c1.OnUp(CursorAt);
								
								_tmp = null;
							}
						}
					}
				}
				if(_msUp)
					msDownAt = null;
					
				
				
				// The pressed look shows only while the button is held and the press is still
				// pending in `_tmp`.
				if(CursorAt) {
					_mm = CursorAt.GetComponent< clickable >();
					mmEnabled = _mm && _mm.enabled;
					if(mmEnabled && _mm.isButton) {
						_mm.MouseOver = true;
						_mm.MouseDown = msDown && _tmp != null;
					}
				}
				
				// On this path `AfterClick` runs before `OnClick`, whereas `mouseClick` calls it
				// afterwards.
				if(evClick && AfterClick != null) AfterClick(w2);
				
				if(w2 && mmEnabled) {
					if(_mm.OnClick != null) {
						ui_button u = _mm.GetComponent< ui_button >() as ui_button;
						if(u) u.Click();
						_mm.OnClick(w2);
					}
					
					// Returning here means `ClickAt` and `_previousCursorAt` are not updated this
					// frame.
					if(_mm.afterClick == doAfterClick.delete) {
						DestroyImmediate(w2);
						return;
					} else {
						if(_mm.afterClick == doAfterClick.hide) {
							peltaviaTools.Hide(w2);
							_mm.enabled = false;
						} else if(_mm.afterClick == doAfterClick.deactivate)
							w2.SetActiveRecursively(false);
						if(w2 == null) return;
						
					}
				}
				if(evClick)
				ClickAt = w2;
					
				// Kept so the next frame can detect a hover change.
				_previousCursorAt = CursorAt;
			}
		}
	}
	
	
	
	/// <summary>
	/// Returns true when there is no lock; otherwise it climbs parents until it reaches
	/// `lockParent`. Example: with the lock on `Window`, `Window/Panel/Button` passes, while an
	/// object outside `Window` climbs to null and fails.
	/// </summary>
	public bool CanPass(Transform t) {
		if(!lockParent) return true;
		while(t != null && t != lockParent)
			t = t.parent;
		return t != null;
	}
	
	/// <summary>
	/// Returns null when the cursor is off screen. Among hits whose collider is enabled, that pass
	/// `CanPass` and whose layer is in the camera's culling mask, it returns the one with the
	/// smallest world z; on a tie the earlier hit wins.
	/// </summary>
	public GameObject MousePick(Camera cam) {
		if(Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width || Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height)
			return null;
		
		RaycastHit[] hits = Physics.RaycastAll( cam.ScreenPointToRay(Input.mousePosition) );
		List<GameObject> found = new List<GameObject>();
		for(int i = 0; i < hits.Length; i++) {
			RaycastHit x = hits[i];
			if(!x.collider.enabled) continue;
			if(!CanPass(x.transform)) continue;
			if((cam.cullingMask & (1 << (x.transform.gameObject.layer & 31))) == 0) continue;
			found.Add(x.transform.gameObject);
		}
		
		GameObject nearest = null;
		if(found.Count > 0) {
			nearest = found[0];
			for(int n = 1; n < found.Count; n++) {
				GameObject m = found[n];
				if(m && nearest && m.transform.position.z < nearest.transform.position.z)
					nearest = m;
			}
		}
		return nearest;
	}
}
