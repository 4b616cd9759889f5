/*
 * Drives a raft-like building that carries the party away and ends the level. Anim picks the
 * neighbours of ConnectedPoint that are dead ends, sends Aerin, the gryphon if there is one, and
 * the workers onto them, and then waits each frame until all of them are Idle. SwimAway then
 * attaches every unit to this transform and eases the building off, calling Win once along the
 * way. Separately, Aerin arriving starts a 5-second work timer whose end sets Level to 1.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NeutralIcePlato : Building, INeutral
{
	/// <summary>
	/// Length of the work timer in seconds; Initialize sets it to 5 and TimeToUpgrade returns it.
	/// </summary>
	private int _timeToUpgrade;

	public override void Initialize()
	{
		base.AccessLevels = new int[2] { 0, 1 };
		base.Level = 0;
		_timeToUpgrade = 5;
	}

	public override IEnumerator Anim()
	{
		WayPoint point = base.ConnectedPoint;
		// Starts empty and grows one element at a time in ConnectedWayPoints order, so slot 0 goes
		// to Aerin and slot 1 to the gryphon if present.
		WayPoint[] places_wps = new WayPoint[0];
		int index = 0;
		WayPoint[] connectedWayPoints = point.ConnectedWayPoints;
		int count = connectedWayPoints.Length;
		while (index < count)
		{
			// Only neighbours with exactly one link of their own count, and a null list counts as
			// zero. For example, neighbours A (1 link), B (3 links) and C (1 link) give [A, C].
			if (((connectedWayPoints[index].ConnectedWayPoints != null) ? connectedWayPoints[index].ConnectedWayPoints.Length : 0) == 1)
			{
				places_wps = (WayPoint[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(WayPoint), places_wps, new WayPoint[1] { connectedWayPoints[index] });
			}
			index++;
		}
		// With no dead-end neighbours nobody moves and SwimAway never starts.
		if ((places_wps != null) ? (places_wps.Length <= 0) : (0 < 0))
		{
			Debug.Log("Добвьте к точке привязки плотины еще несколько точек, куда смогут встать персонажи для отплытия.");
			yield break;
		}
		Aerin aerin = UnitsController.instance.MyAerin;
		Gryphon griffin = UnitsController.instance.MyGryphon;
		aerin.GoTo(places_wps[0]);
		int i = 1;
		// i counts the slots already taken. With a single slot the gryphon stays put, i stays 1
		// and every worker logs instead of moving.
		if ((bool)griffin && i < places_wps.Length)
		{
			griffin.GoTo(places_wps[1]);
			i++;
		}
		Worker worker = null;
		IEnumerator enumerator = UnitsController.instance.Workers.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			worker = (Worker)((!(current is Worker)) ? Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Worker)) : current);
			// Workers fill the remaining slots in enumeration order. A worker left without a slot
			// does not move, but it is still checked for Idle below.
			if (i < ((places_wps != null) ? places_wps.Length : 0))
			{
				worker.GoTo(places_wps[i++]);
			}
			else
			{
				Debug.Log("Для работника нехватило места на льдине. Нужно больше точек привязки.");
			}
		}
		bool allatplato = default(bool);
		do
		{
			i = 1;
			// The loop ends only on a frame where every worker, Aerin and the gryphon (if present)
			// are Idle at the same time. A unit that never becomes Idle keeps this coroutine
			// waiting.
			allatplato = true;
			enumerator = UnitsController.instance.Workers.GetEnumerator();
			while (enumerator.MoveNext())
			{
				object current2 = enumerator.Current;
				worker = (Worker)((!(current2 is Worker)) ? Boo.Lang.Runtime.RuntimeServices.Coerce(current2, typeof(Worker)) : current2);
				if (worker.CurrentState != Worker.UnitState.Idle)
				{
					allatplato = false;
				}
			}
			if (aerin.CurrentState != Aerin.UnitState.Idle)
			{
				allatplato = false;
			}
			if ((bool)griffin && griffin.CurrentState != Gryphon.UnitState.Idle)
			{
				allatplato = false;
			}
			yield return null;
		}
		while (!allatplato);
		StartCoroutine_Auto(SwimAway());
	}

	public virtual IEnumerator SwimAway()
	{
		// Parenting each unit's currentPosition transform to this building makes the units follow
		// its localPosition as it moves.
		UnitsController.instance.MyAerin.currentPosition.transform.parent = base.transform;
		if ((bool)UnitsController.instance.MyGryphon)
		{
			UnitsController.instance.MyGryphon.currentPosition.transform.parent = base.transform;
		}
		Worker worker = null;
		IEnumerator enumerator = UnitsController.instance.Workers.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			worker = (Worker)((!(current is Worker)) ? Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Worker)) : current);
			worker.currentPosition.transform.parent = base.transform;
		}
		Vector3 from = base.transform.localPosition;
		// The target is fixed at 500 right and 200 up from the starting local position.
		Vector3 to = from + new Vector3(500f, 200f, 0f);
		float tmr = 0f;
		bool win = default(bool);
		while (tmr < 1f)
		{
			// At 0.15 per second, tmr reaches 1 after about 6.7 s. SmoothStep eases both axes, so
			// at tmr 0.5 the building is 250 and 100 along.
			tmr += Time.deltaTime * 0.15f;
			Vector3 position = base.transform.localPosition;
			position.x = Mathf.SmoothStep(from.x, to.x, tmr);
			base.transform.localPosition = position;
			position = base.transform.localPosition;
			position.y = Mathf.SmoothStep(from.y, to.y, tmr);
			base.transform.localPosition = position;
			// The flag limits this check to the first frame past halfway, and Win fires only if
			// windowWinner is closed on that frame.
			if (!win && tmr > 0.5f)
			{
				win = true;
				if (windowWinner.instance.windowState == WindowState.closed)
				{
					UnitsController.instance.AnimHappy = false;
					GameController.instance.Win();
				}
			}
			// From that frame on, every unit gets UpdateState each frame until the move ends.
			if (win)
			{
				UnitsController.instance.MyAerin.UpdateState();
				if ((bool)UnitsController.instance.MyGryphon)
				{
					UnitsController.instance.MyGryphon.UpdateState();
				}
				enumerator = UnitsController.instance.Workers.GetEnumerator();
				while (enumerator.MoveNext())
				{
					object current2 = enumerator.Current;
					worker = (Worker)((!(current2 is Worker)) ? Boo.Lang.Runtime.RuntimeServices.Coerce(current2, typeof(Worker)) : current2);
					worker.UpdateState();
				}
			}
			yield return null;
		}
	}

	public override void AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin;
		// Aerin is put into Work before the timer starts, and the timer calls AerinFinished when
		// it ends.
		aerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine_Auto(ReturnAfterWork());
	}

	public override IEnumerator ReturnAfterWork()
	{
		float tmr = 0f;
		// TimeToUpgrade is read every frame. After 2.5 s of 5, UpdateProgress gets 0.5, and the
		// last value can slightly exceed 1.
		while (tmr < (float)TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / (float)TimeToUpgrade());
			yield return null;
		}
		AerinFinished();
	}

	public override void AerinFinished()
	{
		base.AerinFinished();
		// Level is assigned 1 rather than incremented, so finishing again leaves it at 1.
		base.Level = 1;
	}

	public override int TimeToUpgrade()
	{
		return _timeToUpgrade;
	}

	public override int[] NeedToUpgrade()
	{
		return Economics.ship_cost;
	}
}
