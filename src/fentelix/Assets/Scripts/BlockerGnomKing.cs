/*
 * A king blocker that Aerin clears in the Speak state. On arrival a one-second progress timer
 * runs, and then AerinFinished clears WaitingFor, sets Level to 1 and refreshes selection.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerGnomKing : Building, IBlocker {
public override void Start () {
	base.Start();
}
public override void  Initialize (){
	AccessLevels = new int[]{0,1};
	Model3d = true;
	Level = 0;
}
public override void  AerinReached (){
	base.AerinReached();
	var aerin = UnitsController.instance.MyAerin;
	aerin.CurrentState = Aerin.UnitState.Speak;
	StartCoroutine(ReturnAfterWork());
}
public override IEnumerator ReturnAfterWork () {
	float tmr = 0;
	// TimeToRemove is 1, so progress is tmr/1 and the loop ends after one second.
	while(tmr<TimeToRemove()){
		tmr+=Time.deltaTime;
		UpdateProgress(tmr/TimeToRemove());yield return null;
	}AerinFinished();
}
public override void  AerinFinished (){
	base.AerinFinished();
	WaitingFor = null;
	Level = 1;
	BuildingsController.instance.UpdateSelect();
}
public override int TimeToRemove(){
	return 1;
}
public override int[] NeedToRemove(){
	return new int[]{0,0,0,0};
}
}
