/*
 * Runs a neutral trading post: an arriving worker trades for four seconds while an animator flag
 * is on. The worker then carries five units of the selected resource back to the main building.
 * The resource type starts at -1 and is set to 0 in Initialize.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Market : Building, INeutral
{
    private int _resource;

    public Market()
    {
        // -1 means no resource chosen; Initialize replaces it with 0.
        _resource = -1;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Initialize()
    {
        // A single access level and one visual object, so Level stays 0.
        AccessLevels = new int[1];

        Transform worked = transform.FindChild("Worked");
        ObjectLevels = new Transform[]{worked, null, null, null};

        Level = 0;
        LevelMax = MaxAccessLevels;

        SetResourceType(0);
    }

    public override void WorkerReached(Worker worker)
    {
        base.WorkerReached(worker);

        // Unlike MainBuilding, every arriving worker trades, whether or not the building was
        // waiting for it.
        worker.CurrentState = Worker.UnitState.Talk;
        StartCoroutine(ReturnAfterWork(worker));
    }

    public override IEnumerator ReturnAfterWork(Worker worker)
    {
        ((Animator) transform.FindChild("Worked/market_parent/market1_worker_anim").GetComponent(typeof(Animator))).SetBool("trade", true);

        var tmr = 0.0f;

        while (tmr < 4.0f)
        {
            tmr += Time.deltaTime;

            UpdateProgress(tmr/4.0f);

            yield return null;
        }

        ((Animator) transform.FindChild("Worked/market_parent/market1_worker_anim").GetComponent(typeof(Animator))).SetBool("trade", false);

        StartCoroutine(WorkerFinished(worker));

        yield break;
    }

    public override IEnumerator WorkerFinished(Worker worker)
    {
        // There is no yield, so this runs immediately when called.
        StartCoroutine(base.WorkerFinished(worker));

        WaitingFor = null;

        var res = ResourceGet();
        worker.BringResourceAmount = res;
        worker.CurrentState = Worker.UnitState.GoBackWithItem;
        worker.Run(BuildingsController.instance.GetMainBuilding());

        Achievements.instance.IncResources(res);        

        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual int[] NeedToExchange()
    {
        return new int[]{0,0,4,0};
    }

    public override int[] ResourceGet()
    {
        var res = new int[4];
        // Needs a type from 0 to 3; type 0 gives {5,0,0,0}.
        res[GetResourceType()] = 5;
        
        return res;
    }

    public override int GetResourceType()
    {
        return _resource;
    }

    public override void SetResourceType(int value)
    {
        // Setting the same type again does nothing.
        if (value == _resource)
            return;

        _resource = value;
    }
}
