/*
 * Neutral pit tied to the Gryphon. A worker takes 9 seconds to move it from level 0 to 1, then
 * Aerin spends 4 seconds and a "potion" to set level 2. After each level change, UpdateLevelState
 * spawns the Gryphon or removes it, depending on whether BuildingsController finds a gryphon
 * place. ChangePosition moves the Gryphon just below that place. On arrival the Gryphon waits
 * here. Selection updates rebuild its avatar icon and may clear this building's task icon.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System.Collections;
 
[System.Serializable]
public class NeutralPit : Building, INeutral
{
	private int _timeToUpgrade;
	
	public NeutralPit() {}
	
	public override void  Start ()
	{
		base.Start();
		_timeToUpgrade = 9;
	}
	
	public override void  Initialize ()
	{
		this.AccessLevels = new int[]{0, 1, 2};
		var crash = this.transform.FindChild("Broken");
		var worked = this.transform.FindChild("Worked");
		
		// Four level objects for three access levels: Worked is shown for both levels 1 and 2, and
		// the fourth slot is null.
		this.ObjectLevels = new Transform[]{crash, worked, worked, null};
		this.Level = 0;
		this.LevelMax = MaxAccessLevels;
		
		// Runs once during Initialize so the Gryphon's presence matches the starting level.
		UpdateLevelState();
	}
	
	/// <summary>
	/// Does nothing if there is no Gryphon or no gryphon place. Otherwise it puts the Gryphon 120
	/// units below the place's connected point, or below its position plus Anchor if it has none.
	/// </summary>
	public override void  ChangePosition ()
	{
		var gryphon = UnitsController.instance.MyGryphon;
		if (!gryphon) return;
		
		var place = BuildingsController.instance.GetGryphonPlace() as Building;
		if (!place) return;
		
		if (place.ConnectedPoint != null) gryphon.transform.position = place.ConnectedPoint.transform.position + new Vector3(0,-120,0);
		else gryphon.transform.position = place.transform.position + place.Anchor + new Vector3(0,-120,0);
	}
	
	public override void  UpdateLevelState ()
	{
		base.UpdateLevelState();
		// Enables the Gryphon only when a gryphon place exists.
		UnitsController.instance.SetGryphon(BuildingsController.instance.GetGryphonPlace() != null);
	}
	
	public override void  WorkerReached ( Worker worker)
	{
		base.WorkerReached(worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}
	
	public override IEnumerator  ReturnAfterWork ( Worker worker)
	{
		var tmr = 0f;
		
		while (tmr < TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		
		StartCoroutine(WorkerFinished(worker));
	}
	
	public override IEnumerator  WorkerFinished ( Worker worker)
	{
		StartCoroutine(base.WorkerFinished(worker));
		
		this.WaitingFor = null;
		
		WaitASec(worker);
		
		// Set directly to 1 once the worker finishes; Aerin's step then sets it to 2.
		this.Level = 1;
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override void  AerinReached ()
	{
		base.AerinReached();
		var aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork_a());
	}
	
	public override IEnumerator  ReturnAfterWork_a ()
	{
		var tmr = 0f;
		
		// A fixed 4 seconds, separate from the 9-second TimeToUpgrade used by the worker.
		while (tmr < 4)
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / 4);
			yield return null;
		}
		
		AerinFinished();
	}
	
	public override void  AerinFinished ()
	{
		base.AerinFinished();
		
		this.Level = 2;
		Inventory.instance.Del("potion");
	}
	
	public override void  GryphonReached ()
	{
		base.GryphonReached();
		
		// UpdateSelect checks for this Wait state when it decides to show the Gryphon avatar.
		UnitsController.instance.MyGryphon.CurrentState = Gryphon.UnitState.Wait;
	}
	
	public override void  UpdateSelect ()
	{
		base.UpdateSelect();
		
		var people_root = this.transform.FindChild("pers_place");
		
		// Old avatar icons are destroyed on every refresh so they don't pile up.
		foreach (Transform child in people_root)
			Destroy(child.gameObject);
		
		var n = 0;
		
		icon_pers_anim place;
		Transform icon_pers;
		
		// The avatar appears only when the Gryphon exists, this pit is its place and it is
		// waiting; n = 0 puts it at x = 0.
		if (UnitsController.instance.MyGryphon != null && BuildingsController.instance.GetGryphonPlace() as Building == this && UnitsController.instance.MyGryphon.CurrentState == Gryphon.UnitState.Wait)
		{
			icon_pers = (Instantiate(iUI.instance.icon_pers) as GameObject).transform;
			icon_pers.parent = people_root;
			icon_pers.localPosition = new Vector3(n * 100, 0, 0);
			
			place = icon_pers.GetComponent(typeof(icon_pers_anim)) as icon_pers_anim;
			place.SetGryphonAvatar();
			
			n++;
		}
		
		// The avatar part above also runs in edit mode; only the reachability check is skipped.
		if (EditorController.EditMode) return;
		if (!iUI.instance.LevelLoaded) return;
		
		var res = TryReach();
		
		// CheckEvent is called only when the pit is reachable, because && stops at a false first
		// operand.
		if (res != ReachableType.nopath && Tasks.instance.CheckEvent(GetType() + ":REACHABLE"))
		{
			var icon = GetComponentInChildren(typeof(icon_task_anim)) as icon_task_anim;
			
			if (icon) StartCoroutine(icon.Delete());
		}
	}
	
	public override int  TimeToUpgrade ()
	{
		return this._timeToUpgrade;
	}
	
	public override int[]  NeedToUpgrade ()
	{
		return new int[]{20, 0, 0, 0};
	}
}
