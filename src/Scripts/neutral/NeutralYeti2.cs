/*
 * A three-level neutral that Aerin talks to. Each visit puts her in the Speak state, waits, then
 * clears WaitingFor and raises Level by one. Anim1 and Anim2 switch the child Animator between
 * idle and moving.
 */
using UnityEngine;
using System.Collections;
public class NeutralYeti2 : Building, INeutral {
	public NeutralYeti2(){
	}
	public override void Start(){
		base.Start();
	}
	public override void Initialize(){
		this.Model3d=true;
		this.AccessLevels=new int[] {
			0,
			1,
			2};
		this.Level=0;
	}
	public override void AerinReached(){
		base.AerinReached();
		var aerin=UnitsController.instance.MyAerin;
		aerin.CurrentState=Aerin.UnitState.Speak;
		StartCoroutine( ReturnAfterWork() );
	}
	public override IEnumerator ReturnAfterWork(){
		// TimeToUpgrade is 1, so the talk lasts one second.
		yield return new WaitForSeconds(this.TimeToUpgrade());
		this.AerinFinished();
	}
	public override void AerinFinished(){
		base.AerinFinished();
		this.WaitingFor=null;
		this.Level=this.Level+1;
	}
	public override void Anim1(){
		((Animator)transform.GetComponentInChildren(typeof(Animator))).Play("idle");
	}
	public override void Anim2(){
		((Animator)transform.GetComponentInChildren(typeof(Animator))).Play("moving");
	}
	public override int TimeToUpgrade(){
		return 1;
	}
	public override int[] NeedToUpgrade(){
		return new int[4];
	}
}
