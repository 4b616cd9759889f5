/*
 * An item holder with no timed work. When Aerin arrives, it waits for an open dialogue window to
 * close, then shows an item window, waits for that to close as well, and finally sets Level to 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralStickKeeper : Building, IItem {

    public override void Initialize () {
        // Создаем массив уровней
        AccessLevels = new [] { 0, 1 };
        ObjectLevels = null;

        // Начальные параметры
        Level = 0;

        LevelMax = MaxAccessLevels;
	}
    public override void AerinReached() {
        base.AerinReached();

        // Запускам задание для рабочего
        UnitsController.instance.MyAerin.CurrentState = Aerin.UnitState.Work;
        StartCoroutine(ReturnAfterWork());
    }
    public override IEnumerator ReturnAfterWork() {
        // Checked once per frame, so the item window is not shown while the dialogue window is
        // active.
        while (Dialogue.instance.transform.FindChild("window").active)
            yield return null;

        windowItem2.instance.Show("posoh1");
        while (windowItem2.instance.windowState != WindowState.closed)
            yield return null;

        AerinFinished();
    }
    public override void AerinFinished() {
        base.AerinFinished();
        // Level is assigned rather than incremented, so a repeat visit still leaves it at 1.
        Level = 1;
    }

    public virtual int TimeToPickup() { return 4; }
    public virtual int[] NeedToPickup() { return new [] {0, 0, 4, 0}; }
}
