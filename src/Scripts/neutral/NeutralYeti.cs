/*
 * A blocker that takes no time and costs a zero array to remove. When it is selected in play mode
 * and is reachable, it shows a level-specific dialogue.
 */
using UnityEngine;
public class NeutralYeti : Building, IBlocker {
	public NeutralYeti(){
	}
	public override void Start(){
		base.Start();
	}
	public override void Initialize(){
		this.Model3d=true;
	}
	public override void UpdateSelect(){
		base.UpdateSelect();
		if (EditorController.EditMode) return;
		if (!iUI.instance.LevelLoaded) return;
		var r=this.TryReach();
		// The dialogue key joins the level name and the type name with a REACHABLE suffix.
		if ((r==ReachableType.reachable)) Dialogue.instance.Show(LevelController.instance.LevelName+":"+this.GetType()+":REACHABLE");
	}
	public override int TimeToRemove(){
		return 0;
	}
	public override int[] NeedToRemove(){
		return new int[4];
	}
}
