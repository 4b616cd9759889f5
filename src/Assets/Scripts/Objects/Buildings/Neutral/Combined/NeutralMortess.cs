/*
 * A building shielded by every NeutralPylon under LevelController. CheckPylons tallies the pylon
 * levels and drops or restores the shield, or moves Level between 0 and 1. Aerin's work runs a
 * progress timer of TimeToUpgrade seconds, after which MortessFX plays death particles, waits two
 * seconds, deletes the building and plays "L40_finish".
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class NeutralMortess : Building, INeutral {

	private int _timeToUpgrade;
	/// <summary>
	/// True while the shield stands; Initialize sets it.
	/// </summary>
	private bool shield;
	
	public NeutralMortess () {
	}
	
	public override void Start ()
	{
		base.Start ();
		_timeToUpgrade = 4;
	}
	
		
	public override void Initialize () {
		
		this.AccessLevels = new int[]{0, 1};
		this.Level = 0;
		this.Model3d = true;
		
		shield = true;
		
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
		StartCoroutine(MortessFX());
	}
	
	public virtual IEnumerator MortessFX () {
		transform.FindChild("mortessa_death_particle").particleSystem.Play();
		yield return new WaitForSeconds(2);
		// The two-second wait lets the death particles play before the building is deleted.
		BuildingsController.instance.Delete(this);
		Cutscenes.instance.Play("L40_finish");
	}
		
	public virtual void CheckPylons ()
	{
		Transform effect = LevelController.instance.transform.FindChild("Map/Level40/energy_shield_effect");
		                                           
		                                           
		Component[] list = LevelController.instance.GetComponentsInChildren(typeof(NeutralPylon));
		NeutralPylon pylon = null;
		bool isAllWorked = true;
		bool isAllMined = true;
		bool isEfectShow = false;
		
		
		// isAllWorked means no pylon is at 0, and isAllMined means every pylon is exactly 2;
		// levels {2,1,0} clear both flags, and an empty list leaves both true.
		foreach (NeutralPylon p in list) {
			pylon = p;
			if (pylon.Level != 2) isAllMined = false;
			if (pylon.Level == 0) isAllWorked = false;
		}
		
		// Only one branch runs per call; if all pylons reach 2 while the shield is up, the first
		// branch fails on !isAllMined and the second sets Level 1 without dropping the shield.
		if (isAllWorked && !isAllMined && shield) {
			shield = false;
			isEfectShow = true;
		}
		
		else if (isAllMined && Level == 0) {
			Level = 1;
		}
		
		else if (isAllWorked == false && shield == false) {
			shield = true;
			if (effect != null) ((ParticleSystem)effect.GetComponent(typeof(ParticleSystem))).Play();
		}
		
		else if (isAllMined == false && Level == 1) {
			Level = 0; 
		}
		 
		
		// The effect is stopped and the cinema shown only in a call that dropped the shield.
		if (isEfectShow && effect != null) {
			((ParticleSystem)effect.GetComponent(typeof(ParticleSystem))).Stop();
			CinemaController.instance.Show("shield_kill");
		}
		
	}
	
	public override int TimeToUpgrade () {
		return this._timeToUpgrade;
	}

	public override int[] NeedToUpgrade () {
		return new int[]{0, 10, 20, 20};
	}



}
