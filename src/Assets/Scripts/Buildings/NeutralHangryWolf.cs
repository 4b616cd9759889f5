/*
 * Neutral wolf that the unit talks to. Reaching it removes "lava" from the inventory and switches
 * on the particle emitters of nearby fire decors. It then waits until the dialogue window closes,
 * sets level 1 and plays the "lies" animation.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralHangryWolf : Building, INeutral {

	private int _timeToUpgrade;

	public override void Start () {
		base.Start();

		// TimeToUpgrade stays 0 here, because the wait is driven by the dialogue window rather
		// than a timer.
		_timeToUpgrade = 0;
	}

	public override void Initialize () {
		ObjectLevels = new Transform[]{
			transform.FindChild("Cold"),
			transform.FindChild("Warm"),
			null,
			null
		};
		Model3d = true;
		AccessLevels = new int[]{0,1};
		Level = 0;

		LevelMax = MaxAccessLevels;
	}

	public override void AerinReached() {
		base.AerinReached();

		Aerin _aerin = UnitsController.instance.MyAerin;
		_aerin.CurrentState = Aerin.UnitState.Speak;
		StartCoroutine(ReturnAfterWork());

		Inventory.instance.Del("lava");
	}

	public override IEnumerator ReturnAfterWork() {
		// A fire counts as near when the centre of its first child's render bounds lies within 100
		// units of the connected point. Passing true also includes inactive emitters.
		foreach ( Decor _fire in DecorsController.instance.Decors) if ( _fire.GetType() == typeof(DecorFire) )
		if ( Vector2.Distance (_fire.transform.GetChild(0).renderer.bounds.center, ConnectedPoint.transform.position) < 100 ) foreach ( var _e in _fire.GetComponentsInChildren(typeof(ParticleEmitter), true) ) {
			((ParticleEmitter)_e).emit = true;
		}

		Transform _d = Dialogue.instance.transform.FindChild("window");
		while( _d.active ) {
			yield return null;
		}
		AerinFinished();
	}	

	public override void AerinFinished() {
		base.AerinFinished();

		Level = 1;

		Animation _an = (Animation)transform.GetComponentInChildren(typeof(Animation));
		_an.Play("lies");

	}


	public override int TimeToUpgrade() {
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade() {
		return Economics.hangrywolf_cost;
	}
}
