/*
 * A neutral pickup that Aerin collects in one second. It is then deleted and a gate key is added
 * to the inventory, with no task event.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ItemGateKey : Building, INeutral
{
	int _timeToUpgrade;
	// Use this for initialization
	public override void Start (){
		base.Start();
		_timeToUpgrade = 1;
	}

	public override void AerinReached(){
		base.AerinReached();
		
		Aerin m_aerin = UnitsController.instance.MyAerin;
		m_aerin.CurrentState = Aerin.UnitState.Pickup;
		
		StartCoroutine(ReturnAfterWork());
	}
	
	public override IEnumerator ReturnAfterWork(){
		yield return new WaitForSeconds(TimeToUpgrade());
		AerinFinished();
	}
	
	public override void AerinFinished(){
		base.AerinFinished();
        BuildingsController.instance.Delete(this);  
        Inventory.instance.Add("gatekey");      
	}
	
	public override int TimeToUpgrade(){
		return _timeToUpgrade;
	}
	
	public override int[] NeedToUpgrade(){
		return new int[]{0,0,0,0};
	}
}
