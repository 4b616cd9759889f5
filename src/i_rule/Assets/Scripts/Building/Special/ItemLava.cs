/*
 * Lava source that Aerin can collect from repeatedly. Each reach sets her to pickup, starts the
 * one-second coroutine and raises picked. Each finish adds lava to the inventory without deleting
 * the object. In edit mode, the Worked/img child is made visible.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ItemLava : Building, INeutral
{
    int _timeToUpgrade;
    /// <summary>
    /// Count of reaches since Start, which resets it to 0.
    /// </summary>
    public int picked;

    #region Override
    public override void Start()
    {
        base.Start();
        _timeToUpgrade = 1;
        picked = 0;
        if (EditorController.instance && EditorController.EditMode)
            transform.FindChild("Worked/img").active = true;
    }

    public override void AerinReached()
    {
        base.AerinReached();
        Aerin a = UnitsController.instance.MyAerin;
        a.CurrentState = Aerin.UnitState.Pickup;
        StartCoroutine(ReturnAfterWork());
        // Incremented when the coroutine starts, not when it ends, so it counts reaches rather
        // than completed pickups.
        picked++;
    }
    #endregion Override

    public override IEnumerator ReturnAfterWork()
    {
        yield return new WaitForSeconds(TimeToUpgrade());
        AerinFinished();
    }

    public override void AerinFinished()
    {
        base.AerinFinished();
        Inventory.instance.Add("lava");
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
