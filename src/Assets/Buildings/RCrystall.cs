/*
 * A one-time crystal pickup. An arriving worker is loaded with two units in slot 2 and sent back
 * to the main building, then the pickup is deleted and the amount counted for achievements; a glow
 * sprite pulses until then.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RCrystall : Building, IResource {
	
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
		tk2dSprite glow = (tk2dSprite)transform.FindChild("img_level0/glow").GetComponent(typeof(tk2dSprite));
		while(true){
			Color col = glow.color;
			// Alpha swings between 0.5 and 1.0 about every 3.14 seconds of real time, so time
			// scale does not affect it.
			col.a = 0.75f + Mathf.Sin(Time.realtimeSinceStartup*2)*0.25f;
			glow.color = col;
			yield return null;
		}
	}
	
	override public int[] ResourceGet() {
		return new int[]{0, 0, 2, 0};
	}
}
