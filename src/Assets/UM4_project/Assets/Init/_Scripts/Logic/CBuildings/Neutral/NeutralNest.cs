/*
 * A neutral nest that Aerin raises one level per visit. Initialize pairs five access levels with
 * five child objects, from Broken through Egg3. Each visit runs a one-second work coroutine. On
 * finish, every visit after the first removes an egg, and IncLevel raises Level once no dialogue
 * or cutscene is active. Reaching level 4 shows a thanks dialogue. Whenever the selection updates
 * and the nest is reachable, a dialogue keyed by the level name is shown.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System.Collections;
 
[System.Serializable]
public class NeutralNest : Building, INeutral
{
	/// <summary>
	/// Set to 4 in Start and returned by TimeToUpgrade, although the Aerin work loop here uses a
	/// fixed one second.
	/// </summary>
	private int _timeToUpgrade;
	
	public NeutralNest() {}
	
	public override void  Start ()
	{
		base.Start();
		this._timeToUpgrade = 4;
		this.transform.FindChild("bird").animation.Play("idle");
	}
	
	public override void  Initialize ()
	{
		this.AccessLevels = new int[]{0, 1, 2, 3, 4};
		var crash = this.transform.FindChild("Broken");
		var worked = this.transform.FindChild("Worked");
		var eggs1 = this.transform.FindChild("Egg1");
		var eggs2 = this.transform.FindChild("Egg2");
		var eggs3 = this.transform.FindChild("Egg3");
		
		this.ObjectLevels = new Transform[]{crash, worked, eggs1, eggs2, eggs3};
		this.Level = 0;
		this.LevelMax = MaxAccessLevels;
	}
	
	public override void  AerinReached ()
	{
		base.AerinReached();
		var aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork_a());
		
		// WaitingFor is cleared as soon as Aerin arrives, not when her work ends.
		this.WaitingFor = null;
	}
	
	public override IEnumerator  ReturnAfterWork_a ()
	{
		var tmr = 0f;
		
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / 1);
			yield return null;
		}
		
		AerinFinished();
	}
	
	public override void  AerinFinished ()
	{
		base.AerinFinished();
		
		// The first completion, at level 0, consumes nothing; each later one removes one "egg"
		// from the inventory.
		if (this.Level > 0) Inventory.instance.Del("egg");
		
		StartCoroutine(IncLevel());		  
	}
	
	public override IEnumerator  IncLevel ()
	{
		while (Dialogue.instance.IsShown() || CinemaController.instance.IsPlaying) yield return null;
		
		this.Level = this.Level + 1;
		if (this.Level == 4) Dialogue.instance.Show("L20_thanks");
	}
	
	public override void  UpdateSelect ()
	{
		base.UpdateSelect();
		
		if (EditorController.EditMode) return;
		if (!iUI.instance.LevelLoaded) return;
		
		var res = TryReach();
		
		if (res != ReachableType.nopath)
		{
			// GetType() prints the class name, so the token reads like LevelName +
			// ":NeutralNest:REACHABLE".
			var event_token = LevelController.instance.LevelName + ":" + GetType() + ":REACHABLE";
			print(event_token);
			
			Dialogue.instance.Show(event_token);
		}
	}
	
	public override int  TimeToUpgrade ()
	{
		return this._timeToUpgrade;
	}
	
	public override int[]  NeedToUpgrade ()
	{
		return Economics.nest_cost;
	}
}
