/*
 * Neutral promenade upgraded by a worker. WorkerReached sets the worker to WorkWood and runs a
 * nine-second timer that reports progress. WorkerFinished then raises Level and makes the worker
 * pause.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralPromenad : Building, INeutral{

	private int _timeToUpgrade = 0;
		
	public NeutralPromenad():base(){
	}
	
	public override void Start (){
		base.Start ();
		// The nine-second time is only set in Start, so TimeToUpgrade returns 0 before Start runs.
		this._timeToUpgrade = 9;
	}
	
	public override void Initialize (){
		this.Level = 0;
		this.AccessLevels = new int[]{0, 1};
	}
	
	public override void WorkerReached (Worker worker){
		base.WorkerReached (worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		this.StartCoroutine(this.ReturnAfterWork(worker));
	}
	
	public override IEnumerator ReturnAfterWork (Worker worker){
		float tmr = 0;
		while(tmr < this.TimeToUpgrade()){
			tmr += Time.deltaTime;
			this.UpdateProgress(1f*tmr/this.TimeToUpgrade());
			yield return null;
		}
		StartCoroutine(this.WorkerFinished(worker));
	}
	
	public override IEnumerator WorkerFinished (Worker worker){
		StartCoroutine(base.WorkerFinished (worker));
		this.Level++;
		worker.WaitASec();
		yield break;
	}
	
	public override int TimeToUpgrade(){
		return this._timeToUpgrade;
	}

	public override int[] NeedToUpgrade(){
		// This cost is the same at every level.
		return new int[] {20, 0, 0, 0};
	}
}
