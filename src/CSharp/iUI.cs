/*
 * Runs the in-game HUD for a Unity scene and exposes it to other classes through the static
 * instance. Awake caches the UI root, the cameras and the window transforms, and must run before
 * anything else uses them. Start then turns key labels into localized text and resets the level
 * state. Other code calls in to change gold leafs, show the hover info balloon and the pulsing
 * selection frame over buildings, pause through Time.timeScale, and add score. The score counter
 * on screen is eased toward the stored score by one UpdateScore coroutine at a time, guarded by
 * _animScore. Win and Lose end a level, and Update rescales the windows to the screen height on
 * every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class iUI : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; other classes reach the HUD through this field rather than holding a
	/// reference.
	/// </summary>
	[NonSerialized]
	public static iUI instance;

	public int GameMode;

	/// <summary>
	/// IncGoldLeafs and DecGoldLeafs keep this at zero or above and push each new value to Capital.
	/// </summary>
	public int GoldLeafs;

	/// <summary>
	/// The constructor sets this to Russian; Awake loads that language file and Start passes it to
	/// Dialogue's XML load.
	/// </summary>
	public Language_js Language;

	/// <summary>
	/// Reset clears this flag. While it is false, AddScore drops points and InGame reports false.
	/// </summary>
	public bool LevelLoaded;

	[DoNotSerialize]
	public Camera camUI;

	/// <summary>
	/// The building whose info panel is open. ShowInfo sets it, HideInfo clears it, and IsInfoFor
	/// and ChangeInfoText compare against it.
	/// </summary>
	private Building _infoShowFor;

	/// <summary>
	/// The sprite frame drawn around the selected building. Start finds it, and Select finds it
	/// again if it is still unassigned.
	/// </summary>
	private Transform select;

	/// <summary>
	/// The building that has the selection frame; a SelectAnim loop keeps running only while this
	/// still equals the building it animates.
	/// </summary>
	private Building selectOb;

	/// <summary>
	/// The building under the cursor whose balloon is shown; it can differ from selectOb because
	/// Select with rtype -1 updates only this field.
	/// </summary>
	private Building cursorOver;

	/// <summary>
	/// The last type passed to ShowBaloon, stored before any early return so UpdateBaloon can
	/// redraw the same kind of balloon.
	/// </summary>
	private MessageType _baloonType;

	/// <summary>
	/// Set by Pause, Win and Lose. The lockedwindow setter reads it so that closing a locked window
	/// does not restart time during a pause.
	/// </summary>
	private bool paused;

	private bool _lockedwindow;

	private int score;

	/// <summary>
	/// True while an UpdateScore coroutine is running; any further start exits at once, so only one
	/// loop animates the counter.
	/// </summary>
	private bool _animScore;

	/// <summary>
	/// Prefabs for building icons; AddIcon instantiates icon_repair and icon_upgrade under a
	/// building's "icons" child.
	/// </summary>
	public GameObject icon_repair;

	public GameObject icon_upgrade;

	public GameObject icon_time;

	public GameObject icon_progress;

	public GameObject icon_check;

	public GameObject icon_task;

	public GameObject icon_pers;

	public GameObject ResDropped_Prefab;

	/// <summary>
	/// Window transforms resolved in Awake; Update rescales them on every frame to match the screen
	/// height.
	/// </summary>
	private Transform wndTutorial;

	private Transform wndTutorialHole;

	private Transform wndBrif;

	private Transform wndLoose;

	private Transform wndIGM;

	private Transform wndWinner;

	private Transform wndItem;

	private Transform wndItem2;

	private Transform root;

	private Transform wndOptions;

	private Transform wndTableOfRecords;

	private Transform wndMode;

	private Transform wndAchievments;

	private Transform wndProfile;

	public bool tutShow;

	public bool tutDontshowagain;

	/// <summary>
	/// Scroll cameras whose viewport rectangles Update recomputes on every frame from the same
	/// scale factor.
	/// </summary>
	private tk2dCamera camScroll;

	private tk2dCamera camScroll2;

	public iUI()
	{
		Language = Language_js.Russian;
	}

	/// <summary>
	/// Resolves scene objects by absolute path, so those objects must exist when Awake runs. The
	/// windows sit under /UI_windows, outside this component's hierarchy, while the pause overlay,
	/// the tutorial and the buttons sit under root, the first child.
	/// </summary>
	public virtual void Awake()
	{
		root = ((Component)this).transform.GetChild(0);
		instance = this;
		camUI = GameObject.Find("/2D/cam_ui").camera;
		camScroll = (tk2dCamera)GameObject.Find("/2D/cam_scroll").GetComponent(typeof(tk2dCamera));
		camScroll2 = (tk2dCamera)GameObject.Find("/2D/cam_scroll_2").GetComponent(typeof(tk2dCamera));
		Transform windows = GameObject.Find("/UI_windows").transform;
		((clickable)((Component)root.FindChild("pause/collider")).GetComponent(typeof(clickable))).OnClick = delegate
		{
			UnPause();
		};
		// The pause button opens the in-game menu; its hover handlers btnIn and btnOut have empty
		// bodies.
		clickable btnPause = (clickable)((Component)root.FindChild("resources_panel/btnPause"))
			.GetComponent(typeof(clickable));
		btnPause.OnClick = InGameMenuOpen;
		btnPause.OnIn = btnIn;
		btnPause.OnOut = btnOut;
		wndTutorial = root.FindChild("tutorial");
		wndTutorialHole = wndTutorial.FindChild("hole");
		wndBrif = windows.FindChild("windowBriffing");
		wndWinner = windows.FindChild("windowWinner");
		wndItem = windows.FindChild("windowItem");
		wndItem2 = windows.FindChild("windowItem2");
		wndLoose = windows.FindChild("windowLooser");
		wndIGM = windows.FindChild("windowInGameMenu");
		wndOptions = windows.FindChild("windowOptions");
		wndTableOfRecords = windows.FindChild("windowTableOfRecords");
		wndMode = windows.FindChild("windowMode");
		wndAchievments = windows.FindChild("windowAchivments");
		wndProfile = windows.FindChild("windowProfiles");
		// The true argument includes inactive children, so anchors on hidden windows are bound to
		// the UI camera as well.
		Component[] anchors = ((Component)this).GetComponentsInChildren(typeof(tk2dCameraAnchor), true);
		for (int i = 0; i < anchors.Length; i++)
		{
			((tk2dCameraAnchor)anchors[i]).AnchorCamera = camUI;
		}
		LoadLanguage(Language);
	}

	/// <summary>
	/// A negative i subtracts. The sum is clamped at 0, so 3 plus -5 gives 0. Enable calls this
	/// with 0 only to resend the current value to Capital.
	/// </summary>
	public virtual void IncGoldLeafs(int i)
	{
		GoldLeafs += i;
		if (GoldLeafs < 0)
		{
			GoldLeafs = 0;
		}
		Capital.instance.SetLeafs(GoldLeafs);
	}

	/// <summary>
	/// Mirrors IncGoldLeafs: with 2 leafs, subtracting 5 stores 0 and not -3.
	/// </summary>
	public virtual void DecGoldLeafs(int i)
	{
		GoldLeafs -= i;
		if (GoldLeafs < 0)
		{
			GoldLeafs = 0;
		}
		Capital.instance.SetLeafs(GoldLeafs);
	}

	public virtual void btnIn(GameObject ob)
	{
	}

	public virtual void btnOut(GameObject ob)
	{
	}

	/// <summary>
	/// Activates the HUD root and resends the leaf count through IncGoldLeafs(0).
	/// </summary>
	public virtual void Enable()
	{
		root.active = true;
		IncGoldLeafs(0);
	}

	public virtual void Disable()
	{
		root.active = false;
	}

	/// <summary>
	/// Calls Enable so that after deserialization the root is visible and Capital receives the
	/// restored leaf count.
	/// </summary>
	public virtual void OnDeserialized()
	{
		Enable();
	}

	public virtual void LoadLanguage(Language_js lng)
	{
		LanguageManager_js.LoadLanguageFile(lng);
	}

	/// <summary>
	/// Labels whose text begins with "UI." or "Tutorial." are treated as keys and replaced with the
	/// text LanguageManager_js returns. Three hierarchies are scanned, inactive objects included:
	/// this object, /UI_windows and /Intro. Start then finds the select frame and calls Reset.
	/// </summary>
	public virtual void Start()
	{
		StartCoroutine_Auto(Dialogue.instance.LoadXml(Language));
		GameObject windows = GameObject.Find("/UI_windows");
		foreach (tk2dTextMesh label in ((Component)this).GetComponentsInChildren(typeof(tk2dTextMesh), true))
		{
			if (label.text.IndexOf("UI.") == 0 || label.text.IndexOf("Tutorial.") == 0)
			{
				label.text = LanguageManager_js.GetText(label.text);
				label.Commit();
			}
		}
		foreach (tk2dTextMesh label in windows.GetComponentsInChildren(typeof(tk2dTextMesh), true))
		{
			if (label.text.IndexOf("UI.") == 0 || label.text.IndexOf("Tutorial.") == 0)
			{
				label.text = LanguageManager_js.GetText(label.text);
				label.Commit();
			}
		}
		foreach (tk2dTextMesh label in GameObject.Find("/Intro").GetComponentsInChildren(typeof(tk2dTextMesh), true))
		{
			if (label.text.IndexOf("UI.") == 0 || label.text.IndexOf("Tutorial.") == 0)
			{
				label.text = LanguageManager_js.GetText(label.text);
				label.Commit();
			}
		}
		select = root.FindChild("select");
		Reset();
	}

	public virtual void HelpOpen()
	{
		windowHelp.instance.Show();
	}

	/// <summary>
	/// Clears the button's MouseOver flag before the in-game menu opens over it.
	/// </summary>
	public virtual void InGameMenuOpen(GameObject ob)
	{
		((clickable)ob.GetComponent(typeof(clickable))).MouseOver = false;
		windowInGameMenu.instance.Show();
	}

	/// <summary>
	/// Does nothing in edit mode; otherwise opens the map.
	/// </summary>
	public virtual void MapOpen()
	{
		if (EditorController.EditMode)
		{
			return;
		}
		MapController.instance.Open();
	}

	/// <summary>
	/// Does nothing in edit mode. Otherwise it unloads the level, closes the level controller and
	/// opens the main menu, in that order.
	/// </summary>
	public virtual void MenuOpen()
	{
		if (EditorController.EditMode)
		{
			return;
		}
		Loader.instance.Unload();
		LevelController.instance.Close();
		MenuController.instance.Open();
	}

	/// <summary>
	/// Puts the main camera back at z -900 and clears paused without changing Time.timeScale. Each
	/// controller is checked before use because it may not exist, and the inventory is cleared only
	/// when UnitsController exists. LevelLoaded is cleared last, so AddScore ignores points until
	/// other code sets it again.
	/// </summary>
	public virtual void Reset()
	{
		((Component)Camera.mainCamera).transform.localPosition = new Vector3(0, 0, -900);
		paused = false;
		Dialogue.instance.FastClose();
		if ((bool)GameController.instance)
		{
			GameController.instance.Restart();
		}
		ClearScore();
		Dialogue.instance.Clear();
		if ((bool)UnitsController.instance)
		{
			UnitsController.instance.SetAerin(false);
			UnitsController.instance.SetHealer(false);
			UnitsController.instance.SetGryphon(false);
			UnitsController.instance.DeleteAllWorkers();
			Inventory.instance.Clear();
		}
		if ((bool)LevelController.instance)
		{
			LevelController.instance.Reset();
		}
		LevelLoaded = false;
	}

	/// <summary>
	/// Centers the visible icons in 50-unit slots. An icon counts when its GameObject is active and
	/// it either has no icons component or that component's show flag is true. With three visible
	/// icons the first x is -150/2 + 25 = -50, giving -50, 0 and 50; with two icons the values are
	/// -25 and 25.
	/// </summary>
	public virtual void IconRearrange(Building b)
	{
		Transform iconsRoot = ((Component)b).transform.FindChild("icons");
		UnityScript.Lang.Array visible = new UnityScript.Lang.Array();
		int count = 0;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(iconsRoot);
		while (enumerator.MoveNext())
		{
			Transform icon = (Transform)enumerator.Current;
			icons iconInfo = (icons)((Component)icon).GetComponent(typeof(icons));
			if ((bool)iconInfo && !iconInfo.show)
			{
				continue;
			}
			if (!((Component)icon).active)
			{
				continue;
			}
			visible.Add(icon);
			count++;
		}
		int index = 0;
		foreach (Transform icon in visible)
		{
			Vector3 position = icon.localPosition;
			position.x = -(count * 50) / 2 + 25 + index * 50;
			icon.localPosition = position;
			index++;
		}
		visible.Clear();
	}

	/// <summary>
	/// Creates the building's "icons" container at its InfoPos with local z -120 when the container
	/// is missing. Only MainBuilding, Farm, Mine, Sawmill and Well get repair and upgrade icons,
	/// placed at the local origin for IconRearrange to spread. Each call instantiates new copies,
	/// so calling it twice for one building leaves duplicate icons.
	/// </summary>
	public virtual void AddIcon(Building b)
	{
		Transform iconsRoot = ((Component)b).transform.FindChild("icons");
		if (!iconsRoot)
		{
			iconsRoot = new GameObject("icons").transform;
			iconsRoot.parent = ((Component)b).transform;
			iconsRoot.position = b.InfoPos;
			Vector3 localPosition = iconsRoot.localPosition;
			localPosition.z = -120;
			iconsRoot.localPosition = localPosition;
		}
		if ((bool)(b as MainBuilding) || (bool)(b as Farm) || (bool)(b as Mine) || (bool)(b as Sawmill) || (bool)(b as Well))
		{
			Transform icon = ((GameObject)UnityEngine.Object.Instantiate(icon_repair)).transform;
			icon.name = "icon_repair";
			icon.parent = iconsRoot;
			icon.localPosition = new Vector3(0, 0, 0);
			icon = ((GameObject)UnityEngine.Object.Instantiate(icon_upgrade)).transform;
			icon.name = "icon_upgrade";
			icon.parent = iconsRoot;
			icon.localPosition = new Vector3(0, 0, 0);
		}
	}

	/// <summary>
	/// Replaces the %tree, %food, %crystall and %water placeholders with characters built from the
	/// code points in resourceChars. It then returns in edit mode before touching the panel.
	/// </summary>
	private void ShowInfo(string header, string text, Building b)
	{
		string suffix = string.Empty;
		string prefix = string.Empty;
		int[] resourceChars = new int[4] { 2001, 2002, 2003, 2004 };
		text = text.Replace("%tree", prefix + char.ConvertFromUtf32(resourceChars[0]) + suffix);
		text = text.Replace("%food", prefix + char.ConvertFromUtf32(resourceChars[1]) + suffix);
		text = text.Replace("%crystall", prefix + char.ConvertFromUtf32(resourceChars[2]) + suffix);
		text = text.Replace("%water", prefix + char.ConvertFromUtf32(resourceChars[3]) + suffix);
		text = suffix + text;
		if (EditorController.EditMode)
		{
			return;
		}
		Transform panel = root.FindChild("buildingInfo_panel");
		tk2dTextMesh headerMesh = (tk2dTextMesh)((Component)panel.FindChild("back/header")).GetComponent(typeof(tk2dTextMesh));
		tk2dTextMesh textMesh = (tk2dTextMesh)((Component)panel.FindChild("back/text")).GetComponent(typeof(tk2dTextMesh));
		Transform progress = panel.FindChild("back/progress");
		((Component)progress).active = false;
		// The progress row appears only when cursorOver is exactly a Renewable (a subclass does
		// not count) and that Renewable's resource is not available. The panel itself is still
		// placed at b.
		if (UnityRuntimeServices.GetTypeOf(cursorOver) == typeof(Renewable))
		{
			Renewable renewable = cursorOver as Renewable;
			((Component)progress).active = !renewable.ResourceAvailable();
		}
		headerMesh.text = header;
		textMesh.text = text;
		headerMesh.Commit();
		textMesh.Commit();
		((Component)panel).active = true;
		tk2dSlicedSprite back = (tk2dSlicedSprite)((Component)panel.FindChild("back")).GetComponent(typeof(tk2dSlicedSprite));
		Vector2 dimensions = back.dimensions;
		// The width is twice the larger half-width of the header and the text, plus 40. The height
		// is 40, plus 20 for every 9.6 units of the text's half-height, plus 20 when the progress
		// row is shown; a half-height of 19.2 with the bar gives 40 + 40 + 20 = 100.
		dimensions.x = Mathf.Max(((Component)headerMesh).renderer.bounds.extents.x, ((Component)textMesh).renderer.bounds.extents.x) * 2f + 40f;
		back.dimensions = dimensions;
		dimensions = back.dimensions;
		dimensions.y = 40f + 20f * (((Component)textMesh).renderer.bounds.extents.y / 9.6f) + (float)((!((Component)progress).gameObject.activeSelf) ? 0 : 20);
		back.dimensions = dimensions;
		// The inner background is kept 13 units shorter than the outer one.
		float innerHeight = back.dimensions.y - 13f;
		tk2dSlicedSprite innerBack = (tk2dSlicedSprite)((Component)((Component)back).transform.FindChild("back")).GetComponent(typeof(tk2dSlicedSprite));
		Vector2 innerDimensions = innerBack.dimensions;
		innerDimensions.y = innerHeight;
		innerBack.dimensions = innerDimensions;
		Vector3 infoPos = b.InfoPos;
		Vector3 screenPos = Camera.main.WorldToScreenPoint(infoPos);
		// Clamps the screen x so the panel stays within the screen's width. With a panel 200 wide
		// and the building at x 50, the panel is centered at x 100.
		if (!(screenPos.x >= back.dimensions.x / 2f))
		{
			screenPos.x = back.dimensions.x / 2f;
		}
		else if (!(screenPos.x <= (float)Screen.width - back.dimensions.x / 2f))
		{
			screenPos.x = (float)Screen.width - back.dimensions.x / 2f;
		}
		((Component)panel).transform.position = camUI.ScreenToWorldPoint(screenPos) + new Vector3(0f, ((Component)back).renderer.bounds.extents.y * 2f, 0f);
		if (!(((Component)panel).transform.position.y <= ((tk2dCamera)((Component)camUI).GetComponent(typeof(tk2dCamera))).resolution.y))
		{
			Vector3 position = ((Component)panel).transform.position;
			position.y = ((tk2dCamera)((Component)camUI).GetComponent(typeof(tk2dCamera))).resolution.y;
			((Component)panel).transform.position = position;
		}
		Vector3 localPosition = ((Component)panel).transform.localPosition;
		localPosition.z = -10;
		((Component)panel).transform.localPosition = localPosition;
		_infoShowFor = b;
	}

	/// <summary>
	/// Returns false, changing nothing, in edit mode or when the panel belongs to another building.
	/// Otherwise it swaps the body text and recomputes the height as 220, plus 90 for every 9.6
	/// units of text half-height, plus 70 when the progress row is active. The progress row is
	/// shown whenever cursorOver is exactly a Renewable.
	/// </summary>
	private bool ChangeInfoText(string text, Building b, int error)
	{
		bool result;
		if (EditorController.EditMode)
		{
			result = false;
		}
		else if (!IsInfoFor(b))
		{
			result = false;
		}
		else
		{
			Transform panel = root.FindChild("buildingInfo_panel");
			tk2dTextMesh textMesh = (tk2dTextMesh)((Component)panel.FindChild("back/text")).GetComponent(typeof(tk2dTextMesh));
			Transform progress = panel.FindChild("back/progress");
			((Component)progress).active = UnityRuntimeServices.GetTypeOf(cursorOver) == typeof(Renewable);
			textMesh.text = text;
			textMesh.Commit();
			tk2dSlicedSprite back = (tk2dSlicedSprite)((Component)root.FindChild("buildingInfo_panel/back")).GetComponent(typeof(tk2dSlicedSprite));
			Vector2 dimensions = back.dimensions;
			dimensions.y = 220f + 90f * (((Component)textMesh).renderer.bounds.extents.y / 9.6f) + (float)((!((Component)progress).gameObject.activeSelf) ? 0 : 70);
			back.dimensions = dimensions;
			MonoBehaviour.print("2 - " + ((!((Component)progress).active) ? 0 : 100));
			result = true;
		}
		return result;
	}

	public virtual void HideInfo()
	{
		Transform panel = root.FindChild("buildingInfo_panel");
		((Component)panel).active = false;
		_infoShowFor = null;
	}

	/// <summary>
	/// Uses Unity's == on Building, so this is true for b null while no panel is open.
	/// </summary>
	public virtual bool IsInfoFor(Building b)
	{
		return _infoShowFor == b;
	}

	/// <summary>
	/// Exits at once if b already holds the frame, so repeated Select calls do not stack loops. dx
	/// and dy are the ratios of the building's SelectPos half-extents to the frame sprite's
	/// half-extents, so the frame fits the building. The loop ends when b is destroyed or another
	/// building is selected, for example through Deselect.
	/// </summary>
	public virtual IEnumerator SelectAnim(Building b)
	{
		if (selectOb == b)
		{
			yield break;
		}
		Bounds bounds = b.SelectPos;
		float dx = bounds.extents.x / ((tk2dSprite)((Component)select).GetComponent(typeof(tk2dSprite))).GetBounds().extents.x;
		float dy = bounds.extents.y / ((tk2dSprite)((Component)select).GetComponent(typeof(tk2dSprite))).GetBounds().extents.y;
		((Component)select).active = true;
		selectOb = b;
		selectOb.Select();
		int z = 0;
		// Only an object whose exact type is ItemPosoh5 draws the frame at local z -40 instead of
		// 0.
		if (UnityRuntimeServices.GetTypeOf(b) == typeof(ItemPosoh5))
		{
			z = -40;
		}
		while ((bool)b && selectOb == b)
		{
			Vector3 position = select.position;
			position.x = b.SelectPos.center.x;
			select.position = position;
			position = select.position;
			position.y = b.SelectPos.center.y;
			select.position = position;
			Vector3 localPosition = select.localPosition;
			localPosition.z = z;
			select.localPosition = localPosition;
			// The pulse adds ±0.05 to the scale at 10 radians per second of real time, so it keeps
			// moving while Time.timeScale is 0.
			float pulse = Mathf.Sin(Time.realtimeSinceStartup * 10f) * 0.05f;
			select.localScale = new Vector3(dx + 0.05f + pulse, dy + 0.05f + pulse, 1f);
			yield return null;
		}
	}

	/// <summary>
	/// A newly hovered building gets an info balloon; the same building gets the last balloon type
	/// again. rtype -1 leaves the frame alone. rtype 1 gives a green frame, 2 a blue one and any
	/// other value a red one, and green becomes yellow when the building has an icons/icon_pers
	/// child.
	/// </summary>
	public virtual void Select(Building b, int rtype)
	{
		if (cursorOver == b)
		{
			UpdateBaloon();
		}
		else
		{
			cursorOver = b;
			ShowBaloon(MessageType.info, false);
		}
		if (rtype != -1)
		{
			string color = "r";
			if (rtype == 1)
			{
				color = "g";
			}
			if (rtype == 2)
			{
				color = "b";
			}
			Transform persIcon = ((Component)b).transform.FindChild("icons/icon_pers");
			if ((bool)persIcon && color == "g")
			{
				color = "y";
			}
			if (!select)
			{
				select = root.FindChild("select");
				Debug.Log("select wasnt assigned");
			}
			((tk2dSprite)((Component)select).GetComponent(typeof(tk2dSprite))).SetSprite("Select_" + color);
			StartCoroutine_Auto(SelectAnim(b));
		}
	}

	public virtual Building CurrentSelect
	{
		get
		{
			return selectOb;
		}
	}

	public virtual Building CursorOver
	{
		get
		{
			return cursorOver;
		}
		set
		{
			cursorOver = value;
		}
	}

	/// <summary>
	/// Does nothing without cursorOver. An info balloon appears only when the header is not empty,
	/// and nopath changes nothing. For notenaughresources, the balloon falls back to info when the
	/// upgrade is in fact affordable.
	/// </summary>
	public virtual void ShowBaloon(MessageType type, bool highlight)
	{
		if (!cursorOver)
		{
			return;
		}
		_baloonType = type;
		if (type == MessageType.info)
		{
			if (cursorOver.GetHeader() != string.Empty)
			{
				ShowInfo(cursorOver.GetHeader(), cursorOver.GetInfoText(), cursorOver);
			}
		}
		else
		{
			if (type == MessageType.nopath)
			{
				return;
			}
			if (type == MessageType.notenaughresources)
			{
				if (BuildingsController.instance.IsEnoughResourcesForUpgrade(cursorOver))
				{
					ShowBaloon(MessageType.info, false);
					return;
				}
				// Each negative entry of Diff is a shortfall for the resource at that index,
				// ordered trees, foods, crystalls, waters. A Diff of {-5,0,-3,0} puts "5 <tree
				// name>, 3 <crystal name>" in place of %s in the NotEnough text. With highlight
				// set, a HighlightResource coroutine starts for each missing resource.
				int[] diff = BuildingsController.instance.Diff(BuildingsController.instance.GetBuildingCost(cursorOver));
				if (diff == null)
				{
					Debug.Log("Непонятно какова разница.");
					return;
				}
				string message = string.Empty;
				string missing = string.Empty;
				string[] resourceKeys = new string[4] { "Resource_trees", "Resource_foods", "Resource_crystalls", "Resource_waters" };
				for (int i = 0; i < 4; i++)
				{
					if (diff[i] < 0)
					{
						if (highlight)
						{
							StartCoroutine_Auto(BuildingsController.instance.HighlightResource(i));
						}
						missing = missing + ((missing == string.Empty) ? string.Empty : ", ") + (-diff[i]).ToString() + " " + LanguageManager_js.GetText(resourceKeys[i]);
					}
					message = LanguageManager_js.GetText("NotEnough").Replace("%s", missing);
				}
				ShowInfo(cursorOver.GetHeader(), message, cursorOver);
			}
		}
	}

	/// <summary>
	/// Redraws the current balloon type unless the hovered object is an IItem.
	/// </summary>
	public virtual void UpdateBaloon()
	{
		if (!(cursorOver is IItem))
		{
			ShowBaloon(_baloonType, false);
		}
	}

	/// <summary>
	/// The fill width is 174 times the fraction of the generation time that has passed. A
	/// ResourceTime of 5 out of 10 gives 87. Only an object whose exact type is Renewable is
	/// updated.
	/// </summary>
	public virtual void UpdateBaloon_progress()
	{
		if (UnityRuntimeServices.GetTypeOf(cursorOver) == typeof(Renewable))
		{
			Renewable renewable = cursorOver as Renewable;
			if (!renewable.ResourceAvailable())
			{
				tk2dSlicedSprite fill = (tk2dSlicedSprite)((Component)root.FindChild("buildingInfo_panel/back/progress/bar/fill")).GetComponent(typeof(tk2dSlicedSprite));
				Vector2 dimensions = fill.dimensions;
				dimensions.x = 174f * (renewable.ResourceTime() / Economics.renewable_generate_time);
				fill.dimensions = dimensions;
			}
		}
	}

	/// <summary>
	/// Clears both selectOb and cursorOver, which also ends any SelectAnim loop. It hides the frame
	/// and clears the waypoint path but leaves the info panel open.
	/// </summary>
	public virtual void Deselect()
	{
		if ((bool)selectOb)
		{
			selectOb.Deselect();
		}
		((Component)select).active = false;
		selectOb = null;
		cursorOver = null;
		WayPointsController.instance.ClearPath();
	}

	/// <summary>
	/// Compares only against cursorOver, not against selectOb.
	/// </summary>
	public virtual void DeselectIf(Building b)
	{
		if (cursorOver == b)
		{
			Deselect();
		}
	}

	/// <summary>
	/// Setting true freezes time. Setting false restores time only if the game is not paused, so
	/// closing a locked window during a pause keeps the game frozen.
	/// </summary>
	public virtual bool lockedwindow
	{
		get
		{
			return _lockedwindow;
		}
		set
		{
			_lockedwindow = value;
			if (_lockedwindow)
			{
				Time.timeScale = 0f;
			}
			else if (!paused)
			{
				Time.timeScale = 1f;
			}
		}
	}

	public virtual void Pause()
	{
		Time.timeScale = 0f;
		((Component)root.FindChild("pause")).active = true;
		paused = true;
	}

	/// <summary>
	/// Runs as a coroutine because resuming waits for the "start" cinematic to finish.
	/// </summary>
	public virtual void UnPause()
	{
		StartCoroutine_Auto(_UnPause());
	}

	/// <summary>
	/// Resumes time, then plays the "start" cinematic and waits until it ends. If LevelTime is
	/// still 0, it runs the level-start steps: a treant wake-up for levels whose name begins with
	/// "L39", the tutorial for L02, L04 or L08 when enabled, and the "&lt;LevelName&gt;_start"
	/// cutscene. Adding Time2.deltaTime moves LevelTime off zero when that delta is positive, so a
	/// later unpause skips these steps.
	/// </summary>
	public virtual IEnumerator _UnPause()
	{
		Time.timeScale = 1f;
		((Component)root.FindChild("pause")).active = false;
		paused = false;
		if (LevelController.instance.LevelTime == 0f && LevelController.instance.LevelName.StartsWith("L39"))
		{
			StartCoroutine_Auto(WakeUpTreeAnt());
		}
		CinemaController.instance.Show("start");
		while (CinemaController.instance.IsPlaying)
		{
			yield return null;
		}
		if (LevelController.instance.LevelTime == 0f)
		{
			if (LevelController.instance.LevelName == "L02")
			{
				if (Tutorial.instance.show)
				{
					Tutorial.instance.ShowL02_1();
				}
			}
			else if (LevelController.instance.LevelName == "L04")
			{
				if (Tutorial.instance.show)
				{
					Tutorial.instance.ShowL04_1();
				}
			}
			else if (LevelController.instance.LevelName == "L08" && Tutorial.instance.show)
			{
				Tutorial.instance.ShowL08_1();
			}
			LevelController.instance.LevelTime = LevelController.instance.LevelTime + Time2.deltaTime;
			Cutscenes.instance.Play(LevelController.instance.LevelName + "_start");
		}
	}

	/// <summary>
	/// Resumes like _UnPause but plays no cinematic, tutorial or cutscene.
	/// </summary>
	public virtual void UnPause2()
	{
		Time.timeScale = 1f;
		((Component)root.FindChild("pause")).active = false;
		paused = false;
	}

	public virtual bool IsPaused()
	{
		return paused;
	}

	/// <summary>
	/// True only when a level is loaded, the menu is inactive and the map's first child is
	/// inactive.
	/// </summary>
	public virtual bool InGame()
	{
		bool inGame = LevelLoaded;
		if (inGame)
		{
			inGame = !((Component)MenuController.instance).active;
		}
		if (inGame)
		{
			inGame = !((Component)((Component)MapController.instance).transform.GetChild(0)).active;
		}
		return inGame;
	}

	/// <summary>
	/// Turns the percentage of the time limit still left into stars: 3 at or above Stars3, 2 at or
	/// above Stars2, otherwise 1. With a limit of 300 and 120 used, 60% is left, which gives 3
	/// stars when Stars3 is 50.
	/// </summary>
	public virtual int CalculateStars()
	{
		float percentLeft = (LevelController.instance.LevelTimeLimit - LevelController.instance.LevelTime) / LevelController.instance.LevelTimeLimit * 100f;
		return percentLeft < LevelController.instance.Stars3 ? (percentLeft < LevelController.instance.Stars2 ? 1 : 2) : 3;
	}

	/// <summary>
	/// gamescore captures the score before any bonus. Mode 1 awards no stars, and stars stays 0.
	/// The star bonus of 100, 250 or 400 goes through AddScore, as does 20 for each remaining
	/// resource object and each level-1 Renewable. AddScore scales these and ignores them when no
	/// level is loaded.
	/// </summary>
	public virtual IEnumerator Win()
	{
		LevelController.instance.StopAmbient();
		bgMusic.inst.play("winer");
		int stars = 0;
		int starsScore = 0;
		int gamescore = score;
		if (LevelController.instance.Mode != 1)
		{
			stars = CalculateStars();
			if (stars == 1)
			{
				starsScore = 100;
			}
			else if (stars == 2)
			{
				starsScore = 250;
			}
			else if (stars == 3)
			{
				starsScore = 400;
			}
			AddScore(starsScore);
		}
		int ResCount = UnityEngine.Object.FindObjectsOfType(typeof(RTree)).Length + UnityEngine.Object.FindObjectsOfType(typeof(RFood)).Length + UnityEngine.Object.FindObjectsOfType(typeof(RCrystall)).Length + UnityEngine.Object.FindObjectsOfType(typeof(RWater)).Length;
		Renewable[] renewables = (Renewable[])UnityEngine.Object.FindObjectsOfType(typeof(Renewable));
		for (int i = 0; i < renewables.Length; i++)
		{
			if (renewables[i].Level == 1)
			{
				ResCount++;
			}
		}
		int ResCountScore = ResCount * 20;
		AddScore(ResCountScore);
		tk2dTextMesh _score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/header/score")).GetComponent(typeof(tk2dTextMesh));
		_score.text = LanguageManager_js.GetText("UI.totalScores") + score;
		_score.Commit();
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/r_tree/text")).GetComponent(typeof(tk2dTextMesh));
		_score.text = LevelController.instance.CollectedResources[0].ToString();
		_score.Commit();
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/r_food/text")).GetComponent(typeof(tk2dTextMesh));
		_score.text = LevelController.instance.CollectedResources[1].ToString();
		_score.Commit();
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/r_crystall/text")).GetComponent(typeof(tk2dTextMesh));
		_score.text = LevelController.instance.CollectedResources[2].ToString();
		_score.Commit();
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/r_water/text")).GetComponent(typeof(tk2dTextMesh));
		_score.text = LevelController.instance.CollectedResources[3].ToString();
		_score.Commit();
		windowTableOfRecords.instance.SaveScore();
		((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/stat1")).active = false;
		((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/stat2")).active = false;
		((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/total")).active = false;
		windowWinner.instance.stars = stars;
		windowWinner.instance.Show();
		// Sets paused without changing Time.timeScale.
		paused = true;
		MapController.instance.UpdateInfo(LevelController.instance.LevelName, stars, score);
		float tmr = default(float);
		string s = LanguageManager_js.GetText("UI.scores");
		yield return new WaitForSeconds(1f);
		((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/stat1")).active = true;
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/stat1")).GetComponent(typeof(tk2dTextMesh));
		_score.text = LanguageManager_js.GetText("UI.totalRes") + ResCount;
		_score.Commit();
		// Scales the shown bonuses with AddScore's factor so they match what was added: 7
		// resources give 140, shown as 168 outside Mode 2.
		ResCountScore = (int)((float)ResCountScore * ((LevelController.instance.Mode == 2) ? 1f : 1.2f));
		starsScore = (int)((float)starsScore * ((LevelController.instance.Mode == 2) ? 1f : 1.2f));
		((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/total")).active = true;
		tmr = 0f;
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/total/all")).GetComponent(typeof(tk2dTextMesh));
		// Each counter counts up from 0 over about one second; Lerp clamps tmr at 1, so the last
		// frame shows the exact value.
		while (tmr < 1f)
		{
			tmr += Time.deltaTime;
			_score.text = (UnityBuiltins.parseInt(Mathf.Lerp(0f, gamescore, tmr))).ToString();
			_score.Commit();
			yield return null;
		}
		tmr = 0f;
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/stat1/all")).GetComponent(typeof(tk2dTextMesh));
		while (tmr < 1f)
		{
			tmr += Time.deltaTime;
			_score.text = s + (UnityBuiltins.parseInt(Mathf.Lerp(0f, ResCountScore, tmr))).ToString();
			_score.Commit();
			yield return null;
		}
		((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/stat2")).active = true;
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/stat2")).GetComponent(typeof(tk2dTextMesh));
		_score.text = LanguageManager_js.GetText("UI.starBonus") + stars;
		_score.Commit();
		tmr = 0f;
		_score = (tk2dTextMesh)((Component)((Component)windowWinner.instance).transform.FindChild("window/content/Resources/stat2/all")).GetComponent(typeof(tk2dTextMesh));
		while (tmr < 1f)
		{
			tmr += Time.deltaTime;
			_score.text = s + (UnityBuiltins.parseInt(Mathf.Lerp(0f, starsScore, tmr))).ToString();
			_score.Commit();
			yield return null;
		}
	}

	/// <summary>
	/// Shows the loser window and saves the score; like Win it sets paused without changing
	/// Time.timeScale.
	/// </summary>
	public virtual void Lose()
	{
		LevelController.instance.StopAmbient();
		bgMusic.inst.play("loser");
		windowLooser.instance.Show();
		windowTableOfRecords.instance.SaveScore();
		paused = true;
	}

	/// <summary>
	/// Writes "0" to the label and clears _animScore so that a new UpdateScore can start.
	/// Coroutines start only while this GameObject is active.
	/// </summary>
	public virtual void ClearScore()
	{
		score = 0;
		tk2dTextMesh scoreMesh = (tk2dTextMesh)((Component)root.FindChild("resources_panel/score")).GetComponent(typeof(tk2dTextMesh));
		scoreMesh.text = "0";
		scoreMesh.Commit();
		_animScore = false;
		if (((Component)this).active)
		{
			StartCoroutine_Auto(UpdateScore());
		}
	}

	public virtual void SetScore(int s)
	{
		score = s;
		if (((Component)this).active)
		{
			StartCoroutine_Auto(UpdateScore());
		}
	}

	public virtual int GetScore()
	{
		return score;
	}

	/// <summary>
	/// Outside Mode 2 points are multiplied by 1.2 and truncated, so 25 becomes 30 and 7 becomes 8.
	/// The same scaled amount goes to the records window.
	/// </summary>
	public virtual void AddScore(int inc)
	{
		if (EditorController.EditMode)
		{
			return;
		}
		if (!LevelLoaded)
		{
			return;
		}
		inc = (int)((float)inc * ((LevelController.instance.Mode == 2) ? 1f : 1.2f));
		score += inc;
		windowTableOfRecords.instance.AddScore(inc);
		if (((Component)this).active)
		{
			StartCoroutine_Auto(UpdateScore());
		}
	}

	/// <summary>
	/// Reads the number shown on the label each frame and moves it toward score by 2 plus a tenth
	/// of the gap. Counting from 0 toward 100 shows 12, then 22. Going down, the value is clamped
	/// between score and 999999. The loop stops when the value matches or no longer changes.
	/// </summary>
	public virtual IEnumerator UpdateScore()
	{
		if (_animScore)
		{
			yield break;
		}
		_animScore = true;
		tk2dTextMesh _score = (tk2dTextMesh)((Component)root.FindChild("resources_panel/score")).GetComponent(typeof(tk2dTextMesh));
		while (true)
		{
			int n = UnityBuiltins.parseInt(_score.text);
			if (n < score)
			{
				n = Mathf.Clamp(n + 2 + (score - n) / 10, 0, score);
			}
			else
			{
				if (n <= score)
				{
					break;
				}
				n = Mathf.Clamp(n - 2 - (n - score) / 10, score, 999999);
			}
			if (UnityBuiltins.parseInt(_score.text) != n)
			{
				_score.text = n.ToString();
				_score.Commit();
			}
			else
			{
				break;
			}
			yield return null;
		}
		_animScore = false;
	}

	/// <summary>
	/// scale is the screen height divided by 768, so a 1536-pixel screen gives 2. The scroll
	/// viewports keep the centers of their 690×425 and 890×105 rectangles fixed: at scale 0.5 the
	/// first is 345 wide with x = 320 + 172.5. The second is also shifted in y by 320 - 320*scale.
	/// </summary>
	public virtual void Update()
	{
		float scale = 1f / (768f / (float)Screen.height);
		wndTutorial.localScale = new Vector3(scale * 1f, scale * 1f, 1f);
		wndBrif.localScale = new Vector3(scale * 1f, scale * 1f, 1f);
		wndWinner.localScale = new Vector3(scale * 1f, scale * 1f, 1f);
		wndItem.localScale = new Vector3(scale * 1f, scale * 1f, 1f);
		wndItem2.localScale = new Vector3(scale * 1f, scale * 1f, 1f);
		wndLoose.localScale = new Vector3(scale * 1f, scale * 1f, 1f);
		wndIGM.localScale = new Vector3(scale * 1f, scale * 1f, 1f);
		wndMode.localScale = new Vector3(scale, scale, 1f);
		wndAchievments.localScale = new Vector3(scale, scale, 1f);
		float width = 690f * scale;
		float height = 425f * scale;
		camScroll.viewportRegion = new Vector4(320f + (690f - width) / 2f, 136f + (425f - height) / 2f, width, height);
		width = 890f * scale;
		height = 105f * scale;
		camScroll2.viewportRegion = new Vector4(240f + (890f - width) / 2f, 11f + (105f - height) / 2f + (320f - 320f * scale), width, height);
		wndOptions.localScale = new Vector3(scale, scale, 1f);
		wndTableOfRecords.localScale = new Vector3(scale, scale, 1f);
		wndProfile.localScale = new Vector3(scale, scale, 1f);
		if ((bool)cursorOver && (bool)(cursorOver as Renewable))
		{
			UpdateBaloon_progress();
		}
		// Forces a garbage collection on every 30th frame.
		if (Time.frameCount % 30 == 0)
		{
			GC.Collect();
		}
	}

	/// <summary>
	/// Waits 2 seconds of scaled time, then activates the Level 39 treant object.
	/// </summary>
	public virtual IEnumerator WakeUpTreeAnt()
	{
		yield return new WaitForSeconds(2f);
		((Component)((Component)LevelController.instance).transform.FindChild("Map/Level39/evil_treant_L39")).active = true;
	}

	/// <summary>
	/// Balloon kinds handled by ShowBaloon: info shows the building text, notenaughresources lists
	/// what is missing, and nopath shows nothing.
	/// </summary>
	[Serializable]
	public enum MessageType
	{
		info = 0,
		notenaughresources = 1,
		nopath = 2
	}
}
