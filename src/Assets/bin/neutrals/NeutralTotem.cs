using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class NeutralTotem : Building, INeutral {
	[Serializable]
	public enum TotemType {
		Aerin,
		Griffin,
		Healer,
		Worker,
		Unknown
	}
	private int _timeToUpgrade;
	public bool Ready;
	private NeutralTotem.TotemType _totemType;
	private tk2dSprite spr;
	public NeutralTotem () {
		_totemType= NeutralTotem.TotemType.Unknown;	
	}
	public override void Initialize () {
		AccessLevels= new int[2] { 0, 1 };
		
		Transform t0= transform.FindChild("Broken");
		Transform t1= transform.FindChild("Worked");
		ObjectLevels= new Transform[2] { t0, t1 };
		
		Level= 0;
		LevelMax= MaxAccessLevels;
		
		// This is set in Initialize, so TimeToUpgrade is 0 until Initialize runs.
		_timeToUpgrade= 4;
	}
	public override IEnumerator Anim () {
		tk2dSprite s= spr;
		Color c0= s.color;
		c0.a= 0;
		s.color= c0;
		while(s.active) {
			if(WaitingFor) {
				// Alpha pulses from 0 to 1 about every 1.26 s (2π/5); real time keeps it pulsing
				// when timeScale is 0. Without WaitingFor the alpha keeps its last value, starting
				// at 0.
				float a= 0.5f + Mathf.Sin( Time.realtimeSinceStartup*5 ) * 0.5f;
				Color c= s.color;
				c.a= a;
				s.color= c;
			}
			yield return null;
		}
	}
	public virtual NeutralTotem.TotemType totemType {
		get {
			return _totemType;	
		}
		set {
			// Same-type assignments return early, so no second Anim coroutine starts; setting the
			// default Unknown likewise changes nothing.
			if(_totemType==value) return;
			
			_totemType= value;
			UpdateLevelState ();
			
			transform.FindChild("Broken/Aerin").active= (_totemType==NeutralTotem.TotemType.Aerin);
			transform.FindChild("Worked/Aerin").active= (_totemType==NeutralTotem.TotemType.Aerin);
			transform.FindChild("Broken/Griffin").active= (_totemType==NeutralTotem.TotemType.Griffin);
			transform.FindChild("Worked/Griffin").active= (_totemType==NeutralTotem.TotemType.Griffin);
			transform.FindChild("Broken/Healer").active= (_totemType==NeutralTotem.TotemType.Healer);
			transform.FindChild("Worked/Healer").active= (_totemType==NeutralTotem.TotemType.Healer);
			transform.FindChild("Broken/Worker").active= (_totemType==NeutralTotem.TotemType.Worker);
			transform.FindChild("Worked/Worker").active= (_totemType==NeutralTotem.TotemType.Worker);
			
			if(_totemType==NeutralTotem.TotemType.Aerin)
			spr= (tk2dSprite)transform.FindChild("Worked/Aerin").GetComponent(typeof(tk2dSprite));
			else if(_totemType==NeutralTotem.TotemType.Griffin)
			spr= (tk2dSprite)transform.FindChild("Worked/Griffin").GetComponent(typeof(tk2dSprite));
			else if(_totemType==NeutralTotem.TotemType.Healer)
			spr= (tk2dSprite)transform.FindChild("Worked/Healer").GetComponent(typeof(tk2dSprite));
			else if(_totemType==NeutralTotem.TotemType.Worker)
			spr= (tk2dSprite)transform.FindChild("Worked/Worker").GetComponent(typeof(tk2dSprite));
			
			// Anim keeps its own reference to the sprite, so the loop for a previous type ends
			// once that child is hidden above.
			StartCoroutine( Anim() );
		}
	}
	public override void AerinReached() {
		base.AerinReached();
		Aerin a= UnitsController.instance.MyAerin;
		Building next= UnitsController.instance.buildingStackGet_aerin();
		
		// if there is someone in top of stack , ignore Totem
		if(next) {
			// Clearing WaitingFor freezes the Anim pulse at its current alpha.
			WaitingFor= null;
			next.MouseClick(null);
			UnitsController.instance.buildingStackDel(next);
		}
		// select Totem instead other task
		else {
			Ready= true;
			a.CurrentState= Aerin.UnitState.Totem;
			// A NeutralDoor must exist under BuildingsController; otherwise door is null and
			// CheckDoor throws.
			NeutralDoor door= (NeutralDoor) BuildingsController.instance.GetComponentInChildren(typeof(NeutralDoor));
			door.CheckDoor();
		}
	}
	public override void GryphonReached() {
		base.GryphonReached();
		Gryphon a= UnitsController.instance.MyGryphon;
		Building next= UnitsController.instance.buildingStackGet_gryphon();
		
		// if there is someone in top of stack , ignore Totem
		if(next) {
			WaitingFor= null;
			next.MouseClick(null);
			UnitsController.instance.buildingStackDel(next);
		}
		// select Totem instead other task
		else {
			Ready= true;
			a.CurrentState= Gryphon.UnitState.Totem;
			NeutralDoor door= (NeutralDoor) BuildingsController.instance.GetComponentInChildren(typeof(NeutralDoor));
			door.CheckDoor();
		}
	}
	public override void HealerReached() {
		base.HealerReached();
		
		Healer a= UnitsController.instance.MyHealer;
		Building next= UnitsController.instance.buildingStackGet_healer();
		
		// if there is someone in top of stack , ignore Totem
		if(next) {
			WaitingFor= null;
			next.MouseClick(null);
			UnitsController.instance.buildingStackDel(next);
		}
		// select Totem instead other task
		else {
			Ready= true;
			a.CurrentState= Healer.UnitState.Totem;
			NeutralDoor door= (NeutralDoor) BuildingsController.instance.GetComponentInChildren(typeof(NeutralDoor));
			door.CheckDoor();
		}
	}
	public override void WorkerReached(Worker worker) {
		base.WorkerReached(worker);
		
		// Workers share one stack, unlike the per-unit stacks for Aerin, Gryphon and Healer.
		Building next= UnitsController.instance.buildingStackGet();
		
		// if there is someone in top of stack , ignore Totem
		if(next) {
			WaitingFor= null;
			next.MouseClick(null);
			UnitsController.instance.buildingStackDel(next);
		}
		// select Totem instead other task
		else {
			Ready= true;
			worker.CurrentState= Worker.UnitState.Totem;
			NeutralDoor door= (NeutralDoor) BuildingsController.instance.GetComponentInChildren(typeof(NeutralDoor));
			door.CheckDoor();
		}
	}
	/// <summary>
	/// Polls every frame while Aerin stays on Totem with no queued task. Leaving the Totem state
	/// ends the wait without taking a task; otherwise the top task is clicked and removed.
	/// </summary>
	public virtual IEnumerator AerinWait() {
		Aerin a= UnitsController.instance.MyAerin;
		
		// stop Aerin on Totem and wait for a someone turn
		while(a.CurrentState==Aerin.UnitState.Totem && !UnitsController.instance.buildingStackGet_aerin())
		yield return null;
		
		// other action from aerin
		if(a.CurrentState!=Aerin.UnitState.Totem)
		yield break;
		
		// a task for Aerin is here , do it now
		Building next= UnitsController.instance.buildingStackGet_aerin();
		// This is non-null here, since the loop only exits with Aerin still on Totem when a task
		// is queued, and no frame passes in between.
		if(next) {
			next.MouseClick(null);
			UnitsController.instance.buildingStackDel(next);
			yield break;
		}
	}
	public virtual IEnumerator GriffinWait() {
		Gryphon g= UnitsController.instance.MyGryphon;
		
		// stop Griffin on Totem and wait for a some one turn
		while(g.CurrentState==Gryphon.UnitState.Totem && !UnitsController.instance.buildingStackGet_gryphon())
		yield return null;
		
		// other action from gryphon
		if(g.CurrentState!=Gryphon.UnitState.Totem)
		yield break;
		
		// a task for Griffin is here , do it now
		Building next= UnitsController.instance.buildingStackGet_gryphon();
		if(next) {
			next.MouseClick(null);
			UnitsController.instance.buildingStackDel(next);
			yield break;
		}
	}
	public virtual IEnumerator HealerWait () {
		Healer h= UnitsController.instance.MyHealer;
		
		// stop Healer on Totem and wait for a some one turn
		while(h.CurrentState==Healer.UnitState.Totem && !UnitsController.instance.buildingStackGet_healer())
		yield return null;
		
		// other action from healer
		if(h.CurrentState!=Healer.UnitState.Totem)
		yield break;
		
		// a task for Healer is here , do it now
		Building next= UnitsController.instance.buildingStackGet_healer();
		if(next) {
			next.MouseClick(null);
			UnitsController.instance.buildingStackDel(next);
			yield break;
		}
	}
	/// <summary>
	/// This is the same wait as AerinWait, but on the shared worker stack.
	/// </summary>
	public virtual IEnumerator WorkerWait (Worker worker) {
		while(worker.CurrentState==Worker.UnitState.Totem && !UnitsController.instance.buildingStackGet())
		yield return null;
		
		// other action from worker
		if(worker.CurrentState!=Worker.UnitState.Totem)
		yield break;
		
		// a task for Worker is here , do it now
		Building next= UnitsController.instance.buildingStackGet();
		if(next) {
			next.MouseClick(null);
			UnitsController.instance.buildingStackDel(next);
			yield break;
		}
	}
	public override int TimeToUpgrade () {
		return _timeToUpgrade;
	}
	public override int[] NeedToUpgrade () {
		// Four cost entries, all zero.
		return new int[4];
	}
}
