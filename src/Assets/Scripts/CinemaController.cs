/*
 * Stores named cutscenes, each a list of timed events, and provides an in-game editor window for
 * authoring them and a coroutine player for running them. Show (or the editor's Play button) picks
 * a cutscene through cinemationActive and starts Play. Play fades the interface out with HideUI,
 * advances timePos every frame and starts PlayEvent once for each event whose start time has
 * passed; PlayEvent zooms and moves the Level transform, drives the pre-placed actor units or
 * opens dialogue. Play, the editor and Update share the playback flags, the skip and fading flags
 * and the four per-type editor event buffers. Start must run before Update, because Start looks up
 * the actors that Update ticks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CinemaController : MonoBehaviour {

	[NonSerialized]
	public static CinemaController instance;

	/// <summary>
	/// Editor tab labels. The index chosen with SelectionGrid selects the editor in windowEditor: 0
	/// fade, 1 camera, 2 unit, 3 dialogue.
	/// </summary>
	string[] cinemaStrTypes = {"Fade", "Камера", "Юнит", "Диалог"};
	/// <summary>
	/// -1 means no tab is selected. OnDrawGizmos draws the camera path only while this is 1.
	/// </summary>
	int cinemaStrType = -1;
	/// <summary>
	/// The selected grid index is cast straight to unitTypes in uniEditor, so this order must match
	/// the enum's order.
	/// </summary>
	string[] unitStrTypes = {"Аэрин", "Работник", "Лекарь", "Грифон", "Мортесса", "Корабль", "Троль", "Орк", "Энт", "Жители", "Ети"};
	/// <summary>
	/// Cast to unitAnimTypes by index in uniEditor (stay, go, anim), so the order must match the
	/// enum.
	/// </summary>
	string[] unitStrAnimTypes = {"стоять", "идти", "анимация"};
	/// <summary>
	/// Per-unit animation labels. The chosen index is saved in unitAnimation, and PlayEvent maps it
	/// to a unit state by position; for example, Aerin index 3 sets UnitState.Work. An empty array
	/// shows an empty grid.
	/// </summary>
	string[] unitStrAnimAerinTypes = {"idle", "talk", "happy", "spell"};
	string[] unitStrAnimWorkerTypes = {"idle", "talk", "happy"};
	string[] unitStrAnimHealerTypes = {"idle", "talk", "heal"};
	string[] unitStrAnimGryphonTypes = {"idle", "landing", "attack"};
	string[] unitStrAnimMortessTypes = {"idle", "hand", "laugh", "spell", "talk"};
	string[] unitStrAnimShipTypes = {};
	string[] unitStrAnimTrollTypes = {"idle", "run"};
	string[] unitStrAnimOrkTypes = {};
	string[] unitStrAnimAntTypes = {};
	string[] unitStrAnimCitizenTypes = {};
	string[] unitStrAnimYetiTypes = {"stay", "stone"};
	/// <summary>
	/// GUI.Window returns the dragged rectangle, which OnGUI writes back here, so the window keeps
	/// its position between frames.
	/// </summary>
	Rect windowRect = new Rect(300, 338, 1024, 430);

	/// <summary>
	/// Seconds elapsed in the running cutscene. It is compared with each event's start and with the
	/// cutscene's timeLength.
	/// </summary>
	private float timePos;
	/// <summary>
	/// cinemaPlaying is true while Play runs and stops a second Play. cinemaStop ends Play's main
	/// loop and any camera tweens. cinemaPause stops time from advancing.
	/// </summary>
	bool cinemaPlaying;
	bool cinemaStop;
	bool cinemaPause;

	/// <summary>
	/// Public so Unity serializes it with the level. Every add or delete allocates a new array
	/// instead of resizing the old one.
	/// </summary>
	public Cinemation[] cinemations = new Cinemation[0];
	/// <summary>
	/// Index of the cutscene being edited or played. -1 means none is selected.
	/// </summary>
	public int cinemationActive;

	/// <summary>
	/// Points at whichever per-type buffer the editor is showing; the add and replace buttons store
	/// this one.
	/// </summary>
	CinemaEvent actEv;
	/// <summary>
	/// camEv is also read by the gizmo drawing and written by the mouse pickup in Update.
	/// </summary>
	CinemaEvent camEv;
	CinemaEvent uniEv;
	CinemaEvent diaEv;
	CinemaEvent fadEv;

	/// <summary>
	/// Index of the timeline row picked in the editor, or -1. It is reset whenever it falls outside
	/// the event list.
	/// </summary>
	int cinemaSelected = -1;

	Transform Level;
	/// <summary>
	/// 0 means idle, 1 means the camera start position follows the mouse, 2 means the end position
	/// does. The "*" buttons in camEditor set it, and a left click in Update clears it.
	/// </summary>
	int pickupPos;
	/// <summary>
	/// Set by the skip button. Play and camera tweens then loop without yielding each frame, and
	/// dialogue events are not shown.
	/// </summary>
	bool skip;

	//units
	Worker worker;
	/// <summary>
	/// Actor copies found under CinemaUnits in Start. They are separate from UnitsController's own
	/// units, which PlayEvent hides while the matching actor is in use.
	/// </summary>
	Healer healer;
	Aerin aerin;
	Gryphon gryphon;
	Mortessa mortess;
	Troll troll;
	Ship ship;
	EvilAnt evilant;

	public void Awake() {
		instance = this;
	}

    // Use this for initialization
    public void Start()
    {
		// Level is the transform that camera events scale and move, and that Play resets when it
		// ends.
		Level = LevelController.instance.transform;
		// Each buffer is created with its own type, so every editor tab starts from a blank event
		// of the right kind.
		cinemationActive = -1;
		camEv = new CinemaEvent(cinemaTypes.cameraMove);
		uniEv = new CinemaEvent(cinemaTypes.unitMove);
		diaEv = new CinemaEvent(cinemaTypes.dialogue);
		fadEv = new CinemaEvent(cinemaTypes.fade);
		cinemaPlaying = false;
		cinemaPause = false;
		cinemaStop = true;

		Transform t = null;

		// The same steps run for every actor: set z to 0, reset scale, call Start directly, clear
		// currentPosition, then deactivate the object. Each actor must exist at its path, or the
		// next line throws.
		t = LevelController.instance.transform.FindChild("CinemaUnits/actor_worker");
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
		t.transform.localScale = new Vector3(1, 1, 1);
		worker = (Worker)t.GetComponent(typeof(Worker));
		// Calling Start here prepares the component before its GameObject is switched off a few
		// lines below.
		worker.Start();
		worker.currentPosition = null;
		t.active = false;

		t = LevelController.instance.transform.FindChild("CinemaUnits/actor_healer");
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
		t.transform.localScale = new Vector3(1, 1, 1);
		healer = (Healer)t.GetComponent(typeof(Healer));
		healer.Start();
		healer.currentPosition = null;
		t.active = false;

		t = LevelController.instance.transform.FindChild("CinemaUnits/actor_aerin");
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
		t.transform.localScale = new Vector3(1, 1, 1);
		aerin = (Aerin)t.GetComponent(typeof(Aerin));
		aerin.Start();
		aerin.currentPosition = null;
		t.active = false;

		t = LevelController.instance.transform.FindChild("CinemaUnits/actor_gryphon");
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
		t.transform.localScale = new Vector3(1, 1, 1);
		gryphon = (Gryphon)t.GetComponent(typeof(Gryphon));
		gryphon.Start();
		gryphon.currentPosition = null;
		t.active = false;

		t = LevelController.instance.transform.FindChild("CinemaUnits/actor_mortess");
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
		t.transform.localScale = new Vector3(1, 1, 1);
		mortess = (Mortessa)t.GetComponent(typeof(Mortessa));
		mortess.Start();
		mortess.currentPosition = null;
		t.active = false;

		t = LevelController.instance.transform.FindChild("CinemaUnits/actor_troll");
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
		t.transform.localScale = new Vector3(1, 1, 1);
		troll = (Troll)t.GetComponent(typeof(Troll));
		troll.Start();
		troll.currentPosition = null;
		t.active = false;

		t = LevelController.instance.transform.FindChild("CinemaUnits/actor_ship");
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
		t.transform.localScale = new Vector3(1, 1, 1);
		ship = (Ship)t.GetComponent(typeof(Ship));
		ship.Start();
		ship.currentPosition = null;
		t.active = false;

		t = LevelController.instance.transform.FindChild("CinemaUnits/actor_evilant");
		t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
		t.transform.localScale = new Vector3(1, 1, 1);
		evilant = (EvilAnt)t.GetComponent(typeof(EvilAnt));
		evilant.Start();
		evilant.currentPosition = null;
		t.active = false;

		// Connects the interface skip button to Skip. The button's anchor is moved into view by
		// HideUI.
		clickable c = (clickable)iUI.instance.transform.FindChild("root/cinema_skip/btn").GetComponent(typeof(clickable));
		c.OnClick = delegate { Skip(); };

	}

	public void Load() {
	}

	/// <summary>
	/// False while paused, so callers can treat a paused cutscene as not playing even though Play
	/// is still running.
	/// </summary>
	public bool IsPlaying {
		get {
			return cinemaPlaying && !cinemaPause;
		}
	}

	/// <summary>
	/// Adds an empty, unnamed cutscene and selects it at once, so the editor window shows it next
	/// frame.
	/// </summary>
	public void NewCinema() {
		Cinemation c = new Cinemation();
		c.cinema = new UnityScript.Lang.Array();
		c.name = string.Empty;
		// AddArrays returns a new array holding the old elements followed by c; cinemations is
		// replaced, not grown in place.
		cinemations = (Cinemation[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Cinemation), cinemations, new Cinemation[]{c});
		cinemationActive = cinemations.Length-1;
	}

	/// <summary>
	/// Unlike NewCinema, this leaves the selection unchanged and returns the new entry so the
	/// caller can fill its events.
	/// </summary>
	public Cinemation AddCinema(string name, int timeLength) {
		Cinemation c = new Cinemation();
		c.cinema = new UnityScript.Lang.Array();
		c.name = name;
		c.timeLength = timeLength;
		cinemations = (Cinemation[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Cinemation), cinemations, new Cinemation[]{c});
		return c;
	}

	/// <summary>
	/// Drops every cutscene and resets the playback flags. Setting cinemaStop ends a running Play
	/// loop at its next check.
	/// </summary>
	public void Clear() {
		cinemaPlaying = false;
		cinemaPause = false;
		cinemaStop = true;
		cinemationActive = -1;
		cinemations = new Cinemation[0];
	}

	/// <summary>
	/// Plays the first cutscene with this name whose view flag is still false. Play sets view to
	/// true, so a cutscene runs at most once through Show. An unmatched name does nothing.
	/// </summary>
	public void Show(string cmd) {
		print(cmd);
		for (int i=0; i<cinemations.Length; i++) {
			if (cinemations[i].name == cmd && cinemations[i].view == false) {
				cinemationActive = i;
				StartCoroutine(Play ());
				break;
			}
		}
	}

	/// <summary>
	/// Waits two seconds, then plays the stairs' "broken" animation and particle system. It is
	/// started from Play only for the cutscene named "stop" on levels whose name starts with "L36".
	/// </summary>
	public IEnumerator BrokeLadder() {
		yield return new WaitForSeconds(2f);
		Transform stairs = LevelController.instance.transform.FindChild("Map/Level36/stairs_parent");
		if (stairs) {
			stairs.GetComponent<Animator>().Play ("broken");
			stairs.GetComponentInChildren<ParticleSystem>().Play ();
		}
	}

	public void OnGUI() {
		// The editor window appears only in edit mode. It is redrawn every OnGUI call under window
		// id 10.
		if (EditorController.EditMode)
			windowRect = GUI.Window (10, windowRect, id => windowEditor(), "Редактор катсцен");
	}

	/// <summary>
	/// While the camera tab is open, converts the start and end positions to world space (level
	/// position plus position times level scale) and draws a line between them, a green cube at the
	/// start and a blue cube at the end.
	/// </summary>
	public void OnDrawGizmos() {
		if (cinemaStrType == 1) {
			Gizmos.color = new Color(1, 0, 0, 0.5f);
			Vector3 pos = LevelController.instance.transform.localPosition;
			float scale = LevelController.instance.transform.localScale.x;
			Gizmos.DrawLine(pos + (Vector3)(camEv.camStartPos*scale), pos + (Vector3)(camEv.camEndPos*scale));
			Gizmos.color = Color.green;
			Gizmos.DrawCube(pos + (Vector3)(camEv.camStartPos*scale), new Vector2(10, 10));
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(pos + (Vector3)(camEv.camEndPos*scale), new Vector2(10, 10));
		}
		
	}

	/// <summary>
	/// Immediate-mode GUI: this runs on every OnGUI call and rebuilds the whole window. All editor
	/// state lives in fields, not in the controls.
	/// </summary>
	public void windowEditor() {
		if (cinemations.Length == 0) {
			GUILayout.Box("в текущем уровне нет созданных анимаций");
			GUI.DragWindow();
		} else {
			// Catches an index left stale by a delete.
			if (cinemations.Length <= cinemationActive) cinemationActive = -1;
			if (cinemationActive == -1) {
				GUILayout.Box("выберите анимацию");
				GUI.DragWindow();
			} else {
				
				// общие параметры
				GUILayout.BeginHorizontal();
				cinemations[cinemationActive].name = GUILayout.TextField(cinemations[cinemationActive].name, GUILayout.Width(350));

				GUILayout.Space(20);

				// Rebuilds the array without the active entry and returns at once. Example: with 3
				// cutscenes, deleting index 2 leaves length 2, so the check above resets
				// cinemationActive from 2 to -1 next frame. Deleting index 0 keeps index 0, which
				// now points at the former second cutscene.
				if (GUILayout.Button("Удалить", GUILayout.Width(70))) {
					Cinemation[] buf = new Cinemation[0];
					for (int i=0; i<cinemations.Length; i++)
						if (i != cinemationActive)
							buf = (Cinemation[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Cinemation), buf, new Cinemation[]{cinemations[i]});
					cinemations = buf;
					return;
				} else {
					GUILayout.FlexibleSpace();
					// While idle the button starts Play. While playing, the same slot toggles
					// pause. Stop sets cinemaStop, which ends Play's loop and restores the
					// interface.
					if (!cinemaPlaying) {
						if (GUILayout.Button("Play", GUILayout.Width(70)))
							StartCoroutine(Play ());
					} else if (GUILayout.Button(!cinemaPause?"Pause":"Continue", GUILayout.Width(70))) {
							cinemaPause = !cinemaPause;
					}
					if (GUILayout.Button("Stop", GUILayout.Width(70))) {
						cinemaStop = true;
					}
					GUILayout.Space(10);
					// Parsed from the text box every frame. The value also scales the timeline
					// rows below.
					cinemations[cinemationActive].timeLength = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextArea(cinemations[cinemationActive].timeLength.ToString(), GUILayout.Width(50)));
				}
				
				GUILayout.EndHorizontal();
				
				GUILayout.BeginHorizontal();
				GUILayout.Label("Добавить анимацию: ", GUILayout.Width(150));
				// Changing the tab only changes which buffer is shown and edited; it does not
				// touch the cutscene's events.
				cinemaStrType = GUILayout.SelectionGrid(cinemaStrType, cinemaStrTypes, cinemaStrTypes.Length, GUILayout.Width(400));
				GUILayout.EndHorizontal();
				
				GUILayout.BeginHorizontal();
				GUILayout.BeginVertical(GUILayout.Width(300));
				GUILayout.Box("параметры");
				switch (cinemaStrType) {
				case 0:
					fadeEditor();
					actEv = fadEv;
					break;
				case 1:
					camEditor();
					actEv = camEv;
					break;
				case 2:
					uniEditor();
					actEv = uniEv;
					break;
				case 3:
					dialogueEditor();
					actEv = diaEv;
					break;
				default:
					break;
				}

				if (cinemaStrType != -1) {
					GUILayout.BeginHorizontal();
					// Appends the current buffer and selects the new last row.
					if (GUILayout.Button("добавить")) {
						cinemations[cinemationActive].cinema.Add(actEv);
						cinemaSelected = cinemations[cinemationActive].cinema.length-1;
					}
					// Keeps the selection in range after a row is removed.
					if (cinemations[cinemationActive].cinema.length <= cinemaSelected) cinemaSelected = -1;
					if (cinemaSelected > -1) {
						// Replace is offered only when the selected row has the same type as the
						// open tab, so a row never changes type.
						if ( ((CinemaEvent)cinemations[cinemationActive].cinema[cinemaSelected]).type == actEv.type && GUILayout.Button("заменить"))
							cinemations[cinemationActive].cinema[cinemaSelected] = actEv;
					}
					GUILayout.EndHorizontal();
				}

				GUILayout.EndVertical();

				GUILayout.BeginVertical(GUILayout.Width(700));

				GUILayout.BeginHorizontal();
				GUILayout.Box("таймлайн");
				if (cinemaSelected > -1) {
					// Swaps the selected row with its neighbour and moves the selection with it.
					// The index checks hide "up" on the first row and "down" on the last.
					if (cinemaSelected > 0 && GUILayout.Button("up", GUILayout.Width(50))) {
						object buf = cinemations[cinemationActive].cinema[cinemaSelected];
						cinemations[cinemationActive].cinema[cinemaSelected] = cinemations[cinemationActive].cinema[cinemaSelected-1];
						cinemations[cinemationActive].cinema[cinemaSelected-1] = buf;
						cinemaSelected--;
					}
					if (cinemaSelected < cinemations[cinemationActive].cinema.length-1 && GUILayout.Button("down", GUILayout.Width(50))) {
						object buf = cinemations[cinemationActive].cinema[cinemaSelected];
						cinemations[cinemationActive].cinema[cinemaSelected] = cinemations[cinemationActive].cinema[cinemaSelected+1];
						cinemations[cinemationActive].cinema[cinemaSelected+1] = buf;
						cinemaSelected++;
					}
				}
				
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.Space(23);
				// The slider's return value is ignored, so it only displays the playback position.
				GUILayout.HorizontalSlider(timePos, 0, cinemations[cinemationActive].timeLength, GUILayout.Width(650));
				GUILayout.EndHorizontal();
				
				// Row index kept by hand alongside the foreach, for selection, highlighting and
				// removal.
				int ind = 0;
				foreach (CinemaEvent ev in cinemations[cinemationActive].cinema) {
					GUILayout.BeginHorizontal();
					
					Color c = GUI.backgroundColor;
					GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
					if (cinemaSelected == ind) GUI.backgroundColor = Color.blue;
					// Selecting a row loads that event into the buffer of its type and switches to
					// that tab, so later edits go to that buffer.
					if (GUILayout.Button(".", buttonStyle)) {
						cinemaSelected = ind;
						if (ev.type == cinemaTypes.cameraMove) {
							camEv = ev;
							cinemaStrType = 1;
						} else if (ev.type == cinemaTypes.unitMove) {
							uniEv = ev;
							cinemaStrType = 2;
						} else if (ev.type == cinemaTypes.dialogue) {
							diaEv = ev;
							cinemaStrType = 3;
						} else if (ev.type == cinemaTypes.fade) {
							fadEv = ev;
							cinemaStrType = 0;
						}
					}
					GUI.backgroundColor = c;

					// Maps seconds to a 650-pixel track. Example: timeLength 20, start 5, length 4
					// gives a 162.5-pixel offset and a 130-pixel box.
					GUILayout.Space(650f/cinemations[cinemationActive].timeLength * ev.start);
					GUILayout.Box(ev.text(), GUILayout.Height(20), GUILayout.Width(650f/cinemations[cinemationActive].timeLength * ev.length));
					
					GUILayout.FlexibleSpace();
					// Removes the row, closes this row's horizontal group, and breaks, because the
					// list being looped over has just changed.
					if (GUILayout.Button("x")) {
						cinemations[cinemationActive].cinema.RemoveAt(ind);
						cinemaSelected = -1;
						GUILayout.EndHorizontal();
						break;
					}
					
					GUILayout.EndHorizontal();
					ind++;
				}

				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUI.DragWindow();
			}
		}
		
	}

	/// <summary>
	/// Every field is parsed from its text box each frame. The "*" buttons arm mouse pickup in
	/// Update, and the button turns red while pickup is armed.
	/// </summary>
	public void camEditor() {
		GUILayout.Box("камера");

		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.Label("старт:");
		// start and length are in seconds. PlayEvent divides by length to advance the tween from 0
		// to 1.
		camEv.start = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(camEv.start.ToString()));
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.Label("длительность:");
		camEv.length = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(camEv.length.ToString()));
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.Label("Масштаб (старт):");
		camEv.camStartScale = UnityScript.Lang.UnityBuiltins.parseFloat(GUILayout.TextField(camEv.camStartScale.ToString()));
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.Label("Масштаб (стоп):");
		camEv.camEndScale = UnityScript.Lang.UnityBuiltins.parseFloat(GUILayout.TextField(camEv.camEndScale.ToString()));
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

		Color save = GUI.backgroundColor;
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.Label("Позиция (старт):");
		GUILayout.BeginHorizontal();
		GUI.backgroundColor = Color.green;
		camEv.camStartPos.x = UnityScript.Lang.UnityBuiltins.parseFloat(GUILayout.TextField(camEv.camStartPos.x.ToString()));
		camEv.camStartPos.y = UnityScript.Lang.UnityBuiltins.parseFloat(GUILayout.TextField(camEv.camStartPos.y.ToString()));
		if (pickupPos == 1) GUI.backgroundColor = Color.red; else GUI.backgroundColor = save;
		if (GUILayout.Button("*", GUILayout.Width(20))) pickupPos = 1;
		GUI.backgroundColor = save;
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.Label("Позиция (стоп):");
		GUILayout.BeginHorizontal();
		GUI.backgroundColor = Color.blue;
		camEv.camEndPos.x = UnityScript.Lang.UnityBuiltins.parseFloat(GUILayout.TextField(camEv.camEndPos.x.ToString()));
		camEv.camEndPos.y = UnityScript.Lang.UnityBuiltins.parseFloat(GUILayout.TextField(camEv.camEndPos.y.ToString()));
		if (pickupPos == 2) GUI.backgroundColor = Color.red; else GUI.backgroundColor = save;
		if (GUILayout.Button("*", GUILayout.Width(20))) pickupPos = 2;
		GUI.backgroundColor = save;
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

	}

	/// <summary>
	/// Ticks every active actor each frame, whether or not a cutscene is playing. Actors are
	/// switched on by PlayEvent and off by ShowUI.
	/// </summary>
	public void Update() {
		if (worker.active) worker.UpdateState();
		if (healer.active) healer.UpdateState();
		if (aerin.active) aerin.UpdateState();
		if (gryphon.active) gryphon.UpdateState();
		if (mortess.active) mortess.UpdateState();
		if (troll.active) troll.UpdateState();
		if (ship.active) ship.UpdateState();
		if (evilant.active) evilant.UpdateState();

		Vector3 lvlPos = LevelController.instance.transform.localPosition;
		float lvlScale = LevelController.instance.transform.localScale.x;
		// With pickup idle the method returns here. Otherwise the armed position follows the mouse
		// until the left button is pressed.
		switch (pickupPos) {
		case 0:
			return;
		case 1:
			// Projects the mouse into world space, subtracts the level position and multiplies by
			// the level scale, so the value matches the units the gizmo and camera tween use.
			camEv.camStartPos.x = (Camera.main.ScreenToWorldPoint(Input.mousePosition).x - lvlPos.x) * lvlScale;
			camEv.camStartPos.y = (Camera.main.ScreenToWorldPoint(Input.mousePosition).y - lvlPos.y) * lvlScale;
			// GetMouseButton is true while the button is held, so any click, or a drag in
			// progress, ends pickup.
			if (Input.GetMouseButton(0)) pickupPos = 0;
			break;
		case 2:
			// The end position is taken from raw screen pixel coordinates minus fixed offsets, not
			// through the camera as the start position is.
			camEv.camEndPos.x = Input.mousePosition.x - 683;
			camEv.camEndPos.y = Input.mousePosition.y - 384;
			if (Input.GetMouseButton(0)) pickupPos = 0;
			break;
		}
	}

	/// <summary>
	/// Needs waypoints because the stay and go events store waypoint indices, which PlayEvent
	/// resolves through WayPointsController.GetByIndex.
	/// </summary>
	public void uniEditor() {
		if (WayPointsController.instance.WayPoints.Length == 0) GUILayout.Label("Нет путевых точек.\nСоздайте или загрузите уровень.");
		else {
			GUILayout.Box("юнит");
			GUILayout.Label("старт:");
			uniEv.start = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(uniEv.start.ToString()));
			GUILayout.Label("юнит:");
			// The unit grid has 3 columns. The enum value is the grid index, as noted on
			// unitStrTypes.
			uniEv.unitType = (unitTypes)GUILayout.SelectionGrid((int)uniEv.unitType, unitStrTypes, 3);
			GUILayout.Label("тип аниации:");
			uniEv.unitAnimType = (unitAnimTypes)GUILayout.Toolbar((int)uniEv.unitAnimType, unitStrAnimTypes);
			switch(uniEv.unitAnimType) {
			// A stay event uses only unitStartWP. A go event uses both the start and end
			// waypoints. An anim event uses unitAnimation with the list for the chosen unit.
			case unitAnimTypes.stay:
				GUILayout.Label("позиция:");
				uniEv.unitStartWP = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(uniEv.unitStartWP.ToString()));
				break;
			case unitAnimTypes.go:
				GUILayout.BeginHorizontal();
				GUILayout.BeginVertical();
				GUILayout.Label("от:");
				uniEv.unitStartWP = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(uniEv.unitStartWP.ToString()));
				GUILayout.EndVertical();
				GUILayout.BeginVertical();
				GUILayout.Label("до:");
				uniEv.unitEndWP = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(uniEv.unitEndWP.ToString()));
				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				break;
			case unitAnimTypes.anim:
				string[] anims = new string[0];
				switch (uniEv.unitType) {
				case unitTypes.aerin:
					anims = unitStrAnimAerinTypes;
					break;
				case unitTypes.worker:
					anims = unitStrAnimWorkerTypes;
					break;
				case unitTypes.healer:
					anims = unitStrAnimHealerTypes;
					break;
				case unitTypes.gryphon:
					anims = unitStrAnimGryphonTypes;
					break;
				case unitTypes.mortess:
					anims = unitStrAnimMortessTypes;
					break;
				case unitTypes.ship:
					anims = unitStrAnimShipTypes;
					break;

				case unitTypes.troll:
					anims = unitStrAnimTrollTypes;
					break;
				case unitTypes.ork:
					anims = unitStrAnimOrkTypes;
					break;
				case unitTypes.ant:
					anims = unitStrAnimAntTypes;
					break;
				case unitTypes.citizen:
					anims = unitStrAnimCitizenTypes;
					break;
				case unitTypes.yeti:
					anims = unitStrAnimYetiTypes;
					break;
				}
				// Sets the stored index back to 0 when the chosen unit has fewer animations than
				// the index held from another unit.
				if (uniEv.unitAnimation > anims.Length) uniEv.unitAnimation = 0;
				uniEv.unitAnimation = GUILayout.SelectionGrid(uniEv.unitAnimation, anims, 2);
				break;
			}
		}
	}

	/// <summary>
	/// Edits only the timing. PlayEvent takes no action for fade events.
	/// </summary>
	public void fadeEditor() {
		GUILayout.Box("фэйд");
		GUILayout.Label("старт:");
		fadEv.start = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(fadEv.start.ToString()));
		GUILayout.Label("длительность:");
		fadEv.length = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(fadEv.length.ToString()));
	}

	/// <summary>
	/// The text is passed unchanged to Dialogue.CinemaShow when the event fires.
	/// </summary>
	public void dialogueEditor() {
		GUILayout.Box("диалог");
		GUILayout.Label("старт:");
		diaEv.start = UnityScript.Lang.UnityBuiltins.parseInt(GUILayout.TextField(diaEv.start.ToString()));
		GUILayout.Label("текст:");
		diaEv.dialogueText = GUILayout.TextField(diaEv.dialogueText);
		diaEv.dialogueAutoSwitch = GUILayout.Toggle(diaEv.dialogueAutoSwitch, "авто.переключение");
	}

	/// <summary>
	/// Playback sequence: hide the interface, prepare units and state, run the timeline, then show
	/// the interface and restore the level.
	/// </summary>
	public IEnumerator Play() {
		// Stops a second run, such as a Show call arriving while the editor Play is running.
		if (cinemaPlaying) yield break;

		cinemaPlaying = true;
		skip = false;
		// StartCoroutine runs HideUI up to its first yield before returning, so fading is already
		// true when the wait on the next line checks it.
		StartCoroutine(HideUI());
		while (fading) yield return null;

		UnitsController.instance.InCinema();

		// Calls FastAway on every ResDropped object in the scene before the cutscene starts.
		ResDropped[] resdropped = (ResDropped[])FindObjectsOfType(typeof(ResDropped));
		foreach (ResDropped res in resdropped) res.FastAway();

		if (cinemations[cinemationActive].name == "stop" && LevelController.instance.LevelName.StartsWith("L36")) StartCoroutine(BrokeLadder());

		// Setting this to false arms the main loop. A Stop press during the opening fade is
		// overwritten here. Camera anchoring is switched off next, and camera events then set
		// Level directly until the end.
		cinemaStop = false;

		timePos = 0;
		CinemaEvent e = new CinemaEvent();
		int i = 0;
		// Marks the cutscene as viewed, so Show skips it later, and sets every event's view flag
		// back to false, so each event can fire once in this run. Each changed event is written
		// back into the list.
		cinemations[cinemationActive].view = true;
		for (i=0; i < cinemations[cinemationActive].cinema.length; i++) {
			e = (CinemaEvent)cinemations[cinemationActive].cinema[i];
			e.view = false;
			cinemations[cinemationActive].cinema[i] = e;
		}

		((tk2dCameraAnchor)Level.GetComponent (typeof(tk2dCameraAnchor))).enabled = false;

		// Time advances only while no dialogue is open and the cutscene is not paused, or while
		// skipping. An open dialogue therefore holds the timeline. An event fires once, on the
		// first advanced frame where timePos is strictly greater than its start; a start of 0
		// fires on the first advanced frame.
		while (timePos < cinemations[cinemationActive].timeLength && ! cinemaStop) {

			if ((! Dialogue.instance.IsShown() && ! cinemaPause) || skip) {
				timePos += Time.deltaTime;
				for (i=0; i < cinemations[cinemationActive].cinema.length; i++) {
					e = (CinemaEvent)cinemations[cinemationActive].cinema[i];
					if (! e.view && timePos > e.start) {
						StartCoroutine(PlayEvent(e));
						e.view = true;
						cinemations[cinemationActive].cinema[i] = e;
					}
				}
			}

			// While skipping, the loop does not yield, so the rest of the cutscene runs in one
			// frame. Example: timeLength 20 with deltaTime 0.02 is up to 1000 iterations, each
			// starting any events that are now due.
			if (!skip) yield return null;
		}
		yield return null;
		// Waits for ShowUI's fade in the same way as for HideUI before unit control is given back.
		StartCoroutine(ShowUI());
		while (fading) yield return null;
		UnitsController.instance.OutCinema();

		timePos = 0;
		((tk2dCameraAnchor)Level.GetComponent (typeof(tk2dCameraAnchor))).enabled = true;
		// Camera anchoring is switched back on, and Level returns to scale 1 and a fixed position,
		// whatever the last camera event left.
		Level.localScale = Vector3.one;
		Level.localPosition = new Vector2(683, 384);
		cinemaPlaying = false;
		cinemaStop = true;
		cinemaPause = false;
		// Reports "<level name>:cutscene_end:<cutscene name>" to Tutorial after every flag has
		// been reset.
		Tutorial.instance.CinemaEvent(LevelController.instance.LevelName + ":cutscene_end:" + cinemations[cinemationActive].name);
	}

	/// <summary>
	/// Runs one event alongside Play's loop. Only camera events last over several frames; the other
	/// types act in a single step.
	/// </summary>
	public IEnumerator PlayEvent(CinemaEvent @event) {
		float tmr = 0;
		Vector2 anchor = new Vector2(683, 384);
		if (@event.type == cinemaTypes.cameraMove) {
			// A camera event waits one frame, then waits while a dialogue is open unless skipping,
			// so camera moves run between dialogue lines.
			yield return null;
			if (!skip) while (Dialogue.instance.IsShown()) yield return null;
			// tmr goes from 0 to 1 over length seconds. Stop ends the tween early. While paused,
			// the loop keeps yielding without advancing.
			while (tmr < 1 && ! cinemaStop) {
				if (! cinemaPause) {
					tmr += Time.deltaTime / @event.length;
					// 0.5 + sin(-π/2 + tπ)/2 equals (1 − cos πt)/2, an ease-in-out curve: t = 0,
					// 0.5 and 1 give 0, 0.5 and 1.
					Level.localScale = Vector3.Lerp(new Vector3(@event.camStartScale, @event.camStartScale, 1), new Vector3(@event.camEndScale, @event.camEndScale, 1), 0.5f + Mathf.Sin(-Mathf.PI / 2 + tmr*Mathf.PI)*1/2);
					// Position is anchor minus the target point times the scale just set, so the
					// target lands on the anchor. Example: scale 2 and camStartPos (100, 50) give
					// anchor − (200, 100).
					Level.localPosition = Vector2.Lerp(anchor - @event.camStartPos*Level.localScale.x, anchor - @event.camEndPos*Level.localScale.x, 0.5f + Mathf.Sin(-Mathf.PI / 2 + tmr*Mathf.PI)*1/2);

				}
				// While skipping, the tween finishes in one frame. Example: length 2 with
				// deltaTime 0.02 is 100 iterations.
				if (!skip) yield return null;
			}

		} else if (@event.type == cinemaTypes.unitMove) {

			// Local aliases of the actor fields used in the switch below.
			Aerin uA = aerin;
			Worker uW = worker;
			Gryphon uG = gryphon;
			Healer uH = healer;
			Mortessa uM = mortess;
			Ship uS = ship;
			Troll uT = troll;
			EvilAnt uEA = evilant;

			switch (@event.unitType) {
			case unitTypes.aerin:
				// Switches on the actor and hides the player's own Aerin. ShowUI reverses both.
				uA.active = true;
				UnitsController.instance.MyAerin.Hide();
				switch(@event.unitAnimType) {
				case unitAnimTypes.stay:
					// stay puts the actor on the start waypoint in Idle and calls UpdateState's
					// stay step once. go places it at the start and sends it to the end waypoint.
					uA.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uA.CurrentState = Aerin.UnitState.Idle;
					uA.UpdateStay();
					break;
				case unitAnimTypes.go:
					uA.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uA.GoTo(WayPointsController.instance.GetByIndex(@event.unitEndWP));
					break;
				case unitAnimTypes.anim:
					// Maps the animation index chosen in uniEditor to a state. An index with no
					// case leaves the current state unchanged.
					switch (@event.unitAnimation) {
					case 0:
						uA.CurrentState = Aerin.UnitState.Idle;
						break;
					case 1:
						uA.CurrentState = Aerin.UnitState.Speak;
						break;
					case 2:
						uA.CurrentState = Aerin.UnitState.Happy;
						break;
					case 3:
						uA.CurrentState = Aerin.UnitState.Work;
						break;
					}
					break;
				}
				break;
			case unitTypes.worker:
				uW.active = true;
				switch(@event.unitAnimType) {
				case unitAnimTypes.stay:
					uW.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uW.CurrentState = Worker.UnitState.Idle;
					uW.UpdateStay();
					break;
				case unitAnimTypes.go:
					uW.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uW.GoTo(WayPointsController.instance.GetByIndex(@event.unitEndWP));
					break;
				case unitAnimTypes.anim:
					switch (@event.unitAnimation) {
					case 0:
						uW.CurrentState = Worker.UnitState.Idle;
						break;
					case 1:
						uW.CurrentState = Worker.UnitState.Idle;
						break;
					case 2:
						uW.CurrentState = Worker.UnitState.Happy;
						break;
					}
					break;
				}
				break;
			case unitTypes.healer:
				uH.active = true;
				// The player's healer and gryphon may not exist, so they are hidden only if
				// present.
				if (UnitsController.instance.MyHealer) UnitsController.instance.MyHealer.Hide();
				switch(@event.unitAnimType) {
				case unitAnimTypes.stay:
					uH.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uH.CurrentState = Healer.UnitState.Idle;
					uH.UpdateStay();
					break;
				case unitAnimTypes.go:
					uH.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uH.GoTo(WayPointsController.instance.GetByIndex(@event.unitEndWP));
					break;
				case unitAnimTypes.anim:
					switch (@event.unitAnimation) {
					case 0:
						uH.CurrentState = Healer.UnitState.Idle;
						break;
					case 1:
						uH.CurrentState = Healer.UnitState.Happy;
						break;
					case 2:
						uH.CurrentState = Healer.UnitState.Heal;
						break;
					}
					break;
				}
				break;
			case unitTypes.gryphon:
				uG.active = true;
				if (UnitsController.instance.MyGryphon) UnitsController.instance.MyGryphon.Hide();
				switch(@event.unitAnimType) {
				case unitAnimTypes.stay:
					uG.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uG.CurrentState = Gryphon.UnitState.Idle;
					uG.UpdateStay();
					break;
				case unitAnimTypes.go:
					uG.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uG.GoTo(WayPointsController.instance.GetByIndex(@event.unitEndWP));
					break;
				case unitAnimTypes.anim:
					switch (@event.unitAnimation) {
					case 0:
						uG.CurrentState = Gryphon.UnitState.Idle;
						break;
					case 1:
						uG.CurrentState = Gryphon.UnitState.Landing;
						break;
					case 2:
						uG.CurrentState = Gryphon.UnitState.Attack;
						break;
					}
					break;
				}
				break;
			case unitTypes.mortess:
				uM.active = true;
				switch(@event.unitAnimType) {
				case unitAnimTypes.stay:
					uM.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uM.CurrentState = Mortessa.UnitState.Idle;
					uM.UpdateStay();
					break;
				case unitAnimTypes.go:
					uM.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uM.GoTo(WayPointsController.instance.GetByIndex(@event.unitEndWP));
					break;
				case unitAnimTypes.anim:
					// Mortessa's five indices follow unitStrAnimMortessTypes in order.
					switch (@event.unitAnimation) {
					case 0:
						uM.CurrentState = Mortessa.UnitState.Idle;
						break;
					case 1:
						uM.CurrentState = Mortessa.UnitState.Hand;
						break;
					case 2:
						uM.CurrentState = Mortessa.UnitState.Laugh;
						break;
					case 3:
						uM.CurrentState = Mortessa.UnitState.Spell;
						break;
					case 4:
						uM.CurrentState = Mortessa.UnitState.Talk;
						break;
					}
					break;
				}
				break;
			case unitTypes.ship:
				uS.active = true;
				switch(@event.unitAnimType) {
				case unitAnimTypes.stay:
					uS.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uS.CurrentState = Ship.UnitState.Idle;
					uS.UpdateStay();
					break;
				case unitAnimTypes.go:
					uS.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uS.GoTo(WayPointsController.instance.GetByIndex(@event.unitEndWP));
					break;
				// The anim switches for ship, troll and ant have no cases, so an anim event on
				// them only activates the actor.
				case unitAnimTypes.anim:
					switch (@event.unitAnimation) {
					}
					break;
				}
				break;
			case unitTypes.troll:
				uT.active = true;
				switch(@event.unitAnimType) {
				case unitAnimTypes.stay:
					uT.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uT.CurrentState = Troll.UnitState.Idle;
					uT.UpdateStay();
					break;
				case unitAnimTypes.go:
					uT.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uT.GoTo(WayPointsController.instance.GetByIndex(@event.unitEndWP));
					break;
				case unitAnimTypes.anim:
					switch (@event.unitAnimation) {
					}
					break;
				}
				break;
			// ork and citizen events do nothing.
			case unitTypes.ork:
				break;
			case unitTypes.ant:
				uEA.active = true;
				switch(@event.unitAnimType) {
				case unitAnimTypes.stay:
					uEA.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uEA.CurrentState = EvilAnt.UnitState.Idle;
					uEA.UpdateStay();
					break;
				case unitAnimTypes.go:
					uEA.currentPosition = WayPointsController.instance.GetByIndex(@event.unitStartWP);
					uEA.GoTo(WayPointsController.instance.GetByIndex(@event.unitEndWP));
					break;
				case unitAnimTypes.anim:
					switch (@event.unitAnimation) {
					}
					break;
				}
				break;
			case unitTypes.citizen:
				break;
			case unitTypes.yeti:
				// The yeti is the level's own NeutralYeti2, not a CinemaUnits actor. Without one
				// the event logs a warning and ends.
				NeutralYeti2 yeti = (NeutralYeti2)LevelController.instance.GetComponentInChildren(typeof(NeutralYeti2));
				if (!yeti) {
					Debug.LogWarning("в сцене нет объекта Ети!");
					yield break;
				}
				// Only anim events act on the yeti: index 0 calls Anim1 and index 1 calls Anim2.
				// Stay and go are ignored.
				switch(@event.unitAnimType) {
				case unitAnimTypes.anim:
					switch (@event.unitAnimation) {
					case 0:
						yeti.Anim1();
						break;
					case 1:
						yeti.Anim2();
						break;
					}
					break;
				}
				break;
			}

		} else if (@event.type == cinemaTypes.dialogue) {
			// Skipped while skipping. Otherwise the open dialogue makes IsShown true, which holds
			// Play's timeline and delays later camera events.
			if (!skip) Dialogue.instance.CinemaShow(@event.dialogueText);
		} else if (@event.type == cinemaTypes.fade) {

		}
	}

	/// <summary>
	/// True while ShowUI or HideUI is running. Play waits on it before and after the timeline.
	/// </summary>
	bool fading;
	/// <summary>
	/// Reverses HideUI: switches back to the level music, fades in until fade.instance.progress
	/// reaches 100, closes dialogue, deactivates the actors, shows the player's units again, moves
	/// the panels to their gameplay offsets, then fades out.
	/// </summary>
	public IEnumerator ShowUI() {
		fading = true;
		bgMusic.inst.stop("el2_dialogs_theme");
		if (LevelController.instance.musicSound != string.Empty) bgMusic.inst.play(LevelController.instance.musicSound, true);
		StartCoroutine(fade.instance.In(null));
		while (fade.instance.progress != 100) yield return null;

		Dialogue.instance.FastClose();

		Aerin uA = aerin;
		Worker uW = worker;
		Gryphon uG = gryphon;
		Healer uH = healer;
		Mortessa uM = mortess;
		Ship uS = ship;
		Troll uT = troll;
		EvilAnt uEA = evilant;

		uA.active = false;
		UnitsController.instance.MyAerin.Show();
		uW.active = false;
		uG.active = false;
		if (UnitsController.instance.MyGryphon) UnitsController.instance.MyGryphon.Show();
		uH.active = false;
		if (UnitsController.instance.MyHealer) UnitsController.instance.MyHealer.Show();
		uM.active = false;
		uS.active = false;
		uT.active = false;
		uEA.active = false;

		tk2dCameraAnchor panel_res = (tk2dCameraAnchor)iUI.instance.transform.FindChild("root/resources_panel").GetComponent(typeof(tk2dCameraAnchor));
		tk2dCameraAnchor panel_bonus = (tk2dCameraAnchor)iUI.instance.transform.FindChild("root/bonus_panel").GetComponent(typeof(tk2dCameraAnchor));
		// Inside ShowUI and HideUI, skip names the skip button's anchor, not the skip field.
		tk2dCameraAnchor skip = (tk2dCameraAnchor)iUI.instance.transform.FindChild("root/cinema_skip").GetComponent(typeof(tk2dCameraAnchor));
		tk2dCameraAnchor bottom = (tk2dCameraAnchor)iUI.instance.transform.FindChild("root/cinema_bottom").GetComponent(typeof(tk2dCameraAnchor));
		float tmr = 0;
		while (tmr < 1) {
			// Scales the bottom panel's offset by Screen.height / 768. Example: a height of 1080
			// gives −300 × 1.40625 = −421.875.
			float scale = 1 / (768f/Screen.height);
			tmr += Time.deltaTime;
			// Mathf.SmoothStep clamps t to 1, so once tmr reaches 1 each panel is left at its end
			// value: resources 4, bonus 0, skip 80, bottom −300 × scale.
			float anchor = Mathf.SmoothStep(130, 4, tmr);
				panel_res.AnchorOffsetPixels = new Vector2(panel_res.AnchorOffsetPixels.x, anchor);
			anchor = Mathf.SmoothStep(-100, 0, tmr);
				panel_bonus.AnchorOffsetPixels = new Vector2(panel_bonus.AnchorOffsetPixels.x, anchor);
			anchor = Mathf.SmoothStep(0, 80, tmr);
				skip.AnchorOffsetPixels = new Vector2(skip.AnchorOffsetPixels.x, anchor);
			anchor = Mathf.SmoothStep(0, -300 * scale, tmr);
				bottom.AnchorOffsetPixels = new Vector2(bottom.AnchorOffsetPixels.x, anchor);
		}

		StartCoroutine(fade.instance.Out());
		while (fade.instance.progress != 100) yield return null;
		fading = false;
	}

	/// <summary>
	/// Mirrors ShowUI for the start of a cutscene: stops the level music, fades in, starts the
	/// dialogue theme, hides the building info panel, moves the panels to their cinema offsets,
	/// then fades out.
	/// </summary>
	public IEnumerator HideUI() {
		fading = true;
		if (LevelController.instance.musicSound != string.Empty) bgMusic.inst.stop(LevelController.instance.musicSound);
		StartCoroutine(fade.instance.In(null));
		while (fade.instance.progress != 100) yield return null;
		bgMusic.inst.play("el2_dialogs_theme", true);
		Transform p = iUI.instance.transform.FindChild("root/buildingInfo_panel");
		p.active = false;
		
		tk2dCameraAnchor panel_res = (tk2dCameraAnchor)iUI.instance.transform.FindChild("root/resources_panel").GetComponent(typeof(tk2dCameraAnchor));
		tk2dCameraAnchor panel_bonus = (tk2dCameraAnchor)iUI.instance.transform.FindChild("root/bonus_panel").GetComponent(typeof(tk2dCameraAnchor));
		tk2dCameraAnchor skip = (tk2dCameraAnchor)iUI.instance.transform.FindChild("root/cinema_skip").GetComponent(typeof(tk2dCameraAnchor));
		tk2dCameraAnchor bottom = (tk2dCameraAnchor)iUI.instance.transform.FindChild("root/cinema_bottom").GetComponent(typeof(tk2dCameraAnchor));
		float tmr = 0;
		while (tmr < 1) {
			float scale = 1 / (768f/Screen.height);
			tmr += Time.deltaTime;
			// These pairs are ShowUI's reversed: resources 4→130, bonus 0→−100, skip button 80→0,
			// bottom −300 × scale→0.
			float anchor = Mathf.SmoothStep(4, 130, tmr);
				panel_res.AnchorOffsetPixels = new Vector2(panel_res.AnchorOffsetPixels.x, anchor);
			anchor = Mathf.SmoothStep(0, -100, tmr);
				panel_bonus.AnchorOffsetPixels = new Vector2(panel_bonus.AnchorOffsetPixels.x, anchor);
			anchor = Mathf.SmoothStep(80, 0, tmr);
				skip.AnchorOffsetPixels = new Vector2(skip.AnchorOffsetPixels.x, anchor);
			anchor = Mathf.SmoothStep(-300 * scale, 0, tmr);
				bottom.AnchorOffsetPixels = new Vector2(bottom.AnchorOffsetPixels.x, anchor);
		}
		
		StartCoroutine(fade.instance.Out());
		while (fade.instance.progress != 100) yield return null;
		fading = false;
	}

	/// <summary>
	/// Play clears the flag when a cutscene starts, so a skip applies only to the cutscene that is
	/// running.
	/// </summary>
	public void Skip() {
		skip = true;
	}
}
