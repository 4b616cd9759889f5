/*
 * A gnome blocker that Aerin clears in about one second. AerinReached sets her to Speak, starts
 * the ReturnAfterWork timer and plays the gnome's sitting animation. When the timer ends,
 * AerinFinished removes a "luten" item, hides the gnome rig and shows a lute at a fixed local
 * pose. It then sets Level to 1, refreshes selection and reports the type name plus ":DELETE" to
 * Tasks.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerGnom : Building, IBlocker {
	private int _timeToRemove;
public override void Start () {
	base.Start();
	_timeToRemove = 2;
}
public override void  Initialize (){
	AccessLevels = new int[]{0,1};
	Model3d = true;
	Level = 0;
	LevelMax = 1;
}
public virtual void  AttackAnim() {
	(transform.GetComponentInChildren(typeof(Animator)) as Animator).Play("attack");
}
public override void  AerinReached (){
	base.AerinReached();
	var aerin = UnitsController.instance.MyAerin;
	aerin.CurrentState = Aerin.UnitState.Speak;
	StartCoroutine(ReturnAfterWork());
	(transform.GetComponentInChildren(typeof(Animator)) as Animator).Play("sitting");
}
public override IEnumerator ReturnAfterWork () {
	float tmr = 0;
	// Runs for TimeToRemove()-1 seconds: with _timeToRemove at 2 the loop ends after 1 second, and
	// progress goes from 0 to 1.
	while(tmr<TimeToRemove()-1){
		tmr+=Time.deltaTime;
		UpdateProgress(tmr/(TimeToRemove()-1));yield return null;
	}AerinFinished();
}
public override void  AerinFinished (){
	base.AerinFinished();
	Inventory.instance.Del("luten");
	transform.FindChild("ModelHolder/Wolf/ModelHolder/gnome/gnome_rig").active = false;
	var lute = transform.FindChild("ModelHolder/Wolf/ModelHolder/gnome/gnome_lute");
	lute.active = true;
	lute.localPosition = new Vector3(0.0132f,0.0556f,-0.0098f);
	Quaternion luteRotation = lute.localRotation;
	luteRotation.eulerAngles = new Vector3(4.977276f,350.4453f,321.2236f);
	lute.localRotation = luteRotation;
	
	WaitingFor = null;
	Level = 1;
	BuildingsController.instance.UpdateSelect();
	Tasks.instance.CheckEvent(this.GetType()+":DELETE");
}
public override int TimeToRemove(){
	return _timeToRemove;
}
public override int[] NeedToRemove(){
	return new int[]{0,0,0,0};
}
}
