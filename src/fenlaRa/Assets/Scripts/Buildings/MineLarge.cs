/*
 * Models a crystal deposit holding a finite amount, which starts at
 * Economics.minelarge_start_amount. It generates nothing over time. Each worker visit runs a
 * collect timer, takes up to minelarge_generate from the store and sends the worker to the main
 * building carrying it. Level mirrors the store: 1 while anything is left, 0 once it is empty.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MineLarge : Building, IResourceStorage {

	private float timer;
	
	private int amount;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	public override void Initialize () {
		AccessLevels = new int[]{0, 1};
		ObjectLevels = new Transform[] {transform.FindChild("Empty"),
										transform.FindChild("Worked"),
										null, null};
		amount = Economics.minelarge_start_amount;
		LevelMax = MaxAccessLevels;
		Level = 1;
	}
	
	/// <summary>
	/// This stays empty because crystals come only from worker visits.
	/// </summary>
	public override void UpdateState () {
	}
	
	public override void WorkerReached(Worker worker) {
		base.WorkerReached(worker);
		worker.CurrentState = Worker.UnitState.WorkFood;
		StartCoroutine(ReturnAfterWork(worker));
	}
	
	public override IEnumerator ReturnAfterWork (Worker worker) {
        float tmr = 0;
        while (tmr < Economics.minelarge_collect_time) {
            tmr += Time.deltaTime;
			UpdateProgress(tmr/Economics.minelarge_collect_time);
            yield return 0;
		}
		StartCoroutine(WorkerFinished(worker));
	}
	
	public override IEnumerator WorkerFinished (Worker worker) {
		StartCoroutine(base.WorkerFinished(worker));
		// There are four slots, one per resource index; only the crystal slot is filled, so
		// Resource() must be below 4.
		int[] arr = new int[4];
		arr[Resource()] = ResourceGet();
		worker.BringResourceAmount = arr;
		worker.CurrentState = Worker.UnitState.GoBackWithItem;
		WaitingFor = null;
		worker.Run(BuildingsController.instance.GetMainBuilding());
		// The collected amount is also reported to Achievements.
		Achievements.instance.IncResources(arr);
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	#region IResourceStorage implementation

	public override int ResourceForGet ()
	{
		return (Level==0)? 0 : Economics.minelarge_generate;
	}

	public override int GetAmount ()
	{
		return amount;
	}

	public override void SetAmount (int value)
	{
		amount = value;
		// Keeps Level in step with the store, so an empty deposit reads as Level 0.
		Level = (amount == 0)? 0 : 1;
	}

	public override bool ResourceAvailable ()
	{
		return amount>0;
	}

	public virtual int ResourceGet ()
	{
		int amt;
		if (Level == 0) amt = 0;
		else{
		int g = Economics.minelarge_generate;
		// Takes the smaller of the yield and what is left: with amount 3 and yield 5, it returns
		// 3, empties the store and drops Level to 0.
		if (amount<g) {
			g = amount;
			amount = 0;
		}
		else
			amount-=g;
		if (amount == 0) Level = 0;
		amt = g;
		}
		return amt;
	}

	public override int Resource ()
	{
		return Economics.crystall();
	}

	#endregion
}
