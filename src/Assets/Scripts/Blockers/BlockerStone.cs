/*
 * Stone blocker that a Worker clears in TimeToRemove() seconds (4 after Start), with progress
 * reported each frame. The worker then returns empty-handed to the main building and the stone is
 * deleted.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class BlockerStone : Building, IBlocker
{
	private int _timeToRemove;

	public override void Start()
	{
		base.Start();
		_timeToRemove = 4;
	}
	public override void WorkerReached(Worker worker)
	{
		base.WorkerReached(worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}
	public override System.Collections.IEnumerator ReturnAfterWork(Worker worker)
	{
		float tmr = 0f;
		while (tmr < (float)TimeToRemove())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / (float)TimeToRemove());
			yield return null;
		}
		StartCoroutine(WorkerFinished(worker));
	}
	public override System.Collections.IEnumerator WorkerFinished(Worker worker)
	{
		StartCoroutine(base.WorkerFinished(worker));
		worker.CurrentState = Worker.UnitState.GoBackWithoutItem;
		worker.Run(BuildingsController.instance.GetMainBuilding());
		BuildingsController.instance.Delete(this);
		worker.WaitASec();
		// Not an iterator: all the work runs when the method is called, and the empty enumerator
		// makes StartCoroutine finish at once.
		return UnityRuntimeServices.EmptyEnumerator;
	}
	public override int TimeToRemove()
	{
		return _timeToRemove;
	}
	public override int[] NeedToRemove()
	{
		return new int[4] { 0, 4, 4, 0 };
	}
}
