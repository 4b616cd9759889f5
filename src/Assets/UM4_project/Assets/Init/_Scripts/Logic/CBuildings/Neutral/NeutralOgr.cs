/*
 * A blocking ogre that the Gryphon removes. Reaching it switches the Gryphon to Attack, and a
 * timed coroutine starts the attack effect and the ogre's fear animation. After 2 seconds the
 * coroutine drops the Gryphon to AttackIdle, fills the progress bar and finally calls
 * GryphonFinished.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System.Collections;
 
[System.Serializable]
public class NeutralOgr : Building, IBlocker
{
	private int _timeToRemove;
	
	public NeutralOgr() {}
	
	public override void  Start ()
	{
		base.Start();
		_timeToRemove = 4;
	}
	
	public override void  Initialize ()
	{
		this.Model3d = true;
	}
	
	public override void  GryphonReached ()
	{
		base.GryphonReached();
		var gryphon = UnitsController.instance.MyGryphon;
		gryphon.CurrentState = Gryphon.UnitState.Attack;
		StartCoroutine(ReturnAfterWork());
	}
	
	public override IEnumerator  ReturnAfterWork ()
	{
		var tmr = 0f;
		var AttackFX = false;
		var Away = false;
		var g = UnitsController.instance.MyGryphon;
		
		// TimeToRemove() - 1 gives 4 - 1 = 3 seconds in total.
		while (tmr < TimeToRemove() - 1)
		{
			tmr += Time.deltaTime;
			
			// tmr is already above 0 after the first frame's increment, so the effect starts at
			// once; the flag keeps it from starting again on later frames.
			if (tmr > 0 && !AttackFX)
			{
				AttackFX = true;
				StartCoroutine(g.AttackFX(this));
				
				var an = transform.GetComponentInChildren(typeof(Animator)) as Animator; an.Play("fear_sit");
			}
			
			// At 2 of the 3 seconds the Gryphon switches to AttackIdle, once.
			if (tmr > 2 && !Away)
			{
				g.CurrentState = Gryphon.UnitState.AttackIdle;
				Away = true;
			}
			
			UpdateProgress(tmr / (TimeToRemove() - 1));
			yield return null;
		}
		
		GryphonFinished();
	}
	
	public override void  GryphonFinished ()
	{
		base.GryphonFinished();
	}
	
	public override int  TimeToRemove ()
	{
		return _timeToRemove;
	}
	
	public override int[]  NeedToRemove ()
	{
		return Economics.ogr_cost;
	}
}
