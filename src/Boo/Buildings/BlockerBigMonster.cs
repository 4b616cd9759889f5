/*
 * Gryphon-removed blocker with a switchable model: CurrentMonsterType shows the chosen monster's
 * child objects and hides the others. When the gryphon arrives it is set to Attack. A coroutine
 * then plays its attack effect and the monster's away animation, idles the gryphon after two
 * seconds, fills progress and calls GryphonFinished.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerBigMonster : Building, IBlocker
{
    [System.Serializable]
    public enum MonsterType {
		Undefined,
		Yeti,
		WinterBeast,
	}
		

    int _timeToRemove;

    MonsterType _currentMonsterType;

    public override void  Start (){
		base.Start ();
		_timeToRemove = 6;
	}

    public override void  Initialize (){
		CurrentMonsterType = MonsterType.Yeti;
		Model3d = true;
	}

    public virtual MonsterType CurrentMonsterType {get { return _currentMonsterType; } set{
            // The field starts as Undefined, so Initialize's first assignment to Yeti always
            // passes this check and toggles the children.
            if (value == _currentMonsterType) return;
            _currentMonsterType = value;
			((Component)transform.FindChild("ModelHolder/Yeti_new")).active = _currentMonsterType == MonsterType.Yeti;
			((Component)transform.FindChild("ModelHolder/yeti_particle")).active = _currentMonsterType == MonsterType.Yeti;
			
			((Component)transform.FindChild("ModelHolder/winter_beast_anim")).active = _currentMonsterType == MonsterType.WinterBeast;
		}
    }

    public override void  GryphonReached (){
		base.GryphonReached ();
		Gryphon gryph = UnitsController.instance.MyGryphon;
		gryph.CurrentState = Gryphon.UnitState.Attack;
		StartCoroutine (ReturnAfterWork ());
	}

    public virtual System.Collections.IEnumerator  ReturnAfterWork (){
		float tmr = 0;
		bool AttackFX = false;
		bool Away = false;
		Gryphon g = UnitsController.instance.MyGryphon;
		// Lasts TimeToRemove minus one seconds, so 5 seconds with the 6 set in Start.
		while (tmr < TimeToRemove () - 1) {
			tmr += Time.deltaTime;
			// Runs on the first frame with a positive deltaTime, and the flag keeps it to once; a
			// legacy Animation is used before an Animator.
			if (tmr > 0 && !AttackFX) {
				AttackFX = true;
				StartCoroutine(g.AttackFX(this));
				Animation anim = (Animation)GetComponentInChildren(typeof(Animation));
				Animator anim_c = (Animator)GetComponentInChildren(typeof(Animator));
				if (anim) anim.Play ("away");
				else if (anim_c) anim_c.Play("away");
			}
			if (tmr > 2 && !Away) {
				g.CurrentState = Gryphon.UnitState.AttackIdle;
				Away = true;
			}
			UpdateProgress (tmr / (TimeToRemove () - 1));
			yield return null;
		}
		GryphonFinished ();
	}

    public override void  GryphonFinished (){
		base.GryphonFinished ();
	}

    public int TimeToRemove (){
		return _timeToRemove;
	}

    public int[] NeedToRemove (){
		return new int[]{0, 4, 8, 0};
	}
}
