/*
 * Upgradeable neutral dam with four visual stages, Level0 to Level3, raised one stage per worker
 * visit. An arriving worker is put into wood-work state, and a timed coroutine reports progress
 * for TimeToUpgrade seconds. The finish routine then releases the worker, bumps Level and
 * refreshes the selection UI. Costs come from Economics.dam_cost, indexed by the next level.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class NeutralDam2 : Building, INeutral
{
    private int _timeToUpgrade;
    public NeutralDam2()
    {
    }
    public override void Initialize()//override
    {
        this.AccessLevels = new int[] { 0, 1, 2, 3 };
        Transform level0 = transform.FindChild("Level0");
        Transform level1 = transform.FindChild("Level1");
        Transform level2 = transform.FindChild("Level2");
        Transform level3 = transform.FindChild("Level3");
        this.ObjectLevels = new Transform[] { level0, level1, level2, level3 };
        this.Level = 0;
        this.LevelMax = this.MaxAccessLevels;
        _timeToUpgrade = 4;
    }
    public override void WorkerReached(Worker worker)
    {
        base.WorkerReached(worker);
        worker.CurrentState = Worker.UnitState.WorkWood;
        StartCoroutine(ReturnAfterWork(worker));
    }
    public override IEnumerator ReturnAfterWork(Worker worker)
    {
        float tmr = 0;
        // Counts game time up to the four seconds set in Initialize; at 2 s, UpdateProgress
        // receives 0.5.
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
        worker.WaitASec();
        print(Level);
        // Checked before the increment, so this fires on the visit that raises the dam from 2 to
        // 3.
        if (Level == 2) {
            print (LevelController.instance.LevelName);
			if (LevelController.instance.LevelName == "L32") Cutscenes.instance.Play("L32");
		}
		Level = Level + 1;
        BuildingsController.instance.UpdateSelect();
        yield break;
    }
    public override int TimeToUpgrade()
    {
        return _timeToUpgrade;
    }
    public override int[] NeedToUpgrade()
    {
        return (this.Level !=3) ? Economics.dam_cost[this.Level + 1] : new int[] { };
    }

}
