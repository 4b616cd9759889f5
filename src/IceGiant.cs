/*
 * Runs an ice giant building that patrols between its own waypoint and the free waypoints next to
 * it. InitPosition gathers those points into wps and sends the giant to the second one.
 * UpdateState moves it along the path as the healer does, more slowly and with a slower turn. Each
 * arrival starts Breath, or Fear when a level 2 NeutralSnop sits next to the reached point. After
 * three seconds either one sends it on in the cycle wps[0] to wps[1] to wps[2] and back to wps[0].
 * Fear deletes the giant instead when all three points have such a snop beside them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class IceGiant : Building
{
    [System.Serializable]
    public enum UnitState : int { Undefined, Breath, Run, Fear }
	/// <summary>
	/// Current point
	/// </summary>
	public WayPoint currentPosition;
    public WayPoint targetPosition;
	private WayPoint segmentFrom,segmentTo;
	private IceGiant.UnitState _unitState = UnitState.Undefined;
    public WayPoint[] path;
	public float pos;
	public float length;
    public WayPoint[] wps;
	

    public override void Awake()
    {
        base.Awake();
        // With no target, TargetRaeched does nothing until a route is started.
        targetPosition = null;
    }
	
    public virtual IceGiant.UnitState CurrentState
    {
        get { return _unitState; }
        set
        {
            if (_unitState == value)
                return;
			// The Animator is looked up in the children on each state change; Undefined fires no
			// trigger.
			Animator anim=(Animator)GetComponentInChildren(typeof(Animator));
			
			_unitState=value;  
			if (_unitState==UnitState.Run)
				anim.SetTrigger("run");
			else if (_unitState==UnitState.Fear)
				anim.SetTrigger("fear");
            else if (_unitState == UnitState.Breath)
            {
                // Breath also starts the first particle system found under the animator.
                anim.SetTrigger("breath");
                ((ParticleSystem)anim.GetComponentInChildren(typeof(ParticleSystem))).Play();
            }
        }
    }

    /// <summary>
    /// Positioning only happens once the building is attached to a waypoint, here and after a move.
    /// </summary>
    public override void LateInitialize()
    {
        base.LateInitialize();
        if (ConnectedPoint)
            InitPosition();
    }

    public override void ChangePosition()
    {
        if (ConnectedPoint)
            InitPosition();
    }

    public virtual void InitPosition()
    {
		Building[] builds=null;
		// wps[0] is the giant's own point, followed by each neighbour with no building attached.
		// For a point whose neighbours are N1, holding a building, and free N2 and N3, wps becomes
		// [own, N2, N3].
		wps=new WayPoint[0];
		System.Array.Resize(ref wps, wps.Length + 1);
		wps[wps.Length - 1] = ConnectedPoint;
		foreach (WayPoint wp in ConnectedPoint.ConnectedWayPoints)
		{
			builds=BuildingsController.instance.GetConnected(wp);
			if (builds.Length == 0)
			{
				System.Array.Resize(ref wps, wps.Length + 1);
				wps[wps.Length - 1] = wp;
			}
		}
		currentPosition=ConnectedPoint;
		// Needs at least one free neighbour; only exactly three entries let TargetRaeched keep the
		// patrol going.
		GoTo(wps[1]);
	}

    public virtual IEnumerator Breath(WayPoint wp)
    {
        CurrentState = UnitState.Breath;
        yield return new WaitForSeconds(3.0f);
        GoTo(wp);
    }
    public virtual IEnumerator Fear(WayPoint wp)
    {
        CurrentState = UnitState.Fear;
        yield return new WaitForSeconds(3.0f);
		// Fear is only started from TargetRaeched after it has checked that wps holds three
		// points, so these indexes exist.
		if (SnopOnFire(wps[0]) && SnopOnFire(wps[1]) && SnopOnFire(wps[2]))
			BuildingsController.instance.Delete(this);
		else
        	GoTo(wp);
    }

    public override void Update()
    {
        UpdateState();
    }

    public override void UpdateState()
    {
        if (CurrentState == UnitState.Run)
        {
            int speed = 1;
            // The giant covers 40 units per second, with no speed bonus.
            pos += Time.deltaTime * speed * 40;
			
            pos = Mathf.Clamp(pos, 0, length);
			
            // TargetRaeched starts a coroutine whose first step sets Breath or Fear at once, so
            // arrival is handled only once before the next frame.
            if (pos == length)
                TargetRaeched();
            else
            {
                Vector2 from = Vector2.zero;
                Vector2 to = Vector2.zero;

                float posNow = 0;

                // Same cumulative-length search as the healer: it picks the segment holding pos
                // and sets currentPosition to that segment's end.
                for (int i = 1; i < path.Length; i++)
                {
                    if (pos > posNow && pos < posNow + Vector2.Distance(path[i].transform.position, path[i - 1].transform.position))
                    {
                        segmentFrom = path[i - 1];
                        segmentTo = path[i];
                        from = path[i - 1].transform.position;
                        to = path[i].transform.position;
                        currentPosition = path[i];
                        break;
                    }
                    posNow += Vector2.Distance(path[i].transform.position, path[i - 1].transform.position);
                }
                if (from == to)
                    return;
                float dist = pos - posNow;
                transform.position = Vector2.Lerp(from, to, (dist) / Vector2.Distance(from, to));

				
				int new_pos_z = 0;
				Vector3 new_pos = this.transform.localPosition;
				new_pos.z = new_pos_z;
				this.transform.localPosition = new_pos;
				Transform model_holder=transform.FindChild("ModelHolder");
				float angle_now=model_holder.localEulerAngles.y;
				float angle_new=peltaviaTools.Angle(from,to);
				// Same shortest-turn wrap as the healer, but Time.deltaTime*2 makes the giant turn
				// more slowly.
				if (Mathf.Abs(angle_now-angle_new)>180) 
					if (angle_now==Mathf.Max(angle_now,angle_new))
						angle_now-=360;
					else
						angle_new-=360;
				float angle=Mathf.Lerp(angle_now,angle_new,Time.deltaTime*2);
				model_holder.localEulerAngles=new Vector3(0,angle,0);
			}
		}
        else if (CurrentState != UnitState.Run && currentPosition)
        {
            // Outside Run the giant is pinned on currentPosition, which after a run is the last
            // segment end reached.
            transform.position = currentPosition.transform.position;

			int new_pos_z = 0;
			Vector3 new_pos = this.transform.localPosition;
			new_pos.z = new_pos_z;
			this.transform.localPosition = new_pos;
        }
    }
	/// <summary>
	/// Just stay on the point, where where we are
	/// </summary>
	public virtual void UpdateStay()
	{
		transform.position=currentPosition.transform.position;
		int new_pos_z = 0;
		Vector3 new_pos = this.transform.localPosition;
		new_pos.z = new_pos_z;
		this.transform.localPosition = new_pos;
	}
	/// <summary>
	/// Go to special position
	/// </summary>
	/// <param name='pos2'>
	/// Position2.
	/// </param>
    public virtual void GoTo(WayPoint pos2)
    {
        WayPoint pos1 = currentPosition;
        path = WayPointsController.instance.GetShortestPath(pos1, pos2);

        if (path.Length > 1)
        {
            pos = 0;
            length = 0;
            for (int i = 1; i < path.Length; i++) length += Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);
            targetPosition = pos2;
            // A one-point or empty route leaves the state unchanged and only logs a message.
            CurrentState = UnitState.Run;
        }
		else
			Debug.Log("Ледяной гигант не смог.");
    }
	
    public virtual bool Run(Building building)
    {
        WayPoint pos1 = currentPosition;
        WayPoint pos2 = building.ConnectedPoint;
        if (!pos2)
        {
            Debug.Log("Это здание ни к чему не привязано");
            return false;
        }
        if (CurrentState == UnitState.Run)
        {
            WayPoint[] p = WayPointsController.instance.GetShortestPath(pos1, pos2);
            if (p.Length == 0)
            {
                Debug.Log("Сюда не пройти");
                return false;
            }
            // Same mid-segment join as the healer: segmentFrom is put in front of the route unless
            // the route turns back through it.
            if (p.Length < 2 || segmentFrom != p[1]) 
				pos1 = segmentFrom; 
            pos = Vector2.Distance(pos1.transform.position, transform.position);
            WayPoint[] joined = new WayPoint[p.Length + 1];
            joined[0] = pos1;
            p.CopyTo(joined, 1);
            path = joined;
        }
        else
        {
            pos = 0;
            path = WayPointsController.instance.GetShortestPath(pos1, pos2);
            if (path.Length == 0)
            {
                Debug.Log("Сюда не пройти");
                return false;
            }
        }
        if (path.Length > 1)
        {
            // unbound from previous point
            if (targetPosition)
            {
                // Drops a claim this giant holds on the previous target's building; unlike the
                // healer, it never claims the new one.
                Building[] oldBuilds = BuildingsController.instance.GetConnected(targetPosition);
                if (oldBuilds.Length == 1)
                    if (oldBuilds[0].WaitingFor == this)
                        oldBuilds[0].WaitingFor = null;
            }

            length = 0;
            for (int i = 1; i < path.Length; i++)
            {// compute length of way
                length += Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);
            }
            targetPosition = pos2;
                CurrentState = UnitState.Run;
            return true;
        }
        return false;
    }
	
	/// <summary>
	/// Checks w's neighbours in order, and the first one with a NeutralSnop as its first building
	/// decides: true only at level 2. Neighbours whose first building is not a NeutralSnop are
	/// passed over, and no match gives false.
	/// </summary>
	public virtual bool SnopOnFire(WayPoint w)
	{
		Building building=null;
		Building[] builds=null;
        foreach (WayPoint wp in w.ConnectedWayPoints)
        {
            builds = BuildingsController.instance.GetConnected(wp);
            if (builds.Length != 0)
            {
                building = builds[0];
				if (building.GetType() == typeof(NeutralSnop))
					return (building.Level == 2);
            }
        }
		return false;
	}
    public virtual void TargetRaeched()
    {
        if (!targetPosition)
            return;
        // The patrol cycle is defined only for exactly three points.
        if (wps.Length != 3)
            return;
        // At each patrol point, a burning snop nearby means Fear and otherwise Breath; both then
        // head to the next point in the cycle.
        if (targetPosition == wps[0])
            if (SnopOnFire(wps[0]))
                StartCoroutine(Fear(wps[1]));
            else
                StartCoroutine(Breath(wps[1]));
        else if (targetPosition == wps[1])
            if (SnopOnFire(wps[1]))
                StartCoroutine(Fear(wps[2]));
            else
                StartCoroutine(Breath(wps[2]));
        else if (targetPosition == wps[2])
            if (SnopOnFire(wps[2]))
                StartCoroutine(Fear(wps[0]));
            else
                StartCoroutine(Breath(wps[0]));
    }
}
