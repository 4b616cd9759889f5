/*
 * Manages a griffin building that a worker repairs from a broken look to a working one, and places
 * and shows the gryphon unit that uses it. WorkerReached starts ReturnAfterWork, which reports
 * progress for TimeToUpgrade seconds. It then calls WorkerFinished, which raises Level and starts
 * AnimFade to cross-fade the Broken child into the Worked child. ChangePosition, UpdateLevelState
 * and UpdateSelect all rely on the gryphon place that BuildingsController reports, which need not
 * be this building.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Griffin : Building, IBlocker
{
	public Griffin() {}

	public override void Start()
	{
		base.Start();
		// Set after base.Start, and TimeToRemove simply returns this value.
		_timeToRemove = 4;
	}

	/// <summary>
	/// Building specific initialization
	/// </summary>
	public override void Initialize ()
	{
		AccessLevels = new int[]{0,1};
		
		Transform broken = transform.FindChild("Broken");
		Transform worked = transform.FindChild("Worked");
		// Indexed by Level, so 0 is Broken and 1 is Worked. AnimFade reads slots Level-1 and
		// Level, so only the first two are ever faded.
		ObjectLevels = new Transform[]{broken, worked, null, null};
		
		Level = 0;
		LevelMax = MaxAccessLevels;
	}
	
	/// <summary>
	/// Change worker position
	/// </summary>
	public override void ChangePosition()
    {
        Gryphon gryphon = UnitsController.instance.MyGryphon;
		if (!gryphon)
			return;

        // The gryphon is placed at the controller's chosen place, not necessarily at this
        // building, and nothing moves if either is missing.
        Building place = BuildingsController.instance.GetGryphonPlace();
        if (!place)
            return;

        // A connected point takes precedence over position plus Anchor, and in both cases the
        // gryphon sits 120 units lower.
        if (place.ConnectedPoint)
            gryphon.transform.position = (place.ConnectedPoint.transform.position + (Vector3)new Vector2(0, -120));
        else
            gryphon.transform.position = (place.transform.position + place.Anchor + (Vector3)new Vector2(0, -120));
	}

	public override void UpdateLevelState()
	{
		base.UpdateLevelState();

        // The gryphon is enabled whenever any gryphon place exists, not only when it is this one.
        UnitsController.instance.SetGryphon(BuildingsController.instance.GetGryphonPlace() != null);
	}

	#region Working

	public override void WorkerReached(Worker worker)
	{
		base.WorkerReached(worker);
        
		worker.CurrentState = Worker.UnitState.WorkWood;
		// The timed work loop runs as a coroutine, so WorkerReached returns at once.
		StartCoroutine(ReturnAfterWork(worker));
	}
    
	public override IEnumerator AnimFade()
    {
        // Called after Level++ in WorkerFinished, so when Level becomes 1 this fades index 0 out
        // and index 1 in.
        int lPr = Level - 1;
        int lNx = Level;
            
        // The old level is reactivated first so its sprites stay visible while they fade.
        ObjectLevels[lPr].active = true;

        // Passing true also collects sprites on inactive children, covering both tk2d sprites and
        // plain SpriteRenderers.
        Component[] broken = ObjectLevels[lPr].GetComponentsInChildren(typeof(tk2dSprite), true);
        Component[] worked = ObjectLevels[lNx].GetComponentsInChildren(typeof(tk2dSprite), true);
        Component[] broken_ = ObjectLevels[lPr].GetComponentsInChildren(typeof(SpriteRenderer), true);
        Component[] worked_ = ObjectLevels[lNx].GetComponentsInChildren(typeof(SpriteRenderer), true);
        
        float tmr = 0;
        while (tmr < 1) //Belay a moment
        {
            tmr += Time.deltaTime;
            foreach (tk2dSprite spr in broken)
            {
                // The old sprites get alpha 1 - tmr and the new ones get alpha tmr, so at tmr 0.25
                // the old show at 0.75 and the new at 0.25.
                float a = (1 - tmr);
                Color c = spr.color; c.a = a;
                spr.color = c;
            }
            foreach (tk2dSprite spr in worked)
            {
                float a = tmr;
                Color c = spr.color; c.a = a;
                spr.color = c;
            }
            foreach (SpriteRenderer spr_ in broken_)
            {
                float a = (1 - tmr);
                Color c = spr_.color; c.a = a;
                spr_.color = c;
            }
            foreach (SpriteRenderer spr_ in worked_)
            {
                float a = tmr;
                Color c = spr_.color; c.a = a;
                spr_.color = c;
            }
            yield return null;
        }

        // Once the fade takes about one second of frames, the old level is hidden again.
        ObjectLevels[lPr].active = false;
        
        yield break;
	}

	public override IEnumerator ReturnAfterWork(Worker worker)
	{
		float tmr = 0;
		// Progress is a fraction of the job time: with TimeToUpgrade 4, one second gives 0.25.
		while (tmr < TimeToUpgrade())
        {
            tmr += Time.deltaTime;
            UpdateProgress(tmr/TimeToUpgrade());
            yield return null;
        }
		
		StartCoroutine(WorkerFinished(worker));
	}

	public override IEnumerator WorkerFinished(Worker worker)
	{
        // This method has no yield, so its body runs the moment it is called, and the caller's
        // StartCoroutine gets the empty enumerator returned at the end.
        StartCoroutine(base.WorkerFinished(worker));
        
        WaitingFor = null;
        WaitASec(worker);
        
        // Level must be raised before AnimFade starts, because AnimFade reads it right away to
        // pick its two levels.
        Level++;
        StartCoroutine(AnimFade());
        
        Achievements.instance.CheckRepairman();
        
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

    public override void GryphonReached()
    {
        base.GryphonReached();
        // Putting the gryphon in Wait is what lets UpdateSelect show its icon.
        UnitsController.instance.MyGryphon.CurrentState = Gryphon.UnitState.Wait;
    }

	#endregion

    #region Other

    public override void UpdateSelect()
    {
        base.UpdateSelect();

        // The pers_place child is rebuilt on every call, so old icons are removed first.
        Transform spawn = transform.FindChild("pers_place");
        // remove all old
        foreach (Transform child in spawn)
        {
            Destroy(child.gameObject);
        }

        // add new
        int i = 0;
        icon_pers_anim anim = null;
        Transform icon = null;
        // The icon appears only at Level 1 on the active gryphon place while the gryphon waits.
        if (UnitsController.instance.MyGryphon
            && BuildingsController.instance.GetGryphonPlace() == this && Level == 1
            && UnitsController.instance.MyGryphon.CurrentState == Gryphon.UnitState.Wait)
        {
            icon = ((GameObject)GameObject.Instantiate(iUI.instance.icon_pers)).transform;
            icon.parent = spawn;
            // Icons are spaced 100 units apart by i, and since at most one is added it lands at 0.
            icon.localPosition = new Vector3(i * 100, 0, 0);
            anim = (icon_pers_anim)icon.GetComponent(typeof(icon_pers_anim));
            anim.SetGryphonAvatar();
            i++;
        }
        
    }

    #endregion

    #region Variables



	/// <summary>
	/// Get job time in seconds
	/// </summary>
	public override int TimeToUpgrade() { return Economics.griffin_upgrade_time; }

	/// <summary>
	/// Get break time in seconds
	/// </summary>
	public override int TimeToRemove() { return _timeToRemove; }

	/// <summary>
	/// Get required resources
	/// </summary>
	public override int[] NeedToRemove() { return Economics.griffin_cost; }

    /// <summary>
    /// Filled in Start with 4 seconds.
    /// </summary>
    private int _timeToRemove;

    #endregion
}
