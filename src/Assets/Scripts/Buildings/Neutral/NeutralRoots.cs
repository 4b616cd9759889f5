/*
 * Neutral roots obstacle that Aerin clears. While the Worked child is active, two glow sprites
 * pulse in opposite phase and one of them spins. Aerin's visit runs a four-second progress timer.
 * The building is then deleted, and if it was the last roots object a DELETE:ALL task event is
 * checked first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralRoots : Building, INeutral{

	private int _timeToUpgrade = 0;
	
	public NeutralRoots(){
		
	}
	
	public override void Start (){
		base.Start ();
		this._timeToUpgrade = 4;
		// The glow loop runs alongside everything else and stops once Worked becomes inactive.
		StartCoroutine(this.AnimGlow());
	}
	
	public override IEnumerator AnimGlow (){
		Transform worked = this.transform.FindChild("Worked");
		tk2dSprite glow1 = (tk2dSprite)worked.FindChild("glow1").GetComponent(typeof(tk2dSprite));
		tk2dSprite glow2 = (tk2dSprite)worked.FindChild("glow2").GetComponent(typeof(tk2dSprite));
		while(worked.active){
			// sin(t*PI) repeats every two seconds, so alpha swings between 0.5 and 1; glow2 uses
			// the opposite sign, so one dims as the other brightens.
			float a = 0.75f + Mathf.Sin(Time.realtimeSinceStartup * Mathf.PI) * 0.25f; 
			Color _col = glow1.color;
			_col.a = a;
			glow1.color =  _col;
			a = 0.75f - Mathf.Sin(Time.realtimeSinceStartup * Mathf.PI) * 0.25f; 
			_col = glow2.color;
			_col.a = a;
			glow2.color =  _col;
			// Spins glow2 at five degrees per real-time second, independent of the game's time
			// scale.
			float _z = Time.realtimeSinceStartup*5;
			Vector3 _rot = glow2.transform.eulerAngles;
			_rot.z = _z;
			glow2.transform.eulerAngles =  _rot;
			yield return null;
		}
	}
	
	public override void AerinReached (){
		base.AerinReached ();
		Aerin aerin =  UnitsController.instance.MyAerin;
		aerin.CurrentState =  Aerin.UnitState.Work;
		this.StartCoroutine(this.ReturnAfterWork());
	}
	
	public override IEnumerator ReturnAfterWork (){
		float tmr = 0;
		while(tmr < this.TimeToUpgrade()){
			tmr += Time.deltaTime;
			this.UpdateProgress(1f*tmr/this.TimeToUpgrade());
			yield return null;
		}
		this.AerinFinished();
	}
	
	public override void AerinFinished (){
		base.AerinFinished ();
		// The count includes this object, so a result of zero after subtracting one means no other
		// roots remain.
		if(UnityEngine.Object.FindObjectsOfType(this.GetType()).Length - 1 == 0){
			if(Tasks.instance.CheckEvent(this.GetType()+":DELETE:ALL")){
				
			}
		}
		// Deletion follows the task check, so this object is still counted above.
		BuildingsController.instance.Delete(this);
	}
	
	public override int TimeToUpgrade(){
		return this._timeToUpgrade;
	}
	
	public override int[] NeedToUpgrade(){
		return Economics.roots_cost;
	}
}
