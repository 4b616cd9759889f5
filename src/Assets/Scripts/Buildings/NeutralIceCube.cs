/*
 * Neutral ice cube cleared by work. Reaching it sets the Work state and runs a progress coroutine
 * lasting TimeToUpgrade seconds. After that, the building is deleted through BuildingsController.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralIceCube : Building, INeutral {

	private int _timeToUpgrade;

	public override void Start () {
		base.Start();

		_timeToUpgrade = 4;
	}

	public override void AerinReached() {
		base.AerinReached();

		Aerin _aerin = UnitsController.instance.MyAerin;
		_aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork() {
		float _tmr = 0;
		while( _tmr < TimeToUpgrade() ) {
			_tmr += Time.deltaTime;
			UpdateProgress( _tmr / TimeToUpgrade() );
			yield return null;
		}
		AerinFinished();
	}	

	public override void AerinFinished() {
		base.AerinFinished();
		BuildingsController.instance.Delete( this );
		// If the task system accepts this type's delete event, the task icon child, when present,
		// runs its own delete coroutine.
		if(Tasks.instance.CheckEvent((GetType() + ":DELETE") )) {
			icon_task_anim _ita;
			_ita = (icon_task_anim)GetComponentInChildren( typeof(icon_task_anim) );
			if( _ita ) 
			StartCoroutine(_ita.Delete());
		}
	}


	public override int TimeToUpgrade() {
		return _timeToUpgrade;
	}	

	public override int[] NeedToUpgrade() {
		return Economics.icecube_cost;
	}
}
