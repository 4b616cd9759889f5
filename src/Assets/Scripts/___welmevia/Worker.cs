/*
 * Moves a worker along waypoint paths, switches its animation and props per state, and delivers
 * what it carries. GoTo, Run and Run2 build a shortest path and its total length, then set a
 * moving state. UpdateState advances a distance counter each frame, places the worker on the
 * matching segment, and on reaching the end starts TargetRaeched, which hands the worker to the
 * building at that waypoint. The CurrentState setter does most of the work: it plays animations,
 * toggles tools and resource meshes, and on Wait banks the carried amounts. While hidden, new
 * states are parked in tempState and applied by Show.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

[System.Serializable]
public class Worker : Unit {
	#region value
	public	WayPoint	currentPosition;
	public	WayPoint	targetPosition;
	/// <summary>
	/// Endpoints of the segment the worker is walking, set by UpdateState and used by Run to
	/// reroute from mid-segment.
	/// </summary>
	WayPoint	segmentFrom;
	WayPoint	segmentTo;
	[System.Serializable()]
	public	enum		UnitState	//	worker  things
	{
		Undefined,
		Wait,
		Idle,
		Talk,
		Happy,
		Run,
		WorkWater, 
		WorkFood,
		WorkWood,
		GoBackWithItem,
		GoBackWithoutItem,
		Totem,
		Hide
	}
	UnitState	_unitState	=	UnitState.Undefined;
	new Animation anim;
	
	/// <summary>
	/// pos is the distance travelled along path and length is the sum of its segment lengths;
	/// arrival is when pos reaches length.
	/// </summary>
	public	WayPoint[]	path;
	public	float		pos;
	public	float		length;
	
	public Transform	flask;
	public Transform	axe;
	public Transform	crystals;
	public Transform	water;
	public Transform	wood;
	public Transform	food;

	public ParticleSystem fx;

	int[]	_bringResourceAmount;
	#endregion
	public override void Awake()
	{
		// The particle system is moved under the worker's parent, so UpdateState copies the
		// worker's position to it every frame.
		fx	=	(ParticleSystem)transform.FindChild("worker_speedup_particles").GetComponent(typeof(ParticleSystem));
		fx.transform.parent	=	transform.parent;
		anim		=	transform.FindChild("ModelHolder/elf_worker").animation;
	}
	public override void	Start(){
		// Four slots, one per resource, read through the Economics index helpers.
		BringResourceAmount	=	new int[4];
		// A fresh worker enters Wait, which runs the at-home branch of the setter with nothing
		// carried and leaves it inactive.
		if(_unitState == UnitState.Undefined) { targetPosition = null; CurrentState = UnitState.Wait;}

	}
	public virtual void WaitASec(){StartCoroutine(WaitASec_());}
	/// <summary>
	/// Idles for up to one second, stopping early if the state changes or a building is queued; it
	/// then opens the queued building or sends the worker home.
	/// </summary>
	IEnumerator WaitASec_()
	{
		CurrentState	=	UnitState.Idle;
		float tmr	=	0;
		while(tmr < 1 && CurrentState == UnitState.Idle && UnitsController.instance.buildingStackGet() == null )
		{
			tmr	+=	Time.deltaTime;
			yield return null;
		}
		Building	next	=	UnitsController.instance.buildingStackGet();
		if(next)
		{
			
			next.MouseClick(null);		//	open next stackItem:)
			UnitsController.instance.buildingStackDel(next);
		}else{
			if(CurrentState	==	UnitState.Idle)
			{
				CurrentState	=	UnitState.GoBackWithoutItem;
				Run(BuildingsController.instance.GetMainBuilding());
			}
		}
	}
	#region BringResourceAmount
	
	public virtual int [] BringResourceAmount {
		get { return _bringResourceAmount;}
		set{
			// Only a non-zero array counts as a pickup; the all-zero reset from Wait skips the
			// sound and the totals.
			if(!value.SequenceEqual(new int[]{0,0,0,0}) && value.Length != 0)
			{
				bgMusic.inst.playforce("pickupres");
				// Only one mesh is shown, by priority wood, food, crystal, water; carrying wood
				// and crystal shows wood, yet both are added below.
				if(value[Economics.tree()] > 0 ) wood.active	=	true;
				else
				if(value[Economics.food()] > 0 ) food.active	=	true;
				else
				if(value[Economics.crystall()] > 0 ) crystals.active	=	true;
				else
				if(value[Economics.water()] > 0 ) water.active	=	true;

				LevelController.instance.CollectedResources[0]+=	value[Economics.tree()];
				LevelController.instance.CollectedResources[1]+=	value[Economics.food()];
				LevelController.instance.CollectedResources[2]+=	value[Economics.crystall()];
				LevelController.instance.CollectedResources[3]+=	value[Economics.water()];
			}
		_bringResourceAmount	=	value;
			
		}
	}
	#endregion
	#region SHOW  HIDE
	public override void Show()
	{	
		if(CurrentState != UnitState.Hide){return;}
		UnitState t	=	tempState;
		// Cleared before assigning so the setter applies t instead of parking it back into
		// tempState.
		tempState	=	UnitState.Undefined;
		CurrentState = t;
	}
	public override void Hide()
	{		
		if(!this.active){return;}
		tempState	=	CurrentState;
		CurrentState = UnitState.Hide; 
	}
	
	/// <summary>
	/// A value other than Undefined means the worker is hidden, and it holds the state to restore.
	/// </summary>
	UnitState tempState = UnitState.Undefined;
	#endregion
	#region SET UnitState
	public virtual UnitState CurrentState
	{	
		get { return _unitState; }
		set
		{
			if(_unitState == value) return;
			// While hidden, a new state is only remembered; Show applies it later.
			if(tempState != UnitState.Undefined && value != UnitState.Hide)
			{	tempState = value; return;
			}

			// Leaving Totem frees the totem connected to the current waypoint.
			if(_unitState	==	UnitState.Totem)
			{
				NeutralTotem t	=	BuildingsController.instance.GetConnected(currentPosition)[0] as NeutralTotem;	//	empty totem
				t.WaitingFor	=	null;
				t.Ready			=	false;
			}
			if(_unitState == UnitState.Hide){
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
			}
			if(value	==	UnitState.Hide)
			{		
				_unitState = value;
				// Hiding moves the worker far along z instead of deactivating it, and returns
				// before tools or animations change.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -10000);
				return;
			}

			// Both tools are off by default; only WorkWater and WorkWood turn one back on.
			flask.active	=	false;
			axe.active		=	false;
			MainBuilding	building	=	BuildingsController.instance.GetMainBuilding();
			int			r			=	0;
			// An inactive worker is inside the town hall, so activating it plays the door sounds
			// and animation; names containing "actor" skip this.
			if(!this.active && name.IndexOf("actor") == -1){
				bgMusic.inst.play("door_open");
				bgMusic.inst.play("running");
				((Animator)building.transform.FindChild("door/door_anim").GetComponent(typeof(Animator))).Play("town_hall_door_anim");
			}

			this.active		=	true;


			
			if(value	==	UnitState.Run)
			{
				anim.Play("Run");	anim["Run"].speed = 1.5f;
			}
			else
			if(value	==	UnitState.Idle)
			{
				// Random.Range with ints excludes the upper bound, so this picks Idle0, Idle1 or
				// Idle2.
				r			=	Random.Range(0, 3);
				anim.Play("Idle" + r);	
			}
			else
			if(value	==	UnitState.Talk)			
			{
				r			=	Random.Range(0, 3);
				anim.Play("Idle" + r);	
			}
			else
			if(value	==	UnitState.Totem)		 
			{
				r			=	Random.Range(0, 3);
				anim.Play("Idle" + r);	
			}
			else
			if(value	==	UnitState.Happy)		 
			{
				Transform	t	=	transform.FindChild("ModelHolder");
				t.localEulerAngles = new Vector3(0,180,0);
				anim.Play("Idle0");	 
			}
			else
			if(value	==	UnitState.WorkWater)	
			{
				anim.Play("WorkWater");	 flask.active	=	true;
			}
			else
			if(value	==	UnitState.WorkFood)		
				anim.Play("WorkFood");	 
			else
			if(value	==	UnitState.WorkWood)		
			{
				anim.Play("WorkWood");	 axe.active		=	true;
			}
			else
			if(value	==	UnitState.GoBackWithItem)
			{
				anim.Play("RunWithItem");	anim["RunWithItem"].speed = 1.6f;
			}
			else
			if(value	==	UnitState.GoBackWithoutItem)
			{
				anim.Play("Run");anim["Run"].speed = 1.5f;
			}
			else
			if(value	==	UnitState.Wait)
			{
				// Wait means the worker is back home: carried meshes are hidden and the load is
				// banked.
				crystals.active	=	false;		water.active	=	false;
				wood.active		=	false;		food.active		=	false;
				if(iUI.instance.LevelLoaded)
				{
					bgMusic.inst.play("door_close");
					((Animator)building.transform.FindChild("door/door_anim").GetComponent(typeof(Animator))).Play("town_hall_door_anim");
				}
				int perk	=	0;
				// The pickup bonus adds one to each resource that is carried: 3 wood gives a
				// fly-out of 4 and adds 4 to treeResource, while 0 food adds nothing.
				if(BonusController.instance.IsActiveBonus(BonusController.BonusType.incpickup))	perk	=	1;
				if(BringResourceAmount[Economics.tree()] > 0)
					{building.ResourceFly(true, Economics.tree(),	BringResourceAmount[Economics.tree()]		+ perk);
						LevelController.instance.treeResource		+=	BringResourceAmount[Economics.tree()] + perk;}
				if(BringResourceAmount[Economics.food()] > 0)
					{building.ResourceFly(true, Economics.food(),	BringResourceAmount[Economics.food()]		+ perk);
						LevelController.instance.foodResource 		+=	BringResourceAmount[Economics.food()] + perk;}
				if(BringResourceAmount[Economics.crystall()] > 0)
					{building.ResourceFly(true, Economics.crystall(),	BringResourceAmount[Economics.crystall()]	+ perk);
						LevelController.instance.crystallResource	+=	BringResourceAmount[Economics.crystall()] + perk;}
				if(BringResourceAmount[Economics.water()] > 0)
					{building.ResourceFly(true, Economics.water(),	BringResourceAmount[Economics.water()]		+ perk);
						LevelController.instance.waterResource		+=	BringResourceAmount[Economics.water()] + perk;}
				if(BringResourceAmount[Economics.tree()] > 0 
				|| BringResourceAmount[Economics.food()] 	> 0 
				|| BringResourceAmount[Economics.crystall()]  > 0 
				|| BringResourceAmount[Economics.water()] 	> 0
				)
				bgMusic.inst.play("collectres");
				BringResourceAmount	=	new int[]{0,0,0,0};

				// The worker goes back inside and stays inactive until its next state change.
				this.active		=	false;
				if(Tutorial.instance.show && Tutorial.instance.current == "ShowL01_1")Tutorial.instance.ShowL01_3();
				// A bonus worker whose bonus is no longer active is removed; other workers may
				// take the next queued building right away.
				if(BonusController.instance.bonusWorker ==	this	&& !BonusController.instance.IsActiveBonus(BonusController.BonusType.worker))	//	если работник был не постоянный
					UnitsController.instance.DelWorker(this);	else{

				// Stored now because the return below skips the assignment at the end of the
				// setter.
				_unitState		=	value;
				Building	obj	=	UnitsController.instance.buildingStackGet();
				if(obj){obj.MouseClick(obj.gameObject); UnitsController.instance.buildingStackDel(obj); building.UpdateSelect(); return;}}
				BuildingsController.instance.UpdateSelect();
			}
			_unitState		=	value;
			if(building)building.UpdateSelect();
		}
	}
	#endregion
	#region UPDATE
	/// <summary>
	/// Returns true only when the path has at least two points; waypoints 100 and 150 apart give
	/// length 250.
	/// </summary>
	public virtual	bool	GoTo(WayPoint	pos2)
	{
		WayPoint	pos1	=	currentPosition;
		path	=	WayPointsController.instance.GetShortestPath(pos1, pos2);
		if(path.Length > 1)
		{
			pos				=	0;
			length			=	0;
			
			for(int i	=	1; i < path.Length; i++)
			{
				length		+=	Vector3.Distance(path[i].transform.position, path[i-1].transform.position);
			}
			targetPosition	=	pos2;
			CurrentState	=	UnitState.Run;
		}
		return (path.Length > 1);
	}
	/// <summary>
	/// Does nothing while AnimHappy is set and always returns false.
	/// </summary>
	public override bool	Run(Building building)	{	
		if(UnitsController.instance.AnimHappy){ 
		}else
		Run(building, false);
		return false;}
	/// <summary>
	/// Returns false if the building has no waypoint, is claimed by another worker for work, or
	/// cannot be reached.
	/// </summary>
	public virtual	bool	Run(Building building, bool work)
	{
		WayPoint	pos1	=	currentPosition;
		WayPoint	pos2	=	building.ConnectedPoint;
		if(!pos2)	{
			Debug.Log("Это здание ни к чему не привязано");
			return false;
		}
		if(building.WaitingFor != null && building.WaitingFor != this && work!=false)							// building already targeted
		{
			Debug.Log("Это место уже занято");
			return false;
		}
		
		// A worker heading home empty-handed may be mid-segment, so the new path is joined from
		// where it stands.
		if(CurrentState	==	UnitState.GoBackWithoutItem)
		{
			WayPoint[] p			=	WayPointsController.instance.GetShortestPath(pos1, pos2);
			// Already at the destination: arrival runs at once without walking.
			if(pos1 == pos2)	{targetPosition = pos2;StartCoroutine(TargetRaeched());return true;}

			if(p.Length	==	0)							//	Can not be reached
			{
				Debug.Log("Сюда не пройти");
				return false;
			}
			
			// If the new path's second point is the segment start, the worker turns back from
			// currentPosition; otherwise segmentFrom is placed first, unless a building sits at
			// the path's first point.
			if(segmentFrom	==	p[1])	{}
			else
			{
				Building[] bb		=	BuildingsController.instance.GetConnected(p[0]);
				if(bb.Length > 0)
				{
					Debug.Log("Сюда не пройти" +bb[0]);
					return false;
				}else pos1	=	segmentFrom;
			}
			
			// pos starts at the worker's distance from pos1, so walking resumes from its current
			// spot rather than a waypoint.
			pos				=	Vector2.Distance(pos1.transform.position, transform.position);
			path			=	new WayPoint[]{pos1}.Concat(p).ToArray();
			

		}else{
			// Standing at the target: the building is claimed and Run is set, but arrival is not
			// started here.
			if(pos1	==	pos2)
			{
				if(CurrentState	!=	UnitState.GoBackWithoutItem)
				{
					CurrentState		=	UnitState.Run;
					building.WaitingFor	=	this;
				}
				targetPosition	=	pos2;
				return true;
			}
			
			pos				=	0;
			path			=	WayPointsController.instance.GetShortestPath(pos1, pos2);
			if(path.Length	==	0)							//	Can not be reached
			{
				Debug.Log("Сюда не пройти");
				return false;
			}
			
			
		}
		if(path.Length	>	1)
		{
			// Drops the claim on the previous target if this worker held it.
			if(targetPosition)
			{
				Building[] b	=	BuildingsController.instance.GetConnected(targetPosition);
				if(b.Length == 1 && b[0].WaitingFor	==	this) b[0].WaitingFor	=	null;
			}
			
			
			// Work trips claim the building; other trips become GoBackWithoutItem unless the
			// worker is carrying something.
			if(work)	building.WaitingFor	=	this;	else
			if(CurrentState	!=	UnitState.GoBackWithItem )	CurrentState		=	UnitState.GoBackWithoutItem;
			length			=	0;
			for(int i	=	1; i < path.Length; i++)
			{
				length		+=	Vector3.Distance(path[i].transform.position, path[i-1].transform.position);
			}
			targetPosition	=	pos2;
			
			if(building.WaitingFor	==	this)
			{
				CurrentState	=	UnitState.Run;
			}
			return true;
		}else{print("--");			//	Can not be reached??? and i dont know why
		}
		
		return false;
	}
	/// <summary>
	/// Runs to the first building connected to the given waypoint.
	/// </summary>
	public virtual bool		_Run(WayPoint	pos2)	{	return Run(BuildingsController.instance.GetConnected(pos2)[0]);}
	public override IEnumerator TargetRaeched(){
		// Reaching the level exit wins the game, but only while the winner window is closed.
		if(targetPosition != null && targetPosition == LevelController.instance.WayOut){
			if(windowWinner.instance.windowState == WindowState.closed){
				UnitsController.instance.AnimHappy = false;
				GameController.instance.Win();
				}
			yield break;
		}
		Building[]	buildings	=	BuildingsController.instance.GetConnected(targetPosition);
		if(buildings.Length > 1)
			{Debug.Log("Привязанных к точке зданий больше одного");yield break;}	else
		if(buildings.Length < 1)
			{if(CurrentState != UnitState.Idle)	CurrentState	=	UnitState.Idle; yield break;}
		
		// Cleared so repeated arrival calls find no target.
		targetPosition				=	null;				//	to prevent repeating TargetRaeched()
		Building		building	=	buildings[0];

		
		// The command names the building type, level and waypoint index; the building's handler
		// runs only after that cinematic finishes.
		string cmd	=	"worker_reached:" + building.GetType()+":"+building.Level+":"+building.ConnectedPoint.index;
		CinemaController.instance.Show(cmd);

		while(CinemaController.instance.IsPlaying)	yield return null;

		 building.WorkerReached(this);
	}
	#endregion
	
	
	/// <summary>
	/// Like GoTo, but drives UpdateState itself each frame until the worker becomes Idle.
	/// </summary>
	public override IEnumerator	Run2(WayPoint	pos2)
	{
		WayPoint	pos1	=	currentPosition;
		
		path	=	WayPointsController.instance.GetShortestPath(pos1, pos2);
		if(path.Length > 1)
		{
			pos				=	0;
			length			=	0;
			
			for(int i	=	1; i < path.Length; i++)
			{
				length		+=	Vector3.Distance(path[i].transform.position, path[i-1].transform.position);
			}
			targetPosition	=	pos2;
			CurrentState	=	UnitState.Run;
			while(CurrentState	!=	UnitState.Idle)	{
				UpdateState();
				yield return null;
			}
		}
	
	}
	
	public virtual void	SpeakAnim()
	{	
		anim.Play("Idle1");
		// Undefined differs from every real state, so the next state assignment passes the
		// same-value check.
		_unitState		=	UnitState.Undefined;
	}
	public override void InCinema()	{Hide();}
	public override void OutCinema(){Show();}
	
	public override void UpdateState()
	{
		if( CurrentState	==	UnitState.Run
			||CurrentState	==	UnitState.GoBackWithItem
		    ||CurrentState	==	UnitState.GoBackWithoutItem
		  )
		{
			int ppp	=	1;
			// The speed bonus doubles speed and shows the speed-up particles.
			if(BonusController.instance.IsActiveBonus(BonusController.BonusType.speed))	ppp	=	2;
			if(ppp == 2)
			{
				if(!fx.isPlaying) 	fx.Play();	
			}else {
				if(fx.isPlaying) 	fx.Stop();	
			}
			// The worker moves 250 units per second, or 500 with the bonus, clamped to the path
			// length.
			pos				+=	Time.deltaTime * ppp * 250; 
			pos				=	Mathf.Clamp(pos, 0,length);
			// At the end the last waypoint is notified and arrival starts.
			if(pos	== length)	

			{
				currentPosition.WorkerStepOn(this);
				StartCoroutine(TargetRaeched());
				return;
			}
			
			Vector2 from	=	new Vector2();
			Vector2 to		= 	new Vector2();
			float t			=	0;
			// Finds the segment containing pos, with t as the distance where it starts: segments
			// 100 and 150 with pos 130 pick the second, t 100, so the worker is 30/150 = 0.2 along
			// it.
			for(int	i	=	1; i	<	path.Length; i++)
			{
				if(pos > t  && pos < t + Vector2.Distance(path[i].transform.position, path[i-1].transform.position))
				{
					WayPoint	b1	=	segmentFrom;
					WayPoint	b2	=	segmentTo;
					segmentFrom = path[i-1];
					segmentTo = path[i];
					from		=	segmentFrom.transform.position;
					to			=	segmentTo.transform.position;
					currentPosition	=	path[i];
					// The step-on notice fires only on entering a new segment, not every frame.
					if(b1	!=	segmentFrom)
					segmentFrom.WorkerStepOn(this);
					break;
				}
				t					+=	Vector2.Distance(path[i].transform.position, path[i-1].transform.position);
			}
			// pos exactly on a boundary matches no segment, so the worker does not move that
			// frame.
			if(from	==	to) return;
			float m				=	pos-t;
			transform.position	=	Vector2.Lerp(from, to,  m/ Vector2.Distance(from, to));
			transform.localPosition	= new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
			Transform	model	=	transform.FindChild("ModelHolder");
			float	eulerAngle_1		=	model.localEulerAngles.y;
			float	eulerAngle_2	=	peltaviaTools.Angle(from, to);
			// Keeps the turn under 180 degrees: 350 and 10 become -10 and 10, so the model turns
			// 20 degrees instead of 340.
			if(Mathf.Abs(eulerAngle_1	-	eulerAngle_2) > 180)		//	if in radians there is two directions iq sign -1||+1 to eulerAngle_2
			{			
				if(eulerAngle_1	==	Mathf.Max(eulerAngle_1, eulerAngle_2)) eulerAngle_1	-=	360; 
				else eulerAngle_2	-=	360;
			}
			// The model eases toward the heading by 10 times deltaTime per frame.
			float	eulerAngle		=	Mathf.Lerp(eulerAngle_1, eulerAngle_2, Time.deltaTime*10);
			model.localEulerAngles	=	new Vector3(0, eulerAngle,0);

		}else
		{
			if(fx.isPlaying) 	fx.Stop();
			// Standing states snap to the waypoint and face the camera.
			if( CurrentState	==	UnitState.Wait
			  ||CurrentState	==	UnitState.Idle
			  ||CurrentState	==	UnitState.Happy
			  )
			{
				transform.position	=	currentPosition.transform.position;
				transform.localPosition	= new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
				transform.FindChild("ModelHolder").localEulerAngles	=	new Vector3(0,180,0);
			}
		}
		fx.transform.position = transform.position;
	}
	public override void UpdateStay()
	{
		transform.position	=	currentPosition.transform.position;
		transform.localPosition	= new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
		transform.FindChild("ModelHolder").localEulerAngles	=	new Vector3(0,180,0);
	}
}
