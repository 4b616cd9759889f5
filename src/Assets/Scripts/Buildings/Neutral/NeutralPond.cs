/*
 * Neutral pond building that Aerin upgrades one level at a time. Reaching it puts Aerin into the
 * Work state and starts a timed coroutine that animates the water sprite while reporting progress.
 * When the timer ends, AerinFinished raises Level by one, and the next cost is read from a
 * per-level table.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralPond : Building, INeutral{
	
	private int _timeToUpgrade = 0;
	
	public NeutralPond():base(){
	}
	
	public override void Initialize (){
		this.AccessLevels = new int[]{0, 1, 2, 3};
		this.Level = 0;
		this.LevelMax = this.MaxAccessLevels;
		// The four-second upgrade time is set here in Initialize, together with the level data.
		this._timeToUpgrade = 4;
	}
	
	public override void AerinReached (){
		base.AerinReached ();
		Aerin aerin = UnitsController.instance.MyAerin;
		aerin.CurrentState =  Aerin.UnitState.Work;
		this.StartCoroutine(this.ReturnAfterWork());
	}
	
	public override IEnumerator ReturnAfterWork(){
		float tmr = 0;
		tk2dSprite water = ((tk2dSprite)this.transform.FindChild("water").GetComponent(typeof(tk2dSprite)));
		// Water heights: an upgrade from Level n moves the water from pos[n-1] to pos[n].
		int[] pos = new int[]{77, 88, 98};
		while(tmr < this.TimeToUpgrade()){
			tmr += Time.deltaTime;
			this.UpdateProgress(1f*tmr/this.TimeToUpgrade());
			// The first upgrade fades the water from transparent to opaque while pinning it at
			// height 77.
			if(this.Level == 0){
				float a = 1f*tmr/this.TimeToUpgrade();
				Color _col = water.color;
				_col.a = a;
				water.color =  _col;
				int buffPos = 77;
				Vector3 _pos = water.transform.localPosition;
				_pos.y = buffPos;
				water.transform.localPosition =  _pos;
			}else{
				// Example: at Level 1 with tmr 2 of 4 the fraction is 0.5, so the water sits at 77
				// + (88 - 77) * 0.5 = 82.5.
				float buffPos = Mathf.Lerp(pos[this.Level-1], pos[this.Level], 1f*tmr/this.TimeToUpgrade());
				Vector3 _pos = water.transform.localPosition;
				_pos.y = buffPos;
				water.transform.localPosition =  _pos;
			}
			yield return null;
		}
		this.AerinFinished();
	}
	
	public override void AerinFinished (){
		base.AerinFinished ();
		this.Level++;
	}
	
	public override int TimeToUpgrade(){
		return this._timeToUpgrade;
	}
	
	public override int[] NeedToUpgrade(){
        // Returns the cost of the next level, or an empty array at Level 3 where no cost is looked
        // up.
        return this.Level != 3 ? Economics.pond_cost[this.Level + 1] : new int[0];
	}
	
	
	
}
