/*
 * Two-state neutral altar, Broken and Worked, restored by a single worker visit. On arrival the
 * worker is set to wood work and two coroutines start together. One reports progress over
 * TimeToUpgrade seconds and then finishes the job. The other crossfades Broken into Worked over
 * the same span, so the visuals track the progress bar.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class NeutralDruidsAltar : Building
{
    private int _timeToUpgrade;
    public NeutralDruidsAltar()
    {
    }
    public override void Initialize()//override
    {
        this.AccessLevels = new int[] { 0, 1 };
        Transform level25 = transform.FindChild("Broken");
        Transform level75 = transform.FindChild("Worked");

        this.ObjectLevels = new Transform[] { level25, level75 };
        this.Level = 0;
        this.LevelMax = this.MaxAccessLevels;
        _timeToUpgrade = 4;
    }
    public override void WorkerReached(Worker worker)
    {
        base.WorkerReached(worker);
        worker.CurrentState = Worker.UnitState.WorkWood;
        StartCoroutine(ReturnAfterWork(worker));
        StartCoroutine(AnimFade());
    }
    public override IEnumerator AnimFade()
    {
        // Worked is shown before the fade begins and Broken is hidden only after it ends, so one
        // of them stays visible throughout the fade.
        this.ObjectLevels[1].gameObject.active = true;
        var broken = this.ObjectLevels[0].GetComponentsInChildren(typeof(tk2dSprite), true);
        var worked = this.ObjectLevels[1].GetComponentsInChildren(typeof(tk2dSprite), true);
        tk2dSprite spr = null;
        float tmr = 0;
        // Alphas use tmr / TimeToUpgrade(); at 1 s of 4, Broken is at 0.75 and Worked at 0.25.
        while (tmr < TimeToUpgrade())
        {
            tmr += Time.deltaTime;
            foreach (tk2dSprite spri in broken)
            {
                spr = spri;
                (spr).color = new Color((spr).color.r, (spr).color.g, (spr).color.b, 1 - tmr / TimeToUpgrade());
            }
            foreach (tk2dSprite spri in worked)
            {
                spr = spri;
                (spr).color = new Color((spr).color.r, (spr).color.g, (spr).color.b, tmr / TimeToUpgrade());
            }
            yield return null;
        }
        this.ObjectLevels[0].gameObject.active = false;
    }
    public override IEnumerator ReturnAfterWork(Worker worker)
    {
        float tmr = 0;
        while (tmr < TimeToUpgrade())
        {
            tmr += Time.deltaTime;
            this.UpdateProgress(tmr / TimeToUpgrade());
            yield return null;
        }
        StartCoroutine(WorkerFinished(worker));
    }
    public override IEnumerator WorkerFinished(Worker worker)
    {
        StartCoroutine(base.WorkerFinished(worker));
        this.WaitingFor = null;
        WaitASec(worker);
        // Level becomes 1 after this one visit.
        Level = Level + 1;
        yield break;
    }
    public override int TimeToUpgrade()
    {
        return _timeToUpgrade;
    }
    public override int[] NeedToUpgrade()
    {
        // Once restored (Level 1), a four-element zero array is returned instead of the altar
        // cost.
        return (this.Level != 1) ? Economics.druidsaltar_cost : new int[4];
    }

}
