/*
 * Pickup item that is the glasses_g2 part. Reaching it sets Aerin to pickup, and after
 * TimeToUpgrade seconds, 1 from Start, AerinFinished deletes the object and adds glasses_g2. The
 * inventory is then checked for the full set of glasses_g1, glasses_g2 and glasses_op. When all
 * are held, they are swapped for a single glasses item.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ItemGlasses_g2 : Building, INeutral
{
    int _timeToUpgrade;

    #region Override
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
    #endregion Override

    public override IEnumerator ReturnAfterWork()
    {
        yield return new WaitForSeconds(TimeToUpgrade());
        AerinFinished();
    }

    public override void AerinFinished()
    {
        base.AerinFinished();
        BuildingsController.instance.Delete(this);
        Inventory.instance.Add("glasses_g2");
        // If only g1 is held besides this part, the check fails and both parts stay in the
        // inventory until glasses_op is picked.
        if (Inventory.instance.Get("glasses_g1") && Inventory.instance.Get("glasses_g2") && Inventory.instance.Get("glasses_op"))
        {
            Inventory.instance.Del("glasses_g1");
            Inventory.instance.Del("glasses_g2");
            Inventory.instance.Del("glasses_op");
            Inventory.instance.Add("glasses");
        }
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
