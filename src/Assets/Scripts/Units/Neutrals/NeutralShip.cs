/*
 * A ship neutral that Aerin works on. Reaching it puts her in the Work state, a coroutine fills
 * the progress bar over TimeToUpgrade seconds, and finishing sets Level to 1. Its upgrade cost
 * comes from Economics.ship_cost.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class NeutralShip : Building, INeutral
{
	private int _timeToUpgrade;
	
	//------------------------------------------------------
	public NeutralShip()
	{
	}
	
	public override void  Initialize()
	{
		AccessLevels = new int[]{0, 1};
		ObjectLevels = null;
		Level = 0;
		LevelMax = MaxAccessLevels;
		_timeToUpgrade = 4;
	}
	
	public override void  AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin ;
		aerin.CurrentState = Aerin.UnitState.Work ;
		StartCoroutine_Auto (ReturnAfterWork ());
	}
	
	override public IEnumerator ReturnAfterWork()
	{
		float tmr = 0;
		while (tmr < TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			// With a time of 4, after 2 seconds the progress is 2 / 4 = 0.5.
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		AerinFinished();
	}
	
	public override void  AerinFinished()
	{
		base.AerinFinished();
		Level = 1;
	}
	
	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}
	
	public override int[] NeedToUpgrade()
	{
		return Economics.ship_cost;
	}
}
