/*
 * Neutral parents' house that moves through four level objects. A worker brings it from level 0 to
 * 1 and sends the worker back to the main building. Aerin then advances it further, using up
 * potion2 at level 1 and a key at level 2 when she arrives. Two fog sprites pulse from Initialize
 * onward. The foging flag is shared with AerinFinished, which clears it on leaving level 1 so
 * AnimFog fades the fog out.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System.Collections;
 
[System.Serializable]
public class NeutralParents : Building, INeutral
{
	private int _timeToUpgrade;
	/// <summary>
	/// While true, AnimFog keeps pulsing the fog; AerinFinished sets it false on leaving level 1.
	/// </summary>
	private bool foging;
	
	public NeutralParents() {}
	
	public override void  Initialize ()
	{
		this.AccessLevels = new int[]{0, 1, 2, 3};
		var level1 = this.transform.FindChild("Level0");
		var level2 = this.transform.FindChild("Level1");
		var level3 = this.transform.FindChild("Level2");
		var level4 = this.transform.FindChild("Level3");
		
		this.ObjectLevels = new Transform[]{level1, level2, level3, level4};
		this.Level = 0;
		this.LevelMax = MaxAccessLevels;
		
		this._timeToUpgrade = 4;
		
		StartCoroutine(AnimFog());
	}
	
	public virtual IEnumerator  AnimFog ()
	{
		foging = true;
		
		var f1 = this.transform.FindChild("fog1").GetComponent(typeof(tk2dSprite)) as tk2dSprite;
		var f2 = this.transform.FindChild("fog2").GetComponent(typeof(tk2dSprite)) as tk2dSprite;
		
		while (foging)
		{
			// Alpha swings between 0.5 and 1.0, fog1 three times faster than fog2;
			// realtimeSinceStartup keeps the pulse running regardless of time scale.
			var tmp1 = 0.75f + Mathf.Sin(Time.realtimeSinceStartup * 3) * 0.25f;
			var col1 = f1.color;
			
			f1.color = new Color(col1.r, col1.g, col1.b, tmp1);
			
			
			var tmp2 = 0.75f + Mathf.Sin(Time.realtimeSinceStartup * 1) * 0.25f;
			var col2 = f2.color;
			
			f2.color = new Color(col2.r, col2.g, col2.b, tmp2);
			
			yield return null;
		}
		
		// Each frame lerps from the current alpha toward 0 by tmr, so the fade speeds up and
		// reaches 0 on the frame tmr passes 1.
		var tmr = 0f;
		
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			
			var tmp1 = Mathf.Lerp(f1.color.a, 0, tmr);
			var col1 = f1.color;
			
			f1.color = new Color(col1.r, col1.g, col1.b, tmp1);
			
			
			var tmp2 = Mathf.Lerp(f2.color.a,0, tmr);
			var col2 = f2.color;
			
			f2.color = new Color(col2.r, col2.g, col2.b, tmp2);
			
			yield return null;
		}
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
		
		// The worker takes TimeToUpgrade() seconds, 4 here.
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
		// This method has no yield, so its body runs as soon as it is called, and the empty
		// enumerator it returns ends at once; the base finish logic runs as its own coroutine.
		StartCoroutine(base.WorkerFinished(worker));
		
		this.WaitingFor = null;
		
		worker.CurrentState = Worker.UnitState.GoBackWithoutItem;
		worker.Run(BuildingsController.instance.GetMainBuilding() as Building);
		
		// The level is set to 1 outright, not incremented, so only the step from level 0 comes
		// from the worker.
		this.Level = 1;
		
		BuildingsController.instance.UpdateSelect();
		
		worker.WaitASec();
		
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override void  AerinReached ()
	{
		base.AerinReached();
		
		// Items are consumed on arrival, before the work timer runs.
		if (this.Level == 1) Inventory.instance.Del("potion2");
		if (this.Level == 2) Inventory.instance.Del("key");
		
		var aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}
	
	public override IEnumerator  ReturnAfterWork ()
	{
		var tmr = 0f;
		
		while (tmr < TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		
		AerinFinished();
	}
	
	public override void  AerinFinished ()
	{
		base.AerinFinished();
		
		// Checked before the increment, so the fog stops when moving from level 1 to 2.
		if (this.Level == 1) foging = false;
		this.Level = this.Level + 1;
	}
	
	public override int  TimeToUpgrade ()
	{
		return this._timeToUpgrade;
	}
	
	public override int[]  NeedToUpgrade ()
	{
		// Costs apply only to the worker step at level 0; every later level returns four zeros.
		return this.Level == 0 ? Economics.parents_cost : new int[4];
	}
}
