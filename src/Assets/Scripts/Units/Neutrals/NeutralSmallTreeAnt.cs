/*
 * A small tree ant neutral that Aerin works on for three seconds. Finishing raises Level, and at
 * level 1 UpdateLevelState plays the away animation and removes the building a second later
 * through BuildingsController.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class NeutralSmallTreeAnt : Building, INeutral
{
	
	//------------------------------------------------------
	public NeutralSmallTreeAnt()
	{
	}
	
	public override void  Start()
	{
		base.Start();
	}
	
	public override void  Initialize()
	{
		Model3d = true;
		AccessLevels = new int[]{0, 1};
		Level = 0;
	}
	
	public override void  UpdateLevelState()
	{
		base.UpdateLevelState();
		
		if (Level == 1)
		{
            Animator anim = transform.GetComponentInChildren (typeof(Animator)) as Animator; anim.Play ("away");
			StartCoroutine_Auto (LateDelete());
		}
	}
	
	public override IEnumerator LateDelete()
	{
		// The one-second delay lets the away animation play before the building is deleted.
		yield return new WaitForSeconds(1);
		BuildingsController.instance.Delete(this);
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
		// Work lasts one second less than TimeToUpgrade: 4 - 1 = 3 seconds, with progress tmr / 3.
		while (tmr < TimeToUpgrade() - 1)
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / (TimeToUpgrade() - 1));
			yield return null;
		}
		AerinFinished();
	}
	
	public override void  AerinFinished()
	{
		base.AerinFinished();
		WaitingFor = null ;
		Level = Level + 1;
	}
	
	public override int TimeToUpgrade()
	{
		return 4;
	}
	
	public override int[] NeedToUpgrade()
	{
		// The upgrade cost is fixed here rather than read from Economics.
		return new int[]{0, 8, 12, 0};
	}
}
