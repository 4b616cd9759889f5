/*
 * Worker-removed blocker that also pays out. After TimeToRemove seconds of progress, the worker
 * carries ResourceGet back to the main building, the crystal is deleted and the same amount is
 * credited to achievements. On level L02 it also plays that level's cutscene and may show a
 * tutorial step.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerBigCrystall : Building, IBlocker, IResource
{
    int _timeToRemove;

    public override void  Start (){
		base.Start ();
		_timeToRemove = 4;
	}

    public override void  WorkerReached ( Worker worker  ){
		base.WorkerReached (worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine (ReturnAfterWork (worker));
	}

    public virtual System.Collections.IEnumerator  ReturnAfterWork (Worker worker){
		float tmr = 0;
		while (tmr < TimeToRemove ()) {
			tmr += Time.deltaTime;
			UpdateProgress (tmr / TimeToRemove ());
			yield return null;
		}
		StartCoroutine (WorkerFinished (worker));
	}

    public override System.Collections.IEnumerator  WorkerFinished (Worker worker){
		if (LevelController.instance.LevelName == "L02")
			Cutscenes.instance.Play ("L02");
		StartCoroutine (base.WorkerFinished(worker));
		// ResourceGet builds a new array on each call, so the worker and Achievements get separate
		// arrays.
		worker.BringResourceAmount = ResourceGet ();
		worker.CurrentState = Worker.UnitState.GoBackWithItem;
        worker.Run(BuildingsController.instance.GetMainBuilding());
        BuildingsController.instance.Delete(this);
		Achievements.instance.IncResources (ResourceGet ());
		// The tutorial step shows only when the tutorial is on, the level is L02 and
		// ConnectedPoint.index is 21.
		if (Tutorial.instance.show && LevelController.instance.LevelName == "L02" && 
			ConnectedPoint.index == 21)
			Tutorial.instance.ShowL02_6 ();
		yield break;
	}

    public int TimeToRemove (){
		return _timeToRemove;
	}

    public int[] NeedToRemove (){
		return new int[]{0, 2, 0, 0};
	}

    public int[] ResourceGet (){
		return  new int[]{0, 0, 3, 0};
	}
}
