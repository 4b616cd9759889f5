/*
 * A stock building that gives wood to workers until a starting amount runs out. A worker that
 * arrives is set to WorkFood, and ReturnAfterWork reports progress for
 * Economics.warehouse_collect_time seconds. WorkerFinished then takes up to warehouse_generate
 * units from the stock, hands them to the worker in a four-slot resource array, sends the worker
 * to the main building and counts the haul for achievements. Level stands for "has stock": Gather
 * and SetAmount set it to 0 once the amount reaches zero, and ResourceGet then yields 0.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Warehouse : Building, IResourceStorage 
{
	private float timer;
	private int amount;

	public override void Start()
	{
		base.Start();
	}

	public override void Initialize()
	{
		AccessLevels = new int[2]{0,1};
		Transform empty 	= transform.FindChild("Empty"); 
		Transform worked 	= transform.FindChild("Worked"); 
		ObjectLevels = new Transform[4] { empty, worked, null, null };
		amount = Economics.warehouse_start_amount;
		LevelMax = MaxAccessLevels;
		// Set to 1 here, since the stock starts full.
		Level = 1;
	}
	public override void UpdateState ()
	{
	}
	public override void WorkerReached (Worker worker)
	{
		base.WorkerReached (worker);
		worker.CurrentState = Worker.UnitState.WorkFood;
		StartCoroutine(ReturnAfterWork(worker));		
	}
	public override IEnumerator ReturnAfterWork (Worker worker)
	{
		float tmr = 0;
		
		while(tmr < Economics.warehouse_collect_time)
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr/Economics.warehouse_collect_time);
			yield return null;
		}
		StartCoroutine(WorkerFinished(worker));
	}
	public override IEnumerator  WorkerFinished (Worker worker)
	{
		StartCoroutine(base.WorkerFinished (worker));
		int[] ints = new int[4];
		// Only the slot for this building's resource is filled; the other three stay 0.
		ints[Resource()] = ResourceGet();		
		worker.BringResourceAmount = ints;
		worker.CurrentState = Worker.UnitState.GoBackWithItem;
		WaitingFor = null;
		worker.Run(BuildingsController.instance.GetMainBuilding());	
		Achievements.instance.IncResources(ints);
		// base.WorkerFinished runs as its own coroutine; this method returns an empty enumerator,
		// so its own steps all run at once.
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	//IResourceStoragе
	public override int ResourceForGet()
	{
		// Reports the yield of one trip, not the remaining stock.
		return Level == 0? 0 : Economics.warehouse_generate;
	}
	public override int GetAmount (){ return amount; }
	/// <summary>
	/// Keeps Level in step with the stock.
	/// </summary>
	public override void SetAmount(int value){amount = value; Level = amount == 0 ? 0 : 1;	}
	public override bool ResourceAvailable(){ return amount > 0;}
	public virtual int ResourceGet ()
	{
		return Level != 0? Gather(Economics.warehouse_generate) : 0;
	}
	/// <summary>
	/// With amount 3 and val 5 this returns 3, leaves amount at 0 and drops Level to 0; with amount
	/// 8 it returns 5 and leaves 3.
	/// </summary>
	int Gather(int val)
	{
		int get = val;
		if(amount < get)
		{
			get = amount; 
			amount = 0;
		}
		else
			amount -= get;
		if(amount == 0) Level = 0;
		return get;
	}
	public override int Resource(){ return Economics.tree(); }
}
