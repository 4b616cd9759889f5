/*
 * A four-stage building that Aerin upgrades. Each visit shows four seconds of progress and then
 * raises Level by one. ObjectLevels holds the Level0 to Level3 children.
 */
using UnityEngine;
using System.Collections;
public class NeutralWellLava : Building, INeutral {
	private int _timeToUpgrade;
	public NeutralWellLava(){
	}
	public override void Initialize(){
		AccessLevels=new int[] {
			0,
			1,
			2,
			3};
		var t1=transform.FindChild("Level0");
		var t2=transform.FindChild("Level1");
		var t3=transform.FindChild("Level2");
		var t4=transform.FindChild("Level3");
		ObjectLevels=new Transform[] {
			t1,
			t2,
			t3,
			t4};
		this.Level=0;
		LevelMax=MaxAccessLevels;
		this._timeToUpgrade=4;
	}
	public override void AerinReached(){
		base.AerinReached();
		var aerin=UnitsController.instance.MyAerin;
		aerin.CurrentState=Aerin.UnitState.Work;
		StartCoroutine( ReturnAfterWork() );
	}
	public override IEnumerator ReturnAfterWork(){
		var tmr=0f;
		while (tmr<this.TimeToUpgrade()) {
			tmr+=Time.deltaTime;
			this.UpdateProgress(tmr/this.TimeToUpgrade());
			yield return null;
		}
		this.AerinFinished();
	}
	public override void AerinFinished(){
		base.AerinFinished();
		this.Level=this.Level+1;
	}
	public override int TimeToUpgrade(){
		return this._timeToUpgrade;
	}
	public override int[] NeedToUpgrade(){
		// The cost of the next stage comes from welllava_cost[Level+1], so Level 1 reads entry 2;
		// at Level 3 an empty array is returned.
		return ((this.Level!=3)) ? Economics.welllava_cost[(this.Level+1)] : new int[0];
	}
}
