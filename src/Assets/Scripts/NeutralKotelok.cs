/*
 * A pickup spot. Aerin arriving puts her in Pickup, and after a 4-second timer Level rises by one.
 * UpdateLevelState shows the food child only while Level is exactly 1, so a second completion
 * hides it again. The cost is fixed at {0, 20, 0, 20}.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NeutralKotelok : Building, INeutral
{
	private int _timeToUpgrade;

	public override void Start()
	{
		base.Start();
		// The timer length is set in Start, while Level and AccessLevels are set in Initialize.
		_timeToUpgrade = 4;
	}

	public override void Initialize()
	{
		base.Level = 0;
		base.AccessLevels = new int[2] { 0, 1 };
	}

	public override void AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Pickup;
		StartCoroutine_Auto(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork()
	{
		float tmr = 0f;
		while (tmr < (float)TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / (float)TimeToUpgrade());
			yield return null;
		}
		AerinFinished();
	}

	public override void UpdateLevelState()
	{
		// The base state update runs first, and then the food child is toggled from the current
		// Level.
		base.UpdateLevelState();
		((Component)base.transform.FindChild("bowler_parent/bowler_food_parent")).active = base.Level == 1;
	}

	public override void AerinFinished()
	{
		base.AerinFinished();
		base.Level = base.Level + 1;
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		return new int[4] { 0, 20, 0, 20 };
	}
}
