/*
 * Moves a healer unit along waypoint paths and drives its animation, visibility and building
 * claims through one state property. Run or GoTo asks WayPointsController for a route, stores it
 * in path and sums its length. UpdateState then advances pos, a distance along that route, once
 * per frame and places the unit on the matching segment. Arrival switches to Idle and starts
 * TargetRaeched, which plays a cinema command and then notifies the reached building. Hide and
 * Show share tempState: while it holds a value, state changes are parked there instead of applied.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Healer : Unit
{
    [System.Serializable]
    public enum UnitState : int { Undefined, Wait, Walk, Happy, Heal, Pickup, GoBack, Idle, Totem, Hide }
	/// <summary>
	/// Current point
	/// </summary>
	public WayPoint currentPosition;
	public WayPoint targetPosition;
	private WayPoint segmentFrom,segmentTo;
	/// <summary>
	/// Starts as Undefined so the first assignment of any real state always passes the equality
	/// check in the setter.
	/// </summary>
	private Healer.UnitState _unitState = UnitState.Undefined;
	private Animation anim;
	private Animator animator;
	public WayPoint[] path;
	public float pos;
	public float length;
	public int grassBlocked;
	
	public override void Start () {
        animator = transform.FindChild("ModelHolder/healer").GetComponent(typeof(Animator)) as Animator;
		// Objects whose name contains "actor" skip the initial Wait state, and the setter also
		// skips the selection refresh for them.
		if (this.name.IndexOf("actor")==-1)
		{
			CurrentState = UnitState.Wait;
			targetPosition = null;
		}
	}
    public override void Show()
    {
        if (CurrentState != UnitState.Hide)
            return;
        // tempState must be cleared before assigning, otherwise the setter would see a parked
        // state and store rem back into tempState instead of applying it.
        UnitState rem = tempState;
        tempState = UnitState.Undefined;
        CurrentState = rem;
    }
    public override void Hide()
    {
        if (!this.active)
            return;
        // A non-Undefined tempState means the unit is already hidden; returning here keeps the
        // saved state from being overwritten with Hide.
        if (tempState != UnitState.Undefined)
            return;
        tempState = CurrentState;
        CurrentState = UnitState.Hide;
    }
    public override void InCinema()
    {
        if (CurrentState == UnitState.Walk || CurrentState == UnitState.GoBack)
        {
            Transform model_holder = transform.FindChild("ModelHolder");
            model_holder.transform.localEulerAngles = new Vector3(0, 180, 0);
            animator.Play("rig|idle");
        }
    }
    public override void OutCinema()
    {
        if (CurrentState == UnitState.Walk || CurrentState == UnitState.GoBack)
        {
            // Going through Undefined defeats the setter's equality check, so the walk animation
            // replaced by idle in InCinema is played again.
            UnitState v = CurrentState;
            CurrentState = UnitState.Undefined;
            CurrentState = v;
        }
    }
    private UnitState tempState = UnitState.Undefined;
	public virtual Healer.UnitState CurrentState
	{	get{return _unitState;}
		set{
			if (_unitState==value) return;
            // While hidden, any non-Hide value is only remembered as the state Show will restore.
            if (tempState != UnitState.Undefined & value != UnitState.Hide)
            {
                tempState = value;
                return;
            }
            if (_unitState == UnitState.Totem)
            {
                // Leaving Totem frees the totem on the current waypoint; the first connected
                // building is cast to NeutralTotem.
                NeutralTotem totem = BuildingsController.instance.GetConnected(currentPosition)[0] as NeutralTotem;
                totem.WaitingFor = null;
                totem.Ready = false;
            }
			Transform model_holder;
            // Leaving Hide brings the unit back from the far z offset to the gameplay plane.
            if (_unitState == UnitState.Hide)
            {
                int new_pos_z = 0;
                Vector3 new_pos = this.transform.localPosition;
                new_pos.z = new_pos_z;
                this.transform.localPosition = new_pos;
            }

            // Hide only moves the unit to z = -10000; it plays no animation and skips the
            // selection refresh below.
            if (value == UnitState.Hide)
            {
                _unitState = value;
                int new_pos_z = -10000;
                Vector3 new_pos = this.transform.localPosition;
                new_pos.z = new_pos_z;
                this.transform.localPosition = new_pos;
                return;
            }

			model_holder = transform.FindChild("ModelHolder");
			// Every applied state marks the unit active except Wait, which clears it again below.
			active = true;
			if (value == UnitState.Walk)
				animator.Play("rig|walk");
			else if (value == UnitState.GoBack)
				animator.Play("rig|walk");
			else if (value == UnitState.Idle)
				animator.Play("rig|idle");
			else if (value == UnitState.Totem || value == UnitState.Happy)
				animator.Play("rig|idle");
			else if (value == UnitState.Pickup)
				animator.Play("rig|pickup");
			else if (value == UnitState.Heal)
            {
				animator.Play("rig|heal");
                AnimSpellFX();
            }
			else if (value == UnitState.Wait)
				active = false;
            
				
			_unitState = value;
			if (this.name.IndexOf("actor")==-1)
				BuildingsController.instance.GetHealerPlace().UpdateSelect();
		}
	}
    public override void AnimSpellFX()
    {
        // Spawns the healer effect at the current waypoint, removes it after 2.5 seconds and plays
        // the spell sound.
        GameObject fx = (GameObject)Instantiate(UnitsController.instance.fx_healer);
        fx.transform.position = currentPosition.transform.position;
        Destroy(fx, 2.5f);
        bgMusic.inst.play("healer_spell");
    }

	public override void UpdateState ()
	{
		if (CurrentState==UnitState.Walk | CurrentState==UnitState.GoBack)
		{
			int speed=1;
			if (BonusController.instance.IsActiveBonus(BonusController.BonusType.speed)) speed=2;
			// pos advances at 250 units per second, doubled while the speed bonus is active; at
			// deltaTime 0.02 that is 5 units, or 10 with the bonus.
			pos+=Time.deltaTime*speed*250;
			
			pos=Mathf.Clamp(pos,0,length);
			// Clamping makes pos reach length exactly, so this equality marks arrival.
			if (pos==length) 
			{	CurrentState = UnitState.Idle;
                StartCoroutine(TargetRaeched());
			}
			else
			{
				Vector2 from=Vector2.zero;
				Vector2 to=Vector2.zero;
				float posNow=0;
				
				// Finds the segment holding pos by walking cumulative segment lengths. For A(0,0),
				// B(100,0), C(100,50) and pos 120, the first segment ends at 100, so B to C is
				// chosen with posNow 100. The comparisons are strict, so a pos exactly on a
				// waypoint matches no segment.
				for (int i=1;i<path.Length;i++)
				{
					if (pos>posNow && pos<posNow+Vector2.Distance(path[i].transform.position,path[i-1].transform.position))
					{	segmentFrom=path[i-1];
						segmentTo=path[i];
						from=path[i-1].transform.position;
						to=path[i].transform.position;
						// currentPosition becomes the far end of the segment being travelled.
						currentPosition=path[i];
						break;
					}
					posNow+=Vector2.Distance(path[i].transform.position,path[i-1].transform.position);
				}
				// from and to stay zero when no segment matched, and the unit then keeps its
				// position for this frame.
				if (from==to) return;
				float dist=pos-posNow;
				// In the example, dist is 20 over a 50-unit segment, so t = 0.4.
				transform.position=Vector2.Lerp(from,to,(dist)/Vector2.Distance(from,to));
				
				int new_pos_z = 0;
				Vector3 new_pos = this.transform.localPosition;
				new_pos.z = new_pos_z;
				this.transform.localPosition = new_pos;
				Transform model_holder=transform.FindChild("ModelHolder");
				float angle_now=model_holder.localEulerAngles.y;
				float angle_new=peltaviaTools.Angle(from,to);
				// Picks the shorter way round: from 350 toward 10 the difference is 340, so the
				// larger angle becomes -10 and the lerp turns through 0.
				if (Mathf.Abs(angle_now-angle_new)>180) 
					if (angle_now==Mathf.Max(angle_now,angle_new))
						angle_now-=360;
					else
						angle_new-=360;
				// Eases toward the travel direction instead of snapping to it.
				float angle=Mathf.Lerp(angle_now,angle_new,Time.deltaTime*10);
				model_holder.localEulerAngles=new Vector3(0,angle,0);
			}
		}
		else if (CurrentState==UnitState.Idle | CurrentState==UnitState.Happy | CurrentState==UnitState.Heal)
		{
			// Standing states are pinned onto their waypoint, facing the default direction.
			transform.position=currentPosition.transform.position;
			int new_pos_z = 0;
			Vector3 new_pos = this.transform.localPosition;
			new_pos.z = new_pos_z;
			this.transform.localPosition = new_pos;
			transform.FindChild("ModelHolder").localEulerAngles = new Vector3(0, 180, 0);
		}
	} 
	/// <summary>
	/// Just stay on the point, where where we are
	/// </summary>
	public override void UpdateStay ()
	{
		transform.position=currentPosition.transform.position;
		int new_pos_z = 0;
		Vector3 new_pos = this.transform.localPosition;
		new_pos.z = new_pos_z;
		this.transform.localPosition = new_pos;
		transform.FindChild("ModelHolder").localEulerAngles=new Vector3(0,180,0);
	}
	/// <summary>
	/// Go to special position
	/// </summary>
	/// <param name='pos2'>
	/// Position2.
	/// </param>
	public virtual bool GoTo(WayPoint pos2)
	{
		WayPoint pos1=currentPosition;
		path=WayPointsController.instance.GetShortestPath(pos1,pos2);
		if (path.Length>1)
		{
			pos=0;
			length=0;
			// length is the total route distance that pos is compared against in UpdateState.
			for (int i=1;i<path.Length;i++) length+=Vector3.Distance(path[i].transform.position,path[i-1].transform.position);
            targetPosition=pos2;
            // A trip to the level exit idles for one second before walking, through DelayGoTo.
            if (pos2 == LevelController.instance.WayOut)
            {
                CurrentState=UnitState.Idle;
                StartCoroutine(DelayGoTo());
            }
            else
                CurrentState=UnitState.Walk;
		}
        // A path of zero or one point is a failure; the state stays as it was, but path is still
        // replaced.
        return path.Length>1;
	}
    public virtual IEnumerator DelayGoTo()
    {
        yield return new WaitForSeconds(1.0f);
        CurrentState = UnitState.Walk;
    }
	public override bool Run(Building building)
	{
        // Refuses orders until the healer place building is a HealerPlace.
        if (!(BuildingsController.instance.GetHealerPlace() as HealerPlace))
        {
            Debug.Log("Грифон еще не в гнезде");
            return false;
        }
		WayPoint pos1=currentPosition;
		WayPoint pos2=building.ConnectedPoint;
		if (!pos2)
		{	Debug.Log("Это здание ни к чему не привязано");
			return false;
		} 
        // A building already claimed by any unit cannot be chosen.
        if ((building.WaitingFor != null))
        {	Debug.Log("Это место уже занято");
            return false;
        }
		if (CurrentState==UnitState.Walk | CurrentState==UnitState.GoBack)
		{	
			WayPoint[] p=WayPointsController.instance.GetShortestPath(pos1,pos2);
			if (p.Length==0)
			{	Debug.Log("Сюда не пройти");
				return false; 
			}
			// When turning around mid-segment, and the new route heads back through segmentFrom,
			// the start stays at currentPosition and pos is the distance back to it, so the unit
			// reverses along the same segment. Otherwise segmentFrom is put in front of the route
			// and pos is the distance already covered from it.
			if (p.Length<2 || segmentFrom!=p[1]) pos1=segmentFrom;
			pos=Vector2.Distance(pos1.transform.position,transform.position);
			WayPoint[] joined=new WayPoint[p.Length+1];
			joined[0]=pos1;
			p.CopyTo(joined,1);
			path=joined;
		}
		else
        {
            pos = 0;
			path=WayPointsController.instance.GetShortestPath(pos1,pos2);
			if (path.Length==0)
			{	Debug.Log("Сюда не пройти");
				return false; 
			}
		}

		if (path.Length>1)
		{
            // unbound from previous point
            if (targetPosition)
            {
                // Releases the claim on the previous target's building, but only when that point
                // has a single building claimed by this unit.
                Building[] oldBuilds = BuildingsController.instance.GetConnected(targetPosition);
                if (oldBuilds.Length == 1)
                    if (oldBuilds[0].WaitingFor == this)
                        oldBuilds[0].WaitingFor = null;
            }
            // HealerPlace and NeutralZnahar are never claimed, so the Walk switch below skips them
            // even though true is returned.
            if (!(building as HealerPlace) && !(building as NeutralZnahar))
                building.WaitingFor = this;	
			length=0;
            for (int i = 1; i < path.Length; i++)
            {// compute length of way
                length += Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);
            }
			targetPosition=pos2;
			if (building.WaitingFor == this)
                CurrentState = UnitState.Walk;
            return true;
		}
		return false;
	}
    public override IEnumerator TargetRaeched()
	{
		Building[] buildings=BuildingsController.instance.GetConnected(targetPosition);
		// Arrival only acts when exactly one building is attached to the target point; otherwise
		// it logs a message and stops.
		if (buildings.Length > 1 ) 
		{
			Debug.Log("Привязанных к точке зданий больше одного");
            yield break;
		}
		if (buildings.Length < 1)
        {
            Debug.Log("Нет привязанных к точке зданий");
            yield break;
        }
        targetPosition = null;
		Building building=buildings[0];
        // The command names the building type, its level and the index of its waypoint.
        string cmd = "healer_reached:"+building.GetType()+":"+building.Level.ToString()+":"+building.ConnectedPoint.index.ToString();
        CinemaController.instance.Show(cmd);
        while (CinemaController.instance.IsPlaying) yield return null;
        // The building is notified only after the cinema stops playing.
        building.HealerReached();
	}
}
