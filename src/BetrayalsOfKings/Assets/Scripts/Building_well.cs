/*
 * Makes a well that produces water over time once it has been repaired, and that rises one level
 * each time a worker visits it. Initialize links Level to four child objects; level 0 is the
 * broken state and gives nothing. Each frame UpdateState adds to a timer, and when the timer
 * reaches the level's time from Economics it pays out that level's water. A worker's visit runs a
 * progress coroutine, then WorkerFinished raises Level and cross-fades the old object into the new
 * one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Well : Building, IResourceGenerator
{
    /// <summary>
    /// Seconds since the last payout; UpdateState, ResourceGet, ResourceAvailable and ResourceTime
    /// all read or reset it.
    /// </summary>
    float timer = 0;
    int _timeToUpgrade;

    ParticleSystem boostFX;
		
	public Well ()
	{
	}

	public override void Start ()
	{
		base.Start();
		_timeToUpgrade = 4;
	    boostFX = this.transform.FindChild("improve_buldings_bonus_effect").GetComponent(typeof(ParticleSystem)) as ParticleSystem;

	}

	public override void Initialize ()
	{
		AccessLevels = new int[]{0,1,2,3};
		var Broken = this.transform.FindChild("Broken");
		var Worked1 = this.transform.FindChild("Worked1");
		var Worked2 = this.transform.FindChild("Worked2");
		var Worked3 = this.transform.FindChild("Worked3");
		// The array index equals Level, so AnimFade can fade index Level-1 out and index Level in.
		ObjectLevels = new Transform[]{Broken,Worked1,Worked2,Worked3};
		Level = 0;
		LevelMax = 3;
	}

	public override void UpdateState ()
	{
        // While broken the timer does not advance, so output starts from zero after repair.
        if (Level == 0)
            return;

        // The timer resets before the payout, so time past the threshold is dropped rather than
        // carried into the next cycle.
        if ( timer >= Economics.well_generate_time[Level])
        {
            timer = 0;
            var k = 1;

            // Bonus
            if (BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate)) k=2;

            UIAnim.instance.ResourceFly(true,Economics.water(),ResourceForGet()*k,this);
            BuildingsController.instance.UpdateSelect();
        }
        else
        {
            timer+=Time.deltaTime;
        }
    }

    public override void WorkerReached (Worker worker)
	{
		base.WorkerReached (worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}

	public override IEnumerator AnimFade ()
	{
		// Runs after Level++, so objL0 is the level just left.
		int objL0 = Level-1;
		int objL1 = Level;
		// The previous object is shown again so its fade-out is visible.
		ObjectLevels[objL0].active = true;
		Component[] broken = ((Transform)ObjectLevels[objL0]).GetComponentsInChildren(typeof(tk2dSprite),true);
		Component[] worked = ((Transform)ObjectLevels[objL1]).GetComponentsInChildren(typeof(tk2dSprite),true);
		Component[] broken_ = ((Transform)ObjectLevels[objL0]).GetComponentsInChildren(typeof(SpriteRenderer),true);
		Component[] worked_ = ((Transform)ObjectLevels[objL1]).GetComponentsInChildren(typeof(SpriteRenderer),true);				
		tk2dSprite spr = null;
		SpriteRenderer spr_ = null;										
		var tmr = 0.0f;
		// Alpha ramps over about one second; at tmr 0.25 the old sprites sit at 0.75 and the new
		// at 0.25.
		while(tmr < 1)
		{
			tmr+=Time.deltaTime;
			foreach( var o in broken )
			{
				spr = (tk2dSprite)o;
				var clr = spr.color;
				clr.a = 1-tmr;
				spr.color = clr;
			}
			foreach( var o in worked )
			{
				spr = (tk2dSprite)o;
				var clr = spr.color;
				clr.a = tmr;
				spr.color = clr;
			}
			foreach( var o in broken_ )
			{
				spr_ = (SpriteRenderer)o;
				var clr = spr_.color;
				clr.a = 1-tmr;
				spr_.color = clr;
			}
			foreach( var o in worked_ )
			{
				spr_ = (SpriteRenderer)o;
				var clr = spr_.color;
				clr.a = tmr;
				spr_.color = clr;
			}
			yield return null;
		}
		ObjectLevels[objL0].active = false;
	}

	public override IEnumerator ReturnAfterWork (Worker worker)
	{
		var tmr = 0.0f;
		while(tmr < TimeToUpgrade())
		{
			tmr+=Time.deltaTime;
			// Passes a fraction of the upgrade time; with the 4 second upgrade, 2 seconds in
			// reports 0.5.
			UpdateBuildProgress(tmr/TimeToUpgrade());
			yield return null;
		}
		StartCoroutine(WorkerFinished(worker));
	}

	public override IEnumerator WorkerFinished (Worker worker)
	{
		StartCoroutine(base.WorkerFinished(worker));
		WaitingFor = null;
		WaitASec(worker);
		Level++;		
		StartCoroutine(AnimFade ());
		BuildingsController.instance.UpdateSelect();
        if (Level == 1)
            Achievements.instance.CheckRepairman();
        else
            Achievements.instance.CheckModernizer();
        // There is no yield here, so the whole body runs as soon as it is called and only an empty
        // enumerator is returned.
        return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

    public override void Update ()
    {
        // Bonus incgenerate
        if (!boostFX.isPlaying && BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))
        {
            boostFX.Play();
        }
        else if (boostFX.isPlaying && !BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))
        {
            boostFX.Stop();
        }
    }

	public override int ResourceForGet ()
	{
		return Level == 0 ? 0 : Economics.well_generate[Level][Resource()];
	}
	
	public override int TimeToUpgrade ()
	{
		return _timeToUpgrade;
	}

    public override bool ResourceAvailable()
    {
        return timer >= Economics.well_generate_time[Level];
    }

    public virtual int ResourceGet()
    {
        if (Level == 0)
            return 0;
        else
        {
            // Collecting by hand restarts the production cycle, just as an automatic payout does.
            timer = 0;
            return Economics.well_generate[Level][Resource()];
        }
    }

    public override int ResourceTime()
    {
        // Truncates to whole seconds; 3.9 reports 3.
        return (int)timer;
    }

    public override int Resource()
    {
        return Economics.water();
    }
}
