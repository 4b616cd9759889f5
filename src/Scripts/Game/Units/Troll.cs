/*
 * Moves a unit along a waypoint route and reports its arrival at a building. GoTo and Run get a
 * shortest path from WayPointsController, add up its segment lengths into length, and switch the
 * state to Run. UpdateState then advances pos each frame, finds the segment that contains pos and
 * places the transform along that segment. When pos reaches length, the unit goes Idle and
 * TargetRaeched plays a cinema command for the building at targetPosition. The state setter is
 * where animations start and the active flag is set.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Troll : Unit
{
	[Serializable]
	public enum UnitState
	{
		Undefined,
		Wait,
		Run,
		Idle
	}

	public WayPoint currentPosition;

	public WayPoint targetPosition;

	private WayPoint segmentFrom;

	private WayPoint segmentTo;

	private UnitState _unitState;

	public WayPoint[] path;

	public float pos;

	public float length;

	public Troll()
	{
		_unitState = UnitState.Undefined;
	}

	public override void Awake()
	{
		CurrentState = UnitState.Wait;
		targetPosition = null;
	}

	public virtual UnitState CurrentState
	{
		get
		{
			return _unitState;
		}
		set
		{
			// Only a real change has any effect. Every new state sets active to true except Wait,
			// which clears it. Idle and Run also play the matching clip on the first Animator
			// found among the children.
			if (_unitState != value)
			{
				active = true;
				if (value == UnitState.Idle)
				{
					((Animator)GetComponentInChildren(typeof(Animator))).Play("idle");
				}
				else if (value == UnitState.Run)
				{
					((Animator)GetComponentInChildren(typeof(Animator))).Play("run");
				}
				else if (value == UnitState.Wait)
				{
					active = false;
				}
				_unitState = value;
			}
		}
	}

	public override void UpdateState()
	{
		UnitState currentState = CurrentState;
		if (currentState == UnitState.Run)
		{
			int speed = 1;
			// The unit moves at 150 units per second. Clamping keeps pos within [0, length], so
			// pos equal to length is the arrival test.
			pos += (Time.deltaTime * speed * 150f);
			pos = Mathf.Clamp(pos, 0f, length);
			if (pos == length)
			{
				CurrentState = UnitState.Idle;
				StartCoroutine_Auto(TargetRaeched());
			}
			else
			{
				Vector2 vector = default(Vector2);
				Vector2 vector2 = default(Vector2);
				float num2 = 0f;
				for (int i = 1; i < path.Length; i++)
				{
					// num2 adds up the start distance of each segment, and a segment is picked
					// only when pos lies strictly inside it. For segments of 100 and 50 with pos
					// at 120, i is 2, num2 is 100 and the fraction is 20/50. If pos sits exactly
					// on a boundary, no segment matches, both vectors stay equal and the position
					// is not updated that frame.
					if (!(pos <= num2) && !(pos >= num2 + Vector2.Distance(path[i].transform.position, path[i - 1].transform.position)))
					{
						segmentFrom = path[i - 1];
						segmentTo = path[i];
						vector = path[i - 1].transform.position;
						vector2 = path[i].transform.position;
						currentPosition = path[i];
						break;
					}
					num2 += Vector2.Distance(path[i].transform.position, path[i - 1].transform.position);
				}
				if (!(vector == vector2))
				{
					float num3 = pos - num2;
					base.transform.position = Vector2.Lerp(vector, vector2, num3 / Vector2.Distance(vector, vector2));
					base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, 0f);
					Transform transform = base.transform.FindChild("Worked/troll");
					// Eases the model's yaw toward the direction of the current segment instead of
					// snapping it.
					float y = Mathf.Lerp(transform.localEulerAngles.y, peltaviaTools.Angle(vector, vector2), Time.deltaTime * 10f);
					transform.localEulerAngles = new Vector3(0f, y, 0f);
				}
			}
		}
		else if (currentState == UnitState.Idle)
		{
			base.transform.position = currentPosition.transform.position;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, 0f);
			base.transform.FindChild("Worked/troll").localEulerAngles = new Vector3(0f, 180f, 0f);
		}
	}

	public override void UpdateStay()
	{
		base.transform.position = currentPosition.transform.position;
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, 0f);
	}

	public override void GoTo(WayPoint pos2)
	{
		WayPoint wp = currentPosition;
		path = WayPointsController.instance.GetShortestPath(wp, pos2);
		// A path of one point or none changes nothing, and the current state is kept.
		if (path.Length > 1)
		{
			pos = 0f;
			length = 0f;
			for (int i = 1; i < path.Length; i++)
			{
				length += Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);
			}
			targetPosition = pos2;
			CurrentState = UnitState.Run;
		}
	}

	public override bool Run(Building building)
	{
		WayPoint wp = currentPosition;
		WayPoint connectedPoint = building.ConnectedPoint;
		if (connectedPoint == null)
		{
			Debug.Log("Это здание ни к чему не привязано");
			return false;
		}
		if (CurrentState == UnitState.Run)
		{
			WayPoint[] shortestPath = WayPointsController.instance.GetShortestPath(wp, connectedPoint);
			if (shortestPath.Length == 0)
			{
				Debug.Log("Сюда не пройти");
				return false;
			}
			// Choosing wp sets where the new route starts, and pos is then measured from wp to the
			// unit so the unit resumes partway through the first segment. If the route goes back
			// through segmentFrom, wp stays currentPosition and the unit reverses. Otherwise it
			// carries on from segmentFrom.
			if (shortestPath.Length < 2 || segmentFrom != shortestPath[1])
			{
				wp = segmentFrom;
			}
			pos = Vector2.Distance(wp.transform.position, base.transform.position);
			path = (WayPoint[])RuntimeServices.AddArrays(typeof(WayPoint), new WayPoint[1] { wp }, shortestPath);
		}
		else
		{
			pos = 0f;
			path = WayPointsController.instance.GetShortestPath(wp, connectedPoint);
			if (path.Length == 0)
			{
				Debug.Log("Сюда не пройти");
				return false;
			}
		}
		if (path.Length > 1)
		{
			// If exactly one building at the old target is waiting for this troll, that building
			// is released.
			if (targetPosition)
			{
				Building[] connected = BuildingsController.instance.GetConnected(targetPosition);
				if (connected.Length == 1 && connected[0].WaitingFor == this)
				{
					connected[0].WaitingFor = null;
				}
			}
			length = 0f;
			for (int i = 1; i < path.Length; i++)
			{
				length += Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);
			}
			targetPosition = connectedPoint;
			CurrentState = UnitState.Run;
			return true;
		}
		return false;
	}

	public override IEnumerator TargetRaeched()
	{
		Building[] buildings = BuildingsController.instance.GetConnected(targetPosition);
		// Anything other than exactly one attached building logs a message and ends without
		// clearing targetPosition.
		if (buildings.Length > 1)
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
		Building building = buildings[0];
		// The command joins the building's type, level and connected point index, and the
		// coroutine runs until playback ends.
		string cmd = "troll_reached:" + building.GetType() + ":" + building.Level.ToString() + ":" + building.ConnectedPoint.index.ToString();
		CinemaController.instance.Show(cmd);
		while (CinemaController.instance.IsPlaying)
		{
			yield return null;
		}
	}
}
