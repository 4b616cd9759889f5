/*
 * A pile of sticks that a worker clears for resources. After the worker's timed work finishes,
 * WorkerFinished hands it ResourceGet's amounts to carry back to the main building. It then
 * deletes this blocker through BuildingsController and counts the same amounts toward
 * achievements.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerBulkSticks : Building, IBlocker, IResource
{
	// specific
	private int _timeToRemove = 0;
	private int _treetype = 0;
	public virtual int TreeType{
		get{
			return _treetype;
		}
		set{
			_treetype = value;
			// TreeType 0 and 1 each pick one of two images, and any other value hides both.
			transform.FindChild("imgs/img0").active = _treetype == 0;
			transform.FindChild("imgs/img1").active = _treetype == 1;
		}
	}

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
		
		worker.BringResourceAmount = ResourceGet();
		worker.CurrentState = Worker.UnitState.GoBackWithItem;
		worker.Run(BuildingsController.instance.GetMainBuilding());
		BuildingsController.instance.Delete(this);
		Achievements.instance.IncResources(ResourceGet());
		yield break;
	}
	
	public override int TimeToRemove()
	{
		return _timeToRemove;
	}
	
	public override int[] NeedToRemove()
	{
		// Clearing costs two of the second resource slot and yields three of the first, as
		// ResourceGet returns.
		return new int[]{0, 2, 0, 0};
	}
	
	public override int[] ResourceGet()
	{
		return new int[]{3, 0, 0, 0};
	}
}
