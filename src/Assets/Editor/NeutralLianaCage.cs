/*
 * A neutral cage of lianas that Aerin clears over three visits, with one child object per level
 * from Level0 to Level3. Each visit works four seconds, raises Level and shrinks the Liana sprite.
 * Below level 3 the selection is refreshed. At level 3 BuildingsController deletes the building.
 */
using UnityEngine;
using System.Collections;
using System;
 
[Serializable]
public class NeutralLianaCage : Building, INeutral
{
	private int _timeToUpgrade;

	public override void Initialize()
	{
		AccessLevels = new int[4] {0, 1, 2, 3};
		
		Transform level0 = transform.FindChild("Level0");
		Transform level1 = transform.FindChild("Level1");
		Transform level2 = transform.FindChild("Level2");
		Transform level3 = transform.FindChild("Level3");
		ObjectLevels = new Transform[4] {level0, level1, level2, level3};
		
		Level = 0;
		LevelMax = MaxAccessLevels;

		_timeToUpgrade = 4;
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
		while ( tmr < TimeToUpgrade() )
		{
			tmr += Time.deltaTime;
			UpdateProgress (tmr/TimeToUpgrade());
			yield return null;
		}
		AerinFinished();
	}
	public override void AerinFinished()
	{
		base.AerinFinished();
		Level++;
		StartCoroutine(Anim());

		if ( Level < 3 ) BuildingsController.instance.UpdateSelect();
		else BuildingsController.instance.Delete(this);
	}
	public override IEnumerator Anim()
	{
		float from = 1;
		if ( Level == 2 ) from = 0.9f;
		else if ( Level == 3 ) from = 0.8f;
		// Each step shrinks by 0.1 from where the last one ended: level 1 goes from 1 to 0.9,
		// level 2 from 0.9 to 0.8, and level 3 from 0.8 to 0.7.
		float to = from - 0.1f;
		float tmr = 0;
		tk2dSprite spr = (tk2dSprite)transform.FindChild("Liana").GetComponent(typeof(tk2dSprite));
		while ( tmr < 1 )
		{
			// Doubling deltaTime makes the shrink take half a second.
			tmr += Time.deltaTime*2;
			float scale = Mathf.SmoothStep(from,to,tmr);
			spr.scale = new Vector3(scale,scale,1);
			yield return null;
		}
	}


	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade ()
	{
		// Once fully cleared there is nothing left to pay. Otherwise the cost of the next level
		// comes from the shared table.
		return Level == 3 ? new int[0] : Economics.dam_cost[Level+1];
	}

}
