/*
 * A scarecrow neutral that levels up once three parts have been brought to it. Start shows the
 * level's crow sprite. When Aerin reaches the scarecrow she works for about a second. Then every
 * pumpkin, rag or rake she carries is taken from the inventory, shown on the model and counted by
 * its own IncLevel coroutine. The third counted part raises Level to 1 and hides the crows again.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class NeutralScarecrow : Building, INeutral
{
	private int _timeToUpgrade;
	
	//--- special
	private int _items;
	
	//------------------------------------------------------
	public NeutralScarecrow()
	{
	}
	
	public override void  Start()
	{
		base.Start();
		
		_timeToUpgrade = 4;
		// The crows are made fully opaque here and only hidden in IncLevel, so they stay visible
		// until the scarecrow is complete.
		SpriteRenderer crows = LevelController.instance.transform.FindChild("Map/Level02/crows_anim").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		Color crowsColor = crows.color;
		crowsColor.a = 1f;
		crows.color = crowsColor;
	}
	
	public override void  Initialize()
	{
		AccessLevels = new int[]{0, 1};
		Transform ws = transform.FindChild("Worked");
		// Both access levels show the same Worked child; the parts inside it are switched on one
		// by one in AerinFinished.
		ObjectLevels = new Transform[]{ws, ws};
		Level = 0;
		LevelMax = MaxAccessLevels;
		
		_items = 0;
	}
	
	public override void  AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin ;
		aerin.CurrentState = Aerin.UnitState.Work ;
		StartCoroutine_Auto (ReturnAfterWork_a());
	}
	
	override public IEnumerator ReturnAfterWork_a()
	{
		float tmr = 0;
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			// Progress runs from 0 to 1 over one second of frame time.
			UpdateProgress(tmr / 1);
			yield return null;
		}
		AerinFinished();
	}
	
	public override void  AerinFinished()
	{
		base.AerinFinished();
		WaitingFor = null ;
		
		// The three checks are independent, so one visit can hand over several parts and start one
		// IncLevel for each.
		if (Inventory.instance.Get("scarecrow_pumpkin"))
		{
			Inventory.instance.Del("scarecrow_pumpkin");
			transform.FindChild("Worked/pumpkin").active = true;
			StartCoroutine_Auto (IncLevel());
		}
		
		if (Inventory.instance.Get("scarecrow_rag"))
		{
			Inventory.instance.Del("scarecrow_rag");
			transform.FindChild("Worked/rag").active = true;
			StartCoroutine_Auto (IncLevel());
		}
		
		if (Inventory.instance.Get("scarecrow_rake"))
		{
			Inventory.instance.Del("scarecrow_rake");
			transform.FindChild("Worked/rake").active = true;
			StartCoroutine_Auto (IncLevel());
		}
	}
	
	override public IEnumerator IncLevel()
	{
		while (Dialogue.instance.IsShown () || CinemaController.instance.IsPlaying) yield return null;
		
		// Counting waits until no dialogue or cutscene is showing, so the crows vanish only after
		// it ends.
		++_items;
		// Only the exact third part changes the level.
		if (_items == 3)
		{
			Level = 1;
			
			SpriteRenderer crows = LevelController.instance.transform.FindChild("Map/Level02/crows_anim").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
			Color crowsColor = crows.color;
			crowsColor.a = 0;
			crows.color = crowsColor;
		}
	}
	
	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}
	
	public override int[] NeedToUpgrade()
	{
		return new int[4];
	}
}
