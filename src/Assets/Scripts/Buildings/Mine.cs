/*
 * Runs a crystal mine that starts broken at level 0 and goes up one level per worker visit, to
 * level 3. While working, UpdateState counts frame time. Each time the level's generate period
 * from Economics passes, it hands that level's crystal yield to UIAnim.ResourceFly, doubled while
 * the incgenerate bonus is active. WorkerReached starts a three-second progress coroutine. When it
 * ends, WorkerFinished raises Level and cross-fades the old level's sprites into the new one's.
 * Update keeps the boost particle effect in step with the same bonus.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mine : Building, IResourceGenerator {

	private float timer;
	private int _timeToUpgrade;
	
	private ParticleSystem boostFX;

	// Use this for initialization
	public override void Start () {
		base.Start();
		_timeToUpgrade = 3;
		// The boost effect is found by child name; Update reads boostFX every frame, so that child
		// has to exist.
		boostFX = (ParticleSystem)transform.FindChild("improve_buldings_bonus_effect").GetComponent(typeof(ParticleSystem));
	}
	
	public override void Initialize () {
		AccessLevels = new int[]{0, 1, 2, 3};
		// Entry i of ObjectLevels is the look for Level i, which AnimFade relies on when fading
		// Level-1 into Level.
		ObjectLevels = new Transform[] {transform.FindChild("Broken"),
										transform.FindChild("Worked1"),
										transform.FindChild("Worked2"),
										transform.FindChild("Worked3")};
		Level = 0;
		LevelMax = 3;
		UpdateImage();
	}
	
	public override void UpdateState () {
		// A broken mine produces nothing and its timer stays frozen.
		if (Level == 0) return;
		// The timer is reset rather than reduced by the period, so any overshoot is dropped, and
		// no time is added on the frame that pays out.
		if (timer >= Economics.mine_generate_time[Level]) {
			timer = 0;
			// calculate bonus
			int bonus = 1;
			if (BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate))
				bonus = 2;
			UIAnim.instance.ResourceFly(true, Economics.crystall(), this.ResourceForGet()*bonus, this);
			BuildingsController.instance.UpdateSelect();
		}
		else
			timer += Time.deltaTime;
	}
	
	public override void WorkerReached(Worker worker) {
		base.WorkerReached(worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine(ReturnAfterWork(worker));
	}

	public override IEnumerator AnimFade () {
		int offsetLevel = Level-1;
		int currentLevel = Level;
		// AnimFade runs after Level has been raised, so offsetLevel is the previous look; it is
		// re-enabled so its sprites can fade out. At tmr 0.25 the old sprites have alpha 0.75 and
		// the new ones 0.25.
		ObjectLevels[offsetLevel].active = true;
		var brokenSpr = (ObjectLevels[offsetLevel].GetComponentsInChildren(typeof(tk2dSprite), true));
		var workedSpr = (ObjectLevels[currentLevel].GetComponentsInChildren(typeof(tk2dSprite), true));
		// Plain SpriteRenderers are faded alongside tk2d sprites, so levels built from either kind
		// blend the same way.
		var brokenSpr_ = (ObjectLevels[offsetLevel].GetComponentsInChildren(typeof(SpriteRenderer), true));
		var workedSpr_ = (ObjectLevels[currentLevel].GetComponentsInChildren(typeof(SpriteRenderer), true));
		tk2dSprite spr = null;
		SpriteRenderer spr_ = null;
		float tmr=0;
		while (tmr<1) {
	        tmr += Time.deltaTime;

			foreach (tk2dSprite spr0 in brokenSpr) {
				spr = spr0;
				var c = spr.color;
            	c.a = 1-tmr;
				spr.color = c;
			}
			foreach (tk2dSprite spr0 in workedSpr) {
				spr = spr0;
				var c = spr.color;
            	c.a = tmr;
				spr.color = c;
			}
			foreach (SpriteRenderer spr00 in brokenSpr_) {
				spr_ = spr00;
				var c = spr_.color;
            	c.a = 1-tmr;
				spr_.color = c;
			}
			foreach (SpriteRenderer spr00 in workedSpr_) {
				spr_ = spr00;
				var c = spr_.color;
            	c.a = tmr;
				spr_.color = c;
			}
			yield return 0;
		}
		
		// The old look is hidden once the fade is done.
		ObjectLevels[offsetLevel].active = false;
	}
	
	public override IEnumerator ReturnAfterWork (Worker worker) {
        float tmr = 0;
        while (tmr < TimeToUpgrade()) {
            tmr += Time.deltaTime;
			UpdateBuildProgress(tmr/TimeToUpgrade());
            yield return 0;
		}
		StartCoroutine(WorkerFinished(worker));
	}
	
	public override IEnumerator WorkerFinished(Worker worker) {
		// This method has no yield, so its body runs as soon as it is called; the empty enumerator
		// only satisfies the override.
		StartCoroutine(base.WorkerFinished(worker));
		WaitingFor = null;
		WaitASec(worker);
		Level += 1;
		StartCoroutine(AnimFade());
		BuildingsController.instance.UpdateSelect();
		// The first repair (0 to 1) counts toward one achievement, and each later upgrade counts
		// toward the other.
		if (Level == 1)
			Achievements.instance.CheckRepairman();
		else
			Achievements.instance.CheckModernizer();
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override void Update ()
	{
		if (!boostFX.isPlaying && BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate)) {
			boostFX.Play();
		}
		else if (boostFX.isPlaying && !BonusController.instance.IsActiveBonus(BonusController.BonusType.incgenerate)) {
			boostFX.Stop();
		}
	}

	#region IResourceGenerator implementation

	public override int ResourceForGet ()
	{
		// The yield is looked up first by level, then by the crystal resource index.
		return (Level==0)? 0 : Economics.mine_generate[Level][Resource()];
	}

	public override int TimeToUpgrade ()
	{
		return _timeToUpgrade;
	}

	public override bool ResourceAvailable ()
	{
		// At Level 0 this compares against entry 0 of the period table, although UpdateState never
		// advances the timer at that level.
		return timer>=Economics.mine_generate_time[Level];
	}

	public virtual int ResourceGet ()
	{
		int amount;
		if (Level == 0) amount = 0;
		else{
		// Collecting restarts the generate period.
		timer = 0;
		amount = Economics.mine_generate[Level][Resource()];
		}
		return amount;
	}

	public override int ResourceTime ()
	{
		// Reports elapsed whole seconds, so 2.9 s reads as 2.
		return (int)timer;
	}

	public override int Resource ()
	{
		return Economics.crystall();
	}

	#endregion
}
