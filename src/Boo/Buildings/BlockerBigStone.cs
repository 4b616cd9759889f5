/*
 * Worker-removed blocker: the worker works for TimeToRemove seconds (9 from Start) while progress
 * fills, then returns empty-handed to the main building and the stone is deleted. When the :DELETE
 * task event returns true, the task icon is removed. Removing the last stone of this type fires
 * :DELETE:ALL.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerBigStone : Building, IBlocker
{
    int _timeToRemove;

	public override void  Start (){
		base.Start();
		_timeToRemove = 9;
	}

    public override void  WorkerReached ( Worker worker  ){
		base.WorkerReached (worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine (ReturnAfterWork (worker));
	}

    public virtual System.Collections.IEnumerator  ReturnAfterWork (Worker worker){
		float tmr = 0;
		while (tmr < TimeToRemove()) {
			tmr += Time.deltaTime;
			UpdateProgress (tmr / TimeToRemove());
			yield return null;
		}
		StartCoroutine (WorkerFinished (worker));
	}

    public override System.Collections.IEnumerator  WorkerFinished (Worker worker){
		StartCoroutine (base.WorkerFinished(worker));
		worker.CurrentState = Worker.UnitState.GoBackWithoutItem;
        worker.Run(BuildingsController.instance.GetMainBuilding());
        BuildingsController.instance.Delete(this);
		if (Tasks.instance.CheckEvent(this.GetType() + ":DELETE")) {
			icon_task_anim tmpIcon = (icon_task_anim)GetComponentInChildren(typeof(icon_task_anim));
			if (tmpIcon) StartCoroutine(tmpIcon.Delete());
		}
		// Minus one leaves this stone out of the count: with two stones found the result is 1 and
		// nothing fires; with one it is 0.
		if (Object.FindObjectsOfType(this.GetType()).Length - 1 == 0) Tasks.instance.CheckEvent(this.GetType() + ":DELETE:ALL");
		worker.WaitASec ();
		yield break;
	}

    public int TimeToRemove (){
		return _timeToRemove;
	}

    public int[] NeedToRemove (){
		return new int[]{0, 10, 10, 0};
	}
}
