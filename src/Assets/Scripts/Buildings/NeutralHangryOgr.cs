/*
 * Neutral ogre that the unit talks to. Reaching it sets the Speak state, waits a fixed one second
 * without progress updates, then raises the level by one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralHangryOgr : Building, INeutral {

	public override void Start () { base.Start(); }

	public override void Initialize () {
		Model3d = true;
		AccessLevels = new int[]{0,1};
		Level = 0;
	}

	public override void AerinReached() {
		base.AerinReached();

		Aerin _aerin = UnitsController.instance.MyAerin;
		_aerin.CurrentState = Aerin.UnitState.Speak;
		StartCoroutine(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork() {
		yield return new WaitForSeconds(TimeToUpgrade());		
		AerinFinished();
	}	

	public override void AerinFinished() {
		base.AerinFinished();

		Level ++;
	}


	public override int TimeToUpgrade() {
		return 1;
	}

	public override int[] NeedToUpgrade() {
		// The upgrade costs nothing in any of the four slots.
		return new int[4]{0, 0, 0, 0};
	}
}
