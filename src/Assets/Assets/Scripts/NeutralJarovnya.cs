/*
 * Pulses its sprite from Start onward. When Aerin arrives she switches to Pickup, and after a
 * 2-second timer "fakel" goes into the Inventory. Level is only set to 0 and never changes here,
 * and the cost is four zeros.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NeutralJarovnya : Building, INeutral
{
	private int _timeToUpgrade;

	public override void Start()
	{
		base.Start();
		_timeToUpgrade = 2;
		StartCoroutine_Auto(Anim());
	}

	public override void Initialize()
	{
		base.Level = 0;
	}

	public override IEnumerator Anim()
	{
		tk2dSprite spr = (tk2dSprite)((Component)base.transform.FindChild("jarovnya")).GetComponent(typeof(tk2dSprite));
		while (true)
		{
			Color color = spr.color;
			// Alpha swings between 0.5 and 1.0 with a period of about 1.26 s (2π/5). Because it
			// uses realtimeSinceStartup, Time.timeScale does not affect it.
			color.a = 0.75f + Mathf.Sin(Time.realtimeSinceStartup * 5f) * 0.25f;
			spr.color = color;
			yield return null;
		}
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

	public override void AerinFinished()
	{
		base.AerinFinished();
		// Each completed pickup adds one item, and nothing here blocks repeating it.
		Inventory.instance.Add("fakel");
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		return new int[4];
	}
}
