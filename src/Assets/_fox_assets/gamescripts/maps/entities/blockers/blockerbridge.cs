/*
 * A bridge blocker that a worker repairs rather than removes. BridgeType shows one visual variant
 * under both the Broken and Worked children and sizes the collider to match. WorkerReached puts
 * the worker into its work state and starts ReturnAfterWork, which counts up to TimeToRemove while
 * reporting progress, then starts WorkerFinished. WorkerFinished sends the worker back to the main
 * building, raises Level from 0 to 1 and starts AnimFade, which cross-fades the Broken sprites out
 * and the Worked sprites in.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerBridge : Building, IBlocker
{
	// specific
	private int _bridgetype = 0;
	private int _timeToRemove = 0;
	public virtual int BridgeType{
		get{
			return _bridgetype;
		}
		set{
			_bridgetype = value;
			
			// Each variant child is active only when its index matches, so a value outside 0 to 5
			// leaves every variant hidden.
			transform.FindChild("Broken/wood").active = _bridgetype == 0;
			transform.FindChild("Worked/wood").active = _bridgetype == 0;
			transform.FindChild("Broken/stone").active = _bridgetype == 1;
			transform.FindChild("Worked/stone").active = _bridgetype == 1;
			transform.FindChild("Broken/stone2").active = _bridgetype == 2;
			transform.FindChild("Worked/stone2").active = _bridgetype == 2;
			transform.FindChild("Broken/stone3").active = _bridgetype == 3;
			transform.FindChild("Worked/stone3").active = _bridgetype == 3;
			transform.FindChild("Broken/stone4").active = _bridgetype == 4;
			transform.FindChild("Worked/stone4").active = _bridgetype == 4;
			transform.FindChild("Broken/L29").active = _bridgetype == 5;
			transform.FindChild("Worked/L29").active = _bridgetype == 5;

			(transform.FindChild("_colliders/c0").GetComponent(typeof(BoxCollider)) as BoxCollider).size = _bridgetype == 1 ? new Vector3 (175, 115, 1) : new Vector3 (115, 75, 1);
		}
	}
	
	public override void Start()
	{
		base.Start();
		_timeToRemove = 4;
	}
	
	public override void Initialize()
	{
		AccessLevels = new int[]{0, 1};
		
		Transform scene1 = transform.FindChild ("Broken");
		
		Transform scene2 = transform.FindChild ("Worked");
		// Index 0 is the Broken visual and index 1 the Worked one, so Level doubles as an index
		// into this array.
		ObjectLevels = new Transform[] { scene1, scene2, null, null};

		Level = 0;
		LevelMax = MaxAccessLevels;
	}
	
	public override void WorkerReached(Worker worker)
	{
		base.WorkerReached(worker);

		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}


	public override IEnumerator AnimFade( )
	{
		// Level must be at least 1. WorkerFinished sets it to 1 first, so this fades index 0 into
		// index 1.
		int oldLevel = Level - 1;
		int newLevel = Level;
		ObjectLevels[oldLevel].active = true;

		Component[] broken = (Component[])ObjectLevels[oldLevel].GetComponentsInChildren(typeof(tk2dSprite), true);
		Component[] worked = (Component[])ObjectLevels[newLevel].GetComponentsInChildren(typeof(tk2dSprite), true);

		Component[] broken_ = (Component[])ObjectLevels[oldLevel].GetComponentsInChildren(typeof(SpriteRenderer), true);
		Component[] worked_ = (Component[])ObjectLevels[newLevel].GetComponentsInChildren(typeof(SpriteRenderer), true);

		tk2dSprite spr = null;
		SpriteRenderer spr_ = null;
		Color col;


		float tmr = 0;
		
		// The fade lasts about a second. At tmr 0.25 the broken sprites have alpha 0.75 and the
		// worked ones 0.25.
		while (tmr <1){
			
			tmr += Time.deltaTime;
			foreach (tk2dSprite p in broken){
				spr = ((p as tk2dSprite) as tk2dSprite);
				col = spr.color;
				col.a = 1 - tmr;
				spr.color = col;
			}
			foreach (tk2dSprite p in worked){
				spr = ((p as tk2dSprite) as tk2dSprite);
				col = spr.color;
				col.a = tmr;
				spr.color = col;
			}
			foreach (SpriteRenderer p in broken_){
				spr_ = ((p as SpriteRenderer) as SpriteRenderer);
				col = spr_.color;
				col.a = 1 - tmr;
				spr_.color = col;
			}
			foreach (SpriteRenderer p in worked_){
				spr_ = ((p as SpriteRenderer) as SpriteRenderer);
				col = spr_.color;
				col.a = tmr;
				spr_.color = col;
			}
			yield return null;
		}
		
		ObjectLevels[oldLevel].active = false;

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
		WaitingFor = null;
		
		worker.CurrentState = Worker.UnitState.GoBackWithoutItem;
		worker.Run(BuildingsController.instance.GetMainBuilding());
		Level = 1;
		
		StartCoroutine(AnimFade());
		
		BuildingsController.instance.UpdateSelect();


		worker.WaitASec();
		yield break;
	}
	
	public override int TimeToRemove()
	{
		return _timeToRemove;
	}
	
	public override int[] NeedToRemove()
	{
		// Type 3 has its own fixed cost, and all other types use the shared Economics bridge cost.
		if (_bridgetype != 3) return Economics.blocker_bridge_cost; else return new int[]{20, 0, 0, 0};
	}
}
