/*
 * A neutral stone whose type chooses which of three child models is shown. When Aerin arrives she
 * is set to speak, and a progress value runs for about one second. Level then rises by one.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class NeutralStone : Building, INeutral {
	[Serializable]
	public enum StoneType {
		L17,
		L28,
		L32
	}
	private NeutralStone.StoneType _stoneType;
	public NeutralStone() {
		_stoneType= NeutralStone.StoneType.L17;
	}
	public override void Start () {
		base.Start();
	}
	public override void Initialize () {
		Level= 0;
		AccessLevels= new int[2] {0, 1};
	}
	public virtual NeutralStone.StoneType stoneType {
		get { return _stoneType; }
		set {
			_stoneType= value;
			// Setting the type shows only the child whose name matches the new value and hides the
			// other two, so all three children must exist under this transform.
			transform.FindChild("L17").active= (stoneType==NeutralStone.StoneType.L17);
			transform.FindChild("L28").active= (stoneType==NeutralStone.StoneType.L28);
			transform.FindChild("L32").active= (stoneType==NeutralStone.StoneType.L32);
		}	
	}
	public override void AerinReached() {
		base.AerinReached();
		Aerin a= UnitsController.instance.MyAerin;
		a.CurrentState= Aerin.UnitState.Speak;
		StartCoroutine( ReturnAfterWork() );
	}
	public override IEnumerator ReturnAfterWork() {
		float tmr= 0;
		
		// tmr is passed raw as progress because the span is one second; the last frame can pass 1
		// slightly, e.g. 0.98 plus a 0.03 delta gives 1.01.
		while(tmr<1) {
			tmr+= Time.deltaTime;
			base.UpdateProgress( tmr );
			yield return null;
		}
		
		AerinFinished();
	}
	public override void AerinFinished() {
		base.AerinFinished();
		Level++;		
	}
	public override int[] NeedToUpgrade() {
		return new int[4];
	}
}
