/*
 * A fire blocker that a worker puts out using the WorkWater state, after the same timed work as
 * the other blockers. WorkerFinished deletes it and reports a delete event. It reports a second
 * event once no fire in the scene still has an emitting particle system. FireDown turns emission
 * off, waits five seconds and destroys the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerFire : Building, IBlocker
{
	// specific
	private int _timeToRemove = 0;

	public override void Start()
	{
		base.Start();
		_timeToRemove = 4;
	}
	
	
	public override void WorkerReached(Worker worker)
	{
		base.WorkerReached(worker);

		worker.CurrentState = Worker.UnitState.WorkWater;
		StartCoroutine(ReturnAfterWork(worker));
	}
	
	
	public override IEnumerator ReturnAfterWork(Worker worker)
	{
		float tmr = 0;
		
		while (tmr < TimeToRemove()){
			
			tmr += Time.deltaTime;
			UpdateProgress(tmr / TimeToRemove());
			yield return null;
		}
		
		StartCoroutine(WorkerFinished(worker));
	}

	public override IEnumerator WorkerFinished(Worker worker)
	{
		StartCoroutine(base.WorkerFinished(worker));
		
		worker.CurrentState = Worker.UnitState.GoBackWithoutItem;
		worker.Run(BuildingsController.instance.GetMainBuilding());
		
		BuildingsController.instance.Delete(this);
		
		
		

		Tasks.instance.CheckEvent (GetType()+":DELETE");
		// Every BlockerFire found in the scene is checked. A single emitting particle system in
		// any of them holds back the DELETE:ALL event.
		UnityEngine.Object[] objs = GameObject.FindObjectsOfType (GetType());
		Component[] epis;
		bool allDelete = true;
		foreach(UnityEngine.Object go in objs) {
			epis = ((go as BlockerFire).transform.GetComponentsInChildren(typeof(ParticleSystem)));
			foreach (ParticleSystem epi in epis){
				if (epi.enableEmission == true) allDelete = false;
			}
		}
		if (allDelete) Tasks.instance.CheckEvent (GetType()+":DELETE:ALL");

		worker.WaitASec();
		yield break;
	}

	public override IEnumerator FireDown()
	{
		Component[] epis = (transform.GetComponentsInChildren(typeof(ParticleSystem)));
		
		foreach (ParticleSystem epi in epis){
			epi.enableEmission = false;
		}
		yield return new WaitForSeconds(5);

		Destroy(gameObject);
	}
	
	public override int TimeToRemove()
	{
		return _timeToRemove;
	}
	
	public override int[] NeedToRemove()
	{
		// Putting out the fire costs five of the fourth resource slot.
		return new int[]{0, 0, 0, 5};
	}
}
