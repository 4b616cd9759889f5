/*
 * Neutral geyser with a broken and a worked child model. Its glow pulses while the broken model is
 * active. Once the unit reaches it, a progress coroutine runs for TimeToUpgrade seconds and then
 * sets the level to 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralGeyser : Building, INeutral {

	private int _timeToUpgrade;

	public override void Start () {
		base.Start();

		// Until this runs, TimeToUpgrade returns the field's default of 0.
		_timeToUpgrade = 4;
		StartCoroutine( AnimGlow() );
	}

	public override void Initialize () {
		AccessLevels = new int[]{0,1};

		Transform _broken = transform.FindChild("Broken");
		Transform _worked = transform.FindChild("Worked");
		ObjectLevels = new Transform[]{_broken, _worked};
		Level = 0;

		LevelMax = MaxAccessLevels;
	}

	public override IEnumerator AnimGlow() {
		Transform _broken = transform.FindChild("Broken");
		tk2dSprite _glow = (tk2dSprite)_broken.FindChild("glow").GetComponent(typeof(tk2dSprite));
		while( _broken.active) {
			Color _color = _glow.color;
			// Alpha swings between 0.5 and 1.0. Since sin(t·π) repeats every 2 seconds, one full
			// pulse takes two seconds.
			_color.a = 0.75f + Mathf.Sin(Time.realtimeSinceStartup * Mathf.PI) * 0.25f;
			_glow.color = _color;
			yield return null;
		}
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
		// _from counts the other objects of this exact type. Because && short-circuits, the
		// ":DELETE:ALL" task event is checked only when this geyser is the only one.
		int _from = FindObjectsOfType( this.GetType() ).Length-1;
		if(_from == 0 && Tasks.instance.CheckEvent( this.GetType() + ":DELETE:ALL" ) ) {
		}
		Level = 1;
	}


	public override int TimeToUpgrade() {
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade() {
		return Economics.geyser_cost;
	}
}
