/*
 * A 3D-model building that never accepts a visit: TryReach always shows the arrow cursor and
 * reports it not accessible.
 */
using UnityEngine;
public class NeutralWagon : Building, INeutral {
	/// <summary>
	/// NeutralWagonPlace sets this to 1 while moving the wagon and back to 0 on arrival.
	/// </summary>
	public int state=0;
	public NeutralWagon(){
	}
	public override void Start(){
		base.Start();
	}
	public override void Initialize(){
		this.Model3d=true;
		this.Level=0;
		this.AccessLevels=new int[] {
			0,
			1};
	}
	public override void UpdateImage(){
	}
	public override int[] NeedToUpgrade(){
		return new int[4];
	}
	public override ReachableType TryReach(){
		CursorState=cursor.CursorState.arrow;
		return ReachableType.notaccessable;
	}
}
