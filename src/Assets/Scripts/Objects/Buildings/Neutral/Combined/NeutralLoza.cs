/*
 * A neutral building whose Levels 0 to 2 all show the "Broken" child and whose Level 3 shows
 * "Worked". While it is set up, a looping coroutine pulses two light sprites in opposite phase.
 * Only Aerin upgrades it: her arrival starts a timer of TimeToUpgrade()-1 seconds that reports
 * progress, then AerinFinished raises Level by one. lozaType chooses which variant child, "1" or
 * "2", is active under both Broken and Worked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NeutralLoza : Building, INeutral {
	
	[Serializable]
	public enum LozaType {
		t1,
		t2
	}
	/// <summary>
	/// The constructor sets it to t1; because the setter acts only on a change, assigning t1 leaves
	/// the scene's children as they are.
	/// </summary>
	private NeutralLoza.LozaType _lozaType;
	
	public NeutralLoza () {
		this._lozaType = NeutralLoza.LozaType.t1;
	}
	
	public override void Start ()
	{
		base.Start ();
	}
	
		
	public override void Initialize () {
		
		this.AccessLevels = new int[]{0, 1, 2, 3};
		
		Transform broken = transform.FindChild("Broken");
		Transform worked = transform.FindChild("Worked");
		// The same transform fills three slots, so Levels 0 to 2 look identical.
		this.ObjectLevels = new Transform[]{broken, broken, broken, worked};
		this.Level = 0;
		
		// Anim loops with no exit condition.
		StartCoroutine(Anim());
		
	}
	
	public override IEnumerator Anim () {
		tk2dSprite l1 = (tk2dSprite)transform.FindChild("Broken/1/l").GetComponent(typeof(tk2dSprite));
		tk2dSprite l2 = (tk2dSprite)transform.FindChild("Broken/2/l").GetComponent(typeof(tk2dSprite));
		tk2dSprite t1 = (tk2dSprite)transform.FindChild("Broken/1/spr").GetComponent(typeof(tk2dSprite));
		tk2dSprite t2 = (tk2dSprite)transform.FindChild("Broken/2/spr").GetComponent(typeof(tk2dSprite));
		while (true) {
			var c1 = l1.color;
			// realtimeSinceStartup ignores time scale; alpha swings between 0.5 and 1.0 with a
			// period of about 6.3 s, and l2's negated sine puts it at 0.5 when l1 is at 1.0.
			c1.a = 0.75f + Mathf.Sin(Time.realtimeSinceStartup) * 0.25f;
			l1.color = c1;
			var c2 = l2.color;
			c2.a = 0.75f + Mathf.Sin(Time.realtimeSinceStartup) * -0.25f;
			l2.color = c2;
			yield return null;
		}
	}
	
	public virtual NeutralLoza.LozaType lozaType {
		get {
			return this._lozaType;
		}
		set {
			if (this._lozaType != value) {
				this._lozaType = value;
				transform.FindChild("Worked/1").active = this._lozaType == NeutralLoza.LozaType.t1;
				transform.FindChild("Worked/2").active = this._lozaType == NeutralLoza.LozaType.t2;
				transform.FindChild("Broken/1").active = this._lozaType == NeutralLoza.LozaType.t1;
				transform.FindChild("Broken/2").active = this._lozaType == NeutralLoza.LozaType.t2;
			}
		}
	}

	//-------------------------------------------------------------------------
	
	public override void AerinReached ()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}
	
	public override IEnumerator ReturnAfterWork () {
		
		float tmr = 0;
		// With TimeToUpgrade 4 the work takes 3 seconds; progress uses the same divisor so it
		// reaches 1.
		while (tmr < TimeToUpgrade() - 1) {
			tmr += Time.deltaTime;
			UpdateProgress(tmr / (TimeToUpgrade() - 1));
			yield return null;
		}
		
		AerinFinished();
	}
	
	public override void AerinFinished ()
	{
		base.AerinFinished();
		WaitingFor = null;
		// Level has no cap here; each completed Aerin job adds one.
		Level = Level + 1;
	}
	
	public override int TimeToUpgrade () {
		return 4;
	}

	public override int[] NeedToUpgrade () {
		// Only the fourth cost entry is non-zero, and it grows 10, 15, 20 as Level goes from 0 to
		// 2.
		switch (Level)
		{
			case 0:
				return new int[]{0, 0, 0, 10};
			case 1:
				return new int[]{0, 0, 0, 15};
			case 2:
				return new int[]{0, 0, 0, 20};
			default:
				return new int[]{0, 0, 0, 0};
		}
	}

}
