/*
 * A neutral altar that Aerin cleans. AerinReached starts a 4-second ReturnAfterWork timer, and
 * AerinFinished then raises Level by one for each completed job.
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
public class NeutralCleanAltar : Building, INeutral
{
	private int _timeToUpgrade;
	public NeutralCleanAltar()
	{
	}
	public override void Start()
	{
		base.Start();
		_timeToUpgrade = 4;
	}

	public override void Initialize()
	{
		Level = 0;
		AccessLevels = new int[]{0, 1};
	}

	public override void AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine_Auto(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork()
	{
		float tmr = 0;
		while (tmr < TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			// With the 4 s time, UpdateProgress gets tmr/4, for example 0.25 after 1 s.
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		AerinFinished();
	}

	public override void AerinFinished()
	{
		base.AerinFinished();
		Level = Level + 1;
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		// A new array is built on each call, so a caller that edits it does not change later
		// costs.
		return new int[]{10, 10, 0, 0};
	}
}
