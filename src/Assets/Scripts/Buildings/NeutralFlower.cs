/*
 * Neutral flower that opens after the worker unit tends it. Reaching it puts the unit into the
 * Work state and starts a progress coroutine. When that coroutine ends, the level rises by one and
 * the "open" animation plays.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralFlower : Building, INeutral {

	public override void Start () { base.Start(); }

	public override void Initialize () {
		Model3d = true;
		AccessLevels = new int[]{0,1};
		Level = 0;
	}

	public override void AerinReached() {
		base.AerinReached();

		Aerin _aerin = UnitsController.instance.MyAerin;
		_aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork() {
		float _tmr = 0;
		// The loop stops one second short of TimeToUpgrade, so with 4 progress climbs from 0 to 1
		// over about 3 seconds.
		while( _tmr < TimeToUpgrade() - 1 ) {
			_tmr += Time.deltaTime;
			UpdateProgress( _tmr / (TimeToUpgrade() - 1) );
			yield return null;
		}
		AerinFinished();
	}	

	public override void AerinFinished() {
		base.AerinFinished();

		WaitingFor = null;
		Level ++;

		Animator _an = (Animator)((NeutralFlower)this).GetComponentInChildren(typeof(Animator));
		_an.Play("open");
	}


	public override int TimeToUpgrade() {
		return 4;
	}

	public override int[] NeedToUpgrade() {
		return new int[4]{0, 0, 0, 20};
	}
}
