/*
 * Neutral red dragon that starts hidden and appears at waypoints where trolls were killed.
 * KillTroll stores each waypoint, and on the fourth kill it queues a dialogue and a fly-in at a
 * random stored waypoint. When the Gryphon reaches the dragon, the Gryphon attacks, and the dragon
 * flies out partway through. If waypoints remain, it flies in again at another one after a delay.
 * On the fourth fly-out a KILL task event is checked.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralRedDragon : Building, INeutral{
	private int _timeToUpgrade = 0;
	/// <summary>
	/// Holds the waypoints of killed trolls; RandomFlyIn removes each one it uses, so it is picked
	/// only once.
	/// </summary>
	private UnityScript.Lang.Array waypoints;
	private bool _isKilled = false;
	private int _killCount = 0;
    private int _trollKilled = 0;
	
	public NeutralRedDragon():base(){
		this.waypoints = new UnityScript.Lang.Array();
	}
	
	public override void Start (){
		base.Start ();
		this._timeToUpgrade = 4;
		this.transform.FindChild("ModelHolder").active = false;
		// The dragon counts as killed and its model is hidden until FlyIn.
		this._isKilled = true;
		this._killCount = 0;
	}
	
	public override void GryphonReached(){
		base.GryphonReached ();
		
		Gryphon g =  UnitsController.instance.MyGryphon;
		g.CurrentState = Gryphon.UnitState.Attack;
		this.StartCoroutine(this.ReturnAfterWork());
	}
	
	public override IEnumerator ReturnAfterWork (){
		float tmr = 0;
		bool AttackFX = false;
		bool Away = false;
		
		Gryphon g =  UnitsController.instance.MyGryphon;
		
		// Runs for TimeToUpgrade - 1 = 3 seconds: the attack effect starts on the first frame, and
		// after 2 seconds the Gryphon idles and the dragon flies out.
		while(tmr < this.TimeToUpgrade()-1){
			tmr += Time.deltaTime;
			if (tmr > 0 && AttackFX == false){
				AttackFX = true;
				StartCoroutine(g.AttackFX(this));
			}
			if (tmr > 2 && Away == false){
				g.CurrentState = Gryphon.UnitState.AttackIdle;
				Away = true;
				FlyOut();
			}
			this.UpdateProgress(1f*tmr/(this.TimeToUpgrade()-1));
			yield return null;
		}
		this.GryphonFinished();
	}

	public override void GryphonFinished(){
		base.GryphonFinished ();
	}
	
	public virtual void KillTroll(WayPoint wp){
		this.waypoints.Add(wp);
		
        _trollKilled++;

        // Only the fourth kill starts the dialogue and the first fly-in; later kills only add
        // waypoints.
        if (_trollKilled == 4)
        {
            StartCoroutine(ShowDialogue());
            StartCoroutine(RandomFlyIn());
		}
    }

    public virtual IEnumerator ShowDialogue()
    {
        yield return new WaitForSeconds(7);
        Dialogue.instance.Show("L39_dragon");
    }
	
	public virtual IEnumerator RandomFlyIn (){
		yield return new WaitForSeconds(3);
		// Scales Random.value by the waypoint count to pick an index, e.g. 0.6 with 4 waypoints
		// gives index 2.
		int rand = (int)(Random.value*this.waypoints.length);
		this.FlyIn(((WayPoint)(this.waypoints[rand])));
		this.waypoints.RemoveAt(rand);
	}

	public virtual void FlyIn (WayPoint wp){
		this.transform.FindChild("ModelHolder").active = true;
		// Attaches the dragon to the chosen waypoint and clears the unit it was waiting for.
		this.WaitingFor = (Unit)null;
		this.ConnectedPoint = wp;
		this._isKilled = false;
		bgMusic.inst.playforce("dragonfly");
		((Animation)this.transform.GetComponentInChildren(typeof(Animation))).Play("dragon_arrival");
		this.StartCoroutine(IdleAnim());
	}
	
	public virtual void FlyOut(){
		this._isKilled = true;
		bgMusic.inst.playforce("dragonfly");
		((Animation)this.transform.GetComponentInChildren(typeof(Animation))).Play("dragon_away");
		
		// Schedules the next appearance only while unused waypoints remain.
		if( this.waypoints.length > 0 ){
		    StartCoroutine(RandomFlyIn());
		}
		
		this._killCount++;
		// _killCount counts fly-outs. On the fourth, the task icon is deleted if the KILL event
		// check succeeds.
		if(this._killCount == 4){
			if(Tasks.instance.CheckEvent(this.GetType()+":KILL")){
				icon_task_anim anim = (icon_task_anim)this.GetComponentInChildren(typeof(icon_task_anim));
				if(anim)
					StartCoroutine(anim.Delete());
			}
		}
	}
	
	public virtual IEnumerator IdleAnim(){
		// Switches to the idle loop two seconds after the arrival animation starts.
		yield return new WaitForSeconds(2);
		((Animation)this.transform.GetComponentInChildren(typeof(Animation))).Play("dragon_idle");
	}
	
	public override int TimeToUpgrade(){
		return this._timeToUpgrade;
	}
	
	public virtual bool IsKilled{ 
		get {return this._isKilled;} 
	}
	
	public override int[] NeedToUpgrade(){
		return Economics.reddragon_cost;
	}
	
	
	
	
}
