/*
 * Healer-removed blocker. When the healer arrives it is set to Heal, one grass is taken from the
 * inventory and its grassBlocked count drops. A coroutine then fills progress, plays the away
 * animation and calls HealerFinished, which sets Level to 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerAnimal : Building, IBlocker
{
    int _timeToRemove;

    public override void  Start (){
		base.Start ();
		_timeToRemove = 4;
	}

    public override void  Initialize (){
		Model3d = true;
		Level = 0;
		LevelMax = 1;
	}

    public override void  HealerReached (){
		base.HealerReached ();
		Healer healer = UnitsController.instance.MyHealer;
		healer.CurrentState = Healer.UnitState.Heal;
		StartCoroutine (ReturnAfterWork ());
		Inventory.instance.Del ("grass");
		healer.grassBlocked--;
	}

    public virtual System.Collections.IEnumerator  ReturnAfterWork (){
		float tmr = 0;
		Healer h = UnitsController.instance.MyHealer;
		// Runs for TimeToRemove minus one seconds, so 3 seconds with the 4 set in Start; progress
		// is tmr/3, rising from 0 toward 1.
		while (tmr < TimeToRemove () - 1) {
			tmr += Time.deltaTime;
			UpdateProgress (tmr / (TimeToRemove () - 1));
			yield return null;
		}
		((Animation)GetComponentInChildren (typeof(Animation))).Play ("away");
		HealerFinished ();
	}

    public override void  HealerFinished (){
		base.HealerFinished ();
		WaitingFor = null;
		Level = 1;
		BuildingsController.instance.UpdateSelect ();
		Object[] arr = Object.FindObjectsOfType(this.GetType());
		bool complete = true;
		// This instance is already at level 1, so the ALL event fires only when every other
		// instance of the same type has also reached it.
		foreach (BlockerAnimal up in arr) if (up.Level == 0) complete = false;
		if (complete) Tasks.instance.CheckEvent (this.GetType () + ":DELETE:ALL");
	}

    public int TimeToRemove (){
		return _timeToRemove;
	}

    public int[] NeedToRemove (){
		return new int[]{0, 1, 2, 0};
	}
}
