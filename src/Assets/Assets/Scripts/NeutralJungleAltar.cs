/*
 * An altar whose altarType picks one of four upgrade costs. Initialize sets the Broken and Worked
 * children as ObjectLevels. Aerin's work runs one second less than TimeToUpgrade, then clears
 * WaitingFor and raises Level by one.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NeutralJungleAltar : Building, INeutral
{
	[Serializable]
	public enum AltarType
	{
		t1 = 0,
		t2 = 1,
		t3 = 2,
		t4 = 3
	}

	private int _timeToUpgrade;

	private AltarType _altarType;

	public NeutralJungleAltar()
	{
		// Type defaults to t1 until the altarType setter changes it.
		_altarType = AltarType.t1;
	}

	public override void Initialize()
	{
		base.AccessLevels = new int[2] { 0, 1 };
		Transform broken = base.transform.FindChild("Broken");
		Transform worked = base.transform.FindChild("Worked");
		// Broken comes first and Worked second, the same order as AccessLevels {0, 1}.
		base.ObjectLevels = new Transform[2] { broken, worked };
		base.Level = 0;
		base.LevelMax = base.MaxAccessLevels;
		_timeToUpgrade = 4;
	}

	public virtual AltarType altarType
	{
		get
		{
			return _altarType;
		}
		set
		{
			_altarType = value;
		}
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
		float tmr = 0f;
		// With _timeToUpgrade at 4 the timer ends after 3 s, and at 1.5 s the progress is 0.5.
		while (tmr < (float)(TimeToUpgrade() - 1))
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / (float)(TimeToUpgrade() - 1));
			yield return null;
		}
		AerinFinished();
	}

	public override void AerinFinished()
	{
		base.AerinFinished();
		base.WaitingFor = null;
		base.Level = base.Level + 1;
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		// t1 through t4 each get a new four-element array, and any other value gives null.
		switch (altarType)
		{
		case AltarType.t1:
			return new int[4] { 0, 0, 5, 0 };
		case AltarType.t2:
			return new int[4] { 0, 5, 0, 5 };
		case AltarType.t3:
			return new int[4] { 5, 5, 0, 5 };
		case AltarType.t4:
			return new int[4] { 5, 5, 5, 5 };
		default:
			return null;
		}
	}
}
