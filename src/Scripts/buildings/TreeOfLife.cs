/*
 * Runs a blocking tree with two states, broken at Level 0 and restored at Level 1, and drives the
 * looping animations for each state. A worker arriving starts a timed progress loop over
 * Economics.treeoflife_upgrade_time; at the end, Level rises and the fog particles stop. When
 * Aerin arrives, the work finishes at once: an item window is shown and the tape flag is cleared.
 * The Lenta flag switches the tape child on or off and chooses between the normal removal cost and
 * an all-zero cost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class TreeOfLife : Building, IBlocker
{
	private int _timeToRemove;
	bool _lenta;
	public override void Start() 
	{
		base.Start();
		// Returned by TimeToRemove.
		_timeToRemove = 4;
	}
	
	public override void Initialize()
	{
		AccessLevels = new int[]{0,1};
		Transform broken = transform.FindChild("Broken");
		Transform worked = transform.FindChild("Worked");
		// Only two states exist, so the last two slots stay null.
		ObjectLevels = new Transform[]{broken, worked, null, null};
		Level = 0;
		// Called with Level 0, so the broken-tree animation starts as soon as the building is
		// initialized.
		UpdateImage();
		LevelMax = MaxAccessLevels;
	}
	
	public virtual bool Lenta {
		get {return _lenta;}
		set {
			_lenta = value;
			// The setter also shows or hides the tape child, which keeps the flag and the visuals
			// in step.
			transform.FindChild("tape").active = _lenta;
		}
	}
	
	public override void UpdateImage()
	{
		if (Level == 0) 
		{
			base.UpdateImage();
			StartCoroutine_Auto(AnimBrokenTree());
		}
		else {
			StartCoroutine_Auto(AnimFade());
			StartCoroutine_Auto(AnimWorkedTree());
		}
	}
	
	public override IEnumerator AnimFade() 
	{
		// The indices are fixed because there are only two states; unlike in Sawmill, the target
		// object is switched on here.
		int from = 0;
		int to = 1;
		ObjectLevels[to].gameObject.active = true;
		Component[] broken = ObjectLevels[from].GetComponentsInChildren(typeof(tk2dSprite), true);
		Component[] worked = ObjectLevels[to].GetComponentsInChildren(typeof(tk2dSprite), true);
		float tmr = 0;
		while (tmr < 1)
		{
			tmr+=Time.deltaTime;
			foreach(tk2dSprite spr in broken) {Color c = spr.color; c.a = (1-tmr); spr.color = c;}
			foreach (tk2dSprite spr in worked) {Color c = spr.color; c.a = (tmr); spr.color = c;}
			yield return null;
		}
		ObjectLevels[from].gameObject.active = false;
	}
	
	public virtual IEnumerator AnimBrokenTree()
	{
		var broken  = this.transform.FindChild("Broken");
		tk2dSprite hl = null;
		Transform[] branches = new Transform[8];
		int i = 0;
		foreach (Transform curt in broken)
		{
			// IndexOf > 0 requires the substring to appear after the first character, so a child
			// whose name begins with "glow" does not match.
			if (curt.name.IndexOf("glow") > 0)
			{
				hl = (tk2dSprite)curt.GetComponent(typeof(tk2dSprite));
			}
			if (curt.name.IndexOf("branch") > 0)
			{
				// The array holds 8 entries, and the loop below reads all 8 of them.
				branches[i++] = curt;
			}
		}
		// Runs until the Broken object is switched off, as AnimFade does when it finishes.
		while (broken.active)
		{
			i = 0;
			while (i < 8)
			{
				Vector3 angles = branches[i].localEulerAngles;
				// Each branch has a phase offset of i*10 radians and swings ±10 degrees with a
				// 5-second period. The angle rate is 0.4π radians per second, so a full 2π cycle
				// takes 5 seconds. Real time is used, so time scale has no effect.
				angles.z = Mathf.Sin(0.4f*Time.realtimeSinceStartup*Mathf.PI+i*10)*10;
				branches[i].localEulerAngles = angles;
				i++;
			}
			Color col = hl.color;
			// Alpha pulses between 0.5 and 1.0 with a 2-second period.
			col.a = 0.75f+Mathf.Sin(Time.realtimeSinceStartup*Mathf.PI)*0.25f;
			hl.color = col;
			yield return null;
		}
	}
	
	public override IEnumerator AnimWorkedTree() 
	{
		var worked  = this.transform.FindChild("Worked");
		tk2dSprite hl1 = null;
		Transform hl2 = null;
		Transform[] branches = new Transform[6];
		int i = 0;
		foreach (Transform curt in worked)
		{
			if (curt.name.IndexOf("glow_1") > 0)
			{
				hl1 = (tk2dSprite)curt.GetComponent(typeof(tk2dSprite));
				// The continue keeps a glow child from also being taken as leafage.
				continue;
			}
			if (curt.name.IndexOf("glow_2") > 0)
			{
				hl2 = curt;
				continue;
			}
			if (curt.name.IndexOf("leafage") > 0)
			{
				branches[i++] = curt;
			}	
		}
		while (worked.active)
		{
			i = 0;
			while (i < 6)
			{
				Vector3 angles = branches[i].localEulerAngles;
				// Same sway as the broken tree, but at half the amplitude (±5 degrees).
				angles.z = Mathf.Sin(0.4f*Time.realtimeSinceStartup*Mathf.PI+i*10)*5;
				branches[i].localEulerAngles = angles;
				i++;
			}
			Color col = hl1.color;
			col.a = 0.75f+Mathf.Sin(Time.realtimeSinceStartup*Mathf.PI)*0.25f;
			hl1.color = col;
			Vector3 rot = hl2.localEulerAngles;
			// The second glow keeps rotating at 5 degrees per second of real time.
			rot.z = Time.realtimeSinceStartup*5;
			hl2.localEulerAngles = rot;
			yield return null;
		}
	}
	
	public override void WorkerReached( Worker worker )
	{
		base.WorkerReached( worker );
		worker.CurrentState = Worker.UnitState.WorkWater;
		StartCoroutine_Auto(ReturnAfterWork(worker));
	}
	
	public override IEnumerator ReturnAfterWork( Worker worker )
	{
		float tmr = 0;
		// The threshold is read from Economics on every frame, and progress is reported as a
		// fraction from 0 to 1.
		while (tmr < Economics.treeoflife_upgrade_time)
		{
			tmr+=Time.deltaTime;
			UpdateProgress(tmr/Economics.treeoflife_upgrade_time);
        yield return null;
		}
		StartCoroutine_Auto(WorkerFinished(worker));
	}
	
	public override IEnumerator WorkerFinished( Worker worker )
	{
		StartCoroutine_Auto(base.WorkerFinished(worker));
		WaitingFor = null;
		WaitASec(worker);
		Level++;
		((ParticleSystem)transform.FindChild("magic_fog_particles").GetComponent(typeof(ParticleSystem))).Stop();
		Achievements.instance.CheckForestSavior();
		// Not an iterator, so the body runs at the call, and an enumerator that ends at once is
		// returned.
		return new object[0].GetEnumerator();	
	} 
	
	public override void AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Work;
		// Aerin's work has no timed wait; it completes in the same call.
		ReturnAfterWork();
	}
	
	public virtual void ReturnAfterWork()
	{
		AerinFinished();
	}
	
	public override void AerinFinished()
	{
		base.AerinFinished();
		windowItem2.instance.Show("posoh3");
		// Clearing the tape also makes NeedToRemove return the normal cost again.
		Lenta = false;
	}
	
	public override int TimeToRemove() 
	{
		return _timeToRemove;
	}
	
	public override int[] NeedToRemove() 
	{
		// While the tape is set, removal costs a new four-element array whose entries are all
		// zero.
		return Lenta?new int[4]:Economics.treeoflife_cost;
	}
}
