using System.Collections;
using UnityEngine;

// What the items that Aerin picks up have in common (as ItemPosoh2 and ItemPosoh3 do it): she reaches the item,
// picks it up, it leaves the map, its goal is met, and Picked gives what it holds.
[System.Serializable]
public class ItemPickup : Building, INeutral
{
	int _timeToUpgrade;

	public override void Start()
	{
		base.Start();
		_timeToUpgrade = 1;
	}

	public override void AerinReached()
	{
		base.AerinReached();
		Aerin a = UnitsController.instance.MyAerin;
		a.CurrentState = Aerin.UnitState.Pickup;
		StartCoroutine(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork()
	{
		yield return new WaitForSeconds(TimeToUpgrade());
		AerinFinished();
	}

	public override void AerinFinished()
	{
		base.AerinFinished();
		BuildingsController.instance.Delete(this);
		Tasks.instance.CheckEvent(this.GetType() + ":DELETE");
		Picked();
	}

	public virtual void Picked()
	{
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		return new int[] { 0, 0, 0, 0 };
	}
}
