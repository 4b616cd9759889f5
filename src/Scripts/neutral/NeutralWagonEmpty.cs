/*
 * A four-stage object that a worker upgrades. When the worker arrives, it talks while the current
 * stage's sprites fade out and the next stage's sprites fade in over four seconds, and then Level
 * advances by one. ObjectLevels holds the stage transforms in order, so Level indexes the visible
 * stage.
 */
using UnityEngine;
using System.Collections;
public class NeutralWagonEmpty : Building, INeutral {
	private int _timeToUpgrade;
	public NeutralWagonEmpty(){
	}
	public override void Initialize(){
		AccessLevels=new int[] {
			0,
			1,
			2,
			3};
		var t1=transform.FindChild("Broken");
		var t2=transform.FindChild("Worked1");
		var t3=transform.FindChild("Worked2");
		var t4=transform.FindChild("Worked3");
		ObjectLevels=new Transform[] {
			t1,
			t2,
			t3,
			t4};
		this.Level=0;
		this._timeToUpgrade=4;
	}
	public override void WorkerReached(Worker worker){
		base.WorkerReached(worker);
		worker.CurrentState=Worker.UnitState.Talk;
		StartCoroutine( ReturnAfterWork(worker) );
	}
	public override IEnumerator ReturnAfterWork(Worker worker){
		// This reads ObjectLevels[Level+1], so an upgrade needs Level to be at most 2.
		var prev=((Transform)ObjectLevels[this.Level+0]).GetComponentsInChildren(typeof(tk2dSprite),true);
		var next=((Transform)ObjectLevels[this.Level+1]).GetComponentsInChildren(typeof(tk2dSprite),true);
		tk2dBaseSprite spr=null;
((Transform)ObjectLevels[this.Level+1]).active=true;
		var tmr=0f;
		while (tmr<this.TimeToUpgrade()) {
			tmr+=Time.deltaTime;
			foreach (Component item in prev) {
				spr=(tk2dBaseSprite)item;
				// At tmr = 1 of 4, the old sprites have alpha 0.75 and the new ones 0.25.
				var alpha=1-tmr/this.TimeToUpgrade();
				var c=spr.color;
				c.a=alpha;
				spr.color=c;
			}
			foreach (Component item in next) {
				spr=(tk2dBaseSprite)item;
				var alpha=tmr/this.TimeToUpgrade();
				var c=spr.color;
				c.a=alpha;
				spr.color=c;
			}
			this.UpdateProgress(tmr/this.TimeToUpgrade());
			yield return null;
		}
		StartCoroutine( WorkerFinished(worker) );
	}
	/// <summary>
	/// This is not an iterator, so its statements run at once when StartCoroutine calls it, and it
	/// returns an empty enumerator.
	/// </summary>
	public override IEnumerator WorkerFinished(Worker worker){
		StartCoroutine( base.WorkerFinished(worker) );
		this.WaitingFor=null;
		this.WaitASec(worker);
		this.Level=this.Level+1;
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	public override int TimeToUpgrade(){
		return this._timeToUpgrade;
	}
	public override int[] NeedToUpgrade(){
		// Past Level 2 there is no further stage, so the cost is a zero array.
		return ((this.Level<=2)) ? Economics.lighthouse_cost[(this.Level+1)] : new int[4];
	}
}
