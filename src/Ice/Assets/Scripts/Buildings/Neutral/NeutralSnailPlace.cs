/*
 * Lets Aerin spend a leaf to raise this spot from level 0 to 1. Anim pulses and spins the "img"
 * sprite only at level 0. AerinReached puts Aerin into Pickup, and one second later AerinFinished
 * raises Level, removes a "leaf" from Inventory and has the first NeutralSnail found, if there is
 * one, refresh its leaves.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NeutralSnailPlace : Building, INeutral
{
	public bool leaf;
	
	public tk2dSprite spr;
	public override void Start ()
	{
		base.Start();
	}
	public override void Initialize ()
	{
		Level = 0;
		AccessLevels = new int[]{0,1};
		StartCoroutine(Anim());
	}
	public override IEnumerator Anim ()
	{
		spr = (tk2dSprite)transform.FindChild("img").GetComponent(typeof(tk2dSprite));
		while (true)
		{
			spr.active = Level==0;
			if(Level==0)
			{
				// Scale swings between 0.75 and 0.85: 0.8 plus a sine with amplitude 0.05.
				var scale = 0.8f+Mathf.Sin(Time.realtimeSinceStartup*5)*0.05f;
				spr.scale = new Vector3(scale, scale, 1);
				// Turns the sprite 20 degrees per second whatever the frame rate.
				spr.transform.Rotate(0,0,Time.deltaTime*20);
			}
			yield return null;
		}
	}
	public override void UpdateLevelState()
	{
		base.UpdateLevelState();
		transform.FindChild("leaf").active = Level==1;
	}
	public override void AerinReached ()
	{
		base.AerinReached();
		var aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Pickup;
		StartCoroutine(ReturnAfterWork());
	}
	public override IEnumerator ReturnAfterWork ()
	{
		yield return new WaitForSeconds(1);
		AerinFinished();

	}
	public override void AerinFinished ()
	{
		base.AerinFinished();
		Level++;

		Inventory.instance.Del("leaf");
		var nSnail = (NeutralSnail)FindObjectOfType(typeof(NeutralSnail));
		if(!nSnail) return;
		nSnail.UpdateLeafs();
	}
	
	public override int[] NeedToUpgrade ()
	{
		return new int[4];
	}
}
