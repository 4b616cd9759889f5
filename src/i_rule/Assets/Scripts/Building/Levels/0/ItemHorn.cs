/*
 * Horn object that Aerin activates. Reaching it puts Aerin into the pickup state and starts
 * ReturnAfterWork. That coroutine waits TimeToUpgrade seconds, starts the Horn coroutine on a
 * BlockerTroll found under the level controller, and shows the hornfx effect for three seconds. It
 * then finishes the work, and AerinFinished moves the building to level 1.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ItemHorn : Building, INeutral
{
    int _timeToUpgrade;

    #region Override
    public override void Start()
    {
        base.Start();
        _timeToUpgrade = 1;
    }

    public override void Initialize()
    {
        AccessLevels = new int[] { 0, 1 };
        Level = 0;
    }

    public override void AerinReached()
    {
        base.AerinReached();
        Aerin a = UnitsController.instance.MyAerin;
        a.CurrentState = Aerin.UnitState.Pickup;
        StartCoroutine(ReturnAfterWork());
    }
    #endregion Override

    public override IEnumerator ReturnAfterWork()
    {
        yield return new WaitForSeconds(TimeToUpgrade());
        // GetComponentInChildren yields null when no BlockerTroll exists, so the troll is only
        // signalled if present.
        BlockerTroll troll = (BlockerTroll)LevelController.instance.GetComponentInChildren(typeof(BlockerTroll));
        if (troll)
            StartCoroutine(troll.Horn());

        transform.FindChild("Worked/hornfx").active = true;
        yield return new WaitForSeconds(3);
        // The effect stays visible for the fixed 3-second wait before being hidden and the work
        // finished.
        transform.FindChild("Worked/hornfx").active = false;
        AerinFinished();
    }

    public override void AerinFinished()
    {
        base.AerinFinished();
        // Set after the base call, so base.AerinFinished still sees level 0.
        Level = 1;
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
