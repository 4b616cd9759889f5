/*
 * A marsh blocker that a worker clears, turning a "Broken" child into a "Worked" one.
 * WorkerReached sets the worker to WorkWood and starts ReturnAfterWork. That coroutine fills
 * progress over TimeToRemove seconds, then starts the cross-fade and WorkerFinished together.
 * WorkerFinished sends the worker back to the main building and sets Level to 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerMarsh : Building, IBlocker {
	private int _timeToRemove;
public override void Start () {
	base.Start();
	_timeToRemove = 4;
}
public override void  Initialize (){
	AccessLevels = new int[]{0,1};
	var broken = transform.Find("Broken");
	var worked = transform.Find("Worked");
	// Only slots 0 and 1 are filled, and AnimFade reads both of them.
	ObjectLevels = new Transform[]{broken,worked,null,null};
	Level = 0;
	LevelMax = MaxAccessLevels;
}
public override void  WorkerReached (Worker worker){
	base.WorkerReached(worker);
	worker.CurrentState = Worker.UnitState.WorkWood;
	StartCoroutine(ReturnAfterWork(worker));
}
public override IEnumerator AnimFade(){
	ObjectLevels[1].active = true;
	// The true flag also collects sprites on inactive children.
	Component[] broken = ObjectLevels[0].GetComponentsInChildren(typeof(tk2dSprite),true);
	Component[] worked = ObjectLevels[1].GetComponentsInChildren(typeof(tk2dSprite),true);
	Component[] broken_ = ObjectLevels[0].GetComponentsInChildren(typeof(SpriteRenderer),true);
	Component[] worked_ = ObjectLevels[1].GetComponentsInChildren(typeof(SpriteRenderer),true);
	float tmr = 0;
	// Over about one second the Broken alpha falls from 1 to 0 while the Worked alpha rises from 0
	// to 1; at tmr 0.25 they are 0.75 and 0.25.
	while(tmr<1){
		tmr+=Time.deltaTime;
		foreach(tk2dSprite spr in broken) {
			Color color = spr.color;
			color.a = 1-tmr;
			spr.color = color;
		}
		foreach(tk2dSprite spr in worked) {
			Color color = spr.color;
			color.a = tmr;
			spr.color = color;
		}
		
		foreach(SpriteRenderer spr_ in broken_) {
			Color color = spr_.color;
			color.a = 1-tmr;
			spr_.color = color;
		}
		foreach(SpriteRenderer spr_ in worked_) {
			Color color = spr_.color;
			color.a = tmr;
			spr_.color = color;
		}
		yield return null;
	}
	ObjectLevels[0].active = false;
}
public override IEnumerator ReturnAfterWork (Worker worker){
	float tmr = 0;
	while(tmr<TimeToRemove()){
		tmr+=Time.deltaTime;
		UpdateProgress(tmr/TimeToRemove());
		yield return null;
	}
	StartCoroutine(AnimFade());
	StartCoroutine(WorkerFinished(worker));
}
public override IEnumerator WorkerFinished (Worker worker){
	StartCoroutine(base.WorkerFinished(worker));
	WaitingFor = null;
	worker.CurrentState = Worker.UnitState.GoBackWithoutItem;
	worker.Run(BuildingsController.instance.GetMainBuilding());
	Level = 1;
	BuildingsController.instance.UpdateSelect();
	worker.WaitASec();
	// The method has no yield, so its body runs as soon as it is called, and it returns an empty
	// enumerator that StartCoroutine finishes at once.
	return new object[0].GetEnumerator();
}
public override int TimeToRemove(){
	return _timeToRemove;
}
public override int[] NeedToRemove(){
	return new int[]{5,0,0,3};
}
}
