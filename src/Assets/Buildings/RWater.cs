/*
 * A one-time water pickup. An arriving worker takes two units in slot 3 back to the main building,
 * then the pickup is deleted and counted for achievements; a glow child spins until then.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RWater : Building, IResource {
	
	public override void Start() {
		StartCoroutine(AnimGlow());
	}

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
	
	override public IEnumerator AnimGlow(){
		Transform glow = transform.FindChild("img_level0/glow");
		while(true){
			Quaternion rot = glow.transform.localRotation;
			Vector3 euler = rot.eulerAngles;
			// The angle is set directly from real time rather than added to, so one full turn
			// takes 36 seconds whatever the frame rate.
			euler.z = Time.realtimeSinceStartup*10;
			rot.eulerAngles = euler;
			glow.transform.localRotation = rot;
			yield return null;
		}
	}
	
	override public int[] ResourceGet() {
		return new int[]{0, 0, 0, 2};
	}
}
