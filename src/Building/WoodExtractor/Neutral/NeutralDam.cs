/*
 * Neutral dam among the wood extractors, run like the gold-mine dam. Each worker visit runs a
 * TimeToUpgrade-second progress coroutine, then the finish routine releases the worker and raises
 * Level by one. Economics.dam_cost gives the price of the next level. It differs in the level name
 * that triggers the cutscene and in a one-second crossfade from the Level2 visuals to the Level3
 * visuals, started when the last stage is reached.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class NeutralDam : Building, INeutral
{
    private int _timeToUpgrade;
    public NeutralDam()
    {
    }
    public override void Initialize()//override
    {
        this.AccessLevels = new int[] { 0, 1,2,3 };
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
        while (tmr < TimeToUpgrade())
        {
            tmr += Time.deltaTime;
            this.UpdateProgress(tmr / TimeToUpgrade());
            yield return null;
        }
        StartCoroutine(WorkerFinished(worker));
    }
    public override IEnumerator AnimFade()
    {
        // Fades from the previous stage to the current one, so Level must already be at least 1;
        // it is only started right after the increment, when Level is 3.
        int l0 = Level-1;
        int l1 = Level;
        // The outgoing stage is switched on so it stays visible while fading, and is switched off
        // again at the end.
        this.ObjectLevels[l0].gameObject.active = true;
        // Passing true includes inactive children, so sprites under disabled objects are faded
        // too.
        var broken = this.ObjectLevels[l0].GetComponentsInChildren(typeof(tk2dSprite),true);
        var worked = this.ObjectLevels[l1].GetComponentsInChildren(typeof(tk2dSprite),true);
        var broken_ = this.ObjectLevels[l0].GetComponentsInChildren(typeof(SpriteRenderer),true);
        var worked_ = this.ObjectLevels[l1].GetComponentsInChildren(typeof(SpriteRenderer),true);
        tk2dSprite spr = null;
        SpriteRenderer spr_ = null;
        float tmr = 0;
        // Both sprite kinds fade over about one second of game time; at tmr 0.25, old sprites sit
        // at alpha 0.75 and new ones at 0.25.
        while (tmr < 1)
        {
            tmr += Time.deltaTime;
            foreach (tk2dSprite spri in broken)
            {
                spr = spri;
                (spr).color = new Color((spr).color.r, (spr).color.g, (spr).color.b, 1 - tmr);
            }
            foreach (tk2dSprite spri in worked)
            {
                spr = spri;
                (spr).color = new Color((spr).color.r, (spr).color.g, (spr).color.b, tmr);
            }
		
            foreach (SpriteRenderer spri in broken_)
            {
                spr_ = spri;
                (spr_).color = new Color((spr_).color.r, (spr_).color.g, (spr_).color.b, 1 - tmr);
            }
            foreach (SpriteRenderer spri in worked_)
            {
                spr_ = spri;
                (spr_).color = new Color((spr_).color.r, (spr_).color.g, (spr_).color.b, tmr);
            }
            yield return null;
        }
        this.ObjectLevels[l0].gameObject.active = false;
    }

    public override IEnumerator WorkerFinished(Worker worker)
    {
        StartCoroutine(base.WorkerFinished(worker));
        this.WaitingFor = null;
        worker.WaitASec();
        if (Level == 2 && LevelController.instance.LevelName == "L29") Cutscenes.instance.Play("L29");
        Level = Level + 1;
		// Level is raised first because AnimFade reads it for its indices, and StartCoroutine runs
		// that first step immediately.
		if (Level == 3) StartCoroutine(AnimFade());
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
