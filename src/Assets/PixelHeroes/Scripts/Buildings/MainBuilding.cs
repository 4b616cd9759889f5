/*
 * Runs the central building: the worker it is waiting for does a timed job, after which the
 * building gains a level and cross-fades to that level's sprite object. Control goes
 * WorkerReached, then ReturnAfterWork, then WorkerFinished, then AnimFade. UpdateLevelState
 * resizes the worker roster to match Level, and UpdateSelect rebuilds icons for idle units. Level
 * is shared state that indexes ObjectLevels.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class MainBuilding : Building
{
    /// <summary>
    /// Seconds one upgrade takes. It is set to 4 in Initialize and returned by TimeToUpgrade.
    /// </summary>
    private int _timeToUpgrade;

    public MainBuilding()
    {
    }

    public override void Initialize()
    {
        AccessLevels = new int[]{0, 1, 2, 3};

        Transform a = transform.FindChild("Level1");
        Transform b = transform.FindChild("Level2");
        Transform c = transform.FindChild("Level3");

        // ObjectLevels is indexed by Level, so slots 0 and 1 both point at the Level1 child, and
        // AnimFade reads slots Level-1 and Level.
        ObjectLevels = new Transform[]{a, a, b, c};

        Level = 1;
        LevelMax = 3;
        _timeToUpgrade = 4;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void AerinReached()
    {
        base.AerinReached();

        Aerin aerin = UnitsController.instance.MyAerin;
        // A waiting Aerin gets an icon in UpdateSelect.
        aerin.CurrentState = Aerin.UnitState.Wait;
    }

    public override void WorkerReached(Worker worker)
    {
        base.WorkerReached(worker);

        // Only the awaited worker starts the upgrade job; any other arrival idles here and shows
        // up as an icon after the selection refresh.
        if (WaitingFor == worker)
        {
            worker.CurrentState = Worker.UnitState.WorkWood;
            StartCoroutine(ReturnAfterWork(worker));
        }
        else
            worker.CurrentState = Worker.UnitState.Wait;

        BuildingsController.instance.UpdateSelect();
    }

    public override IEnumerator AnimFade()
    {
        // Fades the previous level's object out and the current one in over about one second, so
        // it must run after Level is raised. For example, Level 2 fades slot 1 out and slot 2 in.
        // Inactive children are included.
        var level = Level;
        var prev_level = Level-1;

        // The old object is switched on so its fade-out can be seen, and it is switched off at the
        // end.
        ObjectLevels[prev_level].gameObject.active = true;

        var broken = ObjectLevels[prev_level].GetComponentsInChildren(typeof(tk2dSprite), true);
        var worked = ObjectLevels[level].GetComponentsInChildren(typeof(tk2dSprite), true);

        var broken_ = ObjectLevels[prev_level].GetComponentsInChildren(typeof(SpriteRenderer), true);
        var worked_ = ObjectLevels[level].GetComponentsInChildren(typeof(SpriteRenderer), true);

        tk2dSprite spr = null;
        SpriteRenderer spr_ = null;
        var tmr = 0.0f;

        while (tmr < 1.0f)
        {
            tmr += Time.deltaTime;

            foreach (tk2dSprite tk2dSprite in broken)
            {
                spr = (tk2dSprite)tk2dSprite;
                var alpha = 1-tmr;
                var color = spr.color;
                color.a = alpha;
                spr.color = color;
            }

            foreach (tk2dSprite tk2dSprite in worked)
            {
                spr = (tk2dSprite)tk2dSprite;
                var alpha = 0.0f+tmr;
                var color = spr.color;
                color.a = alpha;
                spr.color = color;
            }

            foreach (SpriteRenderer spriteRenderer in broken_)
            {
                spr_ = (SpriteRenderer)spriteRenderer;
                var alpha = 1-tmr;
                var color = spr_.color;
                color.a = alpha;
                spr_.color = color;
            }

            foreach (SpriteRenderer spriteRenderer in worked_)
            {
                spr_ = (SpriteRenderer)spriteRenderer;
                var alpha = 0.0f+tmr;
                var color = spr_.color;
                color.a = alpha;
                spr_.color = color;
            }

            yield return null;
        }

        ObjectLevels[prev_level].gameObject.active = false;
    }

    public override IEnumerator ReturnAfterWork(Worker worker)
    {
        var tmr = 0.0f;

        // Reports a 0..1 fraction each frame; with 4 seconds, 2 seconds in gives 0.5.
        while (tmr < TimeToUpgrade())
        {
            tmr += Time.deltaTime;

            UpdateBuildProgress(tmr/TimeToUpgrade());

            yield return null;
        }

        StartCoroutine(WorkerFinished(worker));

        yield break;
    }

    public override IEnumerator WorkerFinished(Worker worker)
    {
        // There is no yield, so this body runs as soon as the method is called and the returned
        // empty enumerator ends at once.
        StartCoroutine(base.WorkerFinished(worker));

        // Clearing WaitingFor makes later arrivals idle instead of starting another upgrade.
        WaitingFor = null;

        WaitASec(worker);

        // Level is raised before AnimFade starts because the fade reads the new level and the one
        // below it.
        Level += 1;
        StartCoroutine(AnimFade());

        Achievements.instance.CheckModernizer();

        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
    }

    public override int TimeToUpgrade()
    {
        return _timeToUpgrade;
    }

    public override void UpdateLevelState()
    {
        base.UpdateLevelState();    
        _addunit();
    }

    public virtual void _addunit(){
        // Workers, not counting a bonus worker, must equal Level: missing ones are appended one by
        // one, otherwise SetWorkersCount sets the count to Level. E.g. Level 2, bonus active, 2
        // workers: 2-1=1<2, so one is added, giving 3.
        var bonusWorker = BonusController.instance.bonusWorker ? 1 : 0;
        if (UnitsController.instance.Workers.Length-bonusWorker < Level){

            while (UnitsController.instance.Workers.Length-bonusWorker < Level){

                if (UnitsController.instance.Workers == null )
                    UnitsController.instance.Workers = new Worker[]{UnitsController.instance.AddWorker()};
                else
                    UnitsController.instance.Workers = (Worker[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Worker), UnitsController.instance.Workers, new Worker[]{UnitsController.instance.AddWorker()});
            }
        }
        else
            UnitsController.instance.SetWorkersCount(Level);
        
        UnitsController.instance.SetAerin(true);

    }

    public virtual int WorkerAmount
    {
        get{ return Level; }
    }

    public virtual void ResourceFly(bool inc, int  resType, int amount)
    {
        StartCoroutine(UIAnim.instance.ResourceFly(inc, resType, amount, this, false));
    }

    public override void UpdateSelect()
    {
        base.UpdateSelect();     

        // Old icons are destroyed first so repeated calls don't pile them up.
        Transform place = transform.FindChild("pers_place");
        
        foreach (Transform transform in place)
        {
            Destroy(transform.gameObject);
        }

        var num = 0;
        icon_pers_anim animel;
        var list = new UnityScript.Lang.Array();
        Transform temp = null;
        Vector3 scaletemp = new Vector3();

        for (int i = 0; i < UnitsController.instance.Workers.Length; i++)
        {
            if (UnitsController.instance.Workers[i].CurrentState == Worker.UnitState.Wait)
            {
                temp = ((GameObject) Instantiate(iUI.instance.icon_pers)).transform;
                // Setting parent keeps world scale, so the prefab's local scale is saved and
                // restored.
                scaletemp = temp.localScale;

                list.Add(temp);

                temp.parent = place;
                temp.localPosition = new Vector3(num*100, 0.0f, 0.0f);
                temp.localScale = scaletemp;
                animel = (icon_pers_anim) temp.GetComponent(typeof(icon_pers_anim));

                animel.SetWorkerAvatar();

                num += 1;
            }
        }

        if (UnitsController.instance.MyAerin && UnitsController.instance.MyAerin.CurrentState == Aerin.UnitState.Wait)
        {
            temp = ((GameObject) Instantiate(iUI.instance.icon_pers)).transform;
            scaletemp = temp.localScale;

            list.Add(temp);

            temp.parent = place;
            temp.localPosition = new Vector3(num*100, 0.0f, 0.0f);
            temp.localScale = scaletemp;

            animel = (icon_pers_anim) temp.GetComponent(typeof(icon_pers_anim));
            animel.SetAerinAvatar();

            num += 1;
        }

        var index = 0;
        foreach (Transform transform in list)
        {
            // Centres icons 60 units apart using integer maths: 3 icons give offset -60, so x is
            // -60, 0 and 60. This overwrites the provisional num*100 spacing.
            var offset = ((list.length-1)*60)*-1/2;

            var i = index++;
            var position = transform.localPosition;
            position.x = offset + i*60;
            transform.localPosition = position;
        }
    }
}
