/*
 * Aerin-handled blocker. Initialize puts an Aerin target icon under the icons child. When Aerin
 * arrives she is set to Speak, and a coroutine waits for the dialogue window to close before
 * AerinFinished sets Level to 1. UpdateLevelState plays the idle animation at level 0 and the
 * stand-up sequence at level 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerAnt : Building, IBlocker
{
    int _timeToRemove;

    public override void  Start (){
		base.Start ();
		_timeToRemove = 4;
	}

    public override void  Initialize (){
		Transform t = transform.FindChild("icons");
		icon_pers_anim s = null;
		Transform t1 = null;
		t1 = ((GameObject)Object.Instantiate(iUI.instance.icon_pers)).transform;
		t1.parent = t;
		t1.localPosition = new Vector3(0, 0, 0);
		s = (icon_pers_anim)t1.GetComponent(typeof(icon_pers_anim));
		s.SetAerin ();
		s.SetTargetIcon ();
		Model3d = true;
		AccessLevels = new int[]{0, 1};
		Level = 0;
	}

    public override void  UpdateLevelState (){
		base.UpdateLevelState ();
		if (Level == 0) ((Transform)transform.FindChild("ModelHolder").GetChild(0)).animation.Play("idle_1"); else if (Level == 1) StartCoroutine (AnimTransform ());
	}

    public virtual System.Collections.IEnumerator  AnimTransform (){
		Animation anim = ((Transform)transform.FindChild("ModelHolder").GetChild(0)).animation;
		bgMusic.inst.play ("treant");
		anim.Play ("stand_up");
		// idle_2 and the particle effect start only after this fixed 6.1-second wait following
		// stand_up.
		yield return new WaitForSeconds (6.1f);
		anim.Play ("idle_2");
		((ParticleSystem)((Component)transform).GetComponentInChildren(typeof(ParticleSystem))).Play();
	}

    public override void  AerinReached (){
		base.AerinReached ();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Speak;
		StartCoroutine (ReturnAfterWork ());
	}

    public virtual System.Collections.IEnumerator  ReturnAfterWork (){
		Transform dialo = Dialogue.instance.transform.FindChild ("window");
		while (dialo.active) yield return null;
		AerinFinished ();
	}

    public override void  AerinFinished (){
		base.AerinFinished ();
		Level = 1;
	}

    public int TimeToRemove (){
		return _timeToRemove;
	}

    public int[] NeedToRemove (){return new int[4];}
}
