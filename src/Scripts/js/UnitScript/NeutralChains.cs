/*
 * A neutral chains object that Aerin fixes in a one-second job. Finishing it at Level 0 uses up
 * the "handle" inventory item, raises Level to 1 and adds one to the chains count on the
 * ItemPosoh5 found under BuildingsController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Object = UnityEngine.Object;
using Array = System.Array;
[Serializable]
public class NeutralChains : Building, INeutral
{
	private int _timeToUpgrade;
	public NeutralChains()
	{
	}
	public override void Start()
	{
		base.Start();
		_timeToUpgrade = 4;
	}

	public override void Initialize()
	{
		AccessLevels = new int[]{0, 1};
		Transform broken = transform.FindChild("Broken");
		Transform worked = transform.FindChild("Worked");
		// Only the first two stage slots are filled: Broken for Level 0 and Worked for Level 1.
		ObjectLevels = new Transform[]{broken, worked, null, null};
		Level = 0;
		LevelMax = MaxAccessLevels;
	}

	public override void AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine_Auto(ReturnAfterWork_a());
	}

	public override IEnumerator ReturnAfterWork_a()
	{
		float tmr = 0;
		// This timer is fixed at 1 s and does not use TimeToUpgrade, so progress equals elapsed
		// seconds.
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / 1);
			yield return null;
		}
		AerinFinished();
	}

	public override void AerinFinished()
	{
		base.AerinFinished();
		// Finishes after Level 1 change nothing, so the handle is spent and the chain counted only
		// once.
		if (Level == 0)
		{
			Inventory.instance.Del("handle");
			Level = 1;
			((ItemPosoh5)((Component)BuildingsController.instance).gameObject.GetComponentInChildren(typeof(ItemPosoh5))).chains = ((ItemPosoh5)((Component)BuildingsController.instance).gameObject.GetComponentInChildren(typeof(ItemPosoh5))).chains + 1;
		}
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		return Economics.chains_cost;
	}
}
