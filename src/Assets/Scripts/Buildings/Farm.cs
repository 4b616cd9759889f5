/*
 * Generates food on a timer once the farm is repaired, and raises its level when a worker finishes
 * work on it. UpdateState adds frame time to a shared timer and, when the timer reaches the
 * current level's generation time, resets it and plays a resource-fly animation. When a worker
 * arrives, ReturnAfterWork reports progress for TimeToUpgrade seconds and then WorkerFinished
 * increases Level and starts AnimFade. AnimFade cross-fades the previous level's object into the
 * new one. Update keeps the boost particle effect matched to the generation bonus.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Farm :  Building , IResourceGenerator{
	private float timer = 0.0f;
	private int _timeToUpgrade;
	private ParticleSystem boostFX;
	
	
	
	//IResourceGenerator ---------------------------
	public override int ResourceForGet()
	{
		// Level 0 is the broken farm, which yields nothing; higher levels look up the per-level
		// amount by the food resource index.
		if(Level == 0)
			return 0;
		else
			return Economics.farm_generate[Level][Resource()];
		
	}
	
	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}
	
	public override bool ResourceAvailable()
	{
		return timer >= Economics.farm_generate_time[Level];
	}
	
	public virtual int ResourceGet()
	{
		int i;
		if(Level == 0)
		{
			i = 0;
		}
		else
		{
			// Collecting resets the generation timer, so the next batch must build up again from
			// zero.
			timer = 0;
			i = Economics.farm_generate[Level][Resource()];
		}
		
		
		return i;
	}
	
	public override int ResourceTime()
	{
		return (int)timer;
	}
	
	public override int Resource ()
	{
		return Economics.food();
	}
	
	//@MonoBehaviour -----------------
	public override void Start ()
	{
		base.Start ();
		// ReturnAfterWork uses this as the length of the upgrade in seconds.
		_timeToUpgrade = 4;
		boostFX = (ParticleSystem)transform.FindChild("improve_buldings_bonus_effect").GetComponent(typeof(ParticleSystem));
	}
	
	//Building ---------------------
	public override void Initialize ()
	{
		AccessLevels = new int[]{0,1,2,3};
		Transform a = transform.FindChild("Broken");
		Transform b = transform.FindChild("Worked1");
		Transform c = transform.FindChild("Worked2");
		Transform d = transform.FindChild("Worked3");
		
		// The array index equals Level: 0 is Broken and 1 to 3 are Worked1 to Worked3, which
		// AnimFade relies on.
		ObjectLevels = new Transform[]{a,b,c,d};
		Level = 0;
		LevelMax = 3;
		
		
	}   
	
	public override void UpdateState()
	{
		if(this.Level == 0)
			return;
		
		// The timer only grows in the else branch, so the frame that pays out adds no time.
		if(timer >= Economics.farm_generate_time[Level])
		{
			timer = 0;
			// The bonus only doubles the amount passed to the animation, not ResourceForGet: an
			// income of 5 is shown as 10.
			int boostPower = 1;
			if(BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))
				boostPower = 2;
			
			int food = Economics.food();
			int foodIncome = ResourceForGet();
			
			UIAnim.instance.ResourceFly(true, food, foodIncome * boostPower, this);
			BuildingsController.instance.UpdateSelect();
			
			if(Tutorial.instance.show)
				if(Tutorial.instance.current == "ShowL02_3")
					if(LevelController.instance.LevelName == "L02")
						Tutorial.instance.ShowL02_5();
		}
		else
		{
			timer += Time.deltaTime;
		}
		
	}
	
	
	public override void WorkerReached(Worker worker)
	{
		base.WorkerReached (worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}
	
	public override IEnumerator AnimFade()
	{
		// This runs after Level++, so for a new Level of 1 it fades out Broken (index 0) and fades
		// in Worked1 (index 1).
		int indexLevelNow = Level-1;
		int indexLevelNext = Level;
		
		// The old object is shown again so its fade-out is visible.
		ObjectLevels[indexLevelNow].gameObject.SetActive(true);   
		
		
		Component[] broken = ObjectLevels[indexLevelNow].GetComponentsInChildren(typeof(tk2dSprite), true);
		Component[] worked = ObjectLevels[indexLevelNext].GetComponentsInChildren(typeof(tk2dSprite), true);
		Component[] broken_ = ObjectLevels[indexLevelNow].GetComponentsInChildren(typeof(SpriteRenderer), true);
		Component[] worked_ = ObjectLevels[indexLevelNext].GetComponentsInChildren(typeof(SpriteRenderer), true);
		
		
		tk2dSprite spr = null;
		SpriteRenderer spr_ = null;
		float tmr = 0;
		// The fade lasts about one second; the old sprites' alpha is 1 - tmr and the new ones' is
		// tmr.
		while(tmr < 1)
		{
			tmr += Time.deltaTime;
			foreach(tk2dSprite spr_tmp in broken)
			{
				spr = spr_tmp;
				float a = 1 - tmr;
				Color col = spr.color;
				col.a = a;
				spr.color = col;
			}
			foreach(tk2dSprite spr_tmp in worked)
			{
				spr = spr_tmp;
				float a = tmr;
				Color col = spr.color;
				col.a = a;
				spr.color = col;
			}
			
			
			foreach(SpriteRenderer spr_tmp_ in broken_)
			{
				spr_ = spr_tmp_;
				float a = 1 - tmr;
				Color col = spr_.color;
				col.a = a;
				spr_.color = col;
			}
			foreach(SpriteRenderer spr_tmp_ in worked_)
			{
				spr_ = spr_tmp_;
				float a = tmr;
				Color col = spr_.color;
				col.a = a;
				spr_.color = col;
			}
			yield return null;
		}
		
		// Once the fade ends, only the new level's object stays active.
		ObjectLevels[indexLevelNow].gameObject.SetActive(false);    
	}
	
	public override IEnumerator ReturnAfterWork(Worker worker)
	{
		float tmr = 0;
		// Progress is elapsed time over TimeToUpgrade: after 2 of 4 seconds it reports 0.5.
		while(tmr < TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateBuildProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		
		StartCoroutine(WorkerFinished(worker));
	}
	
	public override IEnumerator WorkerFinished(Worker worker)
	{
		StartCoroutine(base.WorkerFinished (worker));
		WaitingFor = null;
		WaitASec(worker);
		// Level must rise before AnimFade starts, because AnimFade reads Level to choose both
		// objects.
		Level++;
		StartCoroutine(AnimFade());
		
		BuildingsController.instance.UpdateSelect ();
		
		// Level 1 means the farm was just repaired; higher levels count as modernisations.
		if(Level == 1)
		{
			Achievements.instance.CheckRepairman();
			
			if(Tutorial.instance.show)
				if(Tutorial.instance.current == "ShowL02_2")
					Tutorial.instance.ShowL02_3();

			
		}
		else
		{
			Achievements.instance.CheckModernizer();
		}
		
		
		yield break;
	}
	
	
	//MonoBehaviour
	public override void Update ()
	{
		// Play or Stop is called only when the effect's state differs from the bonus, not every
		// frame.
		if(!boostFX.isPlaying && BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))
			boostFX.Play();
		else if(boostFX.isPlaying && !BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))
			boostFX.Stop();
	}
	
	public override void UpdateSelect ()
	{
		base.UpdateSelect ();
	}
	
	public override  void UpdateLevelState()
	{
		base.UpdateLevelState ();
	}
}
