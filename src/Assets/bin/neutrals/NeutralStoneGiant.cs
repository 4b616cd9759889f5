/*
 * A neutral stone giant that Aerin wakes. Initialize puts a character icon under its "icons"
 * child. When Aerin arrives she speaks, and once the dialogue window closes the giant plays its
 * wake-up music, animation and particles and moves to Level 1. Its upgrade cost comes from
 * Economics.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class NeutralStoneGiant : Building, INeutral {
	private int _timeToUpgrade;
	public NeutralStoneGiant () {}
	public override void Start () {
		base.Start();
		// The upgrade time is set in Start, not Initialize, so TimeToUpgrade returns 0 until Start
		// has run.
		_timeToUpgrade= 4;
	}
	public override void Initialize () {
		Transform t= transform.FindChild("icons");
		icon_pers_anim script= null;	
		Transform i = null;
		
		// The icon is cloned from the shared UI prefab and placed at the local origin of the
		// "icons" child.
		i= ((GameObject)Instantiate(iUI.instance.icon_pers)).transform;
		i.parent= t;
		i.localPosition= new Vector3(0, 0, 0);
		script= (icon_pers_anim)i.GetComponent(typeof(icon_pers_anim));
		script.SetAerin();
		script.SetTargetIcon();
		
		Model3d= true;
		AccessLevels= new int[2] {0, 1};
		Level= 0;
	}
	public override void UpdateLevelState () {
		base.UpdateLevelState();
		// The Level 1 branch does nothing, so idle2 is started only by AnimTransform.
		if(Level==0)
			transform.FindChild("ModelHolder").GetChild(0).animation.Play("idle1");
		else if(Level==1) {}
	}
	public override IEnumerator AnimTransform () {
		Animation anim= transform.FindChild("ModelHolder").GetChild(0).animation;
		

		
		bgMusic.inst.play("stonegiant");
		anim.Play("wake_up");
		// The wait covers the wake_up clip before idle2 starts; Level becomes 1 only after it.
		yield return new WaitForSeconds(5.7f);

		
		anim.Play("idle2");
		Level = 1;
		((ParticleSystem)transform.GetComponentInChildren(typeof(ParticleSystem))).Play();
	}
	public override void AerinReached() {
		base.AerinReached();
		Aerin a= UnitsController.instance.MyAerin;
		a.CurrentState= Aerin.UnitState.Speak;
		StartCoroutine( ReturnAfterWork() );
	}
	public override IEnumerator ReturnAfterWork() {
		// Finishing waits on the dialogue window, not a timer: it is checked each frame until it
		// is inactive.
		Transform t= Dialogue.instance.transform.FindChild("window");
		float tmr= 0;
		
		while(t.active) yield return null;
		
		AerinFinished();
	}
	public override void AerinFinished () {
		base.AerinFinished();
		StartCoroutine( AnimTransform() );
	}
	public override int TimeToUpgrade () {
		return _timeToUpgrade;
	}
	public override int[] NeedToUpgrade () {
		return Economics.stonegiant_cost;
	}
}
