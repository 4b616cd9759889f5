/*
 * Moves a gryphon unit along waypoint paths and drives its animation through a state property. Run
 * or GoTo builds a path and its total length, then sets the state to Fly. Each frame, UpdateState
 * advances a distance along that path, places the unit on the matching segment and turns the model
 * toward it. When the distance reaches the end, the state switches to Idle and the TargetRaeched
 * coroutine plays a cinema command, then calls the building's GryphonReached. The state setter
 * also handles hiding by pushing the unit back on z, and it holds back state changes while the
 * unit is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Gryphon : Unit
{
	/// <summary>
	/// During flight this becomes the end waypoint of the segment being flown, and Run and GoTo use
	/// it as the start of a new path.
	/// </summary>
	public WayPoint currentPosition;
	public WayPoint targetPosition;
	WayPoint segmentFrom;
	WayPoint segmentTo;

	UnitState _unitState = UnitState.Undefined;
	/// <summary>
	/// Holds the state that Show will restore. While it is not Undefined, the setter stores
	/// requested states here instead of applying them.
	/// </summary>
	UnitState tempState = UnitState.Undefined;

	new Animation anim;
	Animator animator;

	public WayPoint[] path;
	/// <summary>
	/// This is the distance flown along path, in world units. length is the summed length of all of
	/// path's segments, and flight ends when pos is clamped to length.
	/// </summary>
	public float pos;
	public float length;

	public int[] BringResourceAmount;

	/// <summary>
	/// Awake this instance.
	/// Called when script instance is being loaded.
	/// </summary>
	public override void Awake()
	{
		animator = (Animator)transform.FindChild("ModelHolder/gryphon").GetComponent(typeof(Animator));
		anim = (Animation)transform.FindChild("ModelHolder/gryphon").GetComponent(typeof(Animation));

		BringResourceAmount = new int[4];
		// Objects whose name contains "actor" skip this initial Wait state and also skip the nest
		// selection refresh in the setter.
		if (name.IndexOf("actor") == -1)
		{
			CurrentState = UnitState.Wait;
			targetPosition = null;
		}
	}


	public override void Show()
	{
		if (CurrentState != UnitState.Hide) return;
		UnitState ctemp = tempState;
		// tempState must be cleared before the assignment, or the setter would just store the
		// state back into tempState.
		tempState = UnitState.Undefined;

		CurrentState = ctemp;
	}

	public override void Hide()
	{
		if (!this.active) return;
		// This stops a second Hide from overwriting the saved state with Hide.
		if (tempState != UnitState.Undefined) return;

		tempState = CurrentState;
		CurrentState = UnitState.Hide;
	}

	public override void InCinema()
	{
		if (CurrentState == UnitState.Fly || CurrentState == UnitState.GoBack)
		{
			Transform holder = transform.FindChild("ModelHolder");
			holder.localEulerAngles = new Vector3(0, 180, 0);
			animator.Play("rig|idle");
		}
	}

	public override void OutCinema()
	{
		if (CurrentState == UnitState.Fly || CurrentState == UnitState.GoBack)
		{
			UnitState ctemp = CurrentState;
			// Setting Undefined first gets past the setter's equality check, so the walk animation
			// replays after InCinema forced idle.
			CurrentState = UnitState.Undefined;
			CurrentState = ctemp;
		}
	}

	public virtual UnitState CurrentState
	{
		get { return _unitState; }
		set
		{
			if (_unitState == value) return;

			if (tempState != UnitState.Undefined && (value != UnitState.Hide))
			{
				tempState = value;
				return;
			}

			// Leaving Totem relies on the first building connected to currentPosition being a
			// NeutralTotem, and releases it.
			if (_unitState == UnitState.Totem)
			{
				NeutralTotem nt = BuildingsController.instance.GetConnected(currentPosition)[0] as NeutralTotem;
				nt.WaitingFor = null;
				nt.Ready = false;
			}

			if (_unitState == UnitState.Hide)
			{
				int zGryphonLine = 0;
				Vector3 ppp = transform.localPosition;
				ppp.z = zGryphonLine;
				transform.localPosition = ppp;
			}

			// Hiding puts the unit at z -10000 and returns before any animation is played. Leaving
			// Hide restores z 0 in the block above.
			if (value == UnitState.Hide)
			{
				_unitState = value;

				int zGryphonLine = -10000;
				Vector3 ppp = transform.localPosition;
				ppp.z = zGryphonLine;
				transform.localPosition = ppp;
				return;
			}

			Transform holder = transform.FindChild("ModelHolder");
			this.active = true;
			if (value == UnitState.Fly)
				animator.Play("rig|walk");
			else
			if (value == UnitState.GoBack)
				animator.Play("rig|walk");
			else
			if (value == UnitState.Idle)
				animator.Play("rig|idle");
			else
			if (value == UnitState.Totem)
				animator.Play("rig|idle");
			else
			if (value == UnitState.AttackIdle)
				animator.Play("rig|idle");
			else
			if (value == UnitState.Happy)
				animator.Play("rig|idle");
			else
			if (value == UnitState.Attack)
				animator.Play("rig|attack");
			else
			if (value == UnitState.Landing)
				animator.Play("rig|landing");
			else
			if (value == UnitState.Wait)
			{
				// With a NeutralPit as the gryphon place, the legacy Animation plays and the model
				// turns to 145°. Otherwise the unit is deactivated and placed at the place's
				// connected waypoint.
				if (BuildingsController.instance.GetGryphonPlace() && BuildingsController.instance.GetGryphonPlace().GetType() == typeof(NeutralPit))
				{
					anim.Play("ill");						

					_unitState = value;

					holder.localEulerAngles = new Vector3(0, 145, 0);
				}
				else
				{
					this.active = false;
					currentPosition = BuildingsController.instance.GetGryphonPlace().ConnectedPoint;	
				}

			}

			_unitState = value;

			if (name.IndexOf("actor") == -1)
				BuildingsController.instance.GetGryphonPlace().UpdateSelect();
		}
	}


	public override void UpdateState()
	{
		if (CurrentState == UnitState.Fly || CurrentState == UnitState.GoBack)
		{
			int mul = 1;

			if (BonusController.instance.IsActiveBonus(BonusController.BonusType.speed))
				mul = 2;

			// Speed is 250 units per second, doubled by the speed bonus. For example, at deltaTime
			// 0.016 the unit moves 4 units per frame, or 8 with the bonus.
			pos += Time.deltaTime * mul * 250;

			pos = Mathf.Clamp(pos, 0, length);

			if (pos == length)
			{
				CurrentState = UnitState.Idle;
				StartCoroutine(TargetRaeched());
				return;
			}


			Vector2 p1 = new Vector2();
			Vector2 p2 = new Vector2();
			float len = 0;

			for (int i = 1; i < path.Length; i++)
			{
				if (pos > len && pos < len + Vector2.Distance(path[i].transform.position, path[i - 1].transform.position))
				{
					segmentFrom = path[i - 1];
					segmentTo = path[i];

					p1 = path[i - 1].transform.position;
					p2 = path[i].transform.position;

					currentPosition = path[i];

					break;
				}

				len += Vector2.Distance(path[i].transform.position, path[i - 1].transform.position);
			}

			if (p1 == p2) return;

			// Example: a segment from (0,0) to (100,0) with len 300 and pos 340 gives tl 40, t 0.4
			// and position (40,0).
			float tl = pos - len;

			transform.position = Vector2.Lerp(p1, p2, tl / Vector2.Distance(p1, p2));

			int zGryphonLine = 0;
			Vector3 ppp = transform.localPosition;
			ppp.z = zGryphonLine;
			transform.localPosition = ppp;

			Transform holder = transform.FindChild("ModelHolder");

			float a1 = holder.localEulerAngles.y;
			float a2 = peltaviaTools.Angle(p1, p2);

			// This unwraps angles across 0/360. With a1 350 and a2 10, a1 becomes -10, so the
			// model turns 20° instead of 340°.
			if (Mathf.Abs(a1 - a2) > 180)
			{
				if (a1 == Mathf.Max(a1, a2)) a1 -= 360;
				else a2 -= 360;
			}

			// A factor of deltaTime*10 eases the heading toward the segment direction over several
			// frames.
			float ang = Mathf.Lerp(a1, a2, Time.deltaTime * 10);
			holder.localEulerAngles = new Vector3(0, ang, 0);
		}
		else
		if (CurrentState == UnitState.Idle || CurrentState == UnitState.Happy)
		{
			if (currentPosition)
			{
				transform.position = currentPosition.transform.position;

				int zGryphonLine = 0;
				Vector3 ppp = transform.localPosition;
				ppp.z = zGryphonLine;
				transform.localPosition = ppp;
			}

			Transform holder = transform.FindChild("ModelHolder");
			holder.localEulerAngles = new Vector3(0, 180, 0);
		}
	}

	public override void UpdateStay()
	{
		// currentPosition must be set, because there is no null check here.
		transform.position = currentPosition.transform.position;

		int zGryphonLine = 0;
		Vector3 ppp = transform.localPosition;
		ppp.z = zGryphonLine;
		transform.localPosition = ppp;

		Transform holder = transform.FindChild("ModelHolder");
		holder.localEulerAngles = new Vector3(0, 180, 0);
	}

	public override void GoTo(WayPoint pos2)
	{
		WayPoint pos1 = currentPosition;

		path = WayPointsController.instance.GetShortestPath(pos1, pos2);

		// A path with zero or one waypoint means there is nothing to fly, so the state and target
		// stay unchanged.
		if (path.Length <= 1)
		{
			return;
		}

		pos = 0;
		length = 0;
		for (int i = 1; i < path.Length; i++)
			length += Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);

		targetPosition = pos2;
		CurrentState = UnitState.Fly;
	}


	public override bool Run(Building building)
	{
		// Returns true only when a path of two or more waypoints was set up. The gryphon place
		// must be a Griffin first.
		if (!(BuildingsController.instance.GetGryphonPlace() as Griffin))
		{
			Debug.Log("Грифон еще не в гнезде");
			return false;
		}

		WayPoint pos1 = currentPosition;
		WayPoint pos2 = building.ConnectedPoint;

		if (!pos2)
		{
			Debug.Log("Это здание ни к чему не привязано");
			return false;
		}

		if (building.WaitingFor != null)
		{
			Debug.Log("Это место уже занято");
			return false;
		}

		if (CurrentState == UnitState.Fly || CurrentState == UnitState.GoBack)
		{
			WayPoint[] nPath = WayPointsController.instance.GetShortestPath(pos1, pos2);

			if (nPath.Length == 0)
			{
				Debug.Log("Сюда не пройти");
				return false;
			}

			// When rerouting mid-flight, a start waypoint is prepended and pos is set to its
			// straight distance from the unit. This lets flight resume partway along the first
			// segment instead of jumping to a waypoint.
			if (nPath.Length < 2 || segmentFrom != nPath[1])
			{
				pos1 = segmentFrom;
			}

			pos = Vector2.Distance(pos1.transform.position, transform.position);
			path = new[] { pos1 }.Concat(nPath).ToArray();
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
			if (targetPosition)
			{
				// If this gryphon reserved the building at the old target, that reservation is
				// released.
				Building[] bld = BuildingsController.instance.GetConnected(targetPosition);
				if (bld.Length == 1 && bld[0].WaitingFor == this)
				{
					bld[0].WaitingFor = null;
				}
			}

			if (!(building as Griffin) && !(building as NeutralPit))
				building.WaitingFor = this;

			length = 0;
			for (int i = 1; i < path.Length; i++)
				length += Vector3.Distance(path[i].transform.position, path[i - 1].transform.position);

			targetPosition = pos2;

			// Flight starts only when the reservation belongs to this gryphon. For a Griffin or
			// NeutralPit target, the path and target are set but the state is not changed here.
			if (building.WaitingFor == this)
			{
				CurrentState = UnitState.Fly;
			}

			return true;
		}

		return false;
	}

	public override IEnumerator TargetRaeched()
	{
		Building[] buildings = BuildingsController.instance.GetConnected(targetPosition);

		// Exactly one building must be attached to the target waypoint, or the coroutine stops
		// without acting.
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

		// The command joins the building type, level and waypoint index. GryphonReached runs only
		// after the cinema stops playing.
		string cmd = "gryphon_reached:" + building.GetType() + ":" + building.Level + ":" + building.ConnectedPoint.index;

		CinemaController.instance.Show(cmd);
		while (CinemaController.instance.IsPlaying)
			yield return null;

		building.GryphonReached();
	}

	public virtual IEnumerator AttackFX(Building b)
	{
		// Spawns an effect at the building model, removes it after 2.4 seconds and plays a sound.
		// One second later it plays the gryphon's own attack particles.
		GameObject fx = (GameObject)UnityEngine.Object.Instantiate(UIAnim.instance.prefabGryphonAttackAdd);
		fx.transform.position = b.transform.FindChild("ModelHolder").position;
		((ParticleSystem)fx.GetComponentInChildren(typeof(ParticleSystem))).Play();
		UnityEngine.Object.Destroy(fx, 2.4f);
		bgMusic.inst.play("beastaway");

		yield return new WaitForSeconds(1);
		((ParticleSystem)transform.FindChild("ModelHolder/attackFX").GetComponent(typeof(ParticleSystem))).Play();
	}


	[System.Serializable]
	public enum UnitState
	{
		Undefined,
		Wait,
		Happy,
		Attack,
		AttackIdle,
		Fly,
		GoBack,
		Idle,
		Landing,
		Totem,
		Hide,
	}
}
