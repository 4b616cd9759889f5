/*
 * Manages a healer place that a worker repairs from a broken look to a working one, and places and
 * shows the healer unit. The worker's arrival starts ReturnAfterWork, a coroutine that reports
 * progress for four seconds. It then calls WorkerFinished, which raises Level and cross-fades the
 * Broken child into the Worked child through AnimFade. Positioning, healer enabling and the
 * selection icon depend on this building being the healer place that BuildingsController reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HealerPlace : Building, IBlocker
{
	public HealerPlace() {}
    
	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Building specific initialization
	/// </summary>
	public override void Initialize()
    {
		AccessLevels = new int[]{0,1};
		
		Transform broken = transform.FindChild("Broken");
		Transform worked = transform.FindChild("Worked");
		// Indexed by Level: 0 is Broken and 1 is Worked. AnimFade uses slots Level-1 and Level, so
		// only these two take part.
		ObjectLevels = new Transform[]{broken, worked, null, null};
		
		Level = 0;
		LevelMax = MaxAccessLevels;
    }
	
    /// <summary>
	/// Change worker position
	/// </summary>
	public override void ChangePosition()
    {
        Healer healer = UnitsController.instance.MyHealer;
        if (!healer)
            return;

        // The healer goes to the controller's healer place, which may be another building, and
        // nothing moves if either the healer or that place is missing.
        Building place = BuildingsController.instance.GetHealerPlace();
        if (!place)
            return;

        // A connected point wins over position plus Anchor. The zero offset puts the healer
        // exactly on that point.
        if (place.ConnectedPoint)
            healer.transform.position = (place.ConnectedPoint.transform.position + (Vector3)new Vector2(0, 0));
        else
            healer.transform.position = (place.transform.position + place.Anchor + (Vector3)new Vector2(0, 0));
	}

	public override void UpdateLevelState()
    {
        base.UpdateLevelState();

        // The healer is enabled only while this building is the reported healer place.
        UnitsController.instance.SetHealer(BuildingsController.instance.GetHealerPlace() == this);
	}

	#region Working

	public override void WorkerReached(Worker worker)
	{
		base.WorkerReached(worker);
        
		worker.CurrentState = Worker.UnitState.WorkWood;
		// The work timer runs as a coroutine, so the worker's state is set before any waiting
		// starts.
		StartCoroutine(ReturnAfterWork(worker));
	}
    
	public override IEnumerator AnimFade()
    {
        // Called after Level++ in WorkerFinished, so raising Level from 0 to 1 fades slot 0 out
        // and slot 1 in.
        int lPr = Level - 1;
        int lNx = Level;
            
        // Reactivated so the broken sprites can be seen while they fade.
        ObjectLevels[lPr].active = true;

        Component[] broken = ObjectLevels[lPr].GetComponentsInChildren(typeof(tk2dSprite), true);
        Component[] worked = ObjectLevels[lNx].GetComponentsInChildren(typeof(tk2dSprite), true);
        // The true flag includes inactive children, so hidden Worked sprites get their alpha set
        // before they show.
        Component[] broken_ = ObjectLevels[lPr].GetComponentsInChildren(typeof(SpriteRenderer), true);
        Component[] worked_ = ObjectLevels[lNx].GetComponentsInChildren(typeof(SpriteRenderer), true);
        
        float tmr = 0;
        while (tmr < 1) //Belay a moment
        {
            tmr += Time.deltaTime;
            foreach (tk2dSprite spr in broken)
            {
                // Old sprites take alpha 1 - tmr and new ones take tmr, so halfway through (tmr
                // 0.5) both are at 0.5.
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

        // After about one second of frames the previous level is hidden.
        ObjectLevels[lPr].active = false;
        
        yield break;
	}

	public override IEnumerator ReturnAfterWork(Worker worker)
	{
		float tmr = 0;
		// With TimeToUpgrade 4, progress passes 0.5 after two seconds of accumulated frame time.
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
        // No yield appears here, so this runs at call time and StartCoroutine receives the
        // returned empty enumerator.
        StartCoroutine(base.WorkerFinished(worker));
        
        WaitingFor = null;
        WaitASec(worker);
        
        // Raised before AnimFade starts, because it reads Level immediately.
        Level++;
        StartCoroutine(AnimFade());
        
        Achievements.instance.CheckRepairman();
        
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

    public override void HealerReached()
    {
        base.HealerReached();
        // The Wait state is the condition under which UpdateSelect adds the healer icon.
        UnitsController.instance.MyHealer.CurrentState = Healer.UnitState.Wait;
    }

	#endregion

    #region Other

    public override void UpdateSelect()
    {
        base.UpdateSelect();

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
        // Unlike the level-gated variant, only the active healer place and a waiting healer are
        // required here.
        if (UnitsController.instance.MyHealer
            && BuildingsController.instance.GetHealerPlace() == this
            && UnitsController.instance.MyHealer.CurrentState == Healer.UnitState.Wait)
        {
            icon = ((GameObject)GameObject.Instantiate(iUI.instance.icon_pers)).transform;
            icon.parent = spawn;
            // Horizontal spacing of 100 units per icon, and a single icon sits at 0.
            icon.localPosition = new Vector3(i * 100, 0, 0);
            anim = (icon_pers_anim)icon.GetComponent(typeof(icon_pers_anim));
            anim.SetHealerAvatar();
            i++;
        }
        
    }

    #endregion

    #region Variables


	/// <summary>
	/// Get job time in seconds
	/// </summary>
	public override int TimeToUpgrade() { return 4; }

	/// <summary>
	/// Get break time in seconds
	/// </summary>
	public override int TimeToRemove() { return 0; }

	/// <summary>
    /// Get required resources
	/// </summary>
	public override int[] NeedToRemove() { return new int[]{4,4,0,0}; }

    #endregion
}
