/*
 * Runs a gate that Aerin upgrades in timed steps. Reaching it puts Aerin into the Speak state and
 * starts a coroutine that reports progress for four seconds, then raises Level by one. The closed
 * model serves levels 0 to 2 and the opened model level 3, when a map mask is switched on.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralGate2 : Building, INeutral {
	
	private int _timeToUpgrade;
	public bool showcutscene;
	
	override public void Start() {
		base.Start ();
		
		_timeToUpgrade = 4;
	}
	
	override public void Initialize() {
		AccessLevels = new int[] {0, 1, 2, 3};
		var closed = transform.FindChild("Closed");
		var opened = transform.FindChild("Opened");
		ObjectLevels = new Transform[] { closed, closed, closed, opened };
		Level = 0;
		LevelMax = MaxAccessLevels;
	}
		
    public override void AerinReached() {
		base.AerinReached();
		
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState = Aerin.UnitState.Speak;
		StartCoroutine(ReturnAfterWork());
    }
    
    override public IEnumerator ReturnAfterWork() {
    	float tmr = 0;
    	// Progress runs from 0 to 1, so after 2 seconds of the 4-second upgrade it reports 0.5.
    	while (tmr < TimeToUpgrade()) {
    		tmr += Time.deltaTime;
			UpdateProgress(tmr / TimeToUpgrade());
    		yield return null;
    	}
    	AerinFinished();
    }
    
    override public void AerinFinished() {
		base.AerinFinished();
		Level++;
		// Reaching level 3 activates both the mask and its parent; if that path is not found
		// nothing changes.
		if(Level >= 3){
			Transform t = LevelController.instance.transform.FindChild("Map/Level33/mask");
			if(t){
				t.parent.active = true;
				t.active = true;
			}
		}
    }
	
	public override int TimeToUpgrade() {
		return _timeToUpgrade;
	}
	
	public override int[] NeedToUpgrade() {
		if (Level == 0)
			return new int[] {0, 0, 10, 10};
		else if (Level == 1)
			return new int[] {0, 0, 0, 10};
		else if (Level == 2)
			return new int[] {0, 0, 0, 10};
		return null;
	}
}
