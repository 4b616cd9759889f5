/*
 * A snail neutral that, once Aerin picks it up, crawls along the shortest waypoint path to a
 * NeutralSnailPlace and reaches level 1 there. After a half-second pickup, Run builds the path and
 * moves the snail along it at 80 units per second, turning the model toward each segment. It then
 * moves ConnectedPoint to the destination and reports arrival to CinemaController and Tasks. state
 * is 1 while the snail moves.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class NeutralSnail : Building, INeutral
{
	public int state;
	public bool win;
	
	public WayPoint[] path;
	
	//------------------------------------------------------
	public NeutralSnail()
	{
	}
	
	public override void  Start()
	{
		base.Start();
	}
	
	public override void  Initialize()
	{
		Model3d = true;
		Level = 0;
		AccessLevels = new int[]{0, 1};
	}
	
	public virtual void  UpdateLeafs()
	{
        NeutralSnailPlace[] bp = FindObjectsOfType(typeof(NeutralSnailPlace)) as NeutralSnailPlace[];
		win = true;
        // win stays true only if no place is still at level 0.
        foreach (NeutralSnailPlace b in bp) if (b.Level == 0) win = false;
	}
	
	public override void  AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin ;
		aerin.CurrentState = Aerin.UnitState.Pickup ;
		StartCoroutine_Auto (ReturnAfterWork());
	}
	
	override public IEnumerator ReturnAfterWork()
	{
		yield return new WaitForSeconds(0.5f);
		AerinFinished();
	}
	
	public override void  AerinFinished()
	{
		base.AerinFinished();
		StartCoroutine_Auto (Run());
	}
	
	override public IEnumerator Run()
	{
        NeutralSnailPlace place = FindObjectOfType (typeof(NeutralSnailPlace)) as NeutralSnailPlace;
        if (!place) { print("** улитке некуда идти"); yield break; }
		// The target is the first waypoint linked to the place's point, not that point itself.
		WayPoint wp = place.ConnectedPoint.ConnectedWayPoints[0];
        if (!wp) { print ("** не правильная иерархия"); yield break; }
        
		path = WayPointsController.instance.GetShortestPath (ConnectedPoint, wp);
		// At least two waypoints are needed to form one segment.
		if (path.Length < 2) { print ("** улитка не проедет"); yield break; }
		
		state = 1;
		
		float length = 0;
		int i = 1; for (; i < path.Length; ++i) length += Vector3.Distance (path[i].transform.position, path[i-1].transform.position); 
		Transform model = transform.FindChild ("ModelHolder");
		
		float pos = 0;
		WayPoint segmentFrom = null;
		WayPoint segmentTo = null;
        Animator anim = GetComponentInChildren(typeof(Animator)) as Animator; anim.Play("move");
		while (true)
		{
			// pos is the distance covered along the path; the walk ends once it is clamped to the
			// total length.
			pos += Time.deltaTime * 80;
			pos = Mathf.Clamp (pos, 0, length);
			
			if (pos == length)
			{
				break;
			}
			else
				{
					Vector2 p1 = new Vector2();
					Vector2 p2 = new Vector2();
					
					// l sums earlier segments until one strictly contains pos: with segments of
					// 100 and 60 and pos 130, l is 100 at i = 2 and the snail sits 30 / 60 = 0.5
					// along the second segment.
					float l = 0; i = 1; for (; i < path.Length; l += Vector2.Distance (path[i].transform.position, path[i-1].transform.position), ++i)
					if (pos > l && pos < l + Vector2.Distance (path[i].transform.position, path[i-1].transform.position))
					{
						WayPoint prevFrom = segmentFrom;
						WayPoint prevTo = segmentTo;
						
						segmentFrom = path [i - 1];
						segmentTo = path [i];
						
						p1 = path [i - 1].transform.position;
						p2 = path [i].transform.position;
						
						break;
					}
				
					// p1 equals p2 only when no segment matched, which ends the walk.
					if (p1 == p2) break;
					
					float dt = pos - l;
					transform.position = Vector2.Lerp (p1, p2, dt / Vector2.Distance (p1, p2));
					Vector3 localPos = transform.localPosition;
					// Lerp on Vector2 sets world z to 0; resetting local z keeps the snail in its
					// parent's plane.
					localPos.z = 0;
					transform.localPosition = localPos;
					
					float a1 = model.localEulerAngles.y;
					float a2 = peltaviaTools.Angle (p1, p2);
					// When the angles are more than 180 apart, the larger drops by 360 so the turn
					// goes the short way: 350 and 10 become -10 and 10.
					if (Mathf.Abs (a1 - a2) > 180) if (a1 == Mathf.Max (a1, a2)) a1 -= 360; else a2 -= 360;
					
					float ang = Mathf.Lerp (a1, a2, Time.deltaTime * 10);
					model.localEulerAngles = new Vector3(0, ang, 0);
					yield return null;
				}
		}
        anim = GetComponentInChildren(typeof(Animator)) as Animator; anim.Play("idle");
		// The destination waypoint's index names both the cutscene and the task event.
		ConnectedPoint = wp ;
		
		string cmd = "snail_reached:" + ConnectedPoint.index.ToString ();
		CinemaController.instance.Show (cmd);
		Tasks.instance.CheckEvent (GetType () + ":REACHED:" + ConnectedPoint.index.ToString());
		
		state = 0;
		
		Level = 1;		
	}
	
	public override int[] NeedToUpgrade()
	{
		return new int[4];
	}
}
