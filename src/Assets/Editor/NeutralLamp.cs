/*
 * A neutral lamp with two states, off at level 0 and on at level 1, that mirrors its state on a
 * sprite found under the level controller at Map/Level plus two characters of the level name, then
 * the lamp number. When Aerin reaches it, a coroutine works for two seconds, reporting progress
 * and fading that map sprite, then sets Level to 1. The Level setter calls UpdateImage, which
 * hides the map sprite. Separately, a coroutine started in Start pulses the glow on the On child.
 */
using UnityEngine;
using System.Collections;
using System;
 
[Serializable]
public class NeutralLamp : Building, INeutral
{
	private int _timeToUpgrade;

	public override void Start ()
	{
		base.Start ();
		// TimeToUpgrade returns this value, so the work in ReturnAfterWork lasts two seconds.
		_timeToUpgrade = 2;
		StartCoroutine(AnimGlow());
	}
	private int _LampNum = 0;
	public virtual int LampNum
	{
		get { return _LampNum; }
		set
		{
			string lev = LevelController.instance.LevelName;
			if (  lev.Length != 3 ) return;
			// Characters 1 and 2 of the level name pick the map folder: for a name like "A07" the
			// path becomes Map/Level07/ followed by the lamp number.
			lev  = lev.Substring(1,2);
			string path = "Map/Level" + lev + "/" + LampNum;
			Transform t = LevelController.instance.transform.FindChild(path);
			tk2dSprite spr = null;
			if ( t )
			{
				spr = (tk2dSprite)t.GetComponent(typeof(tk2dSprite));
				float alp = 0.95f;
				Color c = spr.color;
				c.a = alp;
				spr.color = c;
				spr.active = true;
			}
			_LampNum = value;
			UpdateImage();
		}
	}

	public override int Level
	{
		set
		{
			base.Level = value;

			UpdateImage();
		}
	}
	public override void UpdateImage ()
	{
		base.UpdateImage();
		string lev = "#";
		// Names shorter than three characters fall back to the folder Level#.
		if (  LevelController.instance.LevelName.Length >= 3 ) lev  = LevelController.instance.LevelName.Substring(1,2);
		string path = "Map/Level" + lev + "/" + LampNum;
		Transform t = LevelController.instance.transform.FindChild(path);
		tk2dSprite spr = null;
		if ( t )
		{
			spr = (tk2dSprite)t.GetComponent(typeof(tk2dSprite));
			// At level 0 the map sprite shows at alpha 0.95. At any other level it becomes fully
			// transparent and inactive.
			float alp = Level == 0 ? 0.95f : 0;
			Color c = spr.color;
			c.a = alp;
			spr.color = c;
			spr.active = Level == 0 ? true : false;
		}
	}

	public override void Initialize()
	{
		AccessLevels = new int[2] {0, 1};
		
		Transform off = transform.FindChild("Off");
		Transform on = transform.FindChild("On");
		ObjectLevels = new Transform[2] {off, on};
		
		Level = 0;
		LevelMax = MaxAccessLevels;
	}

	public override IEnumerator AnimGlow()
	{
		Transform broken  = transform.FindChild("On");
		tk2dSprite glow = (tk2dSprite)broken.FindChild("glow").GetComponent(typeof(tk2dSprite));
		
		while ( broken.active )
		{
			// Alpha swings between 0.5 and 1.0 with a two-second period of unscaled time. The loop
			// ends once the On child is inactive.
			float alp = 0.75f + Mathf.Sin(Time.realtimeSinceStartup*Mathf.PI) * 0.25f;
			Color c = glow.color;
			c.a = alp;
			glow.color = c;
			yield return null;
		}
	}
	public override void AerinReached()
	{
		base.AerinReached();
		Aerin a = UnitsController.instance.MyAerin;
		a.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork());
	}
	public override IEnumerator ReturnAfterWork()
	{
		string lev = "#";
		if (  LevelController.instance.LevelName.Length >= 3 ) lev  = LevelController.instance.LevelName.Substring(1,2);
		string path = "Map/Level" + lev + "/" + LampNum;
		Transform t = LevelController.instance.transform.FindChild(path);
		tk2dSprite spr = null;
		if ( t ) spr = (tk2dSprite)t.GetComponent(typeof(tk2dSprite));

		float tmr = 0;
		while ( tmr < TimeToUpgrade () )
		{
			tmr += Time.deltaTime;
			UpdateProgress (tmr/TimeToUpgrade());

			// Fades the map sprite from 0.95 to 0 over the work time. Halfway, at tmr 1 of 2,
			// alpha is 0.475.
			float alp = Mathf.Lerp(0.95f,0,tmr / TimeToUpgrade());
			if ( spr )
			{
				Color c = spr.color;
				c.a = alp;
				spr.color = c;
			}

			yield return null;
		}
		AerinFinished();
	}
	public override void AerinFinished()
	{
		base.AerinFinished();
		Level = 1;
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade ()
	{
		// No resources are required, since every entry is zero.
		return new int[4];
	}
}
