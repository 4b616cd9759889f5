/*
 * Moves the character along a waypoint route and plays a matching Animator clip for each state.
 * GoTo or Run builds a path of waypoints from currentPosition, sums its length and switches to
 * Fly. Each UpdateState call then advances the travelled distance pos and places the unit on the
 * segment that contains it. When pos reaches the path length the state becomes Idle and
 * TargetRaeched starts as a coroutine, which has the one building at the target waypoint play a
 * cinema sequence. The CurrentState setter is the only place that plays clips or changes the
 * inherited active flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 114
[System.Serializable]
public class Mortessa : Unit
{
	/// <summary>
	/// States read by the CurrentState setter; Fly reuses the idle clip, and Wait plays nothing but
	/// clears the active flag.
	/// </summary>
	[System.Serializable]
	public enum UnitState
	{
		Undefined = 0,
		Wait = 1,
		Fly = 2,
		Idle = 3,
		Hand = 4,
		Laugh = 5,
		Spell = 6,
		Talk = 7,
	}
	
	/// <summary>
	/// While flying this tracks the far end of the segment being crossed; Idle and UpdateStay pin
	/// the unit to it.
	/// </summary>
	public WayPoint currentPosition;
	/// <summary>
	/// Awake and TargetRaeched clear this, and Run reads it to release a building that was still
	/// waiting for this unit.
	/// </summary>
	public WayPoint targetPosition;
	/// <summary>
	/// Set by each Fly update to the start of the segment holding pos; Run uses it to re-anchor a
	/// route that changes mid-flight.
	/// </summary>
	private WayPoint segmentFrom;
	private WayPoint segmentTo;
	private UnityEngine.Animation anim;
	/// <summary>
	/// Starting at Undefined makes the Wait assignment in Awake differ from the stored value, so
	/// the setter's equality check does not skip it and the active flag is cleared.
	/// </summary>
	public Mortessa() => _unitState = Mortessa.UnitState.Undefined;
	private UnityEngine.Animator animator;
	public override void Awake()
	{
		// The Animator has to be found before any state that plays a clip is set; the Wait state
		// set next plays none.
		animator = (UnityEngine.Animator) this.transform.FindChild("ModelHolder/mortessa").GetComponent(typeof(UnityEngine.Animator));
		CurrentState = Mortessa.UnitState.Wait;
		targetPosition = null;
	}
	
	private Mortessa.UnitState _unitState;
	public virtual Mortessa.UnitState CurrentState
	{
		get
		{
			return _unitState;
		}
		set
		{
			Mortessa.UnitState unitState = value;
			// Assigning the state the unit already has does nothing, so a running clip is not
			// restarted.
			if (_unitState == unitState)
			{
				return ;
			}
			UnityEngine.Transform transform = this.transform.FindChild("ModelHolder");
			// Every state leaves the unit active except Wait, which clears the flag below;
			// Undefined sets the flag and plays no clip.
			this.active = true;
			if (unitState == Mortessa.UnitState.Hand)
			{
				animator.Play("mortessa_rig|hand_gesture");
			}
			else
			{
				if (unitState == Mortessa.UnitState.Laugh)
				{
					animator.Play("mortessa_rig|laugh");
				}
				else
				{
					if (unitState == Mortessa.UnitState.Idle)
					{
						animator.Play("mortessa_rig|idle");
					}
					else
					{
						if (unitState == Mortessa.UnitState.Fly)
						{
							animator.Play("mortessa_rig|idle");
						}
						else
						{
							if (unitState == Mortessa.UnitState.Spell)
							{
								animator.Play("mortessa_rig|spell");
							}
							else
							{
								if (unitState == Mortessa.UnitState.Talk)
								{
									animator.Play("mortessa_rig|talk");
								}
								else
								{
									if (unitState == Mortessa.UnitState.Wait)
									{
										this.active = false;
									}
								}
							}
						}
					}
				}
			}
			_unitState = value;
		}
	}
	
	/// <summary>
	/// path holds the waypoints of the current trip, pos the distance travelled along it and length
	/// the sum of its segment lengths, so pos stays between 0 and length.
	/// </summary>
	public WayPoint[] path;
	public float pos;
	public float length;
	public override void UpdateState()
	{
		if (CurrentState == Mortessa.UnitState.Fly)
		{
			int direction = 1;
			// Advances 250 distance units per second; direction is fixed at 1, so the unit only
			// moves forward along path.
			pos += (UnityEngine.Time.deltaTime * direction) * 250;
			pos = UnityEngine.Mathf.Clamp(pos, 0, length);
			// The clamp makes pos equal length exactly on the frame the end is passed, and
			// switching to Idle stops further advances, so the coroutine starts once.
			if (pos == length)
			{
				CurrentState = Mortessa.UnitState.Idle;
				StartCoroutine_Auto(TargetRaeched());
			}
			else
			{
				UnityEngine.Vector2 pFrom = new UnityEngine.Vector2();
				UnityEngine.Vector2 pTo = new UnityEngine.Vector2();
				// Walks the segments, summing their lengths in l, until it finds the one holding
				// pos. With segments of 100 and 50 and pos 120, the first is skipped (l becomes
				// 100) and the second is picked, so loc is 20 and the lerp fraction is 20 / 50 =
				// 0.4.
				float l = 0;
				for (int i = 1; i < path.Length; i++)
				{
					// Both bounds are strict, so a pos that lies exactly on a waypoint, 0
					// included, matches no segment.
					if (pos > l && pos < l + UnityEngine.Vector2.Distance(path[i].transform.position, path[i - 1].transform.position))
					{
						segmentFrom = path[i - 1];
						segmentTo = path[i];
						pFrom = path[i - 1].transform.position;
						pTo = path[i].transform.position;
						currentPosition = path[i];
						break;
					}
					l += UnityEngine.Vector2.Distance(path[i].transform.position, path[i - 1].transform.position);
				}
				// If no segment matched, both points keep their zero defaults and the unit does
				// not move this frame.
				if (pFrom == pTo)
				{
					return ;
				}
				float loc = pos - l;
				this.transform.position = UnityEngine.Vector2.Lerp(pFrom, pTo, loc / UnityEngine.Vector2.Distance(pFrom, pTo));
				// Setting the world position can leave a non-zero local z, so z is reset to 0 in
				// local space.
				this.transform.localPosition = new UnityEngine.Vector3(this.transform.localPosition.x, this.transform.localPosition.y, (float)0);
				UnityEngine.Transform model = this.transform.FindChild("ModelHolder");
				// Each frame turns the model's y angle a fraction deltaTime * 10 of the way toward
				// the angle peltaviaTools.Angle gives for the segment, so the turn is eased over
				// several frames.
				float lerpAngle = UnityEngine.Mathf.Lerp(model.localEulerAngles.y, peltaviaTools.Angle(pFrom, pTo), UnityEngine.Time.deltaTime * 10);
				model.localEulerAngles = new UnityEngine.Vector3((float)0, lerpAngle, (float)0);
			}
		}
		else
		{
			if (CurrentState == Mortessa.UnitState.Idle)
			{
				// While idle the unit is pinned to its waypoint every frame and the model faces y
				// = 180; the Vector2 converts to a Vector3 with z 0.
				this.transform.position = currentPosition.transform.position;
				this.transform.localPosition = new UnityEngine.Vector3(this.transform.localPosition.x, this.transform.localPosition.y, (float)0);
				this.transform.FindChild("ModelHolder").localEulerAngles = new UnityEngine.Vector2((float)0, (float)180);
			}
		}
	}
	
	public override void UpdateStay()
	{
		// Applies the idle pose whatever the current state is.
		this.transform.position = currentPosition.transform.position;
		this.transform.localPosition = new UnityEngine.Vector3(this.transform.localPosition.x, this.transform.localPosition.y, (float)0);
		this.transform.FindChild("ModelHolder").localEulerAngles = new UnityEngine.Vector2((float)0, (float)180);
	}
	
	public override void GoTo(WayPoint pos2)
	{
		// If the route has fewer than two waypoints, only path is overwritten; otherwise the trip
		// restarts from distance 0 toward pos2.
		WayPoint currentPos = currentPosition;
		path = WayPointsController.instance.GetShortestPath(currentPos, pos2);
		if (path.Length > 1)
		{
			pos = 0;
			length = 0;
			for (int i = 1; i < path.Length; i++)
			{
				length += UnityEngine.Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);
			}
			targetPosition = pos2;
			CurrentState = Mortessa.UnitState.Fly;
		}
	}
	
	public override bool  Run(Building building)
	{
		WayPoint currentPos = currentPosition;
		WayPoint endPos = building.ConnectedPoint;
		// Unity's object test fails for a missing or destroyed waypoint, and the method then logs
		// and returns false.
		if (!endPos)
		{
			UnityEngine.Debug.Log("Это здание ни к чему не привязано");
			return false;
		}
		// Mid-flight the unit sits between two waypoints, so an anchor waypoint is put in front of
		// the new route and pos is measured from it, which keeps the unit where it is instead of
		// jumping.
		if (CurrentState == Mortessa.UnitState.Fly)
		{
			WayPoint[] s = WayPointsController.instance.GetShortestPath(currentPos, endPos);
			if (((WayPoint[]) s).Length == 0)
			{
				UnityEngine.Debug.Log("Сюда не пройти");
				return false;
			}
			// If the new route's second waypoint is the start of the current segment, the route
			// turns back and currentPosition, the segment's end, stays as the anchor; otherwise
			// the segment's start becomes the anchor.
			if (s.Length > 1 && segmentFrom == s[1])
			{
				
			}
			else
			{
				currentPos = segmentFrom;
			}
			// pos starts as the distance from the anchor to the unit, so the first leg counts as
			// partly travelled.
			pos = UnityEngine.Vector2.Distance(currentPos.transform.position, this.transform.position);
			path = ((WayPoint[]) (RuntimeServices.AddArrays(typeof(WayPoint), new WayPoint[] { currentPos }, s)));
		}
		else
		{
			pos = 0;
			path = WayPointsController.instance.GetShortestPath(currentPos, endPos);
			if (path.Length == 0)
			{
				UnityEngine.Debug.Log("Сюда не пройти");
				return false;
			}
		}
		if (path.Length > 1)
		{
			// Before retargeting, a building at the old target that still waits for this unit is
			// released, but only when exactly one building is attached there.
			if (targetPosition)
			{
				Building[] b = BuildingsController.instance.GetConnected(targetPosition);
				if (((Building[]) b).Length == 1 && b[0].WaitingFor == this)
				{
					b[0].WaitingFor = ((Unit) (null));
				}
			}
			// Length is summed over the full path, anchor included, so arrival is detected at its
			// real end.
			length = 0;
			for (int i = 1; i < path.Length; i++)
			{
				length += UnityEngine.Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);
			}
			targetPosition = endPos;
			CurrentState = Mortessa.UnitState.Fly;
			return true;
		}
		return false;
	}
	
	public override IEnumerator TargetRaeched()
	{
		// Goes on only when exactly one building is attached to the target waypoint; any other
		// count logs and ends without clearing targetPosition.
		Building[] buildings = BuildingsController.instance.GetConnected(targetPosition);
		if (buildings.Length > 1)
		{
			UnityEngine.Debug.Log("Привязанных к точке зданий больше одного");
			yield break;
		}
		if (buildings.Length < 1)
		{
			UnityEngine.Debug.Log("Нет привязанных к точке зданий");
			yield break;
		}
		targetPosition = null;
		Building building = buildings[0];
		// Joins the prefix, the building's type, its level and its waypoint index with colons: a
		// building of type Tower at level 2 on waypoint 5 gives mortessa_reached:Tower:2:5.
		string cmd = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("mortessa_reached:", ((object) building).GetType()), ":"), building.Level.ToString()), ":"), building.ConnectedPoint.index.ToString());
		CinemaController.instance.Show(cmd);
		// The coroutine stays alive, yielding one frame at a time, until the cinema controller
		// stops playing.
		while (CinemaController.instance.IsPlaying)
		{
			yield return null;
		}
	}
}
