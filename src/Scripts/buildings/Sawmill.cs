/*
 * Runs a four-stage sawmill (one broken stage, three working stages) that produces wood over time
 * once repaired. UpdateState adds up frame time and, when the current level's generation time is
 * reached, resets the timer and sends the level's wood amount flying to the player. When a worker
 * arrives, a three-second progress coroutine runs, then WorkerFinished raises Level and
 * cross-fades the previous stage's sprites into the new one's. Update keeps the boost particle
 * effect in step with the incgenerate bonus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Sawmill : Building, IResourceGenerator
{
	private float timer;
	private int _timeToUpgrade;
	private ParticleSystem boostFX;
	
	public override void Start() 
	{
		base.Start();
		// Upgrade duration in seconds, read through TimeToUpgrade by ReturnAfterWork.
		_timeToUpgrade = 3;
		boostFX = (ParticleSystem)transform.FindChild("improve_buldings_bonus_effect").GetComponent(typeof(ParticleSystem));
	}
	
	public override void Initialize()
	{
		AccessLevels = new int[]{0,1,2,3};
		Transform broken = transform.FindChild("Broken");
		Transform worked1 = transform.FindChild("Worked1");
		Transform worked2 = transform.FindChild("Worked2");
		Transform worked3 = transform.FindChild("Worked3");
		// Indexed by Level, so index 0 is the broken look and 3 is the top working stage.
		ObjectLevels = new Transform[]{broken, worked1, worked2, worked3};
		Level = 0;
		LevelMax = 3;
	}
	
	public override void UpdateState() 
	{
		if (Level == 0) return;
		// The timer is zeroed, not reduced, when the threshold is hit, so any time past the
		// threshold is discarded.
		if (timer >= Economics.sawmill_generate_time[Level]) 
		{
			timer = 0;
			int bonus = 1;
			// The bonus doubles the amount; a level yielding 5 wood gives 10 while incgenerate is
			// active.
			if (BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))			
				bonus = 2;
			UIAnim.instance.ResourceFly(true, Economics.tree(), ResourceForGet()*bonus, this);
			BuildingsController.instance.UpdateSelect();
		}
		else timer+=Time.deltaTime;
	} 
	
	public override void WorkerReached( Worker worker )
	{
		base.WorkerReached( worker );
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine_Auto(ReturnAfterWork(worker));
	}
	
	public override IEnumerator AnimFade() 
	{
		// Level must already be incremented so that from is at least 0; WorkerFinished calls this
		// only after Level++.
		int from = Level-1;
		int to = Level;
		ObjectLevels[from].gameObject.active = true;
		Component[] broken = ObjectLevels[from].GetComponentsInChildren(typeof(tk2dSprite), true);
		Component[] worked = ObjectLevels[to].GetComponentsInChildren(typeof(tk2dSprite), true);
		Component[] broken_ = ObjectLevels[from].GetComponentsInChildren(typeof(SpriteRenderer), true);
		Component[] worked_ = ObjectLevels[to].GetComponentsInChildren(typeof(SpriteRenderer), true);
		float tmr = 0;
		while (tmr < 1)
		{
			tmr+=Time.deltaTime;
			foreach(tk2dSprite spr in broken) {Color c = spr.color; c.a = (1-tmr); spr.color = c;}
			foreach (tk2dSprite spr in worked) {Color c = spr.color; c.a = (tmr); spr.color = c;}
			foreach(SpriteRenderer spr_ in broken_) {Color c = spr_.color; c.a = (1-tmr); spr_.color = c;}
		    foreach (SpriteRenderer spr_ in worked_) {Color c = spr_.color; c.a = (tmr); spr_.color = c;}
			yield return null;
		}
		// The previous stage is hidden only after its alpha has reached zero.
		ObjectLevels[from].gameObject.active = false;
	}
	
	public override IEnumerator ReturnAfterWork( Worker worker )
	{
		float tmr = 0;
		// TimeToUpgrade is read on every frame; with 3 seconds, progress moves from 0 to 1 over
		// about 3 seconds.
		while (tmr < TimeToUpgrade())
		{
			tmr+=Time.deltaTime;
			UpdateBuildProgress(tmr/TimeToUpgrade());
	        yield return null;
		}
		StartCoroutine_Auto(WorkerFinished(worker));
	}
	
	public override IEnumerator WorkerFinished( Worker worker )
	{
		StartCoroutine_Auto(base.WorkerFinished(worker));
		WaitingFor = null;
		WaitASec(worker);
		// Incremented before AnimFade starts, because the fade reads Level-1 and Level.
		Level++;
		StartCoroutine_Auto(AnimFade());
		BuildingsController.instance.UpdateSelect();
		// Going from 0 to 1 counts as a repair; every later level counts as a modernization.
		if (Level == 1) Achievements.instance.CheckRepairman();
		else Achievements.instance.CheckModernizer();
		// Not an iterator, so the whole body runs when the method is called, and
		// StartCoroutine_Auto gets an enumerator that ends at once.
		return new object[0].GetEnumerator();	
	} 
	
	public override void Update()
	{
		// The effect is started or stopped only when its state differs from the bonus, so it is
		// not restarted every frame.
		if (!boostFX.isPlaying && BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))
			boostFX.Play();
		else
			if (boostFX.isPlaying && !BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))
				boostFX.Stop();
	}
	
	public override int ResourceForGet() 
	{
		int res = 0;
		if (Level != 0)
			res = Economics.sawmill_generate[Level][Resource()];
		return res;
	}
	
	public override int TimeToUpgrade() 
	{
		return _timeToUpgrade;
	}
	
	public override bool ResourceAvailable() 
	{
		return (timer >= Economics.sawmill_generate_time[Level]);	
	}
	
	public virtual int ResourceGet() 
	{
		int res;
		// Unlike ResourceForGet, this also resets the generation timer, so collecting starts a new
		// cycle.
		if (Level == 0) res = 0;
		else 
		{
			timer = 0;
			res = Economics.sawmill_generate[Level][Resource()];
		}
		return res;
	} 
	
	public override int ResourceTime()
	{
		// Reports whole seconds, truncated.
		return (int)timer;
	}
	
	public override int Resource() 
	{
		return Economics.tree();
	}
}
