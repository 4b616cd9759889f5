/*
 * A building that is restored with a seed: it starts at level 0 showing its "Broken" child, and
 * when Aerin reaches it a seed is removed from the inventory and Aerin is put to work.
 * ReturnAfterWork reports progress each frame for Economics.treeoflife_upgrade_time seconds, then
 * AerinFinished sets Level to 1. UpdateImage, called with a nonzero level, starts two coroutines:
 * one cross-fades the broken sprites into the worked ones, and one keeps the worked tree's
 * branches and glows moving for as long as "Worked" stays active.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TreeOfLife_place : Building, INeutral 
{
	private int _timeToRemove;
	public override void Start()
	{
		base.Start();
		_timeToRemove = 3;
	}
	public override void Initialize()
	{
		AccessLevels = new int[2]{0,1};
		Transform broken 	= transform.FindChild("Broken"); 
		Transform worked 	= transform.FindChild("Worked"); 
		// Slots line up with levels: slot 0 is the broken tree and slot 1 the worked tree; slots 2
		// and 3 stay null.
		ObjectLevels = new Transform[4] { broken, worked, null, null };
		Level = 0;
		// Level was just set to 0, so this call takes the base branch of UpdateImage.
		UpdateImage();
		LevelMax = MaxAccessLevels;
	}
	public override void UpdateImage ()
	{
		if(Level != 0) 
		{
			StartCoroutine(AnimFade());
			StartCoroutine(AnimWorkedTree());
		}
		else
			base.UpdateImage ();
	}

	public override IEnumerator AnimFade()
	{
		ObjectLevels[1].active = true;
		Component[] broken 	= ObjectLevels[0].GetComponentsInChildren(typeof(tk2dSprite),true); 
		Component[] worked 	= ObjectLevels[1].GetComponentsInChildren(typeof(tk2dSprite),true); 
		tk2dSprite spr = null;
		float tmr = 0;
		// The cross-fade lasts about one second; at tmr 0.25 the broken sprites have alpha 0.75
		// and the worked ones 0.25.
		while(tmr < 1)
		{
			tmr += Time.deltaTime;
			foreach(tk2dSprite spr_ in broken)
			{
				spr = spr_;
				var a = 1 - tmr;
				var c = spr.color;
				c.a = a;
				spr.color = c;
			}
			foreach(tk2dSprite spr_ in worked)
			{
				spr = spr_;
				var a = tmr;
				var c = spr.color;
				c.a = a;
				spr.color = c;
			}
			yield return null;
		}
		// The broken tree is switched off only after the fade ends, so both show during the blend.
		ObjectLevels[0].active = false;
	}
	public override IEnumerator AnimWorkedTree()
	{
		Transform worked = transform.FindChild("Worked"); 
		tk2dSprite hl1 = null;
		Transform hl2 = null;
		Transform[] branches = new Transform[6]; 
		int i = 0;
		foreach(Transform t in worked)
		{
			// IndexOf must return more than 0, so a match counts only when the text starts after
			// the name's first character.
			if(t.name.IndexOf("glow_1") > 0)
			{
				hl1 = (tk2dSprite)t.GetComponent(typeof(tk2dSprite));
				continue;
			}
			if(t.name.IndexOf("glow_2") > 0)
			{
				hl2 = t;
				continue;
			}
			if(t.name.IndexOf("leafage") > 0)
			{
				// The shake loop below reads all six slots, so "Worked" must hold six leafage
				// children.
				branches[i++] = t;
				continue;
			}
		}

		// This runs every frame while "Worked" is active and uses real time, so time scale does
		// not slow it.
		while(worked.active)
		{
			//braches shake
			i = 0;
			while(i < 6)
			{
				// Each branch swings between -5 and 5 degrees with a five-second period, since 0.4
				// * π * 5 = 2π; i * 10 offsets each branch's phase.
				var a = Mathf.Sin(0.4f * Time.realtimeSinceStartup * 3.1415f + i * 10) * 5;
				var c = branches[i].localEulerAngles;
				c.z = a;
				branches[i].localEulerAngles = c;				
				i++;
			}
			//alpha fade
			var b = 0.75f+Mathf.Sin(Time.realtimeSinceStartup * 3.1415f) * 0.25f;
			var cl = hl1.color;
			cl.a = b;
			hl1.color = cl;
			//simple rotate
			var d = Time.realtimeSinceStartup * 5;
			var e = hl2.localEulerAngles;
			e.z = d;
			hl2.localEulerAngles = e;								
			yield return null;
		}
	}
	public override void AerinReached ()
	{
		base.AerinReached ();
		Aerin aerin 		= UnitsController.instance.MyAerin;
		aerin.CurrentState 	= Aerin.UnitState.Work;
		Inventory.instance.Del("seed");
		StartCoroutine(ReturnAfterWork());
	}
	public override IEnumerator ReturnAfterWork ()
	{
		float tmr = 0;

		while(tmr < Economics.treeoflife_upgrade_time)
		{
			tmr += Time.deltaTime;
			// With an upgrade time of 10, the bar gets 0.25 after 2.5 seconds.
			UpdateProgress(tmr/Economics.treeoflife_upgrade_time);
			yield return null;
		}
		AerinFinished();
	}
	public override void AerinFinished ()
	{
		base.AerinFinished ();
		Level = 1;
	}

	public override int TimeToRemove()
	{
		return _timeToRemove;
	}  
}
