/*
 * A neutral leaf that Aerin upgrades step by step from level 0 to 3. Each visit works three
 * seconds while reporting progress, then raises Level by one. Reaching level 3 fires the grow
 * trigger on the child Animator.
 */
using UnityEngine;
using System.Collections;
using System;
 
[Serializable]
public class NeutralLeaf : Building, INeutral
{
	public override void Start ()
	{
		base.Start ();
	}
	public override void Initialize()
	{
		Model3d = true;
		AccessLevels = new int[4] {0, 1, 2, 3};
		Level = 0;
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
		// Work lasts TimeToUpgrade minus one, so 3 seconds, with progress going from 0 to 1.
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
		Level++;
		if ( Level == 3 ) ((Animator)GetComponentInChildren(typeof(Animator))).SetTrigger("grow");
	}

	public override int TimeToUpgrade()
	{
		return 4;
	}

	public override int[] NeedToUpgrade ()
	{
		switch ( Level )
		{
			case 0:
				return new int[4] {0, 0, 0, 10};
			case 1:
				return new int[4] {0, 0, 0, 15};
			case 2:
				return new int[4] {0, 0, 0, 20};
		}
		return null;
	}

}
