/*
 * Gold leaf reward with two visual levels, taken from the Level0 and Level1 child transforms. When
 * Aerin reaches it, she enters the pickup state, and at level 1 a chest-open animation plays.
 * After one second the object is deleted. The gold leaf counter is then raised and a fly animation
 * starts for the same amount.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ItemGoldLeaf : Building, INeutral
{
    #region Override
    public override void Initialize()
    {
        AccessLevels = new int[] { 0, 1 };
        Transform t1 = transform.FindChild("Level0");
        Transform t2 = transform.FindChild("Level1");
        ObjectLevels = new Transform[] { t1, t2 };
        Level = 0;
        // The top level comes from MaxAccessLevels, which is computed over the access levels set
        // above.
        LevelMax = MaxAccessLevels;
    }

    public override void AerinReached()
    {
        base.AerinReached();
        Aerin a = UnitsController.instance.MyAerin;
        a.CurrentState = Aerin.UnitState.Pickup;
        StartCoroutine(ReturnAfterWork());

        // Runs alongside the coroutine's one-second wait, on the Animator of the first child of
        // the Level1 model.
        if (Level == 1)
            ((Animator)ObjectLevels[1].GetChild(0).GetComponent(typeof(Animator))).Play("golden_chest_cap|chest_open");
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
        // Level 0 gives 50 gold leaves and any other level gives 250, so a level 1 chest gives
        // 250.
        iUI.instance.IncGoldLeafs(Level != 0 ? 250 : 50);
        StartCoroutine(UIAnim.instance.GoldFly(Level != 0 ? 250 : 50, this));
    }

    public override int TimeToUpgrade()
    {
        // Fixed one-second delay read by ReturnAfterWork.
        return 1;
    }

    public override int[] NeedToUpgrade()
    {
        return new int[] { 0, 0, 0, 0 };
    }
}
