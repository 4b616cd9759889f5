/*
 * Drives a step-by-step in-game tutorial: each ShowXxx step fills the shared tutorial window's two
 * text meshes, moves and opens the window, points animated arrows at chosen buildings, and opens
 * shader "holes" in a dark overlay. A step routes clickManager's AfterClick to BuildingClick, so
 * the next click outside this object's hierarchy closes the window and deactivates the click
 * marker. The coroutines AnimHoles, AnimHighlight and AnimPanel poll the window state each frame
 * and fade out or reset once it is closed, and ArrowAnim runs until the click marker is
 * deactivated. The flags behind show and dontshowagain live on iUI.instance, and CinemaEvent only
 * starts the steps it maps to while show is true.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Scene singleton that owns the tutorial overlay objects (the "click" marker, the "hole" overlay
/// and the arrow transforms) and sequences the tutorial steps on the shared windowTutorial window.
/// </summary>
[Serializable]
public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the last Tutorial to wake wins, and other code reaches the tutorial through
	/// it.
	/// </summary>
	[NonSerialized]
	public static Tutorial instance;
	/// <summary>
	/// Child "click" marker; its active flag is the stop signal for every running ArrowAnim loop.
	/// </summary>
	private clickable click;
	/// <summary>
	/// Read only by MouseIn; when it is null or destroyed, Unity's bool conversion makes MouseIn
	/// return early.
	/// </summary>
	private Building click_building;
	/// <summary>
	/// The two text meshes inside windowTutorial's content, cached in Start; every step sets both
	/// and calls Commit so the new text is rebuilt.
	/// </summary>
	private tk2dTextMesh text1;
	private tk2dTextMesh text2;
	/// <summary>
	/// Overlay cutouts for the current step, replaced by each step before AnimHoles starts;
	/// AnimHoles reads entries from index 0 as shader slots 1, 2, 3 and so on.
	/// </summary>
	public Hole[] holes = new Hole[0];
	/// <summary>
	/// Name of the last step shown, set by most Show methods.
	/// </summary>
	public string current;
	/// <summary>
	/// Arrow markers placed by SetupClickPosition; index i points at building i, so a step must not
	/// pass more buildings than there are arrows, and ArrowAnim hides entries 0 to 2 when it ends.
	/// </summary>
	public Transform[] arrows;
	/// <summary>
	/// Publishes the singleton before any Start runs, so other scripts' Start methods can use
	/// Tutorial.instance.
	/// </summary>
	public virtual void Awake()
	{
		instance = this;
	}
	/// <summary>
	/// Caches the click marker and the window text meshes, then resets state;
	/// windowTutorial.instance must already be set here, and its window must contain
	/// window/content/text1 and text2.
	/// </summary>
	public virtual void Start()
	{
		click = (clickable)((Component)base.transform.FindChild("click")).GetComponent(typeof(clickable));
		text1 = (tk2dTextMesh)((Component)((Component)windowTutorial.instance).transform.FindChild("window/content/text1")).GetComponent(typeof(tk2dTextMesh));
		text2 = (tk2dTextMesh)((Component)((Component)windowTutorial.instance).transform.FindChild("window/content/text2")).GetComponent(typeof(tk2dTextMesh));
		Reset();
	}
	/// <summary>
	/// Proxies the flag on iUI.instance, so the value is kept there rather than in this component;
	/// CinemaEvent shows steps only while it is true.
	/// </summary>
	public virtual bool show
	{
		get
		{
			return iUI.instance.tutShow;
		}
		set
		{
			iUI.instance.tutShow = value;
		}
	}
	/// <summary>
	/// Also stored on iUI.instance; Close copies it into show, so setting it suppresses later
	/// CinemaEvent steps.
	/// </summary>
	public virtual bool dontshowagain
	{
		get
		{
			return iUI.instance.tutDontshowagain;
		}
		set
		{
			iUI.instance.tutDontshowagain = value;
		}
	}
	/// <summary>
	/// True only in the opened state, so an opening or closing window counts as not shown;
	/// BuildingClick ignores clicks while this is false.
	/// </summary>
	public virtual bool IsShown()
	{
		return ((ui_window)windowTutorial.instance).windowState == WindowState.opened ? true : false;
	}
	/// <summary>
	/// Returns the tutorial to its first-run state by hiding the window's first child and the click
	/// marker, then enabling show and clearing dontshowagain and current, before asking the window
	/// to re-check itself.
	/// </summary>
	public virtual void Reset()
	{
		((Component)((Component)windowTutorial.instance).transform.GetChild(0)).active = false;
		((Component)base.transform.FindChild("click")).active = false;
		show = true;
		dontshowagain = false;
		current = string.Empty;
		windowTutorial.instance.Check();
	}
	/// <summary>
	/// Closes the window through Hide, unlike BuildingClick, which calls Close on the window;
	/// deactivating click ends ArrowAnim on its next frame.
	/// </summary>
	public virtual void Close()
	{
		click.active = false;
		// Once the player has opted out, show becomes false and CinemaEvent will not start further
		// steps.
		if ((bool)(dontshowagain ? true : false))
		{
			show = false;
		}
		// Hide is called only when the window is fully opened, so a window that is still opening
		// is left alone.
		if (((ui_window)windowTutorial.instance).windowState == WindowState.opened)
		{
			windowTutorial.instance.Hide();
			click.active = false;
		}
	}
	/// <summary>
	/// Single-building convenience overload that wraps the building in a one-element array.
	/// </summary>
	public virtual void SetupClickPosition(Building b)
	{
		SetupClickPosition(new Building[] { b });
	}
	/// <summary>
	/// Activates the click marker and puts one arrow on each building by projecting its
	/// ColliderCenter through the main camera to screen space and back out through the UI camera.
	/// Each call also starts a new ArrowAnim, so several calls in one step leave several loops
	/// running until click is deactivated. An empty array only activates click and starts the
	/// animation.
	/// </summary>
	public virtual void SetupClickPosition(Building[] b)
	{
		click.active = true;
		Quaternion clickRotation = click.transform.localRotation;
		Vector3 clickEuler = clickRotation.eulerAngles;
		// Clears any z rotation left on the marker, keeping its x and y Euler angles.
		clickEuler.z = 0;
		clickRotation.eulerAngles = clickEuler;
		click.transform.localRotation = clickRotation;
		int i = default(int);
		// Arrow i follows building i; with three arrows, a fourth building would index past the
		// array.
		for (i = 0; i < ((Array)b).Length; i++)
		{
			// The screen position links the two cameras: a building drawn at screen pixel (400,
			// 300) gets its arrow at the UI-camera world point for that same pixel.
			Vector3 screenPos = Camera.main.WorldToScreenPoint(b[i].ColliderCenter);
			arrows[i].transform.position = iUI.instance.camUI.ScreenToWorldPoint(screenPos);
			// Forces the arrow's local z to 0 so that it sits at a fixed depth inside the UI after
			// the projection.
			int depth = 0;
			Vector3 localPos = arrows[i].transform.localPosition;
			(localPos).z = (depth);
			arrows[i].transform.localPosition = (localPos);
			arrows[i].gameObject.active = true;
		}
		// The arrows start still; their swing comes only from this coroutine.
		StartCoroutine_Auto(ArrowAnim());
	}
	/// <summary>
	/// Opening step: a centred window with no arrows or holes, and a close that leads straight to
	/// capital naming.
	/// </summary>
	public virtual void ShowCapital()
	{
		// Any click outside the tutorial objects now closes the window through BuildingClick,
		// which in turn ends the wait below.
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.Capital1");
		text2.text = LanguageManager_js.GetText("Tutorial.Capital2");
		text1.Commit();
		text2.Commit();
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)0, (float)0, (float)-1);
		windowTutorial.instance.Show();
		// Chains the next screen without any callback from the window by polling its state.
		StartCoroutine_Auto(WaitForEnterCapitalName());
	}
	/// <summary>
	/// Yields one frame at a time until the window reports closed, so a window that is closing does
	/// not yet trigger the name entry.
	/// </summary>
	public virtual IEnumerator WaitForEnterCapitalName()
	{
		while (((ui_window)windowTutorial.instance).windowState != WindowState.closed)
			yield return null;
		EnterCapitalName();
	}
	/// <summary>
	/// Hands the flow over to the new-player window's capital naming screen.
	/// </summary>
	public virtual void EnterCapitalName()
	{
		windowNewPlayer.instance.ShowCapital();
	}
	/// <summary>
	/// Points at the first RWater building only; when none exists, nothing is shown and current
	/// keeps its old value.
	/// </summary>
	public virtual void ShowL01_1()
	{
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			// The "as" cast plus Unity's bool conversion is a type test that also rejects null or
			// destroyed entries.
			if ((bool)(((Building)b[i] as RWater) ? true : false))
			{
				clickManager.instance.AfterClick = BuildingClick;
				SetupClickPosition(b[i]);
				text1.text = LanguageManager_js.GetText("Tutorial.L01_1_1");
				text2.text = LanguageManager_js.GetText("Tutorial.L01_1_2");
				text1.Commit();
				text2.Commit();
				current = "ShowL01_1";
				((ui_window)windowTutorial.instance).FadeClick = null;
				((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)225, (float)(-155), (float)(-1));
				windowTutorial.instance.Show();
				// Hole coordinates and radius are fixed per step and are not derived from the
				// building's position.
				holes = new Hole[] { new Hole(new Vector2(0.423f, 0.354f), 0.07f) };
				StartCoroutine_Auto(AnimHoles());
				// Stops at the first match so that only one arrow, window and hole animation are
				// set up.
				break;
			}
		}
	}
	/// <summary>
	/// Dims the screen through the "hole" material, leaving up to four cutouts that breathe until
	/// the window closes, then fades the dimming out and hides the overlay.
	/// </summary>
	public virtual IEnumerator AnimHoles()
	{
		// Waits one frame so that a new holes array set in the same frame as the call is the one
		// read.
		yield return null;
		int i = default(int);
		Transform hole = base.transform.FindChild("hole");
		Material mat = hole.renderer.sharedMaterial;
		hole.gameObject.active = true;
		// All four radii are zeroed first, so fewer holes than in the last step leave no stale
		// cutouts; the shader exposes four slots.
		mat.SetFloat("_Radius1", (float)0);
		mat.SetFloat("_Radius2", (float)0);
		mat.SetFloat("_Radius3", (float)0);
		mat.SetFloat("_Radius4", (float)0);
		// Hole i goes to _Center(i+1) and _Radius(i+1) with the radius times 4; for example r 0.07
		// gives _Radius1 0.28.
		for (i = 0; i < ((Array)holes).Length; i++)
		{
			mat.SetVector("_Center" + (i + 1).ToString(), (Vector4)new Vector4(holes[i].coord.x, holes[i].coord.y, (float)0, (float)0));
			// The material is shared, so these values reach every renderer that uses it.
			mat.SetFloat("_Radius" + (i + 1).ToString(), (float)(holes[i].r * 4));
		}
		float tmr = 0;
		float sin;
		while (((ui_window)windowTutorial.instance).windowState != WindowState.closed)
		{
			// tmr rises at twice game time and is capped at 0.5, so the fade-in takes 0.25 s and
			// alpha peaks at sin(0.5·π/2) ≈ 0.707.
			tmr = Mathf.Clamp((float)(tmr + Time.deltaTime * 2), (float)0, (float)0.5);
			sin = Mathf.Sin((float)(tmr * Mathf.PI / 2));
			// The shape wobbles 0.4 ± 0.05 on real time at 10 rad/s, so it keeps moving even when
			// game time is scaled.
			float wave = Mathf.Sin((float)(Time.realtimeSinceStartup * 10)) * 0.05f;
			for (i = 0; i < ((Array)holes).Length; i++)
				mat.SetFloat("_Shape" + (i + 1).ToString(), (float)(0.4f + wave));
			mat.SetColor("_Color", (Color)new Color((float)0, (float)0, (float)0, (float)sin));
			yield return null;
		}
		// Fade-out mirrors the fade-in from wherever tmr stopped; a window closed after 0.1 s (tmr
		// 0.2) fades out in 0.1 s.
		while (tmr > 0)
		{
			tmr = Mathf.Clamp((float)(tmr - Time.deltaTime * 2), (float)0, (float)0.5);
			sin = Mathf.Sin((float)(tmr * Mathf.PI / 2));
			mat.SetColor("_Color", (Color)new Color((float)0, (float)0, (float)0, (float)sin));
			yield return null;
		}
		// Hiding the overlay ends the step; a second AnimHoles running on the same shared material
		// is not stopped by this one.
		hole.gameObject.active = false;
	}
	/// <summary>
	/// Same pattern as ShowL01_1, but it targets the first NeutralCitizen.
	/// </summary>
	public virtual void ShowL01_3()
	{
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			if ((bool)(((Building)b[i] as NeutralCitizen) ? true : false))
			{
				clickManager.instance.AfterClick = BuildingClick;
				SetupClickPosition(b[i]);
				text1.text = LanguageManager_js.GetText("Tutorial.L01_3_1");
				text2.text = LanguageManager_js.GetText("Tutorial.L01_3_2");
				text1.Commit();
				text2.Commit();
				current = "ShowL01_3";
				((ui_window)windowTutorial.instance).FadeClick = null;
				((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)225, (float)(-155), (float)(-1));
				windowTutorial.instance.Show();
				holes = new Hole[] { new Hole(new Vector2(0.74f, 0.54f), 0.1f) };
				StartCoroutine_Auto(AnimHoles());
				break;
			}
		}
	}
	/// <summary>
	/// Collects the trees and food that sit on specific waypoints, plus every big-crystal blocker,
	/// into b2; it points arrows at all of them and adds one hole per tree or food to two fixed
	/// holes.
	/// </summary>
	public virtual void ShowL01_4()
	{
		Building[] b2 = new Building[0];
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			// Waypoint indexes 4 and 27 select which tree and food are taught; matching buildings
			// elsewhere are skipped.
			if ((bool)(((Building)b[i] as RTree) ? true : false) && b[i].ConnectedPoint.index == 4)
				b2 = (Building[])RuntimeServices.AddArrays(typeof(Building), b2, new Building[] { b[i] });
			if ((bool)(((Building)b[i] as RFood) ? true : false) && b[i].ConnectedPoint.index == 27)
				b2 = (Building[])RuntimeServices.AddArrays(typeof(Building), b2, new Building[] { b[i] });
			// There is no break here, so the window setup is repeated for each crystal blocker and
			// the loop scans the whole list.
			if ((bool)(((Building)b[i] as BlockerBigCrystall) ? true : false))
			{
				clickManager.instance.AfterClick = BuildingClick;
				iUI.instance.HideInfo();
				b2 = (Building[])RuntimeServices.AddArrays(typeof(Building), b2, new Building[] { b[i] });
				text1.text = LanguageManager_js.GetText("Tutorial.L01_4_1");
				text2.text = LanguageManager_js.GetText("Tutorial.L01_4_2");
				text1.Commit();
				text2.Commit();
				current = "ShowL01_4";
				((ui_window)windowTutorial.instance).FadeClick = null;
				((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)70, (float)20, (float)(-1));
				windowTutorial.instance.Show();
			}
		}
		// Called even when b2 is empty; b2 keeps the scan order, so arrow i goes to the i-th
		// collected building.
		SetupClickPosition(b2);
		holes = new Hole[]
		{
			new Hole(new Vector2(0.21f, 0.52f), 0.09f),
			new Hole(new Vector2(0.34f, 0.49f), 0.08f)
		};
		// Example: one tree, one food and one crystal give b2 of length 3 and four holes, because
		// the crystal adds none.
		int j = 0;
		Building[] picked = b2;
		for (int count = ((Array)picked).Length; j < count; j++)
		{
			if ((bool)(((Building)picked[j] as RTree) ? true : false))
				holes = (Hole[])RuntimeServices.AddArrays(typeof(Hole), holes, new Hole[] { new Hole(new Vector2(0.53f, 0.36f), 0.07f) });
			else if ((bool)(((Building)picked[j] as RFood) ? true : false))
				holes = (Hole[])RuntimeServices.AddArrays(typeof(Hole), holes, new Hole[] { new Hole(new Vector2(0.69f, 0.38f), 0.07f) });
		}
		// The highlight coroutine gets the same b2, so "hl" sprites pulse on exactly the buildings
		// that have arrows.
		StartCoroutine_Auto(AnimHoles());
		StartCoroutine_Auto(AnimHighlight(b2));
	}
	/// <summary>
	/// Gathers every child tk2dSprite named "hl" under the given buildings and pulses their alpha
	/// until the window closes, then sets it to 0.
	/// </summary>
	public virtual IEnumerator AnimHighlight(Building[] buildings)
	{
		tk2dSprite spr = null;
		Component[] tmp = null;
		tk2dSprite[] sprites = new tk2dSprite[0];
		int i = default(int);
		Building[] arr = buildings;
		int len = ((Array)arr).Length;
		for (i = 0; i < len; i++)
		{
			// Includes the building's own sprites as well as its descendants'.
			tmp = arr[i].transform.GetComponentsInChildren(typeof(tk2dSprite));
			if ((bool)(((Component[])tmp) != null ? true : false))
			{
				IEnumerator enumerator = tmp.GetEnumerator();
				while (enumerator.MoveNext())
				{
					object item = (object)enumerator.Current;
					// Items not already tk2dSprite go through Boo's RuntimeServices.Coerce before
					// the cast.
					if (!(item is tk2dSprite))
						item = RuntimeServices.Coerce(item, typeof(tk2dSprite));
					spr = (tk2dSprite)item;
					// Only sprites named exactly "hl" are animated, so other sprites on the
					// building keep their alpha.
					if ((bool)(((UnityEngine.Object)spr).name == "hl" ? true : false))
						sprites = (tk2dSprite[])RuntimeServices.AddArrays(typeof(tk2dSprite), sprites, new tk2dSprite[] { spr });
				}
			}
		}
		// The list is built before the first yield, so buildings destroyed afterwards are not
		// re-scanned.
		yield return null;
		while (((ui_window)windowTutorial.instance).windowState != WindowState.closed)
		{
			// Alpha swings over the full 0 to 1 range on real time at 10 rad/s.
			float sin = (float)(0.5f + Mathf.Sin((float)(Time.realtimeSinceStartup * 10)) * 0.5f);
			if ((bool)(((Array)sprites).Length > 0 ? true : false))
			{
				IEnumerator pulseEnumerator = sprites.GetEnumerator();
				while (pulseEnumerator.MoveNext())
				{
					object pulseItem = (object)pulseEnumerator.Current;
					if (!(pulseItem is tk2dSprite))
						pulseItem = RuntimeServices.Coerce(pulseItem, typeof(tk2dSprite));
					spr = (tk2dSprite)pulseItem;
					Color color = ((tk2dBaseSprite)spr).color;
					color.a = sin;
					spr.color = color;
				}
			}
			yield return null;
		}
		// The reset leaves highlights invisible (alpha 0) rather than restoring their earlier
		// alpha.
		IEnumerator resetEnumerator = sprites.GetEnumerator();
		while (resetEnumerator.MoveNext())
		{
			object resetItem = (object)resetEnumerator.Current;
			if (!(resetItem is tk2dSprite))
				resetItem = RuntimeServices.Coerce(resetItem, typeof(tk2dSprite));
			spr = (tk2dSprite)resetItem;
			Color color = ((tk2dBaseSprite)spr).color;
			color.a = 0;
			spr.color = color;
		}
	}
	/// <summary>
	/// Targets the first BlockerBulkSticks, with the window moved to the left side.
	/// </summary>
	public virtual void ShowL01_5()
	{
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			if ((bool)(((Building)b[i] as BlockerBulkSticks) ? true : false))
			{
				clickManager.instance.AfterClick = BuildingClick;
				SetupClickPosition(b[i]);
				text1.text = LanguageManager_js.GetText("Tutorial.L01_5_1");
				text2.text = LanguageManager_js.GetText("Tutorial.L01_5_2");
				text1.Commit();
				text2.Commit();
				current = "ShowL01_5";
				((ui_window)windowTutorial.instance).FadeClick = null;
				((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)(-100), (float)(-130), (float)(-1));
				windowTutorial.instance.Show();
				holes = new Hole[]
				{
					new Hole(new Vector2(0.395f, 0.575f), 0.06f)
				};
				StartCoroutine_Auto(AnimHoles());
				break;
			}
		}
	}
	/// <summary>
	/// Defers step L01_6 until waypoint 13's WorkerListener calls ShowL01_6 with a worker.
	/// </summary>
	public virtual void ShowL01_6_prepare()
	{
		WayPoint way = WayPointsController.instance.GetByIndex(13);
		way.WorkerListener = ShowL01_6;
	}
	/// <summary>
	/// Clears waypoint 13's listener first, so the step runs at most once per prepare call, and
	/// records current before deciding whether to show anything.
	/// </summary>
	public virtual void ShowL01_6(Worker w)
	{
		WayPoint way = WayPointsController.instance.GetByIndex(13);
		way.WorkerListener = null;
		current = "ShowL01_6";
		// With the tutorial speed-up bonus already active, the step ends here with no window and
		// no marker.
		if ((bool)(BonusController.instance.tutorialSpeedUp ? true : false))
			return;
		clickManager.instance.AfterClick = BuildingClick;
		click.active = true;
		// The click marker is taken off buildings and placed on the first child of the bonus
		// panel's fill bar in the UI hierarchy.
		click.transform.position = ((Component)iUI.instance).transform.FindChild("root/bonus_panel/back/fill").GetChild(0).position;
		int pos = -1;
		// Local z of -1 puts the marker at a fixed depth under its parent.
		Vector3 triple = click.transform.localPosition;
		(triple).z = (pos);
		click.transform.localPosition = (triple);
		// Clicking the marker runs Close, which respects dontshowagain; the in and out handlers
		// are cleared so earlier hover callbacks do not fire.
		click.OnClick = delegate { Close(); };
		click.OnIn = null;
		click.OnOut = null;
		text1.text = LanguageManager_js.GetText("Tutorial.L01_6_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L01_6_2");
		text1.Commit();
		text2.Commit();
		// Started directly because SetupClickPosition is not used here; the arrows keep their
		// earlier positions and active state.
		StartCoroutine_Auto(ArrowAnim());
		((ui_window)windowTutorial.instance).FadeClick = null;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)200, (float)(-100), (float)(-1));
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.5f, 0.248f), 0.05f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Same targeting as ShowL01_3 with different texts.
	/// </summary>
	public virtual void ShowL01_7()
	{
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			if ((bool)(((Building)b[i] as NeutralCitizen) ? true : false))
			{
				clickManager.instance.AfterClick = BuildingClick;
				SetupClickPosition(b[i]);
				text1.text = LanguageManager_js.GetText("Tutorial.L01_7_1");
				text2.text = LanguageManager_js.GetText("Tutorial.L01_7_2");
				text1.Commit();
				text2.Commit();
				current = "ShowL01_7";
				((ui_window)windowTutorial.instance).FadeClick = null;
				((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)225, (float)(-155), (float)(-1));
				windowTutorial.instance.Show();
				holes = new Hole[] { new Hole(new Vector2(0.74f, 0.54f), 0.1f) };
				StartCoroutine_Auto(AnimHoles());
				break;
			}
		}
	}
	/// <summary>
	/// Centred explanation step with two holes and a pulsing highlight on the resources panel.
	/// </summary>
	public virtual void ShowL02_1()
	{
		print((object)"tutor2");
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L02_1_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L02_1_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL02_1";
		((ui_window)windowTutorial.instance).FadeClick = (Action)Close;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)0, (float)0, (float)-1);
		windowTutorial.instance.Show();
		// AnimPanel and AnimHoles both wait on the same window state, so they end together.
		StartCoroutine_Auto(AnimPanel());
		holes = new Hole[]
		{
			new Hole(new Vector2(0.35f, 0.75f), 0.09f),
			new Hole(new Vector2(0.65f, 0.75f), 0.09f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Activates the resources panel's "deorHL" highlight, found from this object's parent, pulses
	/// every sprite under it at 2 rad/s until the window closes, then zeroes their alpha and hides
	/// it.
	/// </summary>
	public virtual IEnumerator AnimPanel()
	{
		yield return null;
		tk2dSprite spr = null;
		Transform hl = base.transform.parent.FindChild("resources_panel/back/deorHL");
		// Passing true includes inactive sprites, which matters because the highlight is switched
		// on only on the next line.
		Component[] hls = hl.GetComponentsInChildren(typeof(tk2dSprite), true);
		hl.gameObject.active = true;
		while (((ui_window)windowTutorial.instance).windowState != WindowState.closed)
		{
			// One pulse period is π seconds of real time, with alpha ranging from 0 to 1.
			float sin = (float)(0.5f + Mathf.Sin((float)(Time.realtimeSinceStartup * 2)) * 0.5f);
			IEnumerator enumerator = hls.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object item = (object)enumerator.Current;
				if (!(item is tk2dSprite))
					item = RuntimeServices.Coerce(item, typeof(tk2dSprite));
				spr = (tk2dSprite)item;
				Color color = ((tk2dBaseSprite)spr).color;
				color.a = sin;
				spr.color = color;
			}
			yield return null;
		}
		// Each sprite is set to alpha 0 before the parent is deactivated.
		IEnumerator resetEnumerator = hls.GetEnumerator();
		while (resetEnumerator.MoveNext())
		{
			object resetItem = (object)resetEnumerator.Current;
			if (!(resetItem is tk2dSprite))
				resetItem = RuntimeServices.Coerce(resetItem, typeof(tk2dSprite));
			spr = (tk2dSprite)resetItem;
			Color color = ((tk2dBaseSprite)spr).color;
			color.a = 0;
			spr.color = color;
		}
		hl.gameObject.active = false;
	}
	/// <summary>
	/// Calls SetupClickPosition for every Renewable; each call puts arrow 0 on that building, so
	/// the last one in the list keeps the arrow.
	/// </summary>
	public virtual void ShowL02_2()
	{
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			// With no Renewable present, the text and hole are still shown but no arrow is placed.
			if ((bool)(((Building)b[i] as Renewable) ? true : false))
			{
				SetupClickPosition(b[i]);
			}
		}
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L02_2_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L02_2_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL02_2";
		((ui_window)windowTutorial.instance).FadeClick = (Action)Close;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)6, (float)(-122), (float)(-1));
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.77f, 0.41f), 0.1f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// As in ShowL02_2, the last Farm in the list ends up with arrow 0.
	/// </summary>
	public virtual void ShowL02_3()
	{
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			if ((bool)(((Building)b[i] as Farm) ? true : false))
			{
				SetupClickPosition(b[i]);
			}
		}
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L02_3_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L02_3_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL02_3";
		((ui_window)windowTutorial.instance).FadeClick = null;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)(-5), (float)(-125), (float)(-1));
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.22f, 0.41f), 0.1f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// The hole follows the inventory: its UI-camera world position is mapped to screen space and
	/// then into main-camera world space.
	/// </summary>
	public virtual void ShowL02_4()
	{
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L02_4_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L02_4_2");
		text1.Commit();
		text2.Commit();
		((ui_window)windowTutorial.instance).FadeClick = null;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)0, (float)0, (float)-1);
		windowTutorial.instance.Show();
		// Camera.mainCamera is the older accessor for the main camera used by SetupClickPosition.
		Vector3 pos = iUI.instance.camUI.WorldToScreenPoint(Inventory.instance.transform.position);
		pos = Camera.mainCamera.ScreenToWorldPoint(pos);
		// Both axes divide by 1366; for example pos (683, 384) gives xx 0.5 and yy (384+299)/1366
		// = 0.5.
		float xx = (float)pos.x / 1366;
		float yy = (float)(pos.y + 299) / 1366;
		holes = new Hole[]
		{
			new Hole(new Vector2(xx, yy), 0.07f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Reuses the farm hole and window position of ShowL02_3, with new texts.
	/// </summary>
	public virtual void ShowL02_5()
	{
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L02_5_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L02_5_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL02_5";
		current = "ShowL02_4";
		((ui_window)windowTutorial.instance).FadeClick = null;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)(-5), (float)(-125), (float)(-1));
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.22f, 0.41f), 0.1f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Points arrows at every ItemGoldLeaf and shows two fixed holes; Close is used for FadeClick.
	/// </summary>
	public virtual void ShowL02_6()
	{
		Building[] b = new Building[0];
		int i = 0;
		Building[] b2 = BuildingsController.instance.Buildings;
		for (int a = ((Array)b2).Length; i < a; i++)
		{
			if ((bool)(((Building)b2[i] as ItemGoldLeaf) ? true : false))
				b = (Building[])RuntimeServices.AddArrays(typeof(Building), b, new Building[] { b2[i] });
		}
		SetupClickPosition(b);
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L02_6_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L02_6_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL02_6";
		((ui_window)windowTutorial.instance).FadeClick = (Action)Close;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)155, (float)(-27), (float)(-1));
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.324f, 0.463f), 0.05f),
			new Hole(new Vector2(0.37f, 0.494f), 0.05f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Arrows go to every BlockerMonster and Griffin in building order, so the number of these must
	/// not exceed the number of arrows.
	/// </summary>
	public virtual void ShowL03_1()
	{
		Building[] b = new Building[0];
		int i = 0;
		Building[] b2 = BuildingsController.instance.Buildings;
		for (int a = ((Array)b2).Length; i < a; i++)
		{
			if ((bool)(((Building)b2[i] as BlockerMonster) ? true : false) || (bool)(((Building)b2[i] as Griffin) ? true : false))
				b = (Building[])RuntimeServices.AddArrays(typeof(Building), b, new Building[] { b2[i] });
		}
		SetupClickPosition(b);
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L03_1_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L03_1_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL03_1";
		((ui_window)windowTutorial.instance).FadeClick = (Action)Close;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)(-10), (float)(-100), (float)(-1));
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.22f, 0.58f), 0.09f),
			new Hole(new Vector2(0.43f, 0.63f), 0.06f),
			new Hole(new Vector2(0.66f, 0.62f), 0.06f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Points at the first MainBuilding only, and uses the largest hole radius of all the steps.
	/// </summary>
	public virtual void ShowL04_1()
	{
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			if ((bool)(((Building)b[i] as MainBuilding) ? true : false))
			{
				SetupClickPosition(b[i]);
				break;
			}
		}
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L04_1_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L04_1_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL04_1";
		((ui_window)windowTutorial.instance).FadeClick = (Action)Close;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)0, (float)0, (float)-1);
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.68f, 0.32f), 0.14f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Arrows go to every BlockerAnimal, and three fixed holes are shown.
	/// </summary>
	public virtual void ShowL05_1()
	{
		Building[] b = new Building[0];
		int i = 0;
		Building[] b2 = BuildingsController.instance.Buildings;
		for (int a = ((Array)b2).Length; i < a; i++)
		{
			if ((bool)(((Building)b2[i] as BlockerAnimal) ? true : false))
				b = (Building[])RuntimeServices.AddArrays(typeof(Building), b, new Building[] { b2[i] });
		}
		SetupClickPosition(b);
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L05_1_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L05_1_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL05_1";
		((ui_window)windowTutorial.instance).FadeClick = (Action)Close;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)(-57), (float)(-90), (float)(-1));
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.191f, 0.59f), 0.07f),
			new Hole(new Vector2(0.34f, 0.66f), 0.07f),
			new Hole(new Vector2(0.66f, 0.61f), 0.07f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Points at the first Market, then shows a single hole.
	/// </summary>
	public virtual void ShowL08_1()
	{
		int i = 0;
		Building[] b = BuildingsController.instance.Buildings;
		for (int a = ((Array)b).Length; i < a; i++)
		{
			if ((bool)(((Building)b[i] as Market) ? true : false))
			{
				SetupClickPosition(b[i]);
				break;
			}
		}
		clickManager.instance.AfterClick = BuildingClick;
		text1.text = LanguageManager_js.GetText("Tutorial.L08_1_1");
		text2.text = LanguageManager_js.GetText("Tutorial.L08_1_2");
		text1.Commit();
		text2.Commit();
		current = "ShowL08_1";
		((ui_window)windowTutorial.instance).FadeClick = (Action)Close;
		((Component)windowTutorial.instance).transform.localPosition = new Vector3((float)140, (float)(-10), (float)(-1));
		windowTutorial.instance.Show();
		holes = new Hole[]
		{
			new Hole(new Vector2(0.83f, 0.35f), 0.09f)
		};
		StartCoroutine_Auto(AnimHoles());
	}
	/// <summary>
	/// Forwards hover to click_building, passing its own GameObject.
	/// </summary>
	public virtual void MouseIn()
	{
		if (!(bool)((bool)((UnityEngine.Component)this.click_building) ? true : false))
			return;
		this.click_building.MouseIn(((UnityEngine.Component)this.click_building).gameObject);
	}
	/// <summary>
	/// Clears iUI's selection and restores the arrow cursor.
	/// </summary>
	public virtual void MouseOut()
	{
		iUI.instance.Deselect();
		cursor.instance.ActiveCursor = cursor.CursorState.arrow;
	}
	/// <summary>
	/// AfterClick handler for every step: it ignores clicks while the window is not fully opened
	/// and clicks on this tutorial's own objects, and otherwise unhooks itself, closes the window
	/// and stops the arrows.
	/// </summary>
	public virtual void BuildingClick(GameObject ob)
	{
		if (!(bool)(this.IsShown() ? true : false))
			return;
		// A null object counts as an outside click, so a click on empty space also closes the
		// step.
		if ((bool)(((ob != null) && (ob.transform.IsChildOf(this.transform))) ? true : false))
			return;
		// Unhooked before closing so that later clicks are not intercepted until the next step
		// sets it again.
		clickManager.instance.AfterClick = null;
		windowTutorial.instance.Close();
		click.active = false;
	}
	/// <summary>
	/// Swings every arrow and flickers the "click/light" sprite each frame while click is active;
	/// when click goes inactive, it hides the first three arrows.
	/// </summary>
	public virtual IEnumerator ArrowAnim()
	{
		tk2dSprite l = (tk2dSprite)((Component)base.transform.FindChild("click/light")).GetComponent(typeof(tk2dSprite));
		while (click.active)
		{
			float sin = (float)(0.5f + Mathf.Sin((float)(Time.realtimeSinceStartup * 2)) * 0.5f);
			int i = 0;
			Transform[] a = arrows;
			int b = ((Array)a).Length;
			while (i < b)
			{
				Quaternion rotation = a[i].localRotation;
				Vector3 euler = rotation.eulerAngles;
				// sin is in 0 to 1, so each arrow rocks between 0° and 45° about z with a period
				// of π seconds.
				euler.z = sin * 45.0f;
				rotation.eulerAngles = euler;
				a[i].localRotation = rotation;
				i++;
			}
			Color lightColor = ((tk2dBaseSprite)l).color;
			// Light alpha runs 0 to 0.4 at 3 rad/s.
			lightColor.a = (float)(0.2f + Mathf.Sin((float)(Time.realtimeSinceStartup * 3)) * 0.2f);
			l.color = lightColor;
			// Resets the light's world z rotation every frame, keeping it level whatever its
			// parent's z rotation.
			Vector3 lightEuler = ((Component)l).transform.eulerAngles;
			lightEuler.z = 0;
			((Component)l).transform.eulerAngles = lightEuler;
			yield return null;
		}
		// Needs at least three arrows; arrows beyond index 2 keep their active state.
		arrows[0].gameObject.active = false;
		arrows[1].gameObject.active = false;
		arrows[2].gameObject.active = false;
	}
	/// <summary>
	/// Maps three cutscene-end commands to tutorial steps, each gated by show; any other command is
	/// ignored.
	/// </summary>
	public virtual void CinemaEvent(string cmd)
	{
		if ((bool)(cmd == "L01:cutscene_end:start" ? true : false))
		{
			if ((bool)(show ? true : false))
				ShowL01_1();
		}
		else if ((bool)(cmd == "L01:cutscene_end:aerin_reached:NeutralCitizen:0:9" ? true : false))
		{
			if ((bool)(show ? true : false))
				ShowL01_4();
		}
		else if ((bool)(cmd == "L03:cutscene_end:worker_finished:BlockerBulkSticks:0:5" ? true : false))
		{
			if ((bool)(show ? true : false))
				ShowL03_1();
		}
	}
	/// <summary>
	/// One overlay cutout: coord goes to a shader _Center, and r, scaled by 4, to a shader _Radius.
	/// </summary>
	[Serializable]
	public struct Hole
	{
		public Vector2 coord;
		public float r;
		/// <summary>
		/// Always 0 from the constructor, and AnimHoles never reads it.
		/// </summary>
		public float s;
		public Hole(Vector2 _c, float _r)
		{
			coord = _c;
			r = _r;
			s = 0;
		}
	}
}
