/*
 * A pulsing target marker that moves a NeutralWagon to itself. TryReach checks that the wagon is
 * idle and elsewhere, and stores the waypoint path. Run then moves the wagon along that path at 80
 * units per second, turning its model toward each segment. On arrival this marker becomes the
 * wagon's connected point, plays a cinema and reports a task event. While the wagon moves,
 * wagon.state blocks a second trip.
 */
using UnityEngine;
using System.Collections;
public class NeutralWagonPlace : Building, INeutral {
	public NeutralWagon wagon;
	public WayPoint[] path;
	public tk2dSprite spr;
	public NeutralWagonPlace(){
	}
	public override void Start(){
		base.Start();
	}
	public override void Initialize(){
		this.Level=0;
		this.AccessLevels=new int[] {
			0,
			1};
		StartCoroutine( Anim() );
	}
	public override IEnumerator Anim(){
		spr=(tk2dSprite)transform.FindChild("img").GetComponent(typeof(tk2dSprite));
while (true) {
			// The scale swings between 0.75 and 0.85 while the sprite spins at 20 degrees per
			// second.
			var scale=0.8f+Mathf.Sin(Time.realtimeSinceStartup*5)*0.05f;
			spr.scale=new Vector3(scale,scale,1);
			spr.transform.Rotate(0,0,Time.deltaTime*20);
			yield return null;
		}
	}
	public override int[] NeedToUpgrade(){
		return new int[4];
	}
	public override ReachableType TryReach(){
		CursorState=cursor.CursorState.arrow;
		var result=ReachableType.notaccessable;
		if (!wagon) wagon=(NeutralWagon)FindObjectOfType(typeof(NeutralWagon));
		if (!wagon) return result;
		if (wagon.state!=0) return result;
		if (wagon.ConnectedPoint==ConnectedPoint) return result;
		path=WayPointsController.instance.GetShortestPath(wagon.ConnectedPoint,ConnectedPoint);
		if (path.Length<2) {
			result=ReachableType.nopath;
			return result;
		}
		return ReachableType.reachable;
	}
	/// <summary>
	/// Run needs the path stored by an earlier TryReach.
	/// </summary>
	public override IEnumerator Run(){
		wagon.state=1;
		var length=0f;
		for (var i=1; i<path.Length; i++) length+=Vector3.Distance(path[i].transform.position,path[(i-1)].transform.position);
		var model=wagon.transform.FindChild("ModelHolder");
		var pos=0f;
		((Animator)wagon.GetComponentInChildren(typeof(Animator))).Play("move");
while (true) {
			pos+=Time.deltaTime*80;
			pos=Mathf.Clamp(pos,0,length);
			if (pos==length) {
break;
			}
			var p1=new Vector2();
			var p2=new Vector2();
			var l=0f;
			// l adds each segment's length only after that segment is tested, so on break it holds
			// the distance to the start of segment i. With segments of 100 and 50 and pos 130, l
			// is 100, dt is 30 and the fraction is 0.6.
			for (var i=1; i<path.Length; l+=Vector2.Distance(path[i].transform.position,path[(i-1)].transform.position), i++) {
				if (!((pos<=l))&&!((pos>=l+Vector2.Distance(path[i].transform.position,path[(i-1)].transform.position)))) {
					p1=path[(i-1)].transform.position;
					p2=path[i].transform.position;
				break;
				}
			}
			// If no segment strictly holds pos, both points stay at zero and the move ends.
			if (p1==p2) {
				break;
			}
			var dt=pos-l;
			wagon.transform.position=Vector2.Lerp(p1,p2,dt/Vector2.Distance(p1,p2));
			wagon.transform.localPosition=new Vector3(wagon.transform.localPosition.x,wagon.transform.localPosition.y,0);
			var fromAngle=model.localEulerAngles.y;
			var toAngle=peltaviaTools.Angle(p1,p2);
			// Shifting the larger angle by 360 makes the turn take the short way: 350 toward 10
			// becomes -10 toward 10.
			if (!((Mathf.Abs(fromAngle-toAngle)<=180))) {
				if (fromAngle==Mathf.Max(fromAngle,toAngle)) fromAngle-=360; else toAngle-=360;
			}
			var ang=Mathf.Lerp(fromAngle,toAngle,Time.deltaTime*10);
			model.localEulerAngles=new Vector3(0,ang,0);
			yield return null;
		}
		((Animator)wagon.GetComponentInChildren(typeof(Animator))).Play("idle");
		wagon.ConnectedPoint=ConnectedPoint;
		var cmd="wagon_reached:"+ConnectedPoint.index.ToString();
		CinemaController.instance.Show(cmd);
		Tasks.instance.CheckEvent(this.GetType()+":REACHED:"+ConnectedPoint.index.ToString());
		wagon.state=0;
	}
}
