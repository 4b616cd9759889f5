/*
 * A blocker marked with an Aerin target icon that hangs under the "icons" child at local z -85;
 * TimeToRemove reports 4 and NeedToRemove four zeros. While Level is 0 each level-state update
 * plays the model's idle animation, and GoAway plays "away" and deletes the building.
 */
using UnityEngine;

[System.Serializable]
public class BlockerGhostKing : Building, IBlocker {
	private int _timeToRemove;
public override void Start () {
	base.Start();
	// Assigned in Start rather than at declaration, so TimeToRemove returns 0 if it is asked
	// before Start runs.
	_timeToRemove = 4;
}
public override void  Initialize (){
	var icon = (Instantiate(iUI.instance.icon_pers) as GameObject).transform;
	icon.parent = transform.FindChild("icons");
	icon.name = "icon_pers";
	icon.localPosition = new Vector3(0,0,-85);
	
	var animi = icon.GetComponent(typeof(icon_pers_anim)) as icon_pers_anim;
	animi.SetAerin();
	animi.SetTargetIcon();
	Model3d = true;
	Level = 0;
}
public override void  UpdateLevelState (){
	base.UpdateLevelState();
	if(Level==0)transform.FindChild("ModelHolder").GetChild(0).animation.Play("idle");
}
public override void  UpdateSelect (){
	base.UpdateSelect();
	if(EditorController.EditMode)return;	
	if(!iUI.instance.LevelLoaded)return;
	var tr = TryReach();
	if(tr == Building.ReachableType.reachable){
	}
}

public virtual void  GoAway (){
	transform.FindChild("ModelHolder").GetChild(0).animation.Play("away");
	BuildingsController.instance.Delete(this);
}
public override int TimeToRemove(){
	return _timeToRemove;
}
public override int[] NeedToRemove(){
	return new int[]{0,0,0,0};
}
}
