/*
 * Moves a unit along waypoint paths, plays an animator clip for each state and hands control to a
 * building when the unit arrives. The CurrentState setter is the hub: it picks animations, hides
 * the unit by pushing it far along z, releases a totem when leaving Totem and refreshes the main
 * building's selection. GoTo and the Run overloads build a path and its total length, then set
 * Walk. UpdateState then advances pos each frame and places the unit on the matching segment. On
 * arrival it sets Idle and starts TargetRaeched, which plays a cinema command and then calls the
 * building's AerinReached.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Aerin : Unit
{
	[System.Serializable]
	public enum UnitState
	{
		Undefined,
		Wait,
		Happy,
		Walk,
		Pickup,
		Speak,
		Work,
		GoBack,
		Idle,
		Totem,
		Hide
	}
	
	public WayPoint currentPosition = null;
	public WayPoint targetPosition = null;
	/// <summary>
	/// Waypoints bounding the segment currently walked, set in UpdateState; Run(Building) uses
	/// segmentFrom to resume a walk from mid-segment.
	/// </summary>
	WayPoint segmentFrom = null;
	WayPoint segmentTo = null;
	UnitState _unitState = UnitState.Undefined;
	Animation anim;
	Animator animator;
	public WayPoint[] path = null;
	/// <summary>
	/// Distance walked along path; walking ends when it equals length, the summed segment lengths.
	/// </summary>
	public float pos;
	public float length;
	/// <summary>
	/// State to restore on Show; Undefined means the unit is not hidden.
	/// </summary>
	UnitState tempState = UnitState.Undefined;	
	
	public override void Start()
	{
		animator = (Animator)this.transform.FindChild("ModelHolder/aerin").GetComponent(typeof(Animator));
		// Units whose name contains "actor" skip the initial Wait and, in the setter, the main
		// building refresh.
		if(this.name.IndexOf("actor")==-1)
		{
			CurrentState = UnitState.Wait;
			targetPosition = null;
		}
	}
	
	public override void Show(){
		if (CurrentState != UnitState.Hide) return;
			
		// tempState is cleared first, otherwise the setter would store the value back into
		// tempState instead of applying it.
		var tmp = tempState;
		tempState = UnitState.Undefined;
		CurrentState = tmp;
	}
		
	public override void Hide(){
		if (this.active == false) return;
		// A non-Undefined tempState means the unit is already hidden, so a second Hide cannot
		// overwrite the saved state.
		if (tempState != UnitState.Undefined) return;
		
		tempState = CurrentState;
		CurrentState = UnitState.Hide;			
	}
	public override void InCinema()
	{
		// Only the pose changes here; the state stays Walk or GoBack.
		if(CurrentState == UnitState.Walk || CurrentState == UnitState.GoBack){
			Transform modelHolder = this.transform.FindChild("ModelHolder");	
			modelHolder.localEulerAngles = new Vector3(0, 180, 0);
			animator.Play("aerin_rig|idle");
		}
	}
	
	public override void OutCinema()
	{
		if (CurrentState == UnitState.Walk || CurrentState == UnitState.GoBack)
		{
	        // The setter ignores an unchanged value, so passing through Undefined forces the walk
	        // clip to be replayed.
	        UnitState tmp = CurrentState;
	        CurrentState = UnitState.Undefined;
	        CurrentState = tmp;
		}
	}
	
	virtual public UnitState CurrentState
	{
		get	{	return _unitState; }
		set
		{
            if (_unitState == value)  return;		
			// While hidden, any state other than Hide is saved for Show rather than applied.
			if (tempState != UnitState.Undefined && value != UnitState.Hide){
				tempState = value;				
			}
			else{				
					
			// Leaving Totem clears the WaitingFor and Ready values of a totem on the current
			// waypoint.
			if (_unitState == UnitState.Totem)
			{
				Building[] buildings = BuildingsController.instance.GetConnected(currentPosition);
				if (buildings.Length > 0)
				{
					Building building = BuildingsController.instance.GetConnected(currentPosition)[0];
					if (building)
					{
						NeutralTotem totem = building as NeutralTotem;
						if (totem)		
						{
							totem.WaitingFor = null;
							totem.Ready = false;		
						}
					}
				}
			}
       
            if (_unitState == UnitState.Hide) {               
				Vector3 shownP = this.transform.localPosition;
				shownP.z = 0;
				this.transform.localPosition = shownP;			
			}
			
            if (value == UnitState.Hide){
    	        _unitState = value;				
				Vector3 hiddenP = this.transform.localPosition;
				// Hiding keeps the object active and only moves it far along z; this branch skips
				// the animation and selection refresh.
				hiddenP.z = -10000;
				this.transform.localPosition = hiddenP;             
            }
			else{				
						
           		// Every applied state other than Hide reactivates the unit; Wait then deactivates
           		// it again.
           		this.active = true;			
            
		    if (value == UnitState.Walk)
				animator.Play("aerin_rig|walk");
			else if (value == UnitState.GoBack)
				animator.Play("aerin_rig|walk");
			else if (value == UnitState.Idle)
				animator.Play("aerin_rig|idle");
			else if (value == UnitState.Totem)
				animator.Play("aerin_rig|idle");
			else if (value == UnitState.Happy)
			{
				Transform modelHolder = this.transform.FindChild("ModelHolder");	
				modelHolder.localEulerAngles = new Vector3(0, 180, 0);
				animator.Play("aerin_rig|win");
			}
			else if (value == UnitState.Pickup)
				animator.Play("aerin_rig|pickup");
			else if (value == UnitState.Speak)
				animator.Play("aerin_rig|talk");
			else if (value == UnitState.Work)
			{
				animator.Play("aerin_rig|spell");
				// Work indexes the first connected building directly, so at least one must be
				// connected at currentPosition.
				Building building = BuildingsController.instance.GetConnected(currentPosition)[0];
				if (building as BlockerRoots || building as NeutralCitizen || building as NeutralTreeAntHand || building as NeutralMortess || building as NeutralLianaCage
					||building as NeutralSmallTreeAnt|| building as NeutralMushrooms || building as NeutralLiana|| building as NeutralLoza
					|| building as NeutralBigWeed || building as NeutralYeti)
						AnimSpellFX();
			}
			else if (value == UnitState.Wait)		
				this.active = false;				
		    
            _unitState = value;
			if(this.name.IndexOf("actor")==-1)
		    	BuildingsController.instance.GetMainBuilding().UpdateSelect();
			}				
			}
		}		
	}
	
	public override void AnimSpellFX(){		
		GameObject myFx = (GameObject)Instantiate(UnitsController.instance.fx_aerin);
		myFx.transform.position = currentPosition.transform.position;		
		Destroy(myFx,2);	
		bgMusic.inst.play("aerin_spell");	
	}
	
	public override void UpdateState()
	{
		if (CurrentState == UnitState.Walk || CurrentState == UnitState.GoBack)
		{
			// The rate is 250 units per second, doubled to 500 under the speed bonus; at a
			// deltaTime of 0.02 pos grows by 5 per frame.
			int speed = 1;
			if (BonusController.instance.IsActiveBonus(BonusController.BonusType.speed))
				speed = 2;
			
			pos += Time.deltaTime*speed*250;
			// Clamping lets pos land exactly on length, so the equality test below detects
			// arrival.
			pos = Mathf.Clamp (pos, 0, length);
			float mult = pos;
			
			if (pos == length)
			{
				currentPosition.AerinStepOn(this);
				CurrentState = UnitState.Idle;
				
				// Target Reached
				StartCoroutine(TargetRaeched());
			}
			else
			{
				Vector2 pos1 = new Vector2();
				Vector2 pos2 = new Vector2();
				float atPos = 0;
				// Segment lengths are summed until the one holding mult is found. With segments of
				// 100 and 50 and mult 120, atPos ends at 100 and the lerp factor is 20/50 = 0.4.
				// On an exact boundary, including 0, no segment matches, pos1 equals pos2 and the
				// frame is skipped.
				for(int i=1;i<path.Length;i++)
				{
					if (mult>atPos && mult<atPos+Vector2.Distance(path[i].transform.position, path[i-1].transform.position))
					{
						WayPoint from = segmentFrom;
						segmentFrom = path[i-1];
						segmentTo = path[i];						
						pos1 = path[i-1].transform.position;
						pos2 = path[i].transform.position;
						currentPosition = path[i];
						// AerinStepOn fires once per segment, when segmentFrom changes.
						if (from != segmentFrom)
							segmentFrom.AerinStepOn(this);
						break;
					}
					atPos += Vector2.Distance(path[i].transform.position, path[i-1].transform.position);					
				}
				if (pos1 == pos2) return;
				mult = mult-atPos;
				this.transform.position = Vector2.Lerp (pos1, pos2, mult/Vector2.Distance(pos1, pos2));

				Vector3 nullP = this.transform.localPosition;
				nullP.z = 0;
				this.transform.localPosition = nullP;
				
				Transform modelHolder = this.transform.FindChild("ModelHolder");			
				float current = modelHolder.localEulerAngles.y;
				float to2 = peltaviaTools.Angle(pos1, pos2); 		
				
				// Unwraps the angle so the turn takes the short way: current 350 and target 10
				// differ by 340, so current becomes -10 and the lerp runs from -10 to 10.
				if (Mathf.Abs(current-to2)>180)
				{
					if (current == Mathf.Max(current, to2))
						current -=360;
					else to2 -=360;
				}
				
				float next = Mathf.Lerp (current, to2, Time.deltaTime*10);				
				modelHolder.localEulerAngles = new Vector3(0, next, 0);
			}
		}	
		else
		if (CurrentState == UnitState.Idle || CurrentState == UnitState.Work || CurrentState == UnitState.Speak)
		{
			// Stationary states snap to the waypoint and face 180 degrees every frame.
			this.transform.position = currentPosition.transform.position;			
			Vector3 stayP = this.transform.localPosition;
			stayP.z = 0;
			this.transform.localPosition = stayP;
			this.transform.FindChild("ModelHolder").localEulerAngles = new Vector3(0, 180, 0);
		}
	}
	
	public override void UpdateStay()
	{
			this.transform.position = currentPosition.transform.position;			
			Vector3 stayP = this.transform.localPosition;
			stayP.z = 0;
			this.transform.localPosition = stayP;
			this.transform.FindChild("ModelHolder").localEulerAngles = new Vector3(0, 180, 0);
	}
	
	public virtual bool GoTo(WayPoint pos2)
	{
		WayPoint pos1 = currentPosition;
		
		path = WayPointsController.instance.GetShortestPath(pos1, pos2);
		// A path needs at least two waypoints to form a segment; otherwise the state is left
		// unchanged and false is returned.
		if (path.Length>1)
		{
			pos = 0;
			length = 0;
			for(int i=1;i<path.Length;i++)
				length+=Vector3.Distance(path[i].transform.position, path[i-1].transform.position);	
			targetPosition = pos2;
			CurrentState = UnitState.Walk;
		}		
		return (path.Length>1);
	}
	
	public override bool Run(Building building)
	{	
		WayPoint pos1 = currentPosition;		
		WayPoint pos2 = building.ConnectedPoint;
		if (!pos2)
		{
			Debug.Log("Это здание ни к чему не привязано");
			return false;
		}
		// A building already reserved by any unit, this one included, is refused.
		if (building.WaitingFor!=null)
		{
			Debug.Log("Это место уже занято");
			return false;
		}
		
		// Mid-walk, the new path is prefixed with segmentFrom unless it already continues through
		// it, and pos is set to the distance from that start waypoint to the unit, so the walk
		// resumes where it stands.
		if (CurrentState == UnitState.Walk || CurrentState == UnitState.GoBack)
		{			
			WayPoint[] _path = WayPointsController.instance.GetShortestPath(pos1, pos2);
			if (_path.Length == 0) 
			{
				Debug.Log ("Сюда не пройти");
				return false;
			}			
			
			if (_path.Length > 1 && segmentFrom == _path[1]){}
			else
				pos1 = segmentFrom;
			
			pos = Vector2.Distance(pos1.transform.position, this.transform.position);
			WayPoint[] joined = new WayPoint[_path.Length + 1];
			joined[0] = pos1;
			_path.CopyTo(joined, 1);
			path = joined;
		}
		else{
			pos = 0;
			
			path = WayPointsController.instance.GetShortestPath(pos1, pos2);
			if (path.Length == 0) 
			{
				Debug.Log ("Сюда не пройти");
				return false;
			}	
		}
		if (path.Length>1)
		{
			// Releases the reservation on the previous target's building if it is the only
			// connected building and this unit holds it.
			if (targetPosition){
				Building[] B = BuildingsController.instance.GetConnected(targetPosition);
				if (B.Length == 1 && B[0].WaitingFor == this){
					B[0].WaitingFor = null;
				}
			}
			// A MainBuilding is never reserved, so the WaitingFor check below leaves the state
			// unchanged while true is still returned.
			if (!(building as MainBuilding))
				building.WaitingFor = this;
				
			length = 0;
			for(int i=1;i<path.Length;i++)
				length+=Vector3.Distance(path[i].transform.position, path[i-1].transform.position);	
			targetPosition = pos2;
		
			if (building.WaitingFor == this)		
				CurrentState = UnitState.Walk;
			return true;
		}
		return false;
	}
	
	 public virtual bool Run (WayPoint pos2)
	 {
		WayPoint pos1 = currentPosition;
	
		path = WayPointsController.instance.GetShortestPath(pos1, pos2);
		if (path.Length>1)
		{
			pos = 0;
			length = 0;
			for(int i=1;i<path.Length;i++)
				length+=Vector3.Distance(path[i].transform.position, path[i-1].transform.position);	
			targetPosition = pos2;		
			CurrentState = UnitState.Walk;
			
			return true;
		}		
		return false;
	}

	public override IEnumerator Run2 (WayPoint pos2)
	{
		 WayPoint pos1 = currentPosition;
	
		path = WayPointsController.instance.GetShortestPath(pos1, pos2);
		if (path.Length>1)
		{
			pos = 0;
			length = 0;
			for(int i=1;i<path.Length;i++)
				length+=Vector3.Distance(path[i].transform.position, path[i-1].transform.position);	
			targetPosition = pos2;		
			CurrentState = UnitState.Walk;
			// Run2 drives UpdateState itself, once per frame, until the unit reaches Idle.
			while(CurrentState != UnitState.Idle)
			{
				UpdateState();
				yield return null;
			}
		}		
	}
	
	public override IEnumerator TargetRaeched ()
	{
		Building[] buildings = BuildingsController.instance.GetConnected (targetPosition);	
		// Only a target with exactly one connected building is handled.
		if (buildings.Length>1)
			yield break;
		
		if (buildings.Length<1)
			yield break;
		targetPosition = null;		
		Building building = buildings[0];
			
		if (building.Message)
			building.Message = false;
		
		// Captured before Show starts this unit's own cinema, so it records whether a cinema was
		// already playing at arrival.
		bool inCinema = CinemaController.instance.IsPlaying;
		
		// Command format is "aerin_reached:" followed by the building type, level and connected
		// waypoint index, each separated by a colon.
		string cmd = "aerin_reached:"+building.GetType()+":"+building.Level+":"+building.ConnectedPoint.index;
				
		CinemaController.instance.Show(cmd);				
		
		// AerinReached is deferred until the cinema has finished.
		while(CinemaController.instance.IsPlaying)
			yield return null;		
		
		if (building as NeutralCitizen)
		{
			if (inCinema)
				(building as NeutralCitizen).FirstAerinPass = true;
		}		
		
		building.AerinReached();				
	}
}
