/*
 * A neutral object that Aerin upgrades once. On arrival she switches to Work and a one-second
 * progress timer runs; then AerinFinished removes "glasses" from the inventory and sets Level to
 * 1. TimeToUpgrade reports 1 and NeedToUpgrade four zeros.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerMole : Building, INeutral {
	private int _timeToUpgrade;
public override void Start () {
	base.Start();
	_timeToUpgrade = 1;
}
public override void  Initialize (){
	AccessLevels = new int[]{0,1};
	var worked = transform.Find("Worked");
	ObjectLevels = null;
	Level = 0;
	LevelMax = MaxAccessLevels;
	Model3d = true;
}
public override void  AerinReached (){
	base.AerinReached();
	var aerin = UnitsController.instance.MyAerin;
	aerin.CurrentState = Aerin.UnitState.Work;
	StartCoroutine(ReturnAfterWork_a());
}
public override IEnumerator ReturnAfterWork_a () {
	float tmr = 0;
	// The loop length is fixed at one second and does not read TimeToUpgrade.
	while(tmr<1){
		tmr+=Time.deltaTime;
		UpdateProgress(tmr/(1));yield return null;
	}AerinFinished();
}
public override void  AerinFinished (){
	base.AerinFinished();
	WaitingFor = null;
	Inventory.instance.Del("glasses");
	Level = 1;
}
public override int TimeToUpgrade(){
	return _timeToUpgrade;
}
public override int[] NeedToUpgrade(){
	return new int[]{0,0,0,0};
}
}
