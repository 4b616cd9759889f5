/*
 * Turns a frozen waterfall into a running one. When Aerin arrives, the thaw animation and a
 * 4-second work timer start together. Finishing the timer raises Level by one, and once Level is 1
 * the cost becomes four zeros.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NeutralIceWaterfall : Building, INeutral
{
	private int _timeToUpgrade;

	public override void Start()
	{
		base.Start();
		_timeToUpgrade = 4;
		base.Level = 0;
		base.AccessLevels = new int[2] { 0, 1 };
	}

	public override void AerinReached()
	{
		base.AerinReached();
		// Anim and ReturnAfterWork run side by side, so the visuals never wait for the timer.
		StartCoroutine_Auto(Anim());
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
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
		base.Level = base.Level + 1;
	}

	public override IEnumerator Anim()
	{
		tk2dSprite q1 = (tk2dSprite)((Component)base.transform.FindChild("Broken/q1")).GetComponent(typeof(tk2dSprite));
		tk2dSprite q2 = (tk2dSprite)((Component)base.transform.FindChild("Broken/q2")).GetComponent(typeof(tk2dSprite));
		float tmr = 0f;
		while (tmr < 1f)
		{
			// At 0.25 per second the animation lasts about 4 s, the same as the timer, and q1
			// fades across the whole span.
			tmr += Time.deltaTime * 0.25f;
			Color color1 = q1.color;
			color1.a = Mathf.Lerp(1f, 0f, tmr);
			q1.color = color1;
			// In the second half the emitter turns on and q2 fades at double rate, so tmr 0.75
			// gives alpha 0.5 and tmr 1 gives 0. The Broken animation starts if it is not already
			// playing.
			if (!(tmr <= 0.5f))
			{
				((ParticleEmitter)((Component)base.transform.FindChild("Worked/WaterFall")).GetComponent(typeof(ParticleEmitter))).emit = true;
				Color color2 = q2.color;
				color2.a = Mathf.Lerp(1f, 0f, (tmr - 0.5f) * 2f);
				q2.color = color2;
				if (!((Component)base.transform.FindChild("Broken")).animation.isPlaying)
				{
					((Component)base.transform.FindChild("Broken")).animation.Play();
				}
			}
			yield return null;
		}
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		// Level 1 costs nothing. Any other level returns icewaterfall_cost.
		return (base.Level == 1) ? new int[4] : Economics.icewaterfall_cost;
	}
}
