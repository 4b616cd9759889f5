/*
 * Clears a neutral weed obstacle, either by Aerin or by the Healer. Each path runs a progress loop
 * of TimeToUpgrade minus one seconds and then raises Level from 0 to 1. When UpdateLevelState runs
 * at Level 1, it fires three away triggers on the first Animator among the children and deletes
 * the building a second later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralBigWeed : Building, INeutral {

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	public override void Initialize () {
		// Changes are shown through an Animator, and no ObjectLevels are set here.
		Model3d = true;
		AccessLevels = new int[]{0, 1};
		Level = 0;
	}
	
	public override void UpdateLevelState ()
	{
		base.UpdateLevelState ();
		if (Level==1) {
			((Animator)this.transform.GetComponentInChildren(typeof(Animator))).SetTrigger("away1");
			((Animator)this.transform.GetComponentInChildren(typeof(Animator))).SetTrigger("away2");
			((Animator)this.transform.GetComponentInChildren(typeof(Animator))).SetTrigger("away3");
			StartCoroutine(LateDelete());
		}
	}
	
	public override IEnumerator LateDelete () {
		// The one-second wait lets the away animations play before BuildingsController removes the
		// building.
		yield return new WaitForSeconds(1);
		BuildingsController.instance.Delete(this);
	}

	public override void AerinReached ()
	{
		base.AerinReached ();
		Aerin aer = UnitsController.instance.MyAerin;
		aer.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}
	
	public override IEnumerator ReturnAfterWork ()
	{
        float tmr = 0;
        // The loop lasts 9 - 1 = 8 seconds, and dividing by the same value keeps progress in 0..1.
        while (tmr < TimeToUpgrade()-1) {
            tmr += Time.deltaTime;
			UpdateProgress(tmr/(TimeToUpgrade()-1));
            yield return 0;
		}
		AerinFinished();
	}
	
	public override void AerinFinished ()
	{
		base.AerinFinished ();
		WaitingFor = null;
		Level += 1;
	}

	public override void HealerReached ()
	{
		base.HealerReached ();
		Healer heal = UnitsController.instance.MyHealer;
		heal.CurrentState = Healer.UnitState.Heal;
		StartCoroutine(ReturnAfterWork_h());
	}
	
	public override IEnumerator ReturnAfterWork_h ()
	{
        float tmr = 0;
        // The Healer path mirrors the Aerin loop and ends in the same level change.
        while (tmr < TimeToUpgrade()-1) {
            tmr += Time.deltaTime;
			UpdateProgress(tmr/(TimeToUpgrade()-1));
            yield return 0;
		}
		HealerFinished();
	}
	
	public override void HealerFinished ()
	{
		base.HealerFinished ();
		WaitingFor = null;
		Level += 1;
	}
	
	public override int TimeToUpgrade ()
	{
		return 9;
	}
	
	public override int[] NeedToUpgrade ()
	{
		return new int[]{0, 10, 20, 20};
	}
}
