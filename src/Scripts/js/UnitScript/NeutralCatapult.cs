/*
 * A neutral catapult plays its attack animation on a loop while broken, and Aerin repairs it with
 * a timed pickup. Start launches the Anim loop. AerinReached starts the ReturnAfterWork timer,
 * which then calls AerinFinished to set Level 1. Once every catapult under the level controller is
 * repaired, a task event is raised.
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
public class NeutralCatapult : Building, INeutral
{
	private int _timeToUpgrade;
	public NeutralCatapult()
	{
	}
	public override void Start()
	{
		base.Start();
		_timeToUpgrade = 4;
		StartCoroutine_Auto(Anim());
	}

	public override void Initialize()
	{
		Model3d = true;
		Level = 0;
		AccessLevels = new int[]{0, 1};
	}

	public override IEnumerator Anim()
	{
		Animator animator = (Animator)GetComponentInChildren(typeof(Animator));
		ParticleSystem fx = (ParticleSystem)GetComponentInChildren(typeof(ParticleSystem));
		// Each cycle lasts 3 s, then 1.35 s, then a random 0 to 2 s. The loop ends at the first
		// check that finds Level above 0.
		while (true)
		{
			yield return new WaitForSeconds(3);
			if (Level == 0) animator.Play("attack"); else {
				break;
			}
			yield return new WaitForSeconds(1.35f);
			// Level is checked again because the repair can finish during the 1.35 s wait.
			if (Level == 0) fx.Play();
			yield return new WaitForSeconds(UnityEngine.Random.value * 2);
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
		float tmr = 0;
		// Progress is tmr divided by 4, so after 2 s of frames UpdateProgress gets 0.5. The last
		// frame can push it slightly over 1.
		while (tmr < TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		AerinFinished();
	}

	public override void AerinFinished()
	{
		base.AerinFinished();
		Level = 1;
		((Animator)GetComponentInChildren(typeof(Animator))).Play("idle");
		Component[] catapults = LevelController.instance.GetComponentsInChildren(typeof(NeutralCatapult));
		bool allRepaired = true;
		// A single catapult still at Level 0 is enough to hold back the event.
		for (int i = 0; i < catapults.Length; i++) if (((NeutralCatapult)catapults[i]).Level == 0) allRepaired = false;
		if (allRepaired) Tasks.instance.CheckEvent(RuntimeServices.op_Addition(this.GetType(), ":DELETE:ALL"));
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		return Economics.geyser_cost;
	}
}
