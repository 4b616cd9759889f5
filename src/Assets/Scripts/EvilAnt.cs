/*
 * Moves a unit along a waypoint path and reacts to its state changes. Run and GoTo build a path
 * with WayPointsController and add up its length. UpdateState then advances pos along that length
 * until it reaches the end. Arriving switches the state to Idle and starts TargetRaeched, which
 * plays a cinema command for the single building linked to the target. Any change to a state other
 * than Wait turns on a level object and starts a camera shake.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EvilAnt : Unit
{
	public WayPoint  currentPosition;
	public WayPoint  targetPosition;
	/// <summary>
	/// The waypoints at the start and end of the segment the ant is on while running; Run uses them
	/// to join a new path to the current position.
	/// </summary>
	private WayPoint  segmentFrom;
	private WayPoint  segmentTo;
	private  UnitState  _unitState;
	public WayPoint[]  path;
	/// <summary>
	/// Distance travelled along path, from 0 up to length.
	/// </summary>
	public float  pos;
	public float  length;
	public EvilAnt ()
	{
		// Starting as Undefined means the Wait assignment in Awake is not skipped by the setter's
		// same-value check.
		_unitState = UnitState.Undefined;
	}
	public override void  Awake ()
	{
		CurrentState = UnitState.Wait;
		targetPosition = null;
	}
	public virtual UnitState  CurrentState
	{
		get
		{
			return _unitState;
		}
		
		set
		{
			// Setting the same state again does nothing, so staying in Run does not restart the
			// shake.
			if (_unitState == value)
			{
				return;
			}
			var refModelHolder = transform.FindChild("ModelHolder");
			active = true;
			if (value == UnitState.Wait)
			{
				active = false;
			}
			else
			{
				var level = LevelController.instance.transform.FindChild("Map/Level08/root");
				level.active = true;
				StartCoroutine(CameraShake2());
			}
			_unitState = value;
		}
		
	}
	
	public virtual IEnumerator  CameraShake1 ()
	{
		var t = Camera.mainCamera.transform;
		var tmr = (float)0;
		while (tmr < 3)
		{
			tmr += Time.deltaTime * (float)0.5f;
			// Each axis takes the same sine value times its own random factor of up to 20.
			var x = Mathf.Sin((float)(tmr * 3.1415927f * 180)) * (20 * Random.value);
			var y = Mathf.Sin((float)(tmr * 3.1415927f * 180)) * (20 * Random.value);
			t.localPosition = new Vector3((float)x, (float)y, (float)(-900));
			print(tmr);
			yield return null;
		}
		t.localPosition = new Vector3((float)0, (float)0, (float)(-900));
	}
	
	public virtual IEnumerator  CameraShake2 ()
	{
		bgMusic.inst.play("ground_crackle");
		var t = Camera.mainCamera.transform;
		var from = new Vector2((float)0, (float)0);
		var to = new Vector2((float)0, (float)0);
		var max = (float)0;
		var cnt = (float)0;
		var tmr = (float)0;
		var speed = (float)2f;
		// Runs in two phases. With speed 2, cnt grows 0.525 per second, so the first pass lasts
		// about 6 s; cnt is then reset and speed set to 0.5, so the second pass lasts about 1.5 s.
		// In each pass max falls linearly from 30 to 0.
		while (cnt < 3.14f)
		{
			cnt += Time.deltaTime * (float)1.05f / speed;
			max = 30 - (float)((float)cnt / 3.14f * 30);
			// tmr rises 30 per second; each time it reaches 1 a new random target is picked within
			// ±max. from stays at the origin, so the camera moves out from the origin toward each
			// target.
			if (tmr >= 1)
			{
				tmr -= (float)1;
				to = new Vector2((float)Random.Range(-max, max), (float)Random.Range(-max, max));
			}
			else
			{
				tmr += Time.deltaTime * (float)30;
			}
			t.localPosition = Vector2.Lerp(from, to, tmr);
			var e = t.localPosition;
			e.z = -900;
			t.localPosition = e;
			if (!(cnt < 3.14f) && speed == 2f)
			{
				cnt = 0;
				speed = (float)0.5f;
			}
			yield return null;
		}
		t.localPosition = new Vector3((float)0, (float)0, (float)(-900));
	}
	
	public override void  UpdateState ()
	{
		if (CurrentState == UnitState.Run)
		{
			var dir = 1;
			// Moves 250 units per second; the clamp makes pos equal length exactly on arrival.
			pos += Time.deltaTime * (dir * (float)250);
			pos = (float)Mathf.Clamp((float)pos, (float)0, (float)((float)this.length));
			if (pos == length)
			{
				CurrentState = UnitState.Idle;
				StartCoroutine(TargetRaeched());
			}
			else
			{
				var from = new Vector2((float)0, (float)0);
				var to = new Vector2((float)0, (float)0);
				var pos1 = (float)0;
				// pos1 accumulates segment starts. Example: segments of 100 and 50, pos 120: the
				// first fails, pos1 becomes 100, the second matches, so d = 20 and the lerp factor
				// is 20/50 = 0.4.
				for (var i = 1; i < path.Length; ++i)
				{
					if (pos > pos1 && pos < pos1 + Vector2.Distance(path[i].transform.position, path[i - 1].transform.position))
					{
						this.segmentFrom = path[i - 1];
						this.segmentTo = path[i];
						from = path[i - 1].transform.position;
						to = path[i].transform.position;
						currentPosition = path[i];
						break;
					}
					pos1 += Vector2.Distance(path[i].transform.position, path[i - 1].transform.position);
				}
				// If no segment matched (pos exactly on a waypoint), both ends are still zero and
				// the ant is not moved this frame.
				if (from == to)
				{
					return;
				}
				var d = pos - pos1;
				transform.position = Vector2.Lerp(from, to, d / Vector2.Distance(from, to));
				var e = transform.localPosition;
				e.z = 0;
				transform.localPosition = e;
			}
		}
		else if (CurrentState == UnitState.Idle)
		{
			transform.position = currentPosition.transform.position;
			var d = transform.localPosition;
			d.z = 0;
			transform.localPosition = d;
		}
	}
	
	public override void  UpdateStay ()
	{
		transform.position = currentPosition.transform.position;
		var e = transform.localPosition;
		e.z = 0;
		transform.localPosition = e;
	}
	
	public override void  GoTo (WayPoint pos2)
	{
		WayPoint pos1 = currentPosition;
		this.path = WayPointsController.instance.GetShortestPath(pos1, pos2);
		if (this.path.Length > 1)
		{
			this.pos = (float)0;
			this.length = (float)0;
			for (var i = 1; i < path.Length; ++i)
			{
				this.length += Vector3.Distance(this.path[i].transform.position, this.path[i - 1].transform.position);
			}
			targetPosition = pos2;
			CurrentState = UnitState.Run;
		}
	}
	
	public override bool  Run (Building building)
	{
		var pos1 = currentPosition;
		var pos2 = building.ConnectedPoint;
		if (!(pos2))
		{
			Debug.Log((object)"Это здание ни к чему не привязано");
			return false;
		}
		if (CurrentState == UnitState.Run)
		{
			var newPath = WayPointsController.instance.GetShortestPath(pos1, pos2);
			if (newPath.Length == 0)
			{
				Debug.Log((object)"Сюда не пройти");
				return false;
			}
			// If the new path heads back through segmentFrom, the path stays anchored at
			// currentPosition. Otherwise it is anchored at segmentFrom. In both cases pos becomes
			// the distance from that anchor, so the ant continues from where it is in the middle
			// of the segment.
			if (newPath.Length < 2 || segmentFrom != newPath[1])
			{
				pos1 = segmentFrom;
			}
			pos = Vector2.Distance(pos1.transform.position, transform.position);
			var joined = new WayPoint[newPath.Length + 1];
			joined[0] = pos1;
			newPath.CopyTo(joined, 1);
			path = joined;
		}
		else
		{
			this.pos = (float)0;
			this.path = WayPointsController.instance.GetShortestPath(pos1, pos2);
			if (this.path.Length == 0)
			{
				Debug.Log((object)"Сюда не пройти");
				return false;
			}
		}
		if (this.path.Length > 1)
		{
			// Before retargeting, a building at the old target that is waiting for this ant is
			// released, but only when exactly one building is linked there.
			if (targetPosition)
			{
				Building[] connected = BuildingsController.instance.GetConnected(targetPosition);
				if (connected.Length == 1)
				{
					if (connected[0].WaitingFor == this)
					{
						connected[0].WaitingFor = null;
					}
				}
			}
			this.length = (float)0;
			for (var i = 1; i < path.Length; ++i)
			{
				this.length += Vector3.Distance(this.path[i].transform.position, this.path[i - 1].transform.position);
			}
			this.targetPosition = pos2;
			CurrentState = UnitState.Run;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public override IEnumerator  TargetRaeched ()
	{
		var buildings = BuildingsController.instance.GetConnected(targetPosition);
		// Exactly one linked building is required; otherwise the method logs a message and stops,
		// leaving targetPosition set.
		if (buildings.Length > 1)
		{
			Debug.Log((object)"Привязанных к точке зданий больше одного");
			yield break;
		}
		if (buildings.Length < 1)
		{
			Debug.Log((object)"Нет привязанных к точке зданий");
			yield break;
		}
		targetPosition = null;
		var building = buildings[0];
		// The command string is made from the building's type, level and connected point index;
		// the coroutine ends once the cinema stops playing.
		var cmd = "evilant_reached:" + building.GetType() + ":" + building.Level + ":" + building.ConnectedPoint.index;
		CinemaController.instance.Show(cmd);
		while (CinemaController.instance.IsPlaying)
		{
			yield return null;
		}
	}
	
	[System.Serializable]
	public enum UnitState
	{
		Undefined,
		Wait,
		Run,
		Idle,
	}
	
}
