/*
 * A resource altar that refills on a timer and can be harvested again and again. Level 1 means a
 * resource is ready and Level 0 means it is recharging. ResourceGet hands out the amount, zeroes
 * the timer and drops to Level 0, then UpdateState counts time until Renew restores Level 1.
 * UpdateLevelState fades the resource sprite, sets the animator flag and switches particles to
 * match the level. SetResourceType picks the slot that is paid out and the sprites shown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Renewable : Building, IResourcePostament {
	
	private float timer;
	private bool animating;
	private int _resource = -1;
	
	public Animator animator;
	
	int renewHash;
	int testHash;
	
	/// <summary>
	/// Waits one frame before setting the renew flag, so the animator change lands on the next
	/// frame.
	/// </summary>
	public virtual IEnumerator animKostil(bool b) {
		yield return null;
		if(b) t1(); else t2();
	}
	
	public virtual void t1() {
		animator.SetBool(renewHash, true);
	}
	
	public virtual void t2() {
		animator.SetBool(renewHash, false);
	}
	
	public override void Start() {
		base.Start();
	}
	
	public override void Awake() {
		base.Awake();
		animator = (Animator)transform.FindChild("Worked/elven_altar_light").GetComponent(typeof(Animator));
		
		renewHash = Animator.StringToHash("renew");
		testHash = Animator.StringToHash("test");
	}
	
	override public void Initialize() {
		AccessLevels = new int[] {0, 1};
		var broken = transform.FindChild("Broken");
		var worked = transform.FindChild("Worked");
		ObjectLevels = new Transform[] { worked, worked, null, null };
		SetResourceType(0);
		
		// A full timer and Level 1 make the altar ready as soon as the level loads.
		timer = Economics.renewable_generate_time;
		Level = 1;
		LevelMax = 1;
	}
	
	override public void UpdateLevelState() {
		base.UpdateLevelState();
		StartCoroutine(AnimFade(Level == 1));
		if(animator)
		StartCoroutine(animKostil(Level == 1));
		if (Level == 1) {
			if(iUI.instance.LevelLoaded)bgMusic.inst.play("renew");
			((ParticleSystem)transform.FindChild("pickup_resource_loop_particle").GetComponent(typeof(ParticleSystem))).Stop();
		}
		else {
			((ParticleSystem)transform.FindChild("pickup_resource_particle").GetComponent(typeof(ParticleSystem))).Play();
			((ParticleSystem)transform.FindChild("pickup_resource_loop_particle").GetComponent(typeof(ParticleSystem))).Play();
		}
	}
	
	public virtual IEnumerator AnimFade(bool fadein) {
		// A second call cancels a running fade. Clearing the flag and waiting a frame lets the
		// earlier loop leave on its animating check before this one starts.
		if (animating) {
			animating = false;
			yield return null;
		}
		animating = true;
		
		tk2dSprite spr = (tk2dSprite)transform.FindChild("Worked/resource").GetComponent(typeof(tk2dSprite));
		float tmr = 0;
		if (fadein) spr.active = true;
		while (tmr < 1 && animating ) {
			tmr += Time.deltaTime;
			Color col = spr.color;
			if (fadein) col.a = tmr;
			else col.a = 1 - tmr;
			spr.color = col;
			yield return null;
		}
		// The sprite is hidden only if the fade-out ran to the end without being cancelled.
		if (!fadein && animating)
			spr.active = false;
		animating = false;
	}
	
	override public void UpdateState() {
		// While ready, the timer is frozen. Once it reaches the generate time, Renew is called in
		// place of adding more.
		if (Level == 1) return;
		
		if (timer >= Economics.renewable_generate_time) {
			Renew();
		} else {
			timer += Time.deltaTime;
		}
	}
	
	virtual public void Renew () {
		timer = Economics.renewable_generate_time;
		Level = 1;
	}
	
	override public void WorkerReached (Worker worker) {
		base.WorkerReached(worker);
		StartCoroutine(WorkerFinished(worker));
	}
	
	override public IEnumerator WorkerFinished(Worker worker) {
		StartCoroutine(base.WorkerFinished(worker));
		WaitingFor = null;
		// Read only once, because a second ResourceGet call would find Level 0 and return all
		// zeros.
		int[] bring = ResourceGet();
		worker.BringResourceAmount = bring;
		worker.CurrentState = Worker.UnitState.GoBackWithItem;
		worker.Run(BuildingsController.instance.GetMainBuilding());
		Achievements.instance.IncResources(bring);
		
		if(Tutorial.instance.show && Tutorial.instance.current == "ShowL02_1") Tutorial.instance.ShowL02_2();
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	override public int ResourceForGet() {
		return Economics.renewable_generate;
	}
	
	override public bool ResourceAvailable() {
		return timer >= Economics.renewable_generate_time;
	}
	
	public override int[] ResourceGet() {
		int[] res = new int[4];
		if (Level == 0) {
			return res;
		}
		// For example, resource type 2 with a generate amount of 3 gives {0, 0, 3, 0}.
		res[GetResourceType()] = Economics.renewable_generate;
		timer = 0;
		Level = 0;
		return res;
	}
	
	virtual public float ResourceTime() {
		return timer;
	}
	
	override public int GetResourceType() {
		return _resource;
	}
	
	override public void SetResourceType(int value) {
		if (value == _resource) return;
		_resource = value;
		string sprName = null;
		switch (_resource) {
			case 0: sprName = "res_tree"; break;
			case 1: sprName = "res_food"; break;
			case 2: sprName = "res_crystall"; break;
			case 3: sprName = "res_water"; break;
		}
		((tk2dSprite)transform.FindChild("Worked/resource").GetComponent(typeof(tk2dSprite))).SetSprite(sprName);
		((tk2dSprite)transform.FindChild("Worked/hl").GetComponent(typeof(tk2dSprite))).SetSprite(sprName + "_hl");
	}
}
