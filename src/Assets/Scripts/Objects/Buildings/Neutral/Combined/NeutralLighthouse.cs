/*
 * Upgrades a lighthouse through four visual stages: each stage is a child transform, and its tk2d
 * sprites cross-fade into the next stage's sprites over TimeToUpgrade seconds while progress is
 * reported. A worker arrival runs one fade and then WorkerFinished, which raises Level by one. An
 * Aerin arrival runs the same fade and calls Inventory.Del with "crystall". AerinFinished then
 * sets Level to 3, stops the fog, plays a cutscene and fades in the light. Upgrade costs come from
 * Economics.lighthouse_cost, indexed by the next level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class NeutralLighthouse : Building {
	
	/// <summary>
	/// Length of the cross-fade in seconds; Initialize sets it to 4 and TimeToUpgrade returns it.
	/// </summary>
	private int _timeToUpgrade;
	
	
	public NeutralLighthouse () {
	}
	
		
	public override void Initialize () {
		this.AccessLevels = new int[]{0, 1, 2, 3};
		Transform broken = transform.FindChild("Broken");
		Transform worked1 = transform.FindChild("Worked1");
		Transform worked2 = transform.FindChild("Worked2");
		Transform worked3 = transform.FindChild("Worked3");
		// Level indexes this array, so Level 0 shows "Broken" and Levels 1 to 3 show the "Worked"
		// children; the fades read ObjectLevels[Level+1], so Level must be below 3 when an upgrade
		// starts.
		this.ObjectLevels = new Transform[]{broken, worked1, worked2, worked3};
		this.Level = 0;
		this._timeToUpgrade = 4;
	}

	//-------------------------------------------------------------------------
	
	public override void WorkerReached (Worker worker) {
		base.WorkerReached (worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}

	public override IEnumerator ReturnAfterWork (Worker worker) {
		
		// Passing true includes inactive children, so the next stage yields its sprites while it
		// is still hidden.
		Component[] prev = ObjectLevels[Level+0].GetComponentsInChildren(typeof(tk2dSprite), true);
		Component[] next = ObjectLevels[Level+1].GetComponentsInChildren(typeof(tk2dSprite), true);
		tk2dBaseSprite spr = null;
		
		// The next stage is switched on before the loop so it can fade in; the previous stage is
		// only faded to zero alpha here, not deactivated.
		ObjectLevels[Level+1].active = true;
		
		float tmr = 0;
		while (tmr < TimeToUpgrade()) {
			
			tmr += Time.deltaTime;
			
			foreach (tk2dBaseSprite s in prev) {
				spr = s;
				var c1 = spr.color;
				// Example with TimeToUpgrade 4: at tmr 1 the old stage's alpha is 0.75 and the new
				// one's is 0.25; the last frame can overshoot 4, so for that frame the alphas fall
				// just outside 0 to 1.
				c1.a = 1 - tmr / TimeToUpgrade();
				spr.color = c1;
			}
			
			foreach (tk2dBaseSprite s in next) {
				spr = s;
				var c2 = spr.color;
				c2.a = tmr / TimeToUpgrade();
				spr.color = c2;
			}
		
			// ------------------------
		
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		
		StartCoroutine(WorkerFinished(worker));
	}
	
	public override IEnumerator WorkerFinished (Worker worker) {
		StartCoroutine(base.WorkerFinished(worker));
		this.WaitingFor = null;
		this.WaitASec(worker);
		// Level rises only after base.WorkerFinished has been started, so any code the base runs
		// before its first yield still sees the old level.
		this.Level = this.Level + 1;
		yield break;
	}

	//-------------------------------------------------------------------------
	
	public override void AerinReached ()
	{
		base.AerinReached ();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
		// The fade coroutine has already started when the item is removed.
		Inventory.instance.Del("crystall");
	}

	public override IEnumerator ReturnAfterWork ()
	{
		
		Component[] prev = ObjectLevels[Level+0].GetComponentsInChildren(typeof(tk2dSprite), true);
		Component[] next = ObjectLevels[Level+1].GetComponentsInChildren(typeof(tk2dSprite), true);
		tk2dBaseSprite spr = null;
		
		ObjectLevels[Level+1].active = true;
		
		float tmr = 0;
		while (tmr < TimeToUpgrade()) {
			
			tmr += Time.deltaTime;
			
			foreach (tk2dBaseSprite s in prev) {
				spr = s;
				var c1 = spr.color;
				c1.a = 1 - tmr / TimeToUpgrade();
				spr.color = c1;
			}
			
			foreach (tk2dBaseSprite s in next) {
				spr = s;
				var c2 = spr.color;
				c2.a = tmr / TimeToUpgrade();
				spr.color = c2;
			}
		
			// ------------------------
		
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		
		AerinFinished();
	}
	
	public override void AerinFinished ()
	{
		// AnimLight always works on ObjectLevels[3], whatever level the fade started from.
		StartCoroutine(AnimLight());
		base.AerinFinished ();
		
		// Level is forced to 3 rather than incremented, so one Aerin upgrade finishes the
		// lighthouse.
		Level = 3;
		Rainfall.instance.StopFog();
	}
	
	public virtual IEnumerator AnimLight () {
		
		((ParticleSystem)ObjectLevels[3].GetComponentInChildren(typeof(ParticleSystem))).Play();
		
		Cutscenes.instance.Play("L12");
		
		tk2dBaseSprite sprite = (tk2dBaseSprite)ObjectLevels[3].FindChild("light").GetComponent(typeof(tk2dBaseSprite));
		float tmr = 0;
		// The light's alpha rises from 0 to 1 over about one second; the clamp holds it at 1 if
		// the last frame overshoots.
		while (tmr < 1) {
			tmr += Time.deltaTime;
			var c2 = sprite.color;
			c2.a = Mathf.Clamp(tmr, 0f, 1f);
			sprite.color = c2;
			yield return null;
		}
		
	}
	
	public override int TimeToUpgrade () {
		return this._timeToUpgrade;
	}

	public override int[] NeedToUpgrade () {
		// Levels 0 to 2 return the cost of the next level (Level 1 gives lighthouse_cost[2]);
		// Level 3 and above cost nothing.
		if (this.Level <= 2) {
			return Economics.lighthouse_cost[this.Level+1];
		} else {
			return new int[]{0, 0, 0, 0};
		}
	}

}
