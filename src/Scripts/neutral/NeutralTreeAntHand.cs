/*
 * A building that Aerin works on for eight seconds and then deletes itself. A nonzero hand value
 * also fires a matching animator trigger on the Level39 map. When exactly one such object is left
 * in the level, a cinema plays.
 */
using UnityEngine;
using System.Collections;
public class NeutralTreeAntHand : Building, INeutral {
	public int hand=0;
	public NeutralTreeAntHand(){
	}
	public override void Initialize(){
		hand=0;
	}
	public override void AerinReached(){
		base.AerinReached();
		var aerin=UnitsController.instance.MyAerin;
		aerin.CurrentState=Aerin.UnitState.Work;
		StartCoroutine( ReturnAfterWork() );
	}
	public override IEnumerator ReturnAfterWork(){
		var tmr=0f;
		// The loop runs for TimeToUpgrade()-1, which is 8 seconds, so after 4 seconds the progress
		// is 4/8 = 0.5.
		while (tmr<this.TimeToUpgrade()-1) {
			tmr+=Time.deltaTime;
			this.UpdateProgress(tmr/(this.TimeToUpgrade()-1));
			yield return null;
		}
		this.AerinFinished();
	}
	public override void AerinFinished(){
		base.AerinFinished();
		this.WaitingFor=null;
		BuildingsController.instance.Delete(this);
// Initialize sets hand to 0, and with hand at 0 only the deletion happens; hand 2 would fire
// trigger "hand2".
if((hand==0)) return;
		var arr=LevelController.instance.GetComponentsInChildren(typeof(NeutralTreeAntHand));
		var lvl39=LevelController.instance.transform.FindChild("Map/Level39");
		if (lvl39 && lvl39.active) ((Animator)lvl39.GetComponentInChildren(typeof(Animator))).SetTrigger("hand"+hand);
		if (arr.Length==1) {
			this.LateCinema();
			if (Tasks.instance.CheckEvent("NeutralTreeAntHand:KILL")) {
			}
		}
	}
	public virtual void LateCinema(){
		CinemaController.instance.Show("treant_kill");
	}
	public override int TimeToUpgrade(){
		return 9;
	}
	public override int[] NeedToUpgrade(){
		return new int[] {
			0,
			10,
			20,
			20};
	}
}
