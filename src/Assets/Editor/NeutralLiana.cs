/*
 * A neutral liana that is removed once it is worked on. Either Aerin or the Healer can reach it.
 * This puts that unit into its work or heal state and runs a three-second coroutine that reports
 * progress. When the coroutine ends, WaitingFor is cleared and BuildingsController deletes the
 * building. Anim1 and Anim2 play the child Animator's idle and moving states.
 */
using UnityEngine;
using System.Collections;
using System;
 
[Serializable]
public class NeutralLiana : Building, INeutral
{
	public override void Start ()
	{
		base.Start ();
	}
	public override void Initialize()
	{
	}
	public override void AerinReached()
	{
		base.AerinReached();
		Aerin a = UnitsController.instance.MyAerin;
		a.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}
	public override IEnumerator ReturnAfterWork()
	{
		float tmr = 0;
		// Both unit paths share this duration, TimeToUpgrade minus one, so 3 seconds.
		while ( tmr < TimeToUpgrade() - 1 )
		{
			tmr += Time.deltaTime;
			UpdateProgress (tmr/(TimeToUpgrade()-1));
			yield return null;
		}
		AerinFinished();
	}
	public override void AerinFinished()
	{
		base.AerinFinished();
		WaitingFor = null;
		BuildingsController.instance.Delete(this);
	}
	public override void HealerReached()
	{
		base.HealerReached();
		Healer a = UnitsController.instance.MyHealer;
		a.CurrentState = Healer.UnitState.Heal;
		StartCoroutine(ReturnAfterWork_h());
	}
	public override IEnumerator ReturnAfterWork_h()
	{
		float tmr = 0;
		while ( tmr < TimeToUpgrade() - 1 )
		{
			tmr += Time.deltaTime;
			UpdateProgress (tmr/(TimeToUpgrade()-1));
			yield return null;
		}
		HealerFinished();
	}
	public override void HealerFinished()
	{
		base.HealerFinished();
		WaitingFor = null;
		BuildingsController.instance.Delete(this);
	}

	public override void Anim1()
	{
		((Animator)transform.GetComponentInChildren(typeof(Animator))).Play("idle");
	}
	public override void Anim2()
	{
		((Animator)transform.GetComponentInChildren(typeof(Animator))).Play("moving");
	}

	public override int TimeToUpgrade()
	{
		return 4;
	}

	public override int[] NeedToUpgrade ()
	{
		// The cost sits in the third and fourth slots and is the same at every level.
		return new int[4] {0, 0, 10, 12};
	}

}
