/*
 * Models a three-level neutral object: level 0 shows the "Broken" child, levels 1 and 2 share
 * "Worked", and level 2 adds "Fire". A worker or Aerin that reaches it works for TimeToUpgrade
 * seconds, which is 9 as set in Start. Progress is reported each frame during the work, and then
 * Level goes up by one. On the worker path the worked sprite also fades in. Only level 0 has a
 * cost.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NeutralSnop : Building, INeutral
{
	int _timeToUpgrade;
	tk2dSprite spr;
	public override void Start ()
	{
		base.Start();
		_timeToUpgrade = 9;
	}
	public override void Initialize ()
	{
		Level = 0;
		AccessLevels = new int[]{0,1,2};
		var broken = transform.FindChild("Broken");
		var worked = transform.FindChild("Worked");

		// The index is the level, so levels 1 and 2 map to the same Worked transform.
		ObjectLevels = new Transform[]{broken, worked, worked};
		StartCoroutine(Anim());

	}
	public override IEnumerator Anim ()
	{
		var root = transform.FindChild("Broken");
		spr = (tk2dSprite)root.FindChild("img").GetComponent(typeof(tk2dSprite));
		while (true)
		{
			if(root.active)
			{
				var scale = 0.8f+Mathf.Sin(Time.realtimeSinceStartup*5)*0.05f;
				spr.scale = new Vector3(scale, scale, 1);
				spr.transform.Rotate(0,0,Time.deltaTime*20);
			}
			yield return null;
		}
	}
	public override void UpdateLevelState()
	{
		base.UpdateLevelState();
		
		var objectBroken = transform.FindChild("Broken");
		var objectWorked = transform.FindChild("Worked");
		var objectFire = transform.FindChild("Fire");

		objectBroken.active = Level==0; 
		objectWorked.active = Level>0; 
		objectFire.active = Level==2; 

		var workedSprite = objectWorked.GetChild(0).GetComponent<tk2dSprite>();
		var workedColor = workedSprite.color;
		// Alpha is set back to 1 on both sprites, which undoes any partial fade.
		workedColor.a = 1;
		workedSprite.color = workedColor;
		var brokenSprite = objectBroken.GetChild(0).GetComponent<tk2dSprite>();
		var brokenColor = brokenSprite.color;
		brokenColor.a = 1;
		brokenSprite.color = brokenColor;
	}
	public override void WorkerReached (Worker worker)
	{
		base.WorkerReached(worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}
	public override IEnumerator AnimFade ()
	{
		ObjectLevels[1].active = true;
		var snop = (tk2dSprite)transform.FindChild("Worked").GetChild(0).GetComponent(typeof(tk2dSprite));
		var tmr = 0.0f;
		// Alpha follows elapsed time, so the sprite goes from transparent to opaque over about one
		// second.
		while(tmr<1)
		{
			tmr += Time.deltaTime;
			var color = snop.color;
			color.a = tmr;
			snop.color = color;
			yield return null;
		}		
	}
	public override IEnumerator ReturnAfterWork (Worker worker)
	{
		var tmr = 0.0f;
		while (tmr<TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			// Progress is elapsed time over the total: for example, 4.5 s of 9 gives 0.5.
			UpdateProgress(tmr/TimeToUpgrade());
			yield return null;
		}
		StartCoroutine(WorkerFinished(worker));
	}
	public override IEnumerator WorkerFinished (Worker worker)
	{
		StartCoroutine(base.WorkerFinished(worker));
		WaitingFor = null;
		WaitASec(worker);
		Level +=1;
		StartCoroutine(AnimFade());
		// This method is not an iterator, so its body runs in full when called and the returned
		// enumerator ends at once.
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override void AerinReached ()
	{
		base.AerinReached();
		var aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Pickup;
		StartCoroutine(ReturnAfterWork());
	}
	public override IEnumerator ReturnAfterWork ()
	{
		
		var tmr = 0.0f;
		while (tmr<TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr/TimeToUpgrade());
			yield return null;
		}
		AerinFinished();
	}
	public override void AerinFinished ()
	{
		base.AerinFinished();
		Level +=1;
	}
	
	public override int TimeToUpgrade ()
	{
		return _timeToUpgrade;
	}
	public override int[] NeedToUpgrade ()
	{
		// Only the step up from level 0 costs anything: 20 in the first entry. Later upgrades cost
		// nothing.
		return Level!=0 ? new int[4] : new int[]{20,0,0,0};
	}
}
