/*
 * Neutral pylon with levels 0 to 2, each upgrade done by Aerin over a four-second timer. Its
 * particle effect plays only at Level 1. Every level update also asks a NeutralMortess found under
 * the LevelController, if there is one, to recheck the pylons.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralPylon : Building, INeutral{
	
	private int _timeToUpgrade = 0;
	
	public NeutralPylon():base(){
	}
	
	public override void Start (){
		base.Start ();
		this._timeToUpgrade = 4;
	}
	
	public override void Initialize (){
		this.AccessLevels = new int[]{0, 1, 2};
		this.Level = 0;
	}
	
	public override void UpdateLevelState (){
		// Only Level 1 plays the fx particles; levels 0 and 2 stop them.
		if(this.Level == 0){
			this.transform.FindChild("fx").GetComponent<ParticleSystem>().Stop();
		}else if(this.Level == 1){
			this.transform.FindChild("fx").GetComponent<ParticleSystem>().Play();
		}else if(this.Level == 2){
			this.transform.FindChild("fx").GetComponent<ParticleSystem>().Stop();
		}
		// Searches the LevelController's children for the mortess; when none is found the pylon
		// check is skipped.
		NeutralMortess mortess = (NeutralMortess)LevelController.instance.gameObject.GetComponentInChildren(typeof(NeutralMortess));
		if(mortess) mortess.CheckPylons();
	}
	
	public override void AerinReached (){
		base.AerinReached ();
		Aerin aerin =  UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		this.StartCoroutine(this.ReturnAfterWork());
	}
	
	public override IEnumerator ReturnAfterWork (){
		float tmr = 0;
		while(tmr < this.TimeToUpgrade()){
			tmr += Time.deltaTime;
			this.UpdateProgress(1f*tmr/this.TimeToUpgrade());
			yield return null;
		}
		this.AerinFinished();
	}
	
	public override void AerinFinished (){
		base.AerinFinished ();
		this.Level++;
	}
	
	public override int TimeToUpgrade(){
		return this._timeToUpgrade;
	}
	
	public override int[] NeedToUpgrade(){
		// Levels 0 and 1 each have a fixed four-entry cost; any other level gets four zeros.
		return this.Level == 0 ? new int[] {15, 20, 20, 10} : (this.Level == 1 ? new int[] {0, 10, 20, 20} : new int[4]);
	}
}
