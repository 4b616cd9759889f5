/*
 * Grass pickup collected by the healer rather than by Aerin. HealerReached sets the healer to its
 * pickup state and starts a coroutine that waits TimeToUpgrade seconds, 1 from Start. The
 * coroutine then calls HealerFinished, which deletes the object and adds grass to the inventory.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ItemGrass : Building, INeutral
{
    int _timeToUpgrade;

    #region Override
    public override void Start()
    {
        base.Start();
        _timeToUpgrade = 1;
    }

    public override void HealerReached()
    {
        base.HealerReached();
        Healer a = UnitsController.instance.MyHealer;
        // Uses Healer's own UnitState enum, not Aerin's.
        a.CurrentState = Healer.UnitState.Pickup;
        StartCoroutine(ReturnAfterWork());
    }
    #endregion Override

    public override IEnumerator ReturnAfterWork()
    {
        yield return new WaitForSeconds(TimeToUpgrade());
        HealerFinished();
    }

    public override void HealerFinished()
    {
        base.HealerFinished();
        BuildingsController.instance.Delete(this);
        Inventory.instance.Add("grass");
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
