/*
 * A two-level building that Aerin fixes in one job. Her arrival starts a progress timer of
 * TimeToUpgrade seconds. AerinFinished then plays cutscene "L22", stops the sprite animation under
 * "Animation" and the particles under "Mill", and sets Level to 1. Every level costs
 * Economics.mill_cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NeutralMill : Building, INeutral {

	private int _timeToUpgrade;
	
	public NeutralMill () {
	}
	
	public override void Start ()
	{
		base.Start ();
		// The duration is set in Start, not Initialize, so TimeToUpgrade returns 0 if it is called
		// before Start.
		this._timeToUpgrade = 4;
	}
	
		
	public override void Initialize () {
		
		this.AccessLevels = new int[]{0, 1};
		
		this.Level = 0;
		this.LevelMax = 1;
		
	}
	
	//-------------------------------------------------------------------------
	
	public override void AerinReached ()
	{
		base.AerinReached ();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork ()
	{
		float tmr = 0;
		while (tmr < TimeToUpgrade()) {
			
			tmr += Time.deltaTime;
			
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		
		AerinFinished();
	}
	
	public override void AerinFinished ()
	{
		base.AerinFinished();
		Cutscenes.instance.Play("L22");
		StartCoroutine(((peltaviaSpriteAnim2)transform.FindChild("Animation").GetComponent(typeof(peltaviaSpriteAnim2))).Stop());
		((ParticleSystem)transform.FindChild("Mill").GetChild(0).GetComponent(typeof(ParticleSystem))).Stop();
		// Level is set outright to LevelMax rather than incremented.
		Level = 1;
	}
	
	public override int TimeToUpgrade () {
		return this._timeToUpgrade;
	}

	public override int[] NeedToUpgrade () {
		return Economics.mill_cost;
	}

}
