/*
 * Runs the per-frame game loop as a scene-wide singleton that other scripts reach through the
 * static instance. Awake registers that instance and wakes the menu, level and editor controllers.
 * Update first handles debug keys, then stops early while any dialogue, window, tutorial, pause,
 * cutscene, fade or cinema is active or the game is not running. Only past all those checks does
 * it advance the bonus and level timers, buildings and units. Restart, Win, Lose and Pause pass
 * game-state changes on to the level, bonus and UI singletons.
 */
using System;
using UnityEngine;
[System.Serializable]
public class GameController : MonoBehaviour
{
	[System.NonSerialized]
	public static GameController instance;

	public bool Survey;

	public bool CheatMode;

	public virtual void Awake()
	{
		// Assigned before the lookups below, so any script woken by them can already reach this
		// instance.
		instance = this;
		// FindObjectsOfTypeAll also returns inactive objects, so this works while the menu is
		// disabled; index zero throws if none exist. Switching the object on and straight off lets
		// Unity run its Awake once and leaves it hidden.
		MenuController menuController = UnityEngine.Object.FindObjectsOfTypeAll(typeof(MenuController))[0] as MenuController;
		((Component)menuController).gameObject.active = true;
		((Component)menuController).gameObject.active = false;
		// Unlike the menu and editor, the level object is left active.
		LevelController levelController = UnityEngine.Object.FindObjectsOfTypeAll(typeof(LevelController))[0] as LevelController;
		((Component)levelController).gameObject.active = true;
		EditorController editorController = UnityEngine.Object.FindObjectsOfTypeAll(typeof(EditorController))[0] as EditorController;
		((Component)editorController).gameObject.active = true;
		((Component)editorController).gameObject.active = false;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.F4))
		{
			// The cheat-mode button is shown only while cheat mode is on.
			CheatMode = !CheatMode;
			((Component)((Component)iUI.instance).transform.FindChild("root/buttons/cheatmode")).gameObject.active = CheatMode;
		}
		if (CheatMode)
		{
			// The else-if chain handles at most one cheat key per frame. These keys are read
			// before the pause and window checks, so they also work while the game is halted.
			if (Input.GetKeyDown(KeyCode.F1))
			{
				LevelController.instance.LevelTime = (float)(LevelController.instance.LevelTimeLimit - 5);
				StartCoroutine_Auto(iUI.instance.Win());
			}
			else if (Input.GetKeyDown(KeyCode.F2))
			{
				// For example, LevelTimeLimit 300 and Stars2 50 give 300 - (3 × 50 + 10) = 140.
				LevelController.instance.LevelTime = LevelController.instance.LevelTimeLimit - (LevelController.instance.LevelTimeLimit / 100f * LevelController.instance.Stars2 + 10);
				StartCoroutine_Auto(iUI.instance.Win());
			}
			else if (Input.GetKeyDown(KeyCode.F3))
			{
				LevelController.instance.LevelTime = LevelController.instance.LevelTimeLimit - (LevelController.instance.LevelTimeLimit / 100f * LevelController.instance.Stars3 + 10);
				StartCoroutine_Auto(iUI.instance.Win());
			}
			else if (Input.GetKeyDown(KeyCode.F5))
			{
				LevelController.instance.treeResource = LevelController.instance.treeResource + 1;
			}
			else if (Input.GetKeyDown(KeyCode.F6))
			{
				LevelController.instance.foodResource = LevelController.instance.foodResource + 1;
			}
			else if (Input.GetKeyDown(KeyCode.F7))
			{
				LevelController.instance.crystallResource = LevelController.instance.crystallResource + 1;
			}
			else if (Input.GetKeyDown(KeyCode.F8))
			{
				LevelController.instance.waterResource = LevelController.instance.waterResource + 1;
			}
			else if (Input.GetKeyDown(KeyCode.F9))
			{
				// The decrement keys skip at zero, so a resource never drops below it through
				// cheats.
				if (LevelController.instance.treeResource > 0)
				{
					LevelController.instance.treeResource = LevelController.instance.treeResource - 1;
				}
			}
			else if (Input.GetKeyDown(KeyCode.F10))
			{
				if (LevelController.instance.foodResource > 0)
				{
					LevelController.instance.foodResource = LevelController.instance.foodResource - 1;
				}
			}
			else if (Input.GetKeyDown(KeyCode.F11))
			{
				if (LevelController.instance.crystallResource > 0)
				{
					LevelController.instance.crystallResource = LevelController.instance.crystallResource - 1;
				}
			}
			else if (Input.GetKeyDown(KeyCode.F12) && LevelController.instance.waterResource > 0)
			{
				LevelController.instance.waterResource = LevelController.instance.waterResource - 1;
			}
		}
		// Each check returns before the simulation step, freezing timers, buildings and units
		// while any overlay or transition is active.
		if (Dialogue.instance.IsShown())
		{
			return;
		}
		if (windowItem.instance.windowState != WindowState.closed)
		{
			return;
		}
		if (windowItem2.instance.windowState != WindowState.closed)
		{
			return;
		}
		if (Tutorial.instance.IsShown())
		{
			return;
		}
		if (iUI.instance.IsPaused())
		{
			return;
		}
		if (!iUI.instance.InGame())
		{
			return;
		}
		if (Cutscenes.instance.IsPlaying)
		{
			return;
		}
		if (fade.instance.fading)
		{
			return;
		}
		if (CinemaController.instance.IsPlaying)
		{
			return;
		}
		if (windowCrystall.instance.windowState != WindowState.closed)
		{
			return;
		}
		// While AnimHappy is set, timers and buildings pause but units keep updating.
		if (!UnitsController.instance.AnimHappy)
		{
			BonusController.instance.UpdateTimer();
			LevelController.instance.UpdateTimer();
			BuildingsController.instance.UpdateBuildings();
		}
		UnitsController.instance.UpdateUnits();
	}

	public virtual void Restart()
	{
		// Checks that the Cutscenes object exists and has not been destroyed before resetting it.
		if ((bool)Cutscenes.instance)
		{
			Cutscenes.instance.Reset();
		}
		LevelController.instance.LevelTime = 0f;
		BonusController.instance.BonusTime = 0f;
		// Level and bonus times are set to zero before the starting resource values are restored.
		LevelController.instance.SetInitResourceValues();
	}

	public virtual void Win()
	{
		StartCoroutine_Auto(iUI.instance.Win());
	}

	public virtual void Lose()
	{
		MonoBehaviour.print((object)"Time out");
		iUI.instance.Lose();
	}

	public virtual void Pause()
	{
		iUI.instance.Pause();
	}
}
