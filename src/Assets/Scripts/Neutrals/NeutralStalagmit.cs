/*
 * A stalagmite that Aerin visits twice. On the first visit a two-second work timer runs, the
 * "hummer" item is removed from the inventory and the break animation plays. On the second visit
 * the crystal is picked up. Both visits end in AerinFinished, which raises Level, so Level decides
 * which branch the next visit takes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralStalagmit : Building, INeutral {

    private int _timeToUpgrade;
    public bool CrystallPicked;

    public override void Start () {
        // Создаем массив уровней
        AccessLevels = new [] { 0, 1, 2 };
        // Levels 1 and 2 both use the Broken child, so picking up the crystal raises Level without
        // naming a different object.
        ObjectLevels = new [] { transform.FindChild("Worked"),
                                transform.FindChild("Broken"),
								transform.FindChild("Broken") };

        // Начальные параметры
        Level = 0;
        _timeToUpgrade = 2;
	}

    public override void AerinReached() {
        base.AerinReached();
        // Only Level 0 means unbroken; levels 1 and 2 both lead to the pickup branch.
        if (Level == 0) {
            // Запускам задание для рабочего
            UnitsController.instance.MyAerin.CurrentState = Aerin.UnitState.Work;
            StartCoroutine(ReturnAfterWork());
        } else {
            // Запускам задание для подбирания для кристала
            UnitsController.instance.MyAerin.CurrentState = Aerin.UnitState.Pickup;
            StartCoroutine(PickupCrystall());
        }
    }
    public override IEnumerator ReturnAfterWork() {
        float tmr = 0;
        // With _timeToUpgrade at 2, UpdateProgress gets 0.5 after one second, and the loop ends on
        // the frame where tmr reaches 2.
        while (tmr < TimeToUpgrade()) {
            tmr += Time.deltaTime;
            UpdateProgress(tmr / TimeToUpgrade());
            yield return null;
        }

        // Разрушаем
        Inventory.instance.Del("hummer");
        StartCoroutine(AnimDestroy());
    }
    public virtual IEnumerator PickupCrystall() {
        // The flag turns true before the two-second wait, so it already reads true while the
        // pickup is still running.
        CrystallPicked = true;

        yield return new WaitForSeconds(2);
        transform.FindChild("Broken/stalagmite_parent/crystall").active = false;
        StartCoroutine(windowCrystall.instance.ShowCrystall(2));

        AerinFinished();
    }
    public virtual IEnumerator AnimDestroy() {
        bgMusic.inst.play("stalagmitcrack");
        transform.FindChild("Worked/stalagmite_parent").GetComponent<Animator>().Play("stalagmite_destroy");
        transform.FindChild("stalagmite_particles").GetComponent<ParticleSystem>().Play();

        yield return new WaitForSeconds(1);
        AerinFinished();
    }
    public override void AerinFinished() {
        base.AerinFinished();
        // Both the destroy animation and the crystal pickup end here, so a full run leaves Level
        // at 2.
        Level += 1;
    }
    public override int TimeToUpgrade() { return _timeToUpgrade; }
    public override int[] NeedToUpgrade() { return new int[4]; }
}
