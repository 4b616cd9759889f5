/*
 * A one-time food pickup: an arriving worker is given two units in slot 1 and sent to the main
 * building, then the pickup is deleted and the amount added to achievement totals.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RFood : Building, IResource {
	
	override public void WorkerReached(Worker worker) {
		base.WorkerReached(worker);
		StartCoroutine(WorkerFinished(worker));
	}
	
	override public IEnumerator WorkerFinished(Worker worker) {
		StartCoroutine(base.WorkerFinished(worker));
		worker.BringResourceAmount = ResourceGet();
		worker.CurrentState = Worker.UnitState.GoBackWithItem;
		worker.Run(BuildingsController.instance.GetMainBuilding());
		BuildingsController.instance.Delete(this);
		Achievements.instance.IncResources(ResourceGet());
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	override public int[] ResourceGet() {
		return new int[]{0, 2, 0, 0};
	}
}
