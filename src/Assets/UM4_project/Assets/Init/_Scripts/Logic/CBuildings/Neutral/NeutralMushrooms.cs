/*
 * A neutral mushroom patch that Aerin clears. Reaching it puts her into the Work state, and a
 * timed coroutine fills the progress bar. When the timer ends, AerinFinished removes the building
 * through BuildingsController and raises task events for this type.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System.Collections;
 
[System.Serializable]
public class NeutralMushrooms : Building, INeutral
{
	public NeutralMushrooms() {}
	
	public override void  Start ()
	{
		base.Start();
	}
	
	public override void  Initialize ()
	{
	}
	
	public override void  AerinReached ()
	{
		base.AerinReached();
		var aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}
	
	public override IEnumerator  ReturnAfterWork ()
	{
		var tmr = 0f;
		// The loop runs for TimeToUpgrade() - 1 seconds, so 4 - 1 = 3 seconds, and reports
		// progress as a fraction from 0 to 1.
		while (tmr < TimeToUpgrade() - 1)
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / (TimeToUpgrade() - 1));
			yield return null;
		}
		AerinFinished();
	}
	
	public override void  AerinFinished ()
	{
		base.AerinFinished();
		this.WaitingFor = null;
		BuildingsController.instance.Delete(this);
		
		// The CheckEvent result decides whether the task icon under this building is animated
		// away.
		if (Tasks.instance.CheckEvent(GetType() + ":DELETE"))
		{
			var icon = GetComponentInChildren(typeof(icon_task_anim)) as icon_task_anim;
			
			if (icon) StartCoroutine(icon.Delete());	
		}
		
		// The count still includes this object, so a count of 1 means no other object of this type
		// was found, and the ALL event fires.
		if ((GameObject.FindObjectsOfType(GetType()) as Object[]).Length - 1 == 0)
		Tasks.instance.CheckEvent(GetType() + ":DELETE:ALL");
	}
	
	public override int  TimeToUpgrade ()
	{
		return 4;
	}
	
	public override int[]  NeedToUpgrade ()
	{
		return new int[]{0, 0, 10, 12};
	}
}
