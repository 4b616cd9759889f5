/*
 * A neutral pickup that pulses a light until Aerin reaches it. After a one-second pickup the level
 * moves from 0 to 1, which ends the pulse loop, reports a DELETE task event and shows a crystal
 * window. UpdateLevelState hides the image and light once Level leaves 0.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ItemCrystall : Building, INeutral{
	int _timeToUpgrade;

    public override void Start(){
        base.Start();
        AccessLevels = new int[2]{0, 1};
        _timeToUpgrade = 1;
		Level = 0;
		StartCoroutine(Anim());
    }

    public override IEnumerator Anim(){
        
        tk2dSprite spr = (tk2dSprite)transform.FindChild("Worked/light").GetComponent(typeof(tk2dSprite));
        while (Level == 0)
            {
                // Alpha swings between 0 and 1 about every 1.26 seconds (2π/5).
                float delta = 0.5f + Mathf.Sin(Time.realtimeSinceStartup * 5) * 0.5f;
                Color c = spr.color;
                c.a = delta;
                spr.color = c;           
			yield return null;
		}
    }

    public override void AerinReached(){
        base.AerinReached();

        Aerin m_aerin = UnitsController.instance.MyAerin;
        m_aerin.CurrentState = Aerin.UnitState.Pickup;

        StartCoroutine(ReturnAfterWork());
    }

    public override IEnumerator ReturnAfterWork(){
        // Waits _timeToUpgrade, which is 1 second.
        yield return new WaitForSeconds(TimeToUpgrade());
        AerinFinished();
    }

    public override void UpdateLevelState()
    {
        base.UpdateLevelState();
        transform.FindChild("Worked/img").active = Level == 0;
        transform.FindChild("Worked/light").active = Level == 0;
    }

    public override void AerinFinished(){
        base.AerinFinished();
        Level += 1;
		
		// The event string is the type name plus a suffix, for example ItemCrystall:DELETE.
		Tasks.instance.CheckEvent(this.GetType() + ":DELETE" );
		
		StartCoroutine( windowCrystall.instance.ShowCrystall(3));
       
    }

    public override int TimeToUpgrade(){
        return _timeToUpgrade;
    }

    public override int[] NeedToUpgrade()
    {
        return new int[] { 0, 0, 0, 0 };
    }
}
