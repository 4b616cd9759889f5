/*
 * A base MonoBehaviour for clickable map objects such as buildings, blockers, resources, neutrals
 * and items. Awake hooks every collider under the "_colliders" child to a dragable, so mouse hover
 * and clicks reach MouseIn, MouseClick and MouseOut, and editor drags reach DragBegin, Drag and
 * DragEnd. On a click, TryReach decides which unit (Healer, Gryphon, Aerin or Worker) can serve
 * the object and why it might not. MouseClick then sends that unit, takes upgrade resources, or
 * queues the building in UnitsController's building stack. The Reached and Finished callbacks
 * later award score, fire task events and pull the next queued building. Setting Level runs
 * UpdateLevelState, UpdateImage, UpdateSelect and UpdateIcon in that order, and the header and
 * info methods build localized tooltips from per-type keys and four-slot resource arrays.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class Building : MonoBehaviour {
	/// <summary>
	/// The result of TryReach, which MouseClick and MouseIn branch on. reachable means the matching
	/// unit can be sent now. noworkers, noaerin, nohealer and nogryphon mean the unit kind exists
	/// but is busy, so a click queues the building. nopath, noresouces and notready make a click
	/// play an error or the building's own sound.
	/// </summary>
	[System.Serializable]
	public enum ReachableType {undefined, notaccessable, notready, buisy, noresouces, noworkers, nogryphon, noplacereadygryphon, noaerin, nohealer, nopath, reachable}
	/// <summary>
	/// Backing field for WaitingFor. Assigning it directly skips the UpdateSelect refresh that the
	/// property setter performs.
	/// </summary>
	public Unit _waitingFor;
	public CompilerGenerated.aab OnLevelChange;
	/// <summary>
	/// Written as a side effect of every TryReach call, and copied to the active cursor by MouseIn
	/// when the object is selectable.
	/// </summary>
	public cursor.CursorState CursorState;

	/// <summary>
	/// _level is the index into _objectLevels shown by UpdateImage. _levelmax caps Level only for
	/// the types listed in the LevelMax getter.
	/// </summary>
	private int _level;
	private int _levelmax;
	/// <summary>
	/// The list of levels whose smallest and largest entries MinAccessLevels and MaxAccessLevels
	/// report. The largest also serves as LevelMax for unlisted types.
	/// </summary>
	private int[] _accessLevels;
	private Transform[] _objectLevels;
	
	/// <summary>
	/// The waypoint the building is snapped to. Its transform also hosts the repair and blocker
	/// particles made by PlayReachedSound.
	/// </summary>
	private WayPoint connectedPoint;
	/// <summary>
	/// Filled once in Awake. ColliderCenter, InfoPos, SelectPos, Deactivate and OnDrawGizmos all
	/// read it.
	/// </summary>
	private Collider[] colliders;
	
	/// <summary>
	/// Local position of the "_anchor" child, or zero. It is used to align the building with
	/// waypoints and the cursor, and to keep it in place when mirrored.
	/// </summary>
	private Vector3 _anchor;

	private	bool _inverted;
	/// <summary>
	/// State for the optional 3D model. _ob3d is the "ModelHolder" child, found lazily by Model3d
	/// and placed on a circle by Angle3d and Distance3d.
	/// </summary>
	private bool _model3d;
	private float _angle3d;
	private int _distance3d;
	private Transform _ob3d;
	
	/// <summary>
	/// Mirrors whether this building is registered in UIAnim's message list.
	/// </summary>
	private bool _message;

	/// <summary>
	/// Last TryReach result, cached by MouseClick and MouseIn.
	/// </summary>
	public ReachableType reachableType = ReachableType.undefined;

	/// <summary>
	/// Gathers the colliders under "_colliders" and routes their dragable events to this building's
	/// handlers. It then reads the anchor and seeds _levelmax.
	/// </summary>
	public virtual void Awake() {
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		Transform tr;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(transform.FindChild("_colliders"));
		while ( enumerator.MoveNext() ) {
			tr = (Transform)enumerator.Current;
			// Only children that carry a collider are registered. Other children under
			// "_colliders" are ignored.
			if (tr.collider) {
				list.Add(tr.collider);
				dragable dr = (dragable)tr.GetComponent(typeof(dragable));
				// A dragable added here starts with freezed set. One already present on the child
				// keeps its own setting.
				if (!dr) {
					dr = (dragable)tr.gameObject.AddComponent(typeof(dragable));
					dr.freezed = true;
				}
				// The handlers are assigned, not added, so any callbacks already on the dragable
				// are replaced and every event goes to this building.
				dr.OnClick = new CompilerGenerated.aaf(this.MouseClick);
				dr.OnDown = new CompilerGenerated.aaf(this.MouseDown);
				dr.OnDragBegin = CompilerGenerated.aah.Adapt(new CompilerGenerated.aae(this.DragBegin));
				dr.OnDrag =  CompilerGenerated.aaj.Adapt(new CompilerGenerated.aai(this.Drag));
				dr.OnDragEnd =  CompilerGenerated.aah.Adapt(new CompilerGenerated.aae(this.DragEnd));
				dr.OnIn =  new CompilerGenerated.aaf(this.MouseIn);
				dr.OnOut = new CompilerGenerated.aaf(this.MouseOut);
			}
		}
		Transform t = transform.FindChild("_anchor");
		// Without an "_anchor" child the offset is zero, so waypoint snapping and dragging align
		// the transform origin itself.
		_anchor = (!t ? new Vector3(0, 0, 0) : t.localPosition);
		// Converts the dynamic list into a typed Collider array. It is empty when no child had a
		// collider.
		colliders = (Collider[])list.ToBuiltin(typeof(Collider));
		// Level is usually still 0 here, so types whose LevelMax uses _levelmax cannot be raised
		// above this until the LevelMax setter lifts the cap.
		_levelmax = Level;
	}

	/// <summary>
	/// Disables every collected collider, so the object stops receiving mouse hits through them.
	/// Nothing in this class re-enables them.
	/// </summary>
	public virtual void Deactivate () {
		int i = 0;
		Collider[] tmpArray = colliders; 
		for (int times = tmpArray.Length; i < times; ++ i ) tmpArray[i].enabled = false;
	}

	public virtual void Start () {
	}

	public virtual void ChangePosition () {
	}

	/// <summary>
	/// Only a real change touches UIAnim, so repeated sets of the same value never add or remove
	/// the building twice.
	/// </summary>
	public virtual bool Message {
		get {
			return _message;
		}
		set {
			if (value == _message) return;
			_message = value;
			if (_message) UIAnim.instance.MessageAdd(this); else UIAnim.instance.MessageDel(this);
			
		}
	}

	public virtual void Initialize () {
		
	}
	public virtual void LateInitialize () {
	}

	public virtual void PlayWorkerVoiceOver () {

	}
	
	public virtual void PlayAerinVoiceOver () {
		// Random.value lies in [0,1], so value*2+1 lies in [1,3] and the cast truncates. For
		// example 0.7 gives 2.4, which becomes clip 2. A result of 3 needs value to be exactly 1.
		int randomVoiceOver = (int)(UnityEngine.Random.value * 2 + 1);
		bgMusic.inst.play("aerin_voice" + randomVoiceOver);
	}

	public virtual void PlayGryphonnVoiceOver () {
		bgMusic.inst.play("gryphon_voice1");
	}


	public virtual void Select () {
	}

	public virtual void Deselect () {
	}

	/// <summary>
	/// Refreshes the repair and upgrade icons, if they exist, from current level, resources, the
	/// waiting unit and the building stack. Each icon then triggers a UI rearrange.
	/// </summary>
	public virtual void UpdateIcon () {
		Transform t = transform.FindChild("icons/icon_repair");
		if (t) {
			icon_repair_anim ra = (icon_repair_anim)t.GetComponent<icon_repair_anim>();
			// Repair is offered only on a broken building (Level 0) that no unit is heading to and
			// that is not queued. Whether resources suffice is reported separately, so the icon
			// can show "needs resources".
			ra.CanRepair(Level == 0 && WaitingFor == null && !UnitsController.instance.IsBuildingInStack(this));
			((icon_repair_anim)t.GetComponent<icon_repair_anim>()).EnaughResources(BuildingsController.instance.IsEnoughResourcesForUpgrade(this));
			iUI.instance.IconRearrange(this);
		}
		t = transform.FindChild("icons/icon_upgrade");

		if (t) {
			icon_upgrade_anim ua = (icon_upgrade_anim)t.GetComponent<icon_upgrade_anim>();
			// Upgrade needs every condition at once: already built, enough resources, below
			// LevelMax, no unit on the way, and not queued.
			ua.CanUpgrade(Level > 0 && BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && Level < LevelMax && WaitingFor == null && !UnitsController.instance.IsBuildingInStack(this));
			iUI.instance.IconRearrange(this);
		}
	}

	/// <summary>
	/// Shows a timer icon for p below 1 and removes it at p &gt;= 1, so the next call creates a
	/// fresh one. An "icons" child must exist, because its FindChild result is used without a
	/// check.
	/// </summary>
	public virtual void UpdateProgress (float p) {
		Transform ti = transform.FindChild("icons");
		Transform t = null;
		t = ti.FindChild("icon_time");
		if (!t) {
			t= ((GameObject)UnityEngine.Object.Instantiate(iUI.instance.icon_time)).transform;
			t.name = "icon_time";
			t.parent = ti;
		}
		// Places the timer 100 screen pixels above the collider centre. The main camera's screen
		// point is converted back into a world point through the UI camera.
		Vector3 ta = UnityEngine.Camera.main.WorldToScreenPoint(ColliderCenter) + new Vector3(0, 100, 0);
		t.position = iUI.instance.camUI.ScreenToWorldPoint(ta);
		icon_time_anim ca = (icon_time_anim)t.GetComponent<icon_time_anim>();
		if (p >= 1) {
			Destroy(t.gameObject);
		} else ca.SetProgress(p);
	}

	/// <summary>
	/// Same lifecycle as UpdateProgress for the build bar. The bar sits at the origin of "icons"
	/// and is not re-positioned on later calls.
	/// </summary>
	public virtual void UpdateBuildProgress (float p) {
		Transform ti = transform.FindChild("icons");
		Transform t = null;
		t = ti.FindChild("icon_progress");
		if (!t) {
			t= ((GameObject)UnityEngine.Object.Instantiate(iUI.instance.icon_progress)).transform;
			t.name = "icon_progress";
			t.parent = ti;
			t.localPosition = new Vector3(0,0,0);
		}
		icon_progress_anim ca = (icon_progress_anim)t.GetComponent<icon_progress_anim>();
		if (p >= 1) {
			Destroy(t.gameObject);
		} else ca.SetProgress(p);
		
	}
	
	/// <summary>
	/// Uses the collider named "c1" if there is one, otherwise the first collider. With no
	/// colliders it returns Vector3.zero.
	/// </summary>
	public virtual Vector3 ColliderCenter {
		get {
			if (colliders.Length == 0) return Vector3.zero;
			int i = 0;
			Collider[] tmpArray = colliders;
			for (int times = tmpArray.Length; i < times; ++ i )
				if (tmpArray[i].name == "c1") return tmpArray[i].bounds.center;
			return colliders[0].bounds.center;
		}
	}

	/// <summary>
	/// Mirrors the building horizontally while keeping the anchor at the same world x.
	/// UpdateInverted then lets subclasses follow.
	/// </summary>
	public virtual bool Inverted {
		get { 
			return _inverted;
		}
		set { 
			if (_inverted == value) return;
			_inverted = value;
			// The x scale is set to exactly -1 or 1, so any other x scale magnitude is lost. The y
			// and z scales stay untouched.
			int ii = (_inverted ? -1 : 1);
			Vector3 localScale = transform.localScale;
			float num;
			Vector3 position;
			float num_;
			localScale.x = (num = ii);
			Vector3 vector;
			transform.localScale = (vector = localScale);
			// The new scale is used: x' = x - 2*anchor.x*newScale. For example, anchor.x 10, x 100
			// and inverting to -1 gives 120. The anchor's world x is 110 before (100+10*1) and
			// after (120+10*-1).
			num = transform.position.x - Anchor.x*2 * transform.localScale.x;
			position = transform.position;
			position.x = num_ = num;
			Vector3 vector_;
			transform.position = vector_ = position;
			UpdateInverted();
		}
	}

	/// <summary>
	/// Hook called after every Inverted change. The base version does nothing.
	/// </summary>
	public virtual void UpdateInverted () {
		
	}

	/// <summary>
	/// Storing the flag and, when it is on, finding "ModelHolder" once. Turning it off does not
	/// clear _ob3d, so the angle and distance setters keep moving an already found holder.
	/// </summary>
	public virtual bool Model3d {
		get { return _model3d; }
		set {
			_model3d = value;
			if (_model3d && !_ob3d) _ob3d = transform.FindChild("ModelHolder");
			// The shadow is a sibling of the model holder, placed under it at local z -5.
			Transform shadow = _ob3d ? _ob3d.parent.FindChild("shadow") : null;
			if (shadow) {
				shadow.localPosition = new Vector3(_ob3d.localPosition.x, _ob3d.localPosition.y, -5);
				// A NeutralCatapult also forces the shadow's world z to -250, here and in Angle3d.
				if (this as NeutralCatapult) {
					Vector3 shadowP = shadow.position;
					float num;
					Vector3 vector_;
					shadowP.z = (num = -250);
					shadow.position = vector_ = shadowP;
				}
			}
			// Re-applies the stored angle and distance, so a freshly found holder is placed at
			// once.
			Angle3d = _angle3d;
			Distance3d = _distance3d;
		}
	}

	/// <summary>
	/// The getter reports 0 without a holder. The setter then ignores the value entirely rather
	/// than storing it for later.
	/// </summary>
	public virtual float Angle3d {
		get {
			return (_ob3d ? _angle3d : 0);
		}
		set {
			if (!_ob3d) return;
			_angle3d = value;
			Vector3 pos2 = default(Vector3);
			Quaternion r1 = _ob3d.localRotation;
			Vector3 r2 = r1.eulerAngles;
			float num; Vector3 vector_;
			Quaternion quaternion;
			// Turns the model around its local y axis to the angle, keeping the other euler
			// components.
			r2.y = ( num = _angle3d);
			r1.eulerAngles = (vector_ = r2);
			_ob3d.localRotation = ( quaternion = r1);
			float m_angle = _angle3d* (float)Math.PI/180;
			float m_distance = -_distance3d;
			// Places the holder on a circle of radius distance: x = sin(a)*-d, y = cos(a)*-d. For
			// example, angle 0 and distance 10 give (0,-10), and angle 90 gives (-10, about 0).
			_ob3d.localPosition = new Vector3(Mathf.Sin(m_angle)*m_distance, Mathf.Cos(m_angle)*m_distance, 0);
			if (this as NeutralCatapult) {
				int i_z = -250;
				Vector3 pos1 = _ob3d.position;
				float num_; Vector3 vector;
				pos1.z = (num_ = i_z);
				_ob3d.position = vector = pos1;
			}
			// The collider group follows the model so clicks hit where it is drawn. This must
			// happen before InfoPos is read below, because InfoPos uses the colliders' bounds.
			_ob3d.parent.FindChild("_colliders").localPosition = _ob3d.localPosition;
			Transform icon = _ob3d.parent.FindChild("icons");
			if (icon) {
				// Icons sit 20 UI-camera pixels below the top-centre of the info collider.
				pos2 = iUI.instance.camUI.WorldToScreenPoint(InfoPos) - new Vector3(0, 20, 0);
				icon.position = iUI.instance.camUI.ScreenToWorldPoint(pos2);
			}
			Transform shadow = _ob3d.parent.FindChild("shadow");
			if (shadow) {
				shadow.localPosition = new Vector3(_ob3d.localPosition.x, _ob3d.localPosition.y, -5);
				if (this as NeutralCatapult) {
					int i_z = -250;
					Vector3 pos1 = shadow.position;
					float num_; Vector3 vector;
					pos1.z = (num_ = i_z);
					shadow.position = vector = pos1;
				}
			}
		}
	}

	/// <summary>
	/// Same placement as Angle3d without touching the rotation. The catapult z fix is applied to
	/// the model here but not to the shadow.
	/// </summary>
	public virtual int Distance3d {
		get {
			return (_ob3d ? _distance3d : 0);
		}
		set {
			if (!_ob3d) return;
			_distance3d = value;
			float m_angle = _angle3d* (float)Math.PI/180;
			float m_distance = -_distance3d;
			_ob3d.localPosition = new Vector3(Mathf.Sin(m_angle)*m_distance, Mathf.Cos(m_angle)*m_distance, 0);
			if (this as NeutralCatapult) {
				int i_z = -250;
				Vector3 pos1 = _ob3d.position;
				float num_; Vector3 vector;
				pos1.z = (num_ = i_z);
				_ob3d.position = vector = pos1;
			}
			_ob3d.parent.FindChild("_colliders").localPosition = _ob3d.localPosition;
			Transform icon = _ob3d.parent.FindChild("icons");
			Vector3 pos2 = default(Vector3);
			if (icon) {
				pos2 = iUI.instance.camUI.WorldToScreenPoint(InfoPos) - new Vector3(0, 20, 0);
				icon.position = iUI.instance.camUI.ScreenToWorldPoint(pos2);
			}
			Transform shadow = _ob3d.parent.FindChild("shadow");
			if (shadow) shadow.localPosition = new Vector3(_ob3d.localPosition.x, _ob3d.localPosition.y, -5);
		}
	}

	/// <summary>
	/// Per-level visuals indexed by level number, which UpdateImage switches between.
	/// </summary>
	public virtual Transform[] ObjectLevels {
		get {return _objectLevels;}
		set {_objectLevels = value;}
	}

	/// <summary>
	/// Ignores a value equal to the current level or above LevelMax. Lower values, including going
	/// back to 0, are accepted.
	/// </summary>
	public virtual int Level {
		get { return _level; }
		set {
			if (_level == value) return; 
			if (value > LevelMax) return;
			_level = value;
			// The order matters: UpdateLevelState fires sounds, score and task events for the new
			// level before the visuals, hover state and icons are refreshed.
			UpdateLevelState();
			UpdateImage();
			UpdateSelect();
			UpdateIcon();
			// Pits and griffin places also get ChangePosition after a level change, which
			// subclasses may override.
			if (this as NeutralPit || this as Griffin) ChangePosition();
		}
	}

	public virtual int LevelMax {
		// Only the listed types use the settable _levelmax. Every other type derives its cap from
		// the largest entry of AccessLevels, which is 0 when that list is null or empty.
		get { return (this as MainBuilding || this as Sawmill || this as Farm || this as Mine || this as Well || this as NeutralPit || this as BlockerAnimal ? _levelmax : MaxAccessLevels); }
		set {
			if (_levelmax == value) return;
			// The cap is never lowered below the current level. Because the getter ignores
			// _levelmax for unlisted types, setting it has no effect on their cap.
			if (value < Level) return;
			_levelmax = value;
			UpdateIcon();
		}
	}

	/// <summary>
	/// The unit currently heading to or working on this object. TryReach reports buisy while it is
	/// set, and a change refreshes the hover selection.
	/// </summary>
	public virtual Unit WaitingFor {
		get {return _waitingFor;}
		set {
			if (value == (Unit)_waitingFor) return;
			_waitingFor = value;
			UpdateSelect();
		}
	}

	public virtual void UpdateState () {
		
	}

	public virtual Vector3 Anchor {
		get {return _anchor;}
	}

	public virtual int[] AccessLevels {
		get {return _accessLevels;}
		set {_accessLevels = value;}
	}

	/// <summary>
	/// Smallest entry of AccessLevels, 0 when the list is null or empty. For example, {2,0,3} gives
	/// 0, and MaxAccessLevels gives 3 for the same list.
	/// </summary>
	public virtual int MinAccessLevels {
		get {
			int rez;
			if (_accessLevels == null || _accessLevels.Length == 0) return 0; else {
	  	    	rez = _accessLevels[0];
	  	    	int i = 0;
	  	    	int[] tmpArray = _accessLevels;
	  	    	for (int times = tmpArray.Length; i < times; ++ i ) if (tmpArray[i] < rez) rez = tmpArray[i];
			}
			return rez;
		}
	}

	public virtual int MaxAccessLevels {
		get {
			int rez;
			if (_accessLevels == null || _accessLevels.Length == 0) return 0; else {
    	    	rez = _accessLevels[0];
    	    	int i = 0;
    	    	int[] tmpArray = _accessLevels;
    	    	for (int times = tmpArray.Length; i < times; ++ i ) if (tmpArray[i] > rez) rez = tmpArray[i];
    		}
			return rez;
		}
	}

	/// <summary>
	/// Runs on every level change. It plays a completion sound and awards score once a level is
	/// loaded, fires level task events, and rebuilds the unit hint icon.
	/// </summary>
	public virtual void UpdateLevelState() {
		if (iUI.instance.LevelLoaded) {
		// Producers and pits, griffin places, nests and healer places score 150 only on reaching
		// level 1. The listed neutrals such as the lighthouse and ponds score 150 on any level
		// change.
		if (Level == 1 && this as Well || Level == 1 && this as Farm || Level == 1 && this as Sawmill || Level == 1 && this as Mine || Level == 1 && this as NeutralPit ||
		    Level == 1 && this as Griffin || Level == 1 && this as NeutralNest || Level == 1 && this as HealerPlace ||  
			 this as NeutralLighthouse || this as NeutralDruidsAltar || this as NeutralPond || this as NeutralDam || this as NeutralDam2 || this as NeutralWellLava) {
			 	bgMusic.inst.playforce("building_complete");
			 	iUI.instance.AddScore(150);
			} else		if (Level > 1 && this as MainBuilding || Level > 1 && this as Well || Level > 1 && this as Farm || Level > 1 && this as Sawmill || Level > 1 && this as Mine) {
				bgMusic.inst.playforce("building_complete");
				iUI.instance.AddScore(200);
			}
		}
		// The event key is the runtime type name plus the level, e.g. "Farm:LEVEL:2". When a task
		// matches it, the building's task icon runs its Delete coroutine.
		if (Tasks.instance.CheckEvent(GetType() + ":LEVEL:" + Level)) {
			icon_task_anim ita = (icon_task_anim)GetComponentInChildren(typeof(icon_task_anim));
			if (ita) StartCoroutine_Auto(ita.Delete());
		}
		// Collects every object of the same runtime type. Druid altars compare against
		// NeutralDruidsAltar itself, which matters when this instance is a subclass.
		UnityEngine.Object[] objs = FindObjectsOfType(GetType());
		if (this as NeutralDruidsAltar) objs = FindObjectsOfType(typeof(NeutralDruidsAltar));
		bool eq = true;
		int i = 0;
		UnityEngine.Object[] tmpArray = objs;
		// eq stays true only if each collected object, this one included, has reached the same
		// level.
		for (int times = tmpArray.Length; i < times; ++ i ) if (((Building)tmpArray[i]).Level != Level) eq = false;
		if (eq)
			if (this as NeutralDruidsAltar) {
				if (Tasks.instance.CheckEvent("NeutralDruidsAltar:LEVEL:" + Level + ":ALL")) Cutscenes.instance.Play("L14");
			} else Tasks.instance.CheckEvent(GetType() + ":LEVEL:" + Level + ":ALL");
		Transform ti2 = transform.FindChild("icons"); 
		icon_pers_anim ia2 = null;
		Transform t2 = null;
		// Any old hint icon is removed before deciding anew, so at most one exists. Aerin is
		// checked first, then Gryphon, then Healer.
		if (ti2 && ti2.FindChild("icon_pers")) Destroy(ti2.FindChild("icon_pers").gameObject);
		if (BuildingsController.instance.ForAerin(this)) {
			t2 = ((GameObject)UnityEngine.Object.Instantiate(iUI.instance.icon_pers)).transform;
			t2.parent = ti2;
			t2.name = "icon_pers";
			// The Aerin hint sits at local z 155, the Gryphon and Healer hints at -85.
			t2.localPosition = new Vector3(0,0,155);
			ia2 = (icon_pers_anim)t2.GetComponent<icon_pers_anim>();
			ia2.SetAerin();
			ia2.SetTargetIcon();
		} else if (BuildingsController.instance.ForGryphon(this)) {
			t2 = ((GameObject)UnityEngine.Object.Instantiate(iUI.instance.icon_pers)).transform;
			t2.parent = ti2;
			t2.name = "icon_pers";
			t2.localPosition = new Vector3(0,0,-85);
			ia2 = (icon_pers_anim)t2.GetComponent<icon_pers_anim>();
			ia2.SetGryphon();
			ia2.SetTargetIcon();
		} else if (BuildingsController.instance.ForHealer(this)) {
			t2 = ((GameObject)UnityEngine.Object.Instantiate(iUI.instance.icon_pers)).transform;
			t2.parent = ti2;
			t2.name = "icon_pers";
			t2.localPosition = new Vector3(0,0,-85);
			ia2 = (icon_pers_anim)t2.GetComponent<icon_pers_anim>();
			ia2.SetHealer();
			ia2.SetTargetIcon();
		}
	}

	/// <summary>
	/// Only the worker this building waits for removes the check mark and starts the arrival sound
	/// and particles. Without a check mark nothing plays. A hovered building refreshes its
	/// highlight either way.
	/// </summary>
	public virtual void WorkerReached(Worker worker) {
		if (WaitingFor == (Unit)worker) {
			Transform checkMark = transform.FindChild("icon_check");
			if (checkMark) {
				Destroy(checkMark.gameObject);	
				PlayReachedSound((Unit)worker);
			}
 		}
		if (iUI.instance.CursorOver == this) MouseIn(gameObject);
	}

	/// <summary>
	/// Only when the cursor is on this building: recomputes its highlight through MouseIn and
	/// resets the shown path, so the hover reflects the new state.
	/// </summary>
	public virtual void UpdateSelect() {
		if (iUI.instance.CursorOver == this) {
			MouseIn(gameObject);
			WayPointsController.instance.ResetPath();
		}
	}
	
	/// <summary>
	/// Coroutine run when a worker completes this object. It stops the work particles, awards score
	/// by type, fires delete task events, and then waits for a cinema keyed by type, level and
	/// waypoint.
	/// </summary>
	public virtual System.Collections.IEnumerator WorkerFinished(Worker worker) {
		ParticleSystem fx = null;
		// The repair particle is checked first. Either particle is stopped but destroyed only
		// after 2 seconds, so emitted particles can fade.
		if (ConnectedPoint.transform.FindChild("fx_repair")) {
			fx = (ParticleSystem)ConnectedPoint.transform.FindChild("fx_repair").GetComponent(typeof(ParticleSystem));
			fx.Stop();
			Destroy(fx.gameObject, 2);
		} else if (ConnectedPoint.transform.FindChild("fx_deleteblocker")) {
			fx = (ParticleSystem)ConnectedPoint.transform.FindChild("fx_deleteblocker").GetComponent(typeof(ParticleSystem));
			fx.Stop();
			Destroy(fx.gameObject, 2);
		}
		// Score depends on the exact branch matched first. For example, resource and storage
		// objects give 40, bulk blockers 80, small blockers 50 or 100, the big stone 150 and the
		// tree of life 300.
		if (this as RTree || this as RFood || this as RCrystall || this as RWater || this as Renewable || this as Warehouse || 
				this as FishingPlace || this as MineLarge || this as WaterTower) iUI.instance.AddScore(40); else
		if (this as BlockerBulkStone || this as BlockerBulkSticks || this as BlockerBigCrystall) iUI.instance.AddScore(80); else
		if (this as BlockerPit || this as BlockerFire || this as BlockerMarsh) iUI.instance.AddScore(50); else
		if (this as BlockerStone || this as BlockerBridge || this as NeutralIceCube || this as NeutralIceWaterfall || this as NeutralRoots ||
			 this as NeutralSnowball || this as NeutralDarkCrystall || this as NeutralGeyser) iUI.instance.AddScore(100); else
		if (this as BlockerBigStone) iUI.instance.AddScore(150); else
		if (this as TreeOfLife) iUI.instance.AddScore(300);
		if (this is IBlocker) bgMusic.inst.play("end_blocker_remove");
		if (Tasks.instance.CheckEvent(GetType() + ":DELETE")) {
			icon_task_anim ita = (icon_task_anim)GetComponentInChildren(typeof(icon_task_anim));
			if (ita) StartCoroutine_Auto(ita.Delete());
		}
		if (FindObjectsOfType(GetType()).Length-1 == 0 && Tasks.instance.CheckEvent(GetType() + ":DELETE:ALL")) {
		}
		string eventString = null;
		// For example, a Farm at level 1 on waypoint index 3 yields "worker_finished:Farm:1:3".
		eventString = "worker_finished:" + GetType() + ":" + Level + ":" + ConnectedPoint.index;
		CinemaController.instance.Show(eventString);
		while (CinemaController.instance.IsPlaying) yield return null;
	}

	/// <summary>
	/// Removes the healer hint when this is still a healer target, clears the check mark only for
	/// the awaited healer, and always plays the arrival sound for the healer.
	/// </summary>
	public virtual void HealerReached() {
		if (BuildingsController.instance.ForHealer(this)) {
			Transform ti2 = transform.FindChild("icons"); 
			if (ti2 && ti2.FindChild("icon_pers")) Destroy(ti2.FindChild("icon_pers").gameObject);
		}

		Healer healer = UnitsController.instance.MyHealer;
		if (WaitingFor == (Unit)healer) {
			Transform checkMark = transform.FindChild("icon_check");
			if (checkMark) Destroy(checkMark.gameObject);
		}
		PlayReachedSound((Unit)UnitsController.instance.MyHealer);
	}
	
	/// <summary>
	/// Gryphon counterpart of HealerReached, with the same three steps.
	/// </summary>
	public virtual void GryphonReached() {
		if (BuildingsController.instance.ForGryphon(this)) {
			Transform ti2 = transform.FindChild("icons"); 
			if (ti2 && ti2.FindChild("icon_pers")) Destroy(ti2.FindChild("icon_pers").gameObject);
		}

		Gryphon gryphon = UnitsController.instance.MyGryphon;
		if (WaitingFor == (Unit)gryphon) {
			Transform checkMark = transform.FindChild("icon_check");
			if (checkMark) Destroy(checkMark.gameObject);
		}
		PlayReachedSound((Unit)UnitsController.instance.MyGryphon);
	}
	
	/// <summary>
	/// Awards score for animals and Venus monsters and idles the healer. It then either handles the
	/// next building queued for the healer or sends the healer home.
	/// </summary>
	public virtual void HealerFinished() {
		if (this as BlockerAnimal) iUI.instance.AddScore(80); else
		if (this as BlockerMonster && ((BlockerMonster)this).CurrentMonsterType == BlockerMonster.MonsterType.Venus) iUI.instance.AddScore(80);
		Healer healer = UnitsController.instance.MyHealer;
		healer.CurrentState = Healer.UnitState.Idle;
		icon_task_anim ita;
		if (Tasks.instance.CheckEvent(GetType() + ":DELETE")) {
			ita = GetComponentInChildren<icon_task_anim>();
			if (ita) StartCoroutine_Auto(ita.Delete());
		}
		if (FindObjectsOfType(GetType()).Length-1 == 0 && Tasks.instance.CheckEvent(GetType() + ":DELETE:ALL")) {
		}
		// The queued building's MouseClick runs while it is still in the stack, so w_in_stack is
		// true there and resource checks and TakeResourcesForUpgrade are skipped. A null ob also
		// suppresses the balloon and click sound. It is removed from the stack only afterwards.
		Building newOne = UnitsController.instance.buildingStackGet_healer();
		if (newOne) {
			newOne.MouseClick(null);
			UnitsController.instance.buildingStackDel(newOne);
		} else  {
			// With nothing queued, the healer is marked GoBack and runs to the healer place.
			healer.CurrentState = Healer.UnitState.GoBack;
			healer.Run(BuildingsController.instance.GetHealerPlace()); 
		}
	}
	
	/// <summary>
	/// Awards score for defeated monsters, idles the gryphon and deletes the object, except the red
	/// dragon. It then continues with the gryphon's queue or returns it to its place.
	/// </summary>
	public virtual void GryphonFinished() {
		if (this as BlockerMonster && (((BlockerMonster)this).CurrentMonsterType == BlockerMonster.MonsterType.Troll || ((BlockerMonster)this).CurrentMonsterType == BlockerMonster.MonsterType.Ghost || ((BlockerMonster)this).CurrentMonsterType == BlockerMonster.MonsterType.CaveTroll)) iUI.instance.AddScore(80); else
		if (this as BlockerMonster && ((BlockerMonster)this).CurrentMonsterType == BlockerMonster.MonsterType.Yeti || this as NeutralOgr || this as BlockerBigMonster) iUI.instance.AddScore(150);
		Gryphon gryphon = UnitsController.instance.MyGryphon;
		gryphon.CurrentState = Gryphon.UnitState.Idle;
		// The red dragon is the one target not deleted through BuildingsController.
		if (GetType() != typeof(NeutralRedDragon)) BuildingsController.instance.Delete(this);
		icon_task_anim ita;
		if (Tasks.instance.CheckEvent(GetType() + ":DELETE")) {
			ita = GetComponentInChildren<icon_task_anim>();
			if (ita) StartCoroutine_Auto(ita.Delete());
		}
		if (FindObjectsOfType(GetType()).Length-1 == 0 && Tasks.instance.CheckEvent(GetType() + ":DELETE:ALL")) {
		}
		Building newOne = UnitsController.instance.buildingStackGet_gryphon();
		if (newOne) {
			newOne.MouseClick(null);
			UnitsController.instance.buildingStackDel(newOne);
		} else  {
			gryphon.CurrentState = Gryphon.UnitState.GoBack;
			gryphon.Run(BuildingsController.instance.GetGryphonPlace());
		}
		// Runs after the gryphon has been given its next order.
		Achievements.instance.CheckHero();
	}

	/// <summary>
	/// Clears a pending message and checks the roots bonus. It then removes the check mark for the
	/// awaited Aerin and the Aerin hint, and plays the arrival sound.
	/// </summary>
	public virtual void AerinReached() {
		if (Message) Message = false;
		// Resource slots follow the order trees, foods, crystalls, waters, so slots 2 and 3
		// compare crystalls and waters against the removal cost. Having both earns 300.
		if (this as BlockerRoots && LevelController.instance.allResources[2] >= (this as BlockerRoots).NeedToRemove()[2] && LevelController.instance.allResources[3] >= (this as BlockerRoots).NeedToRemove()[3]) iUI.instance.AddScore(300);
		Aerin aerin = UnitsController.instance.MyAerin;
		if (WaitingFor == (Unit)aerin) {
			Transform checkMark = transform.FindChild("icon_check");
			if (checkMark) Destroy(checkMark.gameObject);
		}
		if (BuildingsController.instance.ForAerin(this)) {
			Transform ti2 = transform.FindChild("icons"); 
			if (ti2 && ti2.FindChild("icon_pers")) Destroy(ti2.FindChild("icon_pers").gameObject);
		}
		PlayReachedSound((Unit)aerin);
	}
	
	/// <summary>
	/// Awards item and story scores, idles Aerin, and then takes the next queued building or sends
	/// her back to the main building. WaitingFor is cleared last, which refreshes the hover
	/// selection.
	/// </summary>
	public virtual void AerinFinished() {
		if (this as NeutralHangryWolf) iUI.instance.AddScore(100); else
		if (this as ItemEgg || this as ItemHandle || this as ItemKey || this as ItemPotion) iUI.instance.AddScore(1500); else
		if (this as NeutralRedDragon) iUI.instance.AddScore(1000); else
		if (this as NeutralMortess) iUI.instance.AddScore(1500); else
		if (this as NeutralParents && Level == 2) iUI.instance.AddScore(700);
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Idle;
		Building newOne = UnitsController.instance.buildingStackGet_aerin();
		if (newOne) {
			newOne.MouseClick(null);
			UnitsController.instance.buildingStackDel(newOne);
		} else  {
			aerin.CurrentState = Aerin.UnitState.GoBack;
			aerin.Run((Building)BuildingsController.instance.GetMainBuilding());
		}
		WaitingFor = null;
	}

	/// <summary>
	/// Hides slots 0 through MaxAccessLevels and shows the slot for Level. _objectLevels must
	/// therefore hold at least MaxAccessLevels+1 entries and an entry at Level. Null slots are
	/// skipped.
	/// </summary>
	public virtual void UpdateImage() {
		if (_objectLevels == null) return;
		for (int i = 0; i < MaxAccessLevels+1; i++) {
			if (_objectLevels[i]) _objectLevels[i].active = false;
		}
		if (_objectLevels[Level]) _objectLevels[Level].active = true;
	}

	/// <summary>
	/// In building edit mode, outlines each collider's bounds as a rectangle with both diagonals.
	/// It is yellow, or red for the selected object, and skipped when the drawing camera does not
	/// render this layer.
	/// </summary>
	public virtual void OnDrawGizmos() {
		if ((Camera.current.cullingMask & (1 << gameObject.layer)) == 0) return;
		if (EditorController.EditMode && EditorController.EditBuildings) {
			Collider[] al = colliders; 
			int i = 0;
			for (int times = al.Length; i < times; ++ i ) {
				Bounds b = al[i].bounds;
			    Gizmos.color = Color.yellow;
				if (EditorController.instance.selectedObject == (object)this) Gizmos.color = Color.red;
			    Gizmos.DrawLine (b.min, new Vector3(b.min.x, b.max.y, 0));
				Gizmos.DrawLine (b.min, new Vector3(b.max.x, b.min.y, 0));
				Gizmos.DrawLine (new Vector3(b.min.x, b.max.y, 0), b.max);
				Gizmos.DrawLine (new Vector3(b.max.x, b.min.y, 0), b.max);
				Gizmos.DrawLine (b.min, b.max);
				Gizmos.DrawLine (new Vector3(b.max.x, b.min.y, 0), new Vector3(b.min.x, b.max.y, 0));
			}
		}
	}

	/// <summary>
	/// Decides whether a click can send a unit here and which one, and sets CursorState as it goes.
	/// The checks run in order, and the first matching unit kind (Healer, Gryphon, Aerin, then
	/// Worker) decides the result.
	/// </summary>
	public virtual ReachableType TryReach() {
		CursorState = cursor.CursorState.arrow;
		ReachableType rrr = ReachableType.notaccessable; 
		// While UnitsController's AnimHappy is set, nothing can be reached.
		if (UnitsController.instance.AnimHappy) return rrr;
		bool w_in_stack = UnitsController.instance.IsBuildingInStack(this);
		Aerin aerin = UnitsController.instance.MyAerin;
		Healer healer = UnitsController.instance.MyHealer;
		Gryphon gryphon = UnitsController.instance.MyGryphon;
		if (WaitingFor) return rrr = ReachableType.buisy; else {
			IResourcePostament postament = this as IResourcePostament;
			// A renewable spot that has nothing ready reports notready. An emptied storage (Level
			// 0) and an already cleared blocker that is not queued report notaccessable.
			if (postament != null && !postament.ResourceAvailable()) return rrr = ReachableType.notready;
			IResourceStorage storage = this as IResourceStorage;
			if (storage != null && Level == 0) return rrr = ReachableType.notaccessable;
			IBlocker blocker = this as IBlocker;
			if (blocker != null && Level != 0 && !w_in_stack) return rrr = ReachableType.notaccessable;
			if (BuildingsController.instance.ForHealer(this)) {
				CursorState = cursor.CursorState.healer;
				// The order of tests is: no healer or CanRun false gives nopath. For an animal
				// with no unreserved grass, it gives nopath unless queued, and then nohealer if
				// the healer is not Idle. Otherwise missing resources (when not queued) give
				// noresouces, a healer that is healing, walking or picking up gives nohealer, and
				// anything else is reachable. For example, 2 grass with grassBlocked 2 makes a new
				// animal nopath.
				return rrr = (healer ? (UnitsController.instance.CanRun(this, typeof(Healer)) ? (!(this as BlockerAnimal && Inventory.instance.GetCount("grass") - healer.grassBlocked == 0) ? (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) || w_in_stack ? (healer.CurrentState == Healer.UnitState.Heal || healer.CurrentState == Healer.UnitState.Walk || healer.CurrentState == Healer.UnitState.Pickup ? ReachableType.nohealer : ReachableType.reachable) : ReachableType.noresouces) : (!UnitsController.instance.IsBuildingInStack(this) ? ReachableType.nopath : (healer.CurrentState != Healer.UnitState.Idle ? ReachableType.nohealer : ReachableType.reachable))) : ReachableType.nopath) : ReachableType.nopath);
			}
			if (BuildingsController.instance.ForGryphon(this)) {
				CursorState = cursor.CursorState.gryphon;
				if (!gryphon) return rrr = ReachableType.nopath;
				Building place = BuildingsController.instance.GetGryphonPlace();
				// The gryphon place must be exactly a Griffin. At level 1 the checks continue, at
				// level 0 the result is noplacereadygryphon, and any other place gives nopath.
				if (place && place.GetType() == typeof(Griffin) && place.Level == 1) {} else if (place && place.GetType() == typeof(Griffin) && place.Level == 0) return rrr = ReachableType.noplacereadygryphon; else return rrr = ReachableType.nopath;
				// A gryphon that is attacking, idling in attack or flying gives nogryphon, so a
				// click queues the target.
				return rrr = (UnitsController.instance.CanRun(this, typeof(Gryphon)) ? (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) || w_in_stack ? (gryphon.CurrentState == Gryphon.UnitState.Attack || gryphon.CurrentState == Gryphon.UnitState.AttackIdle || gryphon.CurrentState == Gryphon.UnitState.Fly ? ReachableType.nogryphon : ReachableType.reachable) :ReachableType.noresouces) : ReachableType.nopath);
			}
			// The Aerin branch applies only when Aerin exists. Each following check blocks with
			// nopath until the inventory holds the needed item. The tavern is the reverse: having
			// "tea" blocks it.
			if (BuildingsController.instance.ForAerin(this) && aerin) {
				CursorState = cursor.CursorState.aerin;
				if (this as NeutralDoor) return rrr = ReachableType.nopath; else
				if (!UnitsController.instance.CanRun(this, typeof(Aerin))) return rrr = ReachableType.nopath;
				if (this as NeutralStalagmit && !(this as NeutralStalagmit).CrystallPicked && !Inventory.instance.Get("hummer") && Level == 0) return rrr = ReachableType.nopath;
				// A stalagmite whose crystal was already picked can no longer be used at all.
				if (this as NeutralStalagmit && (this as NeutralStalagmit).CrystallPicked) return rrr = ReachableType.notaccessable;
				if (this as NeutralScarecrow && !Inventory.instance.Get("scarecrow_pumpkin") && !Inventory.instance.Get("scarecrow_rag") && !Inventory.instance.Get("scarecrow_rake")) return rrr = ReachableType.nopath;
				if (this as BlockerMole && !Inventory.instance.Get("glasses")) return rrr = ReachableType.nopath;
				if (this as NeutralLighthouse && !Inventory.instance.Get("crystall")) return rrr = ReachableType.nopath;
				if (this as BlockerGnom && !Inventory.instance.Get("luten")) return rrr = ReachableType.nopath;
				if (this as NeutralSnop && (!Inventory.instance.Get("fakel") || !Inventory.instance.Get("tea"))) return rrr = ReachableType.nopath;
				if (this as NeutralSnailPlace && !Inventory.instance.Get("leaf")) return rrr = ReachableType.nopath;
				NeutralSnail snail = this as NeutralSnail;
				// A snail in state 1 cannot be used, and one not yet won is unreachable.
				if (snail && snail.state == 1) return rrr = ReachableType.notaccessable; else
				if (snail && !snail.win) return rrr = ReachableType.nopath;
				NeutralYeti2 yeti = this as NeutralYeti2;
				if (yeti) {
					// The yeti needs a yeti house under the same parent, and at its level 1 that
					// house must be built.
					NeutralYetiHouse yh = (NeutralYetiHouse)transform.parent.GetComponentInChildren(typeof(NeutralYetiHouse));
					if(!yh) return rrr = ReachableType.nopath;
					if(Level == 1 && yh.Level == 0) return rrr = ReachableType.nopath;
				}
				ItemPosoh5 posoh = this as ItemPosoh5;
				if (posoh && posoh.chains < 2) return rrr = ReachableType.nopath;
				if (this as NeutralHangryWolf && !Inventory.instance.Get("lava")) return rrr = ReachableType.nopath; else
				if (this as NeutralChains && !Inventory.instance.Get("handle")) return rrr = ReachableType.nopath; else
				if (this as NeutralNest && !Inventory.instance.Get("egg")) return rrr = ReachableType.nopath;
				if (this as NeutralPit && !Inventory.instance.Get("potion")) return rrr = ReachableType.nopath;
				if (this as TreeOfLife_place && !Inventory.instance.Get("seed")) return rrr = ReachableType.nopath;
				if (this as NeutralParents && !Inventory.instance.Get("potion2")) return rrr = ReachableType.nopath;
				if (this as NeutralParents && !Inventory.instance.Get("key")) return rrr = ReachableType.nopath;
				if (this as NeutralTavern && Inventory.instance.Get("tea")) return rrr = ReachableType.nopath;
				NeutralGate gate = this as NeutralGate;
				if (gate && Level == 0 && !Inventory.instance.Get("gatekey")) return rrr = ReachableType.nopath;
				// A locked gate with monsters still under its parent plays its cutscene once, only
				// while showcutscene is false, and stays unreachable.
				if (gate && Level == 0 && transform.parent.GetComponentsInChildren(typeof(BlockerMonster)).Length > 0) {
					if (!gate.showcutscene) gate.ShowCutScene();
					return rrr = ReachableType.nopath;
				}
				// Missing resources normally give noresouces. A citizen on Aerin's first pass is
				// still reachable, and MouseClick also takes no resources for it.
				return rrr = (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) || w_in_stack ? (aerin.CurrentState == Aerin.UnitState.Pickup || aerin.CurrentState == Aerin.UnitState.Walk || aerin.CurrentState == Aerin.UnitState.Work ? ReachableType.noaerin : ReachableType.reachable) : (this as NeutralCitizen && !(this as NeutralCitizen).FirstAerinPass ? ReachableType.reachable : ReachableType.noresouces));
			}
			if (BuildingsController.instance.ForWorker(this)) {
				NeutralSnow snow = this as NeutralSnow;
				// An avalanche whose "Broken/snow" child is inactive is not usable, and
				// stone-blocked snow at level 1 has no path.
				if (snow && snow.lavina && !transform.FindChild("Broken/snow").active) return rrr = ReachableType.notaccessable;
				if (snow && snow.stoneblocker && Level == 1) return rrr = ReachableType.nopath;
				if (!UnitsController.instance.CanRun(this, typeof(Worker))) return rrr = ReachableType.nopath;
				// Exact resource types show the hand cursor and everything else the hammer, so
				// subclasses of these types get the hammer.
				if (GetType() == typeof(RTree) || GetType() == typeof(RFood) || GetType() == typeof(RCrystall) || GetType() == typeof(RWater) || GetType() == typeof(Renewable)) CursorState = cursor.CursorState.hand; else CursorState = cursor.CursorState.hammer;
				// Resources, renewable spots and storages never cost anything. Other targets need
				// enough resources unless already queued.
				if (this as RFood || this as RTree || this as RWater || this as RCrystall || this is IResourcePostament || this is IResourceStorage) {} else if (!BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) return rrr = ReachableType.noresouces;
				Worker freeWorker = UnitsController.instance.GetFreeWorker();
				return rrr = (!freeWorker ? ReachableType.noworkers : ReachableType.reachable);
			}
			// No unit kind claims this object.
			return rrr = ReachableType.notaccessable;
		}
	}

	
	/// <summary>
	/// Handles a click, either by the player or with ob null when a finished unit pulls the
	/// building from the stack. It re-evaluates TryReach and then sends, queues or refuses the
	/// matching unit.
	/// </summary>
	public virtual void MouseClick (GameObject ob) {
		// Clicks are ignored in editor mode and while a dialogue, cutscene or cinema is showing.
		if (EditorController.EditMode) return;
		if (Dialogue.instance.IsShown()) return;
		if (Cutscenes.instance.IsPlaying) return;
		if (CinemaController.instance.IsPlaying) return;
		// Animals and humans only play their click animation and never send a unit.
		NeutralAnimal animal = this as NeutralAnimal;
		if (animal) {
			animal.ClickAnim();
			return;
		}
		NeutralHuman human = this as NeutralHuman;
		if (human) {
			human.ClickAnim();
			return;
		}
		reachableType = TryReach();
		bool w_in_stack = UnitsController.instance.IsBuildingInStack(this);
		// Failures play the building's own sound if it has one, otherwise "block_error". A fresh
		// reachable click stays silent here, because voice-overs follow. Other results play the
		// building sound only for a real click.
		if (reachableType == ReachableType.nopath || reachableType == ReachableType.noresouces || reachableType == ReachableType.notready) {
			if (!PlayBuildingSound()) bgMusic.inst.playforce("block_error");
		} else if (reachableType == ReachableType.reachable && !w_in_stack) {} else if (ob) PlayBuildingSound();
		if (reachableType == ReachableType.buisy) return;

		// A reachable wagon place starts its own Run coroutine instead of the unit logic below.
		if (reachableType == ReachableType.reachable && this as NeutralWagonPlace) {
			StartCoroutine_Auto(((NeutralWagonPlace)this).Run());
			return;
		}
		if (this as BlockerGhostKing) return;
		if (this as NeutralYeti) return;

		Aerin aerin = UnitsController.instance.MyAerin;
		Healer healer = UnitsController.instance.MyHealer;
		Transform checkMark;
		bool needTakeResources = false;
		// Missing resources show the balloon only for a real click. With noresouces no branch
		// below sends a unit.
		if (reachableType == ReachableType.noresouces) {
			if (ob) iUI.instance.ShowBaloon(iUI.MessageType.notenaughresources, true);
		} else if (BuildingsController.instance.ForGryphon(this)) {
			// A busy gryphon queues the building. Results other than nogryphon or reachable end
			// the click.
			if (reachableType == ReachableType.nogryphon) UnitsController.instance.buildingStackAdd(this); else
			if (reachableType == ReachableType.reachable) {
				if (UnitsController.instance.MyGryphon.Run(this)) {
					// Queued buildings skip the voice-over and resource payment on their later
					// automatic click.
					if (!w_in_stack) {
						PlayGryphonnVoiceOver();
						BuildingsController.instance.TakeResourcesForUpgrade(this);
					}
				}
			} else return;
		} else if (BuildingsController.instance.ForAerin(this)) {
			if (reachableType == ReachableType.noaerin) UnitsController.instance.buildingStackAdd(this); else
			if (reachableType == ReachableType.reachable) {
				// The check mark is placed at the centre of the select bounds and pulled to world
				// z -210. It is only created if missing, even for a queued building.
				if (aerin.Run(this)) {
					PlayAerinVoiceOver();
					checkMark = transform.FindChild("icon_check");
					if (!checkMark) {
						checkMark = ((GameObject)Instantiate(iUI.instance.icon_check)).transform;
						checkMark.name = "icon_check";
						checkMark.parent = transform;
						checkMark.position = SelectPos.center;
						Vector3 checkMarkP = checkMark.position;
						float num_z = -210;
						Vector3 vector_;
						checkMarkP.z = num_z;
						checkMark.position = vector_ = checkMarkP;
					}
					if (!w_in_stack) {
						if (this as NeutralCitizen && !(this as NeutralCitizen).FirstAerinPass) {} else BuildingsController.instance.TakeResourcesForUpgrade(this);
					}
				} else UnityEngine.MonoBehaviour.print ("Аэрин не смогла1 : " + reachableType);
			}
		} else if (BuildingsController.instance.ForHealer(this)) {
			if (reachableType == ReachableType.nohealer) UnitsController.instance.buildingStackAdd(this); else
			if (reachableType == ReachableType.reachable) {
				if (healer.Run(this)) {
					// For the healer, resource payment, the grass reservation and the check mark
					// all happen only on a first, unqueued click.
					if (!w_in_stack) {
						// Reserves one grass for this animal, and TryReach subtracts grassBlocked
						// from the grass count.
						if (this as BlockerAnimal) healer.grassBlocked = healer.grassBlocked + 1;
						checkMark = transform.FindChild("icon_check");
						if (!checkMark) {
							checkMark = ((GameObject)Instantiate(iUI.instance.icon_check)).transform;
							checkMark.name = "icon_check";
							checkMark.parent = transform;
							checkMark.position = SelectPos.center;
							Vector3 checkMarkP = checkMark.position;
							float num_z = -210;
							Vector3 vector_;
							checkMarkP.z = num_z;
							checkMark.position = vector_ = checkMarkP;
						}
						BuildingsController.instance.TakeResourcesForUpgrade(this);
					}
				}
			}
		} else {
			// Worker branch: works out whether this click must pay for an upgrade. Objects that
			// cannot be worked on are logged or left, and otherwise a free worker is sent.
			Worker worker = UnitsController.instance.GetFreeWorker();
			MainBuilding main = this as MainBuilding;
			if (main) {
				// Main buildings and generators accept work only below level 3. At level 3 the
				// click ends here.
				if (Level < 3) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				} else return;
			}
			IResourcePostament is_postament = this as IResourcePostament;
			if (is_postament != null && !is_postament.ResourceAvailable()) return;
			if (this is IResourceGenerator) if (Level < 3) {
				if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
			} else return;
			IResourceStorage is_storage = this as IResourceStorage;
			// An emptied storage, a worker already running to this waypoint (main building
			// excepted) or a restored tree of life only log a message.
			if (is_storage != null && Level == 0) {UnityEngine.Debug.Log("Это хранилище опустошено");} else
			if (worker && worker.targetPosition == ConnectedPoint && !main) {UnityEngine.Debug.Log("Он и так бежит сюда");} else
			{
				TreeOfLife botanic = this as TreeOfLife;
				if (botanic && botanic.Level != 0) {UnityEngine.Debug.Log("Дерево восстановлено!");} else {
				IBlocker is_blocker = this as IBlocker;
				// A blocker is worked only while Level is 0. A cleared one logs and ends the
				// click.
				if (is_blocker != null) {
					if (Level == 0) {
						if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
					} else {
						UnityEngine.Debug.Log("С этим блокером все в порядке (возможно это мост)");
						return;
					}
				}
				// For these types payment is due only when resources suffice and the building is
				// not queued.
				if (this as Griffin) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralPit) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralLighthouse) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralDam) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralDam2) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralDruidsAltar) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as Market) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralCitizen) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralWagonEmpty) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as HealerPlace) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralSnop) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralSnow) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralYetiHouse) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralStatue) {
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				}
				else if (this as NeutralPromenad)
					if (BuildingsController.instance.IsEnoughResourcesForUpgrade(this) && !w_in_stack) needTakeResources = true;
				if (worker) {
					// A free worker exists but TryReach refused, so nothing is sent.
					if (reachableType != ReachableType.reachable) return;
					// After a successful Run, resources are taken, and the check mark appears only
					// if the worker is running or returning empty-handed toward this target.
					if (worker.Run(this, true)) {
							PlayWorkerVoiceOver();
							if (needTakeResources) BuildingsController.instance.TakeResourcesForUpgrade(this);
							if (worker.CurrentState == Worker.UnitState.Run || worker.CurrentState == Worker.UnitState.GoBackWithoutItem) {
								checkMark = transform.FindChild("icon_check");
								if (!checkMark) {
									checkMark = ((GameObject)Instantiate(iUI.instance.icon_check)).transform;
									checkMark.name = "icon_check";
									checkMark.parent = transform;
									checkMark.position = SelectPos.center;
									Vector3 checkMarkP = checkMark.position;
									float num_z = -210;
									Vector3 vector_;
									checkMarkP.z = num_z;
									checkMark.position = vector_ = checkMarkP;
								}
							}
						// Refreshes every building's icons, because resources just changed.
						BuildingsController.instance.UpdateIcons();
					} else print ("рабочий не смог");
				} else if (reachableType == ReachableType.noworkers) UnitsController.instance.buildingStackAdd(this);
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the click sound for this exact runtime type and reports whether one played. Main
	/// buildings, generators, the lava well and the griffin sound only at LevelMax. Subclasses of
	/// the listed types match nothing.
	/// </summary>
	public virtual bool PlayBuildingSound () {
		string sound_string = string.Empty;
		Type t = this.GetType();
		bool max_level = Level == LevelMax;
		if (max_level && t == typeof(MainBuilding)) sound_string = "tawnhall"; else
		if (max_level && t == typeof(Sawmill)) sound_string = "sawmill"; else
		if (max_level && t == typeof(Farm)) sound_string = "farm"; else
		if (max_level && t == typeof(Mine)) sound_string = "mine"; else
		if (max_level && t == typeof(Well)) sound_string = "well"; else
		if (max_level && t == typeof(NeutralWellLava)) sound_string = "welllava"; else
		if (max_level && t == typeof(Griffin)) sound_string = "griffin"; else
		if (t == typeof(TreeOfLife)) {
			if (Level == 0) sound_string = "treeoflife_dead"; else sound_string = "treeoflife_live";
		} else if (t == typeof(FishingPlace)) sound_string = "fishing"; else
		if (t == typeof(Warehouse)) sound_string = "warehouse"; else
		if (t == typeof(MineLarge)) sound_string = "minelarge"; else
		if (t == typeof(WaterTower)) sound_string = "watertower"; else
		if (t == typeof(BlockerMonster)) {
			if ((this as BlockerMonster).CurrentMonsterType == BlockerMonster.MonsterType.Troll) sound_string = "troll"; else 
			if ((this as BlockerMonster).CurrentMonsterType == BlockerMonster.MonsterType.Ghost) sound_string = "ghost"; else 
			if ((this as BlockerMonster).CurrentMonsterType == BlockerMonster.MonsterType.Yeti) sound_string = "yeti"; else
			if ((this as BlockerMonster).CurrentMonsterType == BlockerMonster.MonsterType.CaveTroll) sound_string = "troll";
		} else
		if (t == typeof(NeutralOgr)) sound_string = "ogre"; else
		if (t == typeof(BlockerAnimal)) sound_string = "wolf"; else
		if (t == typeof(NeutralRedDragon)) sound_string = "dragonroar"; else
		if (t == typeof(HealerPlace)) sound_string = "healer_house"; else
		if (t == typeof(Market)) sound_string = "market";
		// The returned flag lets MouseClick fall back to "block_error" when no sound played.
		if (sound_string != string.Empty) bgMusic.inst.play(sound_string);
		return sound_string != string.Empty;
	}

	/// <summary>
	/// Only worker arrivals choose a sound. Aerin and Gryphon arrivals leave it empty, so nothing
	/// plays and no particles spawn.
	/// </summary>
	public virtual void PlayReachedSound(Unit u) {
		string sound_string = string.Empty;
		Type t = this.GetType();
		if (u as Worker) {
			// NeutralDruidsAltar appears in both the repair and the logging lists. The first list
			// wins, so it gets "repair".
			if (t == typeof(MainBuilding) || t == typeof(Farm) || t == typeof(Mine) || t == typeof(Well) || t == typeof(Sawmill) || t == typeof(Griffin) || t == typeof(NeutralDruidsAltar) || t == typeof(NeutralLighthouse) || t == typeof(NeutralPit)) sound_string = "repair"; else
			if (t == typeof(BlockerBigCrystall) || t == typeof(BlockerBigStone) || t == typeof(BlockerBigStone2) || t == typeof(BlockerBridge) || t == typeof(BlockerBulkSticks) || t == typeof(BlockerBulkStone) || t == typeof(BlockerMarsh) || t == typeof(BlockerPit) || t == typeof(BlockerStone) || t == typeof(NeutralDam) || t == typeof(NeutralDam2) || t == typeof(NeutralDruidsAltar1) || t == typeof(NeutralDruidsAltar2) || t == typeof(NeutralDruidsAltar3) || t == typeof(NeutralParents) || t == typeof(NeutralCitizen)) sound_string = "worker_logging"; else
			if (t == typeof(BlockerFire) || t == typeof(TreeOfLife)) sound_string = "worker_water";
		} else if (u as Aerin) { 
		} else if (u as Gryphon) {
		}
		GameObject fx = null;
		// The particle is named so WorkerFinished can find and stop it, and is parented to the
		// waypoint 50 units toward the camera in z.
		if (sound_string == "repair") {
			fx = (GameObject)Instantiate(BuildingsController.instance.fx_repair_particle);
			fx.name = "fx_repair";
			fx.transform.parent = ConnectedPoint.transform;
			fx.transform.localPosition = Vector3.zero + new Vector3(0, 0, -50);
			((ParticleSystem)fx.GetComponent(typeof(ParticleSystem))).Play();
		} else if (sound_string == "worker_logging") {
			fx = (GameObject)Instantiate(BuildingsController.instance.fx_delete_block_particle);
			fx.name = "fx_deleteblocker";
			fx.transform.parent = ConnectedPoint.transform;
			fx.transform.localPosition = Vector3.zero + new Vector3(0, 0, -50);
			((ParticleSystem)fx.GetComponent(typeof(ParticleSystem))).Play();
		}
		if (sound_string != string.Empty) bgMusic.inst.playforce(sound_string) ;
	}


	/// <summary>
	/// In editor mode, a press opens this object's parameter window. In play it does nothing.
	/// </summary>
	public virtual void MouseDown (GameObject ob) {
		if (!EditorController.EditMode) return;
		EditorController.instance.OpenParamWindow(this);
	}

	public virtual void DragBegin () {
		if (!EditorController.EditMode || !EditorController.EditBuildings) return;
		EditorController.instance.ActiveBuilding = this;
	}

	/// <summary>
	/// In building edit mode, an object tied to a waypoint is not moved by the cursor and only gets
	/// ChangePosition. A free object snaps its anchor to whole cursor units.
	/// </summary>
	public virtual void Drag (Vector2 v) {
		if (!EditorController.EditMode || !EditorController.EditBuildings) return;
		if (connectedPoint) ChangePosition(); else {
			Vector2 p = cursor.pos_main();
			// For example, cursor (10.4, 5.6) with anchor (2, 1) places the transform at (8, 5).
			// Unlike the ConnectedPoint setter, the x anchor here is not scaled by mirroring.
			float num_x = Mathf.RoundToInt(p.x) - _anchor.x;
			Vector3 position = transform.position;
			float num;
			Vector3 vector;
			position.x = (num = num_x);
			transform.position = vector= position;
			float num_y = Mathf.RoundToInt(p.y) - _anchor.y;
			position = transform.position;
			position.y = (num = num_y);
			transform.position = vector = position;
			ChangePosition();
		}
	}

	public virtual void DragEnd () {
		if (!EditorController.EditMode || !EditorController.EditBuildings) return;
		EditorController.instance.ActiveBuilding = null;
	}

	/// <summary>
	/// new on an enum yields its zero value, so the base always returns the first CursorState
	/// member.
	/// </summary>
	public virtual cursor.CursorState GetCursorState() {
		cursor.CursorState rez = new cursor.CursorState();
		return rez;
	}
	
	/// <summary>
	/// Highlights the hovered object by reachability and sets the matching cursor, unless a
	/// dialogue, cutscene or cinema is showing.
	/// </summary>
	public virtual void MouseIn (GameObject ob) {
		if (Dialogue.instance.IsShown()) return;
		if (Cutscenes.instance.IsPlaying) return;
		if (CinemaController.instance.IsPlaying) return;
		Building oldCursorOver = iUI.instance.CursorOver;
		// TryReach runs with CursorOver set to this building. The previous value is then restored,
		// so this evaluation does not change hover tracking.
		iUI.instance.CursorOver = this;
		reachableType = TryReach();
		iUI.instance.CursorOver = oldCursorOver;
		if (reachableType != ReachableType.notaccessable && reachableType != ReachableType.buisy) {
			// The selection type is 1 when reachable and 2 when only the unit is busy or missing.
			// It is 0 for other non-blocking results such as nopath or noresouces, and -1 for
			// notaccessable or buisy, which also leaves the cursor unchanged.
			int type = 0;
			if (reachableType == ReachableType.noworkers) type = 2;
			if (reachableType == ReachableType.noaerin) type = 2;
			if (reachableType == ReachableType.nohealer) type = 2;
			if (reachableType == ReachableType.nogryphon) type = 2;
			if (reachableType == ReachableType.reachable) type = 1;
			iUI.instance.Select(this, type);
			cursor.instance.ActiveCursor = CursorState;
		} else iUI.instance.Select(this, -1);
	}
	
	/// <summary>
	/// The cursor resets to the arrow before the guards, so it resets even during dialogues.
	/// Deselecting is skipped while a dialogue or cinema shows, but not during a cutscene.
	/// </summary>
	public virtual void MouseOut (GameObject ob) {
		cursor.instance.ActiveCursor = cursor.CursorState.arrow;
		if (Dialogue.instance.IsShown()) return;
		if (CinemaController.instance.IsPlaying) return;
		iUI.instance.Deselect();
		iUI.instance.HideInfo();
	}


	public virtual WayPoint ConnectedPoint {
		get {return connectedPoint;}
		set {
			connectedPoint = value;
			if (connectedPoint) {
				// Snaps the anchor onto the waypoint. The x offset is scaled by the mirror, so
				// with waypoint x 100, anchor.x 10 and scale -1 the transform goes to 110.
				float num_x = connectedPoint.transform.position.x - _anchor.x * transform.localScale.x;
				Vector3 position = transform.position;
				float num;
				Vector3 vector;
				position.x = (num = num_x);
				transform.position = vector = position;
				float num_y = connectedPoint.transform.position.y - _anchor.y;
				position = transform.position;
				position.y = (num = num_y);
				transform.position = vector = position;
				// Placing the main building also moves every worker and Aerin onto its waypoint,
				// both logically (currentPosition) and visually.
				if (this as MainBuilding) {
					int i = 0;
					Worker[] tmpArray = UnitsController.instance.Workers;
					for (int times = tmpArray.Length; i < times; ++ i ) {
						tmpArray[i].currentPosition = ConnectedPoint;
						tmpArray[i].transform.position = ConnectedPoint.transform.position;
					}
					if (UnitsController.instance.MyAerin) {
						UnitsController.instance.MyAerin.currentPosition = ConnectedPoint;
						UnitsController.instance.MyAerin.transform.position = ConnectedPoint.transform.position;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Top-centre of the info collider: the one named "c1", otherwise the last collider, since the
	/// loop leaves c on the last one. Every collider must be a BoxCollider, or the casts throw.
	/// </summary>
	public virtual Vector3 InfoPos {
		get {
			BoxCollider c = (BoxCollider)colliders[0];
			System.Collections.IEnumerator ative_collider = colliders.GetEnumerator();
			while (ative_collider.MoveNext()) {
				c = (BoxCollider)ative_collider.Current;
				if (c.name == "c1") break;
			}
			return c.bounds.center + new Vector3(0, c.extents.y, 0);
		}
	}
		
	/// <summary>
	/// Bounds of the collider named "c0", otherwise the first collider. There must be at least one
	/// collider.
	/// </summary>
	public virtual Bounds SelectPos {
		get {
			Bounds b = colliders[0].bounds;
			int i = 0;
			Collider[] tmpArray = colliders;
			for (int times = tmpArray.Length; i < times; ++ i )
				if (tmpArray[i].name == "c0") return tmpArray[i].bounds;
			return b;
		}
	}

	/// <summary>
	/// Builds the localized title for tooltips. Blockers, generators, resources, storages,
	/// renewables and the main building have their own rules, and many neutrals use
	/// "&lt;TypeName&gt;_header".
	/// </summary>
	public virtual string GetHeader() {
		string em = string.Empty;
		IBlocker blocker = this as IBlocker;
		if (blocker != null) {
			// Inside the blocker branch, each matching test overwrites em, so the last match wins.
			// For example, a TreeOfLife that is also an IBlocker gets "TreeOfLife_header".
			if (this as BlockerPit) em = "BlockerPit";
			if (this as BlockerBridge && Level == 0) em = "BlockerBridge";
			if (this as BlockerStone) em = "BlockerStone";
			if (this as BlockerBigStone) em = "BlockerBigStone";
			if (this as BlockerBigStone2) em = "BlockerBigStone";
			if (this as BlockerFire) em = "BlockerFire";
			if (this as BlockerBulkStone) em = "BlockerBulkStone";
			if (this as BlockerBulkSticks) em = "BlockerBulkSticks";
			if (this as BlockerBigCrystall) em = "BlockerBigCrystall";
			if (this as BlockerAnimal) em = "BlockerAnimal";
			if (this as BlockerAnt) em = "BlockerAnt";
			if (this as BlockerGhostKing) em = "BlockerGhostKing";
			if (this as BlockerMarsh && Level == 0) em = "BlockerMarsh";
			if (this as BlockerRoots && Level == 0) em = "BlockerRoots";
			if (this as TreeOfLife) em = "TreeOfLife_header";
			if (this as Griffin) em = "Griffin_header";
			if (this as HealerPlace) em = "HealerPlace_header";
			if (this as NeutralOgr) em = "NeutralOgr_header";
			if (this as BlockerGnom) em = "BlockerGnom_header";
			if (this as BlockerGnomKing) em = "BlockerGnomKing_header";
			if (this as BlockerTroll) em = "BlockerTroll_header";
			BlockerMonster monster = this as BlockerMonster;
			if (monster) {
				em = "BlockerMonster";
				if (monster.CurrentMonsterType == BlockerMonster.MonsterType.Venus) em = "BlockerMonsterVenus";
				if (monster.CurrentMonsterType == BlockerMonster.MonsterType.CaveTroll) em = "BlockerMonsterCaveTroll";
			}
			BlockerBigMonster bigMonster = this as BlockerBigMonster;
			// Big monsters use the type name plus their monster type. Any other blocker with no
			// matching key gets an empty title.
			return (!bigMonster ? (em != string.Empty ? LanguageManager_js.GetText(em) : string.Empty) : LanguageManager_js.GetText(this.GetType().Name + bigMonster.CurrentMonsterType.ToString() + "_header"));
		} else {
			IResourceGenerator generator = this as IResourceGenerator;
			if (generator != null) {
				if (this as Sawmill) em = "Sawmill_header";
				if (this as Farm) em = "Farm_header";
				if (this as Mine) em = "Mine_header";
				if (this as Well) em = "Well_header";
				string text;
				text = LanguageManager_js.GetText(em);
				text += ": ";
				// For example, "<Farm header>: <Level> 2", or the broken text at level 0.
				text += (Level != 0 ? LanguageManager_js.GetText("Level") + " " + Level : LanguageManager_js.GetText("IsBroken"));
				return text;
			}
			IResource resource = this as IResource;
			if (resource != null) {
				if (this as RTree) em = "Resource_Tree";
				if (this as RFood) em = "Resource_Food";
				if (this as RCrystall) em = "Resource_Crystall";
				if (this as RWater) em = "Resource_Water";
				return LanguageManager_js.GetText(em);
			}
			IResourceStorage storage = this as IResourceStorage;
			if (storage != null) {
				if (this as Warehouse) em = "Warehouse";
				if (this as FishingPlace) em = "FishingPlace";
				if (this as MineLarge) em = "MineLarge";
				if (this as WaterTower) em = "WaterTower";
				return LanguageManager_js.GetText(em);
			}
			IResourcePostament postament = this as IResourcePostament;
			if (postament != null) return LanguageManager_js.GetText("Renewable"); else
			if (this as MainBuilding) return LanguageManager_js.GetText("MainBuilding_header") + " (" + Level + ")"; else
			if (this as Market || this as NeutralPit && BuildingsController.instance.GetGryphonPlace().GetType() == typeof(NeutralPit) || this as NeutralZnahar || this as NeutralStickKeeper || this as NeutralLighthouse || 
				this as NeutralDruidsAltar || this as NeutralStoneGiant || this as NeutralIceCube || 
				this as NeutralHangryWolf || this as NeutralNest || this as NeutralSnowball || 
				this as NeutralMill || this as NeutralAirBalloon || 
				this as NeutralDam || this as NeutralDam2 || 
				(this as NeutralGeyser && Level == 0) || this as NeutralIceWaterfall || this as NeutralPond || this as NeutralRoots || this as NeutralShip ||
				 this as NeutralCitizen || this as NeutralOgr || 
				 this as NeutralDarkCrystall || this as NeutralWellLava || this as NeutralChains || this as NeutralRedDragon || this as NeutralParents || this as NeutralMortess ||
				 this as ItemEgg || this as ItemHandle || this as ItemPotion || this as ItemKey || this as NeutralScarecrow ||
				 this as ItemGrass || this as Item_Scarecrow_Rag || this as Item_Scarecrow_Rake || this as NeutralIcePlato || this as NeutralJungleAltar || 
				 this as NeutralCleanAltar || this as NeutralWagonEmpty || this as NeutralLamp || this as NeutralStone || this as NeutralHangryOgr ||
				 this as NeutralKotelok || this as NeutralYetiHouse || this as NeutralYeti2 || this as NeutralStatue || this as NeutralJarovnya ||
				 this as NeutralTavern || this as NeutralLoza || this as ItemLuten || this as ItemHorn || this as ItemGateKey || this as Item_Leaf ||
				 this as NeutralWagon || this as NeutralWagonPlace || this as NeutralCatapult || this as NeutralStalagmit || this as BlockerMole ||
				 this as ItemCrystall || this as NeutralGate || this as NeutralGate2 || this as NeutralDoor || this as NeutralBigWeed || 
				 this as NeutralLiana || this as NeutralSnail || (this as NeutralSnailPlace && Level == 0) || this as NeutralPromenad && Level == 0 ||
				 this as NeutralSmallTreeAnt || this as NeutralFlower || this as NeutralMushrooms || this as NeutralLianaCage ||
				 this as NeutralLeaf && Level == 0 || this as NeutralTreeAntHand || this as NeutralPylon) return LanguageManager_js.GetText(this.GetType().Name + "_header"); else
			if (this as ItemGlasses_g1 || this as ItemGlasses_g2) return LanguageManager_js.GetText("ItemGlassLens_header"); else
			if (this as ItemGlasses_op) return LanguageManager_js.GetText("ItemGlassOp_header"); else {
				NeutralSnow nsnow = this as NeutralSnow;
				// Stone-blocked snow at level 1 and an avalanche with visible snow get variant
				// titles. An avalanche without visible snow falls through and ends up with an
				// empty title, and ordinary snow gets the plain title.
				if (nsnow) if (nsnow.stoneblocker && Level == 1) return LanguageManager_js.GetText(this.GetType().Name + "Stone_header"); else
				if (nsnow.lavina) { if (transform.FindChild("Broken/snow").active) return LanguageManager_js.GetText(this.GetType().Name + "Lavina_header"); } else return LanguageManager_js.GetText(this.GetType().Name + "_header");
				NeutralSnop nsnop = this as NeutralSnop;
				// The snop shows its "Place" title while at level 0.
				if (nsnop) return (Level != 0 ? LanguageManager_js.GetText(this.GetType().Name + "_header") : LanguageManager_js.GetText(this.GetType().Name + "Place_header"));
				if (this as NeutralPit && BuildingsController.instance.GetGryphonPlace().GetType() != typeof(NeutralPit)) return string.Empty;
				NeutralTotem totem = this as NeutralTotem;
				// Totems use their totem type in the key. Items and anything unmatched here get an
				// empty string.
				return (!totem ? (this is IItem ? string.Empty : (em != string.Empty ? em : string.Empty)) : LanguageManager_js.GetText(this.GetType().Name + totem.totemType.ToString() + "_header"));
			}
		}
	}

	/// <summary>
	/// Builds the localized tooltip body. Most branches choose a key by type and level and fill in
	/// costs through GetText, GetTextBlocker, GetTextHardBlocker, GetTextRenewable or
	/// GetTextMarket.
	/// </summary>
	public virtual string GetInfoText() {
		string em = string.Empty;
		IBlocker blocker = this as IBlocker;
		if (blocker != null) {
			// Gnomes and trolls show no body. Bulk and big-crystal blockers add their yield
			// through GetTextHardBlocker.
			return (this as BlockerGnom || this as BlockerGnomKing || this as BlockerTroll ? string.Empty : (this as BlockerBulkStone || this as BlockerBulkSticks || this as BlockerBigCrystall ? GetTextHardBlocker(this) : (this as BlockerAnt ? LanguageManager_js.GetText("BlockerAnt_info") : (this as BlockerGhostKing ? LanguageManager_js.GetText("BlockerGhostKing_info") : GetTextBlocker(this)))));
		} else {
			IResourceGenerator generator = this as IResourceGenerator;
			if (generator != null) {
				if (this as Sawmill) em = "Sawmill_info";
				if (this as Farm) em = "Farm_info";
				if (this as Mine) em = "Mine_info";
				if (this as Well) em = "Well_info";
				return GetText(em, generator.ResourceForGet());
			}
			IResource resource = this as IResource;
			if (resource != null) {
				// Each resource shows its own slot of ResourceGet in %d: trees 0, foods 1,
				// crystalls 2, waters 3.
				if (this as RTree) em = LanguageManager_js.GetText("Tree_info").Replace("%d", resource.ResourceGet()[0].ToString());
				if (this as RFood) em = LanguageManager_js.GetText("Food_info").Replace("%d", resource.ResourceGet()[1].ToString());
				if (this as RCrystall) em = LanguageManager_js.GetText("Crystall_info").Replace("%d", resource.ResourceGet()[2].ToString());
				if (this as RWater) em = LanguageManager_js.GetText("Water_info").Replace("%d", resource.ResourceGet()[3].ToString());
				return em;
			}
			IResourceStorage storage = this as IResourceStorage;
			if (storage != null) {
				if (this as Warehouse) em = "Warehouse_info";
				if (this as FishingPlace) em = "FishingPlace_info";
				if (this as MineLarge) em = "MineLarge_info";
				if (this as WaterTower) em = "WaterTower_info";
				// %d1 is the amount per pickup and %d2 the amount still stored.
				return LanguageManager_js.GetText(em).Replace("%d1", storage.ResourceForGet().ToString()).Replace("%d2", storage.GetAmount().ToString());
			}
			Market market = this as Market;
			if (market) return GetTextMarket(market);
			IResourcePostament postament = this as IResourcePostament;
			if (postament != null) return GetTextRenewable(postament);
			// At or above LevelMax only the plain text appears. Otherwise the upgrade cost is
			// listed through GetText.
			if (this as MainBuilding) return (Level >= LevelMax ? LanguageManager_js.GetText("MainBuilding_info") : GetText("MainBuilding_info2", BuildingsController.instance.GetBuildingCost(this)));
			if (this as NeutralPit) {
				NeutralPit neutral = this as NeutralPit;
				return (neutral.Level == 0 ? LanguageManager_js.GetText("NeutralPit_info").Replace("%d", neutral.NeedToUpgrade()[0].ToString()) : (neutral.Level == 1 ? LanguageManager_js.GetText("NeutralPitFixed_info") : LanguageManager_js.GetText("NeutralPitHealed_info")));
			}
			if (this as NeutralZnahar) {
				NeutralZnahar neutral = this as NeutralZnahar;
				return (neutral.Level == 0 ? GetText("NeutralZnahar_info", neutral.NeedToUpgrade()) : LanguageManager_js.GetText("NeutralZnaharUsed_info"));
			}
			if (this as NeutralStickKeeper) {
				NeutralStickKeeper neutral = this as NeutralStickKeeper;
				return (neutral.Level == 0 ? LanguageManager_js.GetText("NeutralStickKeeper_info").Replace("%d", neutral.NeedToPickup()[2].ToString()) : LanguageManager_js.GetText("NeutralStickKeeperUsed_info"));
			}
			if (this as NeutralLighthouse) return (Level == 3 ? LanguageManager_js.GetText("NeutralLighthouseFixed_info") : GetText("NeutralLighthouse_info", (this as NeutralLighthouse).NeedToUpgrade()));
			if (this as NeutralDruidsAltar) return (Level == 0 ? GetText("NeutralDruidsAltar_info", (this as NeutralDruidsAltar).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralDruidsAltarFixed_info"));
			if (this as NeutralStoneGiant) {
				NeutralStoneGiant neutral = this as NeutralStoneGiant;
				return (neutral.Level == 0 ? GetText("NeutralStoneGiant_info", (this as NeutralStoneGiant).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralStoneGiantUsed_info"));
			}
			if (this as NeutralIceCube) return GetText("NeutralIceCube_info", (this as NeutralIceCube).NeedToUpgrade());
			if (this as NeutralHangryWolf) return (Level == 0 ? GetText("NeutralHangryWolf_info", (this as NeutralHangryWolf).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralHangryWolfFixed_info"));
			if (this as NeutralNest) return (Level == 0 ? GetText("NeutralNest_info", (this as NeutralNest).NeedToUpgrade()) : (Level < 4 ? LanguageManager_js.GetText("NeutralNestEgg_info") : LanguageManager_js.GetText("NeutralNestFixed_info")));
			if (this as NeutralSnowball) return GetText("NeutralSnowball_info", (this as NeutralSnowball).NeedToUpgrade());
			if (this as NeutralMill) return (Level == 0 ? GetText("NeutralMill_info", (this as NeutralMill).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralMillFixed_info"));
			if (this as NeutralIceWaterfall) return GetText("NeutralIceWaterfall_info", (this as NeutralIceWaterfall).NeedToUpgrade());
			if (this as NeutralAirBalloon) return (Level == 0 ? GetText("NeutralAirBalloon_info", (this as NeutralAirBalloon).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralAirBalloonFixed_info"));
			if (this as NeutralPond) return (Level != 3 ? GetText("NeutralPond_info", (this as NeutralPond).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralPondFixed_info"));
			if (this as NeutralDam) return (Level != 3 ? GetText("NeutralDam_info", (this as NeutralDam).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralDamFixed_info"));
			if (this as NeutralDam2) return (Level != 3 ? GetText("NeutralDam2_info", (this as NeutralDam2).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralDam2Fixed_info"));
			if (this as NeutralGeyser && Level == 0) return GetText("NeutralGeyser_info", (this as NeutralGeyser).NeedToUpgrade());
			if (this as NeutralRoots) return GetText("NeutralRoots_info", (this as NeutralRoots).NeedToUpgrade());
			if (this as NeutralShip) return (Level == 0 ? GetText("NeutralShip_info", (this as NeutralShip).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralShipFixed_info"));
			if (this as NeutralIcePlato) return (Level == 0 ? GetText("NeutralIcePlato_info", (this as NeutralIcePlato).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralIcePlatoFixed_info"));
			if (this as NeutralCitizen) return (Level == 0 ? GetText("NeutralCitizenFixed_heal", (this as NeutralCitizen).NeedToUpgrade()) : (Level == 1 ? GetText("NeutralCitizen_info", (this as NeutralCitizen).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralCitizenFixed_info")));
			if (this as NeutralOgr) return GetText("NeutralOgr_info", (this as NeutralOgr).NeedToRemove());
			if (this as NeutralDarkCrystall) return GetText("NeutralDarkCrystall_info", (this as NeutralDarkCrystall).NeedToUpgrade());
			if (this as NeutralWellLava) return (Level != 3 ? GetText("NeutralWellLava_info", (this as NeutralWellLava).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralWellLavaFixed_info"));
			if (this as NeutralChains) return (Level == 0 ? (Inventory.instance.Get("handle") ? GetText("NeutralChains_info", (this as NeutralChains).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralChainsKey_info")) : LanguageManager_js.GetText("NeutralChainsFixed_info"));
			if (this as NeutralRedDragon) return GetText("NeutralRedDragon_info", (this as NeutralRedDragon).NeedToUpgrade());
			// The key includes the level, e.g. "NeutralParents2_info" at level 2.
			if (this as NeutralParents) return GetText("NeutralParents" + Level + "_info", (this as NeutralParents).NeedToUpgrade());
			if (this as NeutralMortess) return GetText("NeutralMortess_info", (this as NeutralMortess).NeedToUpgrade());
			if (this as ItemEgg) return GetText("ItemEgg_info", (this as ItemEgg).NeedToUpgrade());
			if (this as ItemPotion) return LanguageManager_js.GetText("ItemPotion_info");
			if (this as ItemHandle) return LanguageManager_js.GetText("ItemHandle_info");
			if (this as ItemKey) return LanguageManager_js.GetText("ItemKey_info");
			if (this as ItemGrass || this as Item_Scarecrow_Pumpkin || this as Item_Scarecrow_Rag || this as Item_Scarecrow_Rake) return LanguageManager_js.GetText(this.GetType().Name + "_info");
			if (this as NeutralJungleAltar) return (Level == 0 ? GetText("NeutralJungleAltar_info", (this as INeutral).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralJungleAltarFixed_info"));
			if (this as NeutralCleanAltar) return (Level == 0 ? GetText("NeutralCleanAltar_info", (this as INeutral).NeedToUpgrade()) : LanguageManager_js.GetText("NeutralCleanAltarFixed_info"));
			if (this as NeutralCatapult) return (Level == 0 ? GetText(this.GetType().Name + "_info", (this as INeutral).NeedToUpgrade()) : LanguageManager_js.GetText(this.GetType().Name + "Fixed_info"));
			if (this as NeutralWagonEmpty) return (Level < 3 ? GetText(this.GetType().Name + "_info", (this as INeutral).NeedToUpgrade()) : LanguageManager_js.GetText(this.GetType().Name + "Fixed_info"));
			// These neutrals show cost text only at level 0. The vine-like group does so below 3,
			// and the pylon below 2. At other levels they fall through to the snop and snow checks
			// and usually end empty.
			if (this as NeutralKotelok || this as NeutralYetiHouse || this as NeutralStatue || this as NeutralBigWeed || this as NeutralPromenad ||
				this as NeutralSmallTreeAnt || this as NeutralFlower || this as NeutralMushrooms || this as NeutralTreeAntHand) { 
					if (Level == 0) return GetText(this.GetType().Name + "_info", (this as INeutral).NeedToUpgrade());
			} else if (this as NeutralLoza || this as NeutralLiana || this as NeutralLianaCage || this as NeutralLeaf || this as NeutralGate2) {
				if (Level < 3) return GetText(this.GetType().Name + "_info", (this as INeutral).NeedToUpgrade());
			} else if (this as NeutralPylon && Level < 2) return GetText(this.GetType().Name + "_info", (this as INeutral).NeedToUpgrade());
			if (this as NeutralSnop) {
				if (Level == 0) return GetText(this.GetType().Name + "_info", (this as INeutral).NeedToUpgrade());
				if (Level == 1) return LanguageManager_js.GetText(this.GetType().Name + "Fire_info");
			}
			NeutralSnow nsnow = this as NeutralSnow;
			// An avalanche with visible snow shows its cost. Items and anything else unmatched get
			// an empty string.
			return (nsnow && nsnow.lavina && transform.FindChild("Broken/snow").active ? GetText("NeutralLavina_info", (this as NeutralSnow).NeedToUpgrade()) : (this is IItem ? string.Empty : (em != string.Empty ? em : string.Empty)));
		}
	}

	/// <summary>
	/// Below LevelMax it lists the nonzero building costs into the "Repair" template at level 0, or
	/// "Upgrade" otherwise. A built object then gets its info line on a new line. A null cost
	/// returns empty.
	/// </summary>
	public virtual string GetText(string s, int r) {
		string text = string.Empty;
		string im = string.Empty;
		if (Level < LevelMax) {
			im = string.Empty;
			string[] resourceName = new string[] {"Resource_trees", "Resource_foods", "Resource_crystalls", "Resource_waters"};
			int[] toUpgrade = BuildingsController.instance.GetBuildingCost(this);
			if (toUpgrade == null) return string.Empty;
			// For example, cost {0,5,0,2} gives "5 <foods>, 2 <waters>". Zero slots are skipped
			// and commas go only between entries.
			for (int i = 0; i < 4; i++) if (toUpgrade[i] > 0) im += (im != string.Empty ? ", " : string.Empty) + toUpgrade[i] + " " + LanguageManager_js.GetText(resourceName[i]);
			text = (Level != 0 ? LanguageManager_js.GetText("Upgrade") : LanguageManager_js.GetText("Repair"));
			text = text.Replace("%s", im);
		}
		// For example, a Farm at level 1 of 3 gets the upgrade text, a newline and Farm_info with
		// %d set to r. At level 0 only the repair text is returned, and at max level only the info
		// line.
		if (Level != 0) 
			text += (text != string.Empty ? System.Environment.NewLine : string.Empty) + LanguageManager_js.GetText(s).Replace("%d", r.ToString());
		return text;
	}

	/// <summary>
	/// Lists the nonzero entries of rr into %s of the template. rr must have at least four slots.
	/// </summary>
	public virtual string GetText(string s, int[] rr) {
		string text = string.Empty;
		string im = string.Empty;
		string[] resourceName = new string[] {"Resource_trees", "Resource_foods", "Resource_crystalls", "Resource_waters"};
		for (int i = 0; i < 4; i++) if (rr[i] > 0) im += (im != string.Empty ? ", " : string.Empty) + rr[i] + " " + LanguageManager_js.GetText(resourceName[i]);
		text = LanguageManager_js.GetText(s).Replace("%s", im);
		return text;
	}
	
	/// <summary>
	/// Builds a blocker's text with its removal cost in %s, or returns null for non-blockers.
	/// Healer places and griffin places built past level 0 return empty.
	/// </summary>
	public virtual string GetTextBlocker(Building b) {
		IBlocker blocker = b as IBlocker;
		if (blocker == null) {
			Debug.Log("Попытка сформировать текст блокера у объекта, который таковым не является");
			return null;
		}
		string text = "Blocker_info";
		if (b as BlockerBridge) text = "BlockerBridge_info";
		if (b as BlockerMonster) text = "BlockerMonster_info";
		// The tree of life shows the ribbon text when Lenta is set, otherwise a dead or restored
		// text by level.
		if (b as TreeOfLife) if (((TreeOfLife)b).Lenta) text = "LifeTree_lenta"; else text = (b.Level == 0 ? "LifeTree_info" : "LifeTree_fixed");
		else if (b as HealerPlace) { if (b.Level != 0) return string.Empty; text = "Griffin_info"; }
		else if (b as Griffin) { if (b.Level != 0) return string.Empty; text = "Griffin_info"; }
		else if (b as BlockerAnimal) text = (b.Level == 0 ? "BlockerAnimal_info" : "BlockerAnimal_fixed");
		text = LanguageManager_js.GetText(text);
		string ss = string.Empty;
		string[] resourceName = new string[] {"Resource_trees", "Resource_foods", "Resource_crystalls", "Resource_waters"};
		for (int i = 0; i < 4; i++) {
			// NeedToRemove is called once per slot, so an override must return a four-slot array
			// every time.
			int u = blocker.NeedToRemove()[i];
			if (u > 0) ss += (ss != string.Empty ? ", " : string.Empty) + u + " " + LanguageManager_js.GetText(resourceName[i]);
		}
		text = text.Replace("%s", ss);
		return text;
	}
	
	/// <summary>
	/// Non-resources get null. Otherwise it appends, after the blocker text and a newline, what the
	/// object yields according to ResourceGet.
	/// </summary>
	public virtual string GetTextHardBlocker(Building b) {
		IResource resource = b as IResource;
		if (resource == null) {
			Debug.Log("Попытка сформировать текст блокера у объекта, который таковым не является");
			return null;
		}
		string text = LanguageManager_js.GetText("Resource_info");
		string[] resourceName = new string[] {"Resource_trees", "Resource_foods", "Resource_crystalls", "Resource_waters"};
		string ss = string.Empty;
		for (int i = 0; i < 4; i++) {
			int u = resource.ResourceGet()[i];
			if (u > 0) ss += (ss != string.Empty ? ", " : string.Empty) + u + " " + LanguageManager_js.GetText(resourceName[i]);
		}
		text = text.Replace("%s", ss);
		return GetTextBlocker(b) + "\n" + text;
	}

	public virtual string GetTextRenewable(IResourcePostament b) {
		string[] resourceName = new string[] {"Resource_trees", "Resource_foods", "Resource_crystalls", "Resource_waters"};
		string text = LanguageManager_js.GetText("Renewable_info");
		// For example, an amount of 3 of type 1 gives the template with %d replaced by 3, followed
		// by the foods name. GetResourceType must be 0 to 3.
		text = text.Replace("%d", b.ResourceForGet().ToString()) + " " + LanguageManager_js.GetText(resourceName[b.GetResourceType()]);
		return text;
	}

	public virtual string GetTextMarket(Market b) {
		string[] resourceName = new string[] {"Resource_trees", "Resource_foods", "Resource_crystalls", "Resource_waters"};
		string text = LanguageManager_js.GetText("Market_info");
		// %res1 is always the crystalls name. %res2 names the market's own resource type.
		text = text.Replace("%res1", LanguageManager_js.GetText(resourceName[2]));
		text = text.Replace("%res2", LanguageManager_js.GetText(resourceName[b.GetResourceType()]));
		return text;
	}

	/// <summary>
	/// Forwards to the worker, so a subclass can override how a building holds a worker back.
	/// </summary>
	public virtual void WaitASec(Worker worker) {
		worker.WaitASec();
	}

	// The protocol of the buildings: what a neutral, a blocker, a resource or a generator answers.
	public virtual int TimeToUpgrade() { return 0; }
	public virtual int[] NeedToUpgrade() { return null; }
	public virtual int TimeToRemove() { return 0; }
	public virtual int[] NeedToRemove() { return null; }
	public virtual int[] ResourceGet() { return null; }
	public virtual int ResourceForGet() { return 0; }
	public virtual bool ResourceAvailable() { return false; }
	public virtual int Resource() { return 0; }
	public virtual int ResourceTime() { return 0; }
	public virtual int GetAmount() { return 0; }
	public virtual void SetAmount(int amount) { }
	public virtual int GetResourceType() { return 0; }
	public virtual void SetResourceType(int type) { }
	/// <summary>
	/// The base coroutines end at once, so callers starting or yielding on them continue
	/// immediately.
	/// </summary>
	public virtual System.Collections.IEnumerator ReturnAfterWork() { yield break; }
	public virtual System.Collections.IEnumerator ReturnAfterWork(Worker worker) { yield break; }
	public virtual System.Collections.IEnumerator ReturnAfterWork_a() { yield break; }
	public virtual System.Collections.IEnumerator ReturnAfterWork_h() { yield break; }
	public virtual System.Collections.IEnumerator IncLevel() { yield break; }
	public virtual System.Collections.IEnumerator LateDelete() { yield break; }
	public virtual System.Collections.IEnumerator Run() { yield break; }
	/// <summary>
	/// Unity calls Update on each active instance every frame. The base does nothing, and
	/// subclasses override it.
	/// </summary>
	public virtual void Update() { }
	// animations
	public virtual System.Collections.IEnumerator Anim() { yield break; }
	public virtual void Anim1() { }
	public virtual void Anim2() { }
	public virtual System.Collections.IEnumerator AnimFade() { yield break; }
	public virtual System.Collections.IEnumerator AnimGlow() { yield break; }
	public virtual System.Collections.IEnumerator AnimTransform() { yield break; }
	public virtual System.Collections.IEnumerator AnimWorkedTree() { yield break; }
	public virtual System.Collections.IEnumerator FireDown() { yield break; }
	public virtual void ClickAnim() { }
}
