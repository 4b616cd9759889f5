/*
 * Frees a neutral air balloon from level 0 to 1 once Aerin reaches it. A four-second progress loop
 * and an ice-melting fade run side by side, and then AerinFinished sets Level to 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralAirBalloon : Building, INeutral {
	
	private int _timeToUpgrade;

	public override void Initialize () {
		AccessLevels = new int[]{0, 1};
		// There are no per-level visuals; the change shows only through the ice fade in Anim.
		ObjectLevels = null;
		Level = 0;
		_timeToUpgrade = 4;
	}
	
	public override void AerinReached ()
	{
		base.AerinReached ();
		Aerin aer = UnitsController.instance.MyAerin;
		aer.CurrentState = Aerin.UnitState.Idle;
		StartCoroutine(ReturnAfterWork());
	}
	
	public override IEnumerator ReturnAfterWork ()
	{
		StartCoroutine(Anim());
        float tmr = 0;
        while (tmr < TimeToUpgrade()) {
            tmr += Time.deltaTime;
			UpdateProgress(tmr/TimeToUpgrade());
            yield return 0;
		}
		AerinFinished();
	}
	
	public override IEnumerator Anim()
	{
		var ice1 = (tk2dSprite)this.transform.FindChild("Broken/ice1").GetComponent(typeof(tk2dSprite));
		var ice2 = (tk2dSprite)this.transform.FindChild("Broken/ice2").GetComponent(typeof(tk2dSprite));
        float tmr = 0;
        while (tmr < 1) {
            // Scaling by 0.25 stretches the fade to about four seconds, matching TimeToUpgrade.
            tmr += Time.deltaTime * 0.25f;
			var c1 = ice1.color;
			float a1 = Mathf.Lerp(1,0,tmr);			
			c1.a = a1;
			ice1.color = c1;
			if (tmr>0.5f) {
				var c2 = ice2.color;
				// ice2 waits until halfway, then (tmr-0.5)*2 maps 0.5..1 onto 0..1; at tmr 0.75,
				// ice1 has alpha 0.25 and ice2 has 0.5.
				float a2 = Mathf.Lerp(1,0,(tmr-0.5f)*2);			
				c2.a = a2;
				ice2.color = c2;
			}
            yield return 0;
		}
	}
	
	public override void AerinFinished ()
	{
		base.AerinFinished ();
		Level = 1;
	}
	
	public override int TimeToUpgrade ()
	{
		return _timeToUpgrade;
	}
	
	public override int[] NeedToUpgrade ()
	{
		return Economics.airballoon_cost;
	}
}
