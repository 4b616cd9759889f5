/*
 * A snow-covered neutral obstacle that a worker clears in TimeToUpgrade seconds, which is 4 as set
 * in Start. Its snow sprite fades out while the work runs. The stoneblocker and lavina properties
 * toggle child objects and decide the outcome. With stoneblocker set, the object stays and moves
 * to level 1; otherwise it is deleted.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NeutralSnow : Building, INeutral
{
	bool _stoneblocker;
	bool _lavina;
	int _timeToUpgrade;
	public override void Start ()
	{
		base.Start();
		_timeToUpgrade = 4;
	}
	public override void Initialize ()
	{
		AccessLevels = new int[]{0,1};
		Level = 0;
	}
	public virtual bool stoneblocker {
		get {
			return _stoneblocker;
		}
		set {
			_stoneblocker = value;
			transform.FindChild("Broken/stone").active = _stoneblocker;
		}
	}
	public virtual bool lavina {
		get {
			return _lavina;
		}
		set {
			_lavina = value;
			if(_lavina)
				stoneblocker = false;
			transform.FindChild("Broken/snow").active = !_lavina;
		}
	}
	
	public virtual IEnumerator AnimLavina ()
	{
		transform.FindChild("lavina").active = true;
		yield return new WaitForSeconds(3.1f);
		transform.FindChild("Broken/snow").active = true;
		transform.FindChild("lavina").active = false;

	}
	public override void WorkerReached (Worker worker)
	{
		base.WorkerReached(worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}
	public override IEnumerator ReturnAfterWork (Worker worker)
	{
		var tmr = 0.0f;
		var spr = (tk2dSprite)transform.FindChild("Broken/snow").GetComponent(typeof(tk2dSprite));
		while (tmr<TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr/TimeToUpgrade());
			var color = spr.color;
			// Alpha falls as progress rises: after 2 s of 4 it is 0.5.
			color.a = 1-tmr/TimeToUpgrade();
			spr.color = color;
			yield return null;
		}
		StartCoroutine(WorkerFinished(worker));
	}
	public override IEnumerator WorkerFinished (Worker worker)
	{
		StartCoroutine(base.WorkerFinished(worker));
		WaitingFor = null;
		worker.CurrentState = Worker.UnitState.GoBackWithoutItem;
		worker.WaitASec();
		if(stoneblocker)
		{
			Level = 1;
			BuildingsController.instance.UpdateSelect();
		}else{
			// Deletion waits one frame in del, so it happens after this call returns.
			StartCoroutine(del());
		}
		return UnityRuntimeServices.EmptyEnumerator;
	}
	public virtual IEnumerator del()
	{
		yield return null;
		BuildingsController.instance.Delete(this, true);
	}

	public override int TimeToUpgrade ()
	{
		return _timeToUpgrade;
	}
	public override int[] NeedToUpgrade ()
	{
		// While lavina is set, clearing costs 20 each in the third and fourth entries; otherwise
		// it costs nothing.
		return lavina ? new int[]{0,0,20,20} : new int[4];
	}
}
