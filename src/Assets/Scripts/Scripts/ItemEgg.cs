/*
 * A neutral pickup that Aerin collects in one second. It is deleted and an egg is added to the
 * inventory, and removing the last egg raises a DELETE:ALL task event.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ItemEgg : Building,INeutral {
	int _timeToUpgrade;

	public override void Start(){
		base.Start();
		_timeToUpgrade = 1;
	}

	public override void AerinReached(){
		base.AerinReached();

		Aerin m_aerin = UnitsController.instance.MyAerin;
		m_aerin.CurrentState = Aerin.UnitState.Pickup;

		StartCoroutine(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork(){
		yield return new WaitForSeconds(TimeToUpgrade());
		AerinFinished();
	}

	public override void AerinFinished(){
		base.AerinFinished();
        BuildingsController.instance.Delete(this);
        // The count subtracts one for this egg, so the event fires only if the lookup right after
        // Delete still finds just this one.
        if (GameObject.FindObjectsOfType(this.GetType()).Length - 1 == 0) Tasks.instance.CheckEvent(this.GetType() + ":DELETE:ALL" );
        Inventory.instance.Add("egg");
	}

	public override int TimeToUpgrade(){
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade(){
		// Returns the shared static array itself, not a copy.
		return Economics.egg_cost;
	}
}
