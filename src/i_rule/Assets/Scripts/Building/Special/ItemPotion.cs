using System.Collections;
using UnityEngine;

[System.Serializable]
public class ItemPotion : Building, INeutral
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
		windowItem.instance.Show("potion");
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
