/*
 * A neutral tavern where Aerin picks up goods. On arrival she enters the pickup state and progress
 * fills over TimeToUpgrade seconds. Each finished visit adds 10 tea to the inventory.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class NeutralTavern : Building, INeutral {
	private int _timeToUpgrade;
	public NeutralTavern () {}
	public override void Start () {
		base.Start();
		_timeToUpgrade= 4;
	}
	public override void Initialize () {
		Level= 0;
	}
	public override void AerinReached() {
		base.AerinReached();
		Aerin a= UnitsController.instance.MyAerin;
		a.CurrentState= Aerin.UnitState.Pickup;
		StartCoroutine( ReturnAfterWork() );
	}
	public override IEnumerator ReturnAfterWork() {
		float tmr= 0;
		
		while(tmr<TimeToUpgrade()) {
			tmr+= Time.deltaTime;
			// Progress is normalized to the upgrade time: with 4 seconds, tmr of 2 reports 0.5.
			base.UpdateProgress( tmr/TimeToUpgrade() );
			yield return null;
		}
		
		AerinFinished();
	}
	public override void AerinFinished() {
		base.AerinFinished();
		Inventory.instance.Add("tea", 10);
	}
	public override int TimeToUpgrade () {
		return _timeToUpgrade;
	}
	public override int[] NeedToUpgrade () {
		return new int[4];
	}
}
