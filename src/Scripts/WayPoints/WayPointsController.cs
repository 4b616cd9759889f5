/*
 * Keeps the level's waypoint graph and finds routes over it: waypoints live in one array, and each
 * connection is stored on both ends in their ConnectedWayPoints arrays. GetShortestPath and
 * DrawBrokenPath run the same cost-relaxing search and write cost, previous and done into every
 * waypoint's vertex, so each call overwrites the search state of the one before. GetShortestPath
 * refuses waypoints that WayPointCanCross rejects. DrawBrokenPath walks through them and turns the
 * route into a strip of quads in mesh, coloured around blockMesh. A coroutine started in OnEnable
 * scrolls the material's texture and draws that mesh every frame, while OnDrawGizmos draws graph
 * edges and shortestPath in the scene view.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class WayPointsController : MonoBehaviour
{	
	/// <summary>
	/// Add, Delete and Clear replace this array instead of editing it in place; GetNextIndex keeps
	/// Index values unique within it.
	/// </summary>
	public WayPoint[] WayPoints;
	/// <summary>
	/// Undirected edge list, rebuilt from GetRoadPath by OnDrawGizmos while waypoints are being
	/// edited.
	/// </summary>
	public Edge[] roadPath;
	/// <summary>
	/// Drawn as a red polyline by OnDrawGizmos; nothing in this class assigns it, and null draws
	/// nothing.
	/// </summary>
	public WayPoint[] shortestPath;
	
	/// <summary>
	/// Built by DrawBrokenPath in this object's local space and drawn every frame by AnimLine;
	/// ClearPath swaps in an empty mesh.
	/// </summary>
	public Mesh mesh;
	public Material mat;
	/// <summary>
	/// Vertex index boundary for AddLine's colouring: vertices below it are green and the rest red,
	/// so -1 makes every vertex red.
	/// </summary>
	public int blockMesh;
	/// <summary>
	/// Set in Awake, so the most recently awakened controller is the one other code reaches.
	/// </summary>
	[System.NonSerialized]
	public static WayPointsController instance;
	
	[System.Serializable]
	public struct Edge {
		public WayPoint from;
		public WayPoint to;
	}
	
	void Awake(){
		instance = this;
	}
	
	void OnEnable(){
		// The coroutine lives while the object stays enabled; disabling stops it and each enable
		// starts a new one.
		StartCoroutine(AnimLine());
	}
	
	/// <summary>
	/// Bearing in degrees from pos2 to pos1, matched to DrawBrokenPath's sin/−cos step. E.g.
	/// pos2=(0,0), pos1=(0,10): Atan2(0,10)=0, result 180, and sin 180°=0, −cos 180°=1 steps along
	/// +y; pos1=(10,0) gives 90, stepping along +x.
	/// </summary>
	public float Angle(Vector2 pos2, Vector2 pos1){
		return -Mathf.Atan2(pos1.x - pos2.x, pos1.y - pos2.y)*Mathf.Rad2Deg+180;
	}
	
	public void Load()
	{
	}
	
	void Update ()
	{
	}
	
	public void Clear()
	{
		// Unity defers Destroy to the end of the frame; neighbour lists are not touched here, and
		// destroyed entries test false, which the searches and GetRoadPath skip with !child.
		foreach (WayPoint wayPoint in WayPoints)
			Destroy(wayPoint.gameObject);
		WayPoints = new WayPoint[0];
	}
	
	public WayPoint Add()
	{
		GameObject obj = (GameObject)Resources.Load("Prefabs/WayPoints/wp", typeof(GameObject));
		WayPoint wayPoint = (WayPoint)((GameObject)Instantiate(obj)).GetComponent(typeof(WayPoint));
		wayPoint.transform.parent = transform;
		wayPoint.transform.localPosition = new Vector3(0,0,0);
		// Index is chosen before the new waypoint is appended, so GetNextIndex sees only the
		// existing ones.
		wayPoint.Index = GetNextIndex();
		// The UnityScript Array serves as a growable copy; ToBuiltin yields a new typed array that
		// replaces WayPoints.
		Array wayPointsArr = new Array(WayPoints);
		wayPointsArr.Add(wayPoint);
		WayPoints = (WayPoint[])wayPointsArr.ToBuiltin(typeof(WayPoint));
		// The marker is attached only in edit mode; EnableEditor adds markers to existing
		// waypoints when editing starts.
		if(EditorController.EditMode) AddCircle(wayPoint);
		return wayPoint;
	}
	
	public void Delete(WayPoint wp)
	{
		// Unity's bool test treats a destroyed waypoint like null.
		if(!wp) return;
		// Links are removed from both ends first so no surviving waypoint keeps the deleted one as
		// a neighbour.
		foreach(WayPoint o in WayPoints)
		{
			if(Connected(wp, o)) Disconnect(wp, o);
		}
		Array wayPointsArr = new Array(WayPoints);
		wayPointsArr.Remove(wp);
		WayPoints = (WayPoint[])wayPointsArr.ToBuiltin(typeof(WayPoint));
		Destroy(wp.gameObject);
	}
	
	/// <summary>
	/// Smallest non-negative Index not in use, rescanning from the start after each clash. E.g.
	/// indices {0,1,3}: 0 clashes, 1 clashes, 2 passes, giving 2. An empty array gives 0.
	/// </summary>
	public int GetNextIndex()
	{
		int id = 0;
		bool found = false;
		while(!found)
		{			
			found = true;
			foreach(WayPoint wp in WayPoints)
			{
				if(wp.Index == id)
				{
					found = false;
					id++;
					break;
				}
			}
		}		
		return id;
	}
	
	/// <summary>
	/// Nearest other waypoint within range, measured in 3D, excluding the one passed in; &lt;= lets
	/// a later equal-distance waypoint win. Null when none qualifies.
	/// </summary>
	public WayPoint GetNearestInRange(WayPoint wayPoint, float range){
		if(WayPoints.Length == 0) return null;
		Vector3 pos = wayPoint.transform.position;
		WayPoint nearest = null;
		foreach (WayPoint o in WayPoints){
			if(o == wayPoint) continue;
			if (Vector3.Distance(o.transform.position, pos) > range) continue;
			if(!nearest) nearest = o;
			else if (Vector3.Distance(o.transform.position, pos) <= Vector3.Distance(nearest.transform.position, pos))
				nearest = o;
		}
		return nearest;
	}
	
	public WayPoint GetNearestInRange(Building building, float range){
		return GetNearestInRange(building.transform.position, range);
	}
	
	public WayPoint GetNearestInRange(Vector3 pos, float range)
	{
		if(WayPoints.Length == 0) return null;
		WayPoint nearest = null;
		foreach (WayPoint o in WayPoints){
			// The range test uses Vector2.Distance, so only x and y count here, while the nearest
			// comparison below uses 3D distance.
			if (Vector2.Distance(o.transform.position, pos) > range) continue;
			if(!nearest) nearest = o;
			else if (Vector3.Distance(o.transform.position, pos) <= Vector3.Distance(nearest.transform.position, pos))
				nearest = o;
		}
		return nearest;
	}
	
	/// <summary>
	/// Linear scan; null when no waypoint has that Index.
	/// </summary>
	public WayPoint GetByIndex(int idx){
		foreach (WayPoint wp in WayPoints){
			if(wp.Index == idx) return wp;
		}
		return null;
	}
	
	/// <summary>
	/// A pair counts as connected only if each lists the other; a one-sided link logs a warning and
	/// returns false, so Connect and Disconnect treat it as unconnected.
	/// </summary>
	public bool Connected(WayPoint wp1, WayPoint wp2)
	{
		bool c1 = false;
		bool c2 = false;
		WayPoint o = null;
		foreach(WayPoint i in wp2.ConnectedWayPoints) {  
			o = i; 
			if(wp1 == o){ c1 = true; break; }
		}
		foreach(WayPoint i in wp1.ConnectedWayPoints) {  
			o = i; 
			if(wp2 == o){ c2 = true; break; }
		}
		if(c1 == true && c2 == true) return true;
		else if (c1 == false && c2 == false) return false;
		else {
			Debug.LogWarning("Соеденины не обоюдно: wp1="+c1+", wp2="+c2);
			return false;
		}
	}
	
	public bool Connect(WayPoint wp1, WayPoint wp2)
	{
		if(!wp1 || !wp2) return false;
		if(Connected(wp1, wp2)){
			Debug.LogWarning("Уже соеденины");
			return false;
		}
		// Each end gets the other appended, keeping the link symmetric as Connected requires.
		Array connectedArr = new Array(wp1.ConnectedWayPoints);
		connectedArr.Add(wp2);
		wp1.ConnectedWayPoints = (WayPoint[])connectedArr.ToBuiltin(typeof(WayPoint));
		connectedArr = new Array(wp2.ConnectedWayPoints);
		connectedArr.Add(wp1);
		wp2.ConnectedWayPoints = (WayPoint[])connectedArr.ToBuiltin(typeof(WayPoint));
		return true;
	}
	
	public bool Disconnect(WayPoint wp1, WayPoint wp2)
	{
		if(!wp1 || !wp2) return false;
		if(!Connected(wp1, wp2)){
			Debug.LogWarning("Уже отсоеденины");
			return false;
		}
		// Removes the neighbour from both lists, undoing what Connect added.
		Array connectedArr = new Array(wp1.ConnectedWayPoints);
		connectedArr.Remove(wp2);
		wp1.ConnectedWayPoints = (WayPoint[])connectedArr.ToBuiltin(typeof(WayPoint));
		connectedArr = new Array(wp2.ConnectedWayPoints);
		connectedArr.Remove(wp1);
		wp2.ConnectedWayPoints = (WayPoint[])connectedArr.ToBuiltin(typeof(WayPoint));
		return true;
	}

	public void OnDrawGizmos ()
	{
		// Skips drawing when the current camera's culling mask excludes this layer; % 32 keeps the
		// shift inside the 32 mask bits.
		if((Camera.current.cullingMask & (1 << (gameObject.layer % 32))) == 0) return;
		if(EditorController.EditMode && EditorController.EditWayPoints)
		{
			roadPath = GetRoadPath();
			DrawPath(roadPath);
		}
		DrawPath(shortestPath, Color.red);
	}
	
	/// <summary>
	/// Collects each link once: for A and B linked both ways, A→B is added and B→A skipped because
	/// its reverse is already present. Null or destroyed neighbour entries are skipped.
	/// </summary>
	public Edge[] GetRoadPath()
	{
		Array roadArr = new Array();
		Edge edge1 = new Edge();
		Edge edge2 = new Edge();
		
		for (int i = 0; i < WayPoints.Length; i++) {
			edge1.from = WayPoints[i];
			for (int j = 0; j < WayPoints[i].ConnectedWayPoints.Length; j++) {
				if(!WayPoints[i].ConnectedWayPoints[j]) continue;
				edge1.to = WayPoints[i].ConnectedWayPoints[j];
				edge2.from = edge1.to;
				edge2.to = edge1.from;
				if(!peltaviaTools.Contains(roadArr, edge1) && !peltaviaTools.Contains(roadArr, edge2))
					roadArr.Add(edge1);
			}
		}
		return (Edge[]) roadArr.ToBuiltin(typeof(Edge));
	}
	
	public void DrawPath(Edge[] lines)
	{
		DrawPath(lines, Color.white);
	}
	
	public void DrawPath(Edge[] lines, Color color)
	{
		Edge edge = new Edge();
		Gizmos.color = color;
			for (int i = 0; i < lines.Length; i++) {
				edge = lines[i];
				Gizmos.DrawLine(edge.from.transform.position, edge.to.transform.position);
			}
	}

	public void DrawPath(WayPoint[] wps, Color color)
	{
		if(wps == null) return;			
		Gizmos.color = color;
		// Draws consecutive segments; fewer than two waypoints draws nothing.
		for(int i = 0; i < wps.Length-1; i++)
			Gizmos.DrawLine(wps[i].transform.position, wps[i+1].transform.position);
	}

	/// <summary>
	/// Label-correcting search from wp1. Each round relaxes every neighbour of the frontier by x-y
	/// distance and queues neighbours whose cost improved or that are not yet done, then swaps
	/// frontiers. A finished waypoint is reopened when a cheaper route reaches it, so the loop ends
	/// only once costs stop changing. Waypoints refused by WayPointCanCross are never entered
	/// unless they are wp1 or wp2.
	/// </summary>
	public WayPoint[] GetShortestPath(WayPoint wp1, WayPoint wp2)
	{		
		bool debug = false;
		tk2dTextMesh ttm = null;
		Array frontier = new Array();
		//set all to infinity
		for (int i = 0; i < WayPoints.Length; i++)
		{
			// Resets every waypoint, discarding any earlier search, DrawBrokenPath's included.
			WayPoints[i].vertex.cost = float.PositiveInfinity;
			WayPoints[i].vertex.previous = null;
			WayPoints[i].vertex.done = false;
			// set from start
			if(WayPoints[i] == wp1){
				WayPoints[i].vertex.cost = 0;
				frontier.Add(WayPoints[i]);
			}
			if(debug){
				ttm = (tk2dTextMesh)WayPoints[i].transform.FindChild("txt").GetComponent(typeof(tk2dTextMesh));
				ttm.color = Color.white;
				ttm.text = "-1";
				ttm.Commit();
			}
		}
		Array newFrontier = new Array();
		Array removeList = new Array();
		while(frontier.Count > 0){
			removeList.Clear();
			newFrontier.Clear();
			foreach(WayPoint parent in frontier){
				for(int j = 0; j < parent.ConnectedWayPoints.Length; j++){
					WayPoint child = parent.ConnectedWayPoints[j];
					if(!child) continue;
					// A skipped child never becomes a parent, so a blocked waypoint can only start
					// or end a path.
					if(child != wp1 && child != wp2 && !WayPointCanCross(child)){
						continue;
					}
					float length = Vector2.Distance(parent.transform.position, child.transform.position);
					if(debug){
						ttm = (tk2dTextMesh)child.transform.FindChild("txt").GetComponent(typeof(tk2dTextMesh));
						print("check "+parent.index+" & "+child.index+". dist = "+length+". cost = "+child.vertex.cost);
					}
					if(child.vertex.cost > parent.vertex.cost + length){
						child.vertex.cost = parent.vertex.cost + length;
						child.vertex.previous = parent;
						if(debug){
							print("replace cost to - "+child.vertex.cost);
							ttm.color = Color.green;
							ttm.text = child.vertex.cost.ToString();
							ttm.Commit();
						}
					} else if(child.vertex.done){
						continue;
					}
					// Two parents reaching the same child in one round add it twice, so it is
					// expanded twice next round.
					newFrontier.Add(child);
				}
				parent.vertex.done = true;
				if(debug){
					ttm = (tk2dTextMesh)parent.transform.FindChild("txt").GetComponent(typeof(tk2dTextMesh));
					ttm.color = Color.red;
					ttm.Commit();
				}
				removeList.Add(parent);
			}
			// move to new frontier
			WayPoint o = null;
			// Removal and addition wait until after the foreach because the frontier cannot change
			// while it is being enumerated.
			foreach(WayPoint i in removeList){ o = i;
				frontier.Remove(o);
			}
			foreach(WayPoint i in newFrontier){ o = i;
				frontier.Add(o);
			}
		}
		// select vertexes
		newFrontier.Clear();
		// Follows previous links back from wp2 and reverses them into start-to-end order. An
		// unreached wp2, or wp1 == wp2, gives a single entry, so an empty array is returned.
		WayPoint wp = wp2;
		while(wp != null){
			newFrontier.Add(wp);
			wp = wp.vertex.previous;
		}
		newFrontier.Reverse();
		//generate wp list
		return newFrontier.Count >= 2 ? (WayPoint[])newFrontier.ToBuiltin(typeof(WayPoint)) : new WayPoint[]{};
	}
	
	/// <summary>
	/// Passable when no building is attached, or when the first attached building is a listed type
	/// at the level given for it; later buildings are not checked. Snowball, air balloon, ghost
	/// king, ice plateau and ice giant pass at any level.
	/// </summary>
	public bool WayPointCanCross(WayPoint wp){
		Building[] buildings = BuildingsController.instance.GetConnected(wp);
		if(buildings.Length > 0){
			var geyser = buildings[0] as NeutralGeyser;
			var bridge = buildings[0] as BlockerBridge;
			var marsh = buildings[0] as BlockerMarsh;
			var roots = buildings[0] as BlockerRoots;
			var wind = buildings[0] as Griffin;
			var ant = buildings[0] as BlockerAnt;
			var giant = buildings[0] as NeutralStoneGiant;
			var ship = buildings[0] as NeutralShip;
			var wolf = buildings[0] as NeutralHangryWolf;
			var animal = buildings[0] as BlockerAnimal;
			var gate = buildings[0] as NeutralGate;
			var ice = buildings[0] as NeutralIcePlato;
			var promenad = buildings[0] as NeutralPromenad;		
			var door = buildings[0] as NeutralDoor;
			var door2 = buildings[0] as NeutralGate2;	
			var house = buildings[0] as NeutralLeaf;	
			var dam = buildings[0] as NeutralDam;
			var stone = buildings[0] as NeutralStalagmit;
			if((geyser && geyser.Level == 1) || (ship && ship.Level == 1) || (wolf && wolf.Level == 1) 
				|| (roots && roots.Level == 1) || (marsh && marsh.Level == 1) || (bridge && bridge.Level == 1) 
				|| (wind && wind.Level == 1) || (ant && ant.Level == 1) || (giant && giant.Level == 1)
				|| (buildings[0] as NeutralSnowball) || (buildings[0] as NeutralAirBalloon) || (buildings[0] as BlockerGhostKing)
				|| (animal && animal.Level == 1) || (gate && gate.Level == 1) || ice || (buildings[0] as IceGiant)
				|| (promenad && promenad.Level == 1) || (door && door.Level == 1) || (door2 && door2.Level == 3) 
				|| (house && house.Level == 3) || (dam && dam.Level == 3) || (stone && stone.Level == 2)){
				return true;
			}
		}
		return buildings.Length == 0;
	}
	
	/// <summary>
	/// Endpoints of the last DrawBrokenPath call, reused by ResetPath.
	/// </summary>
	WayPoint resetWP1;
	WayPoint resetWP2;
	
	/// <summary>
	/// Same search as GetShortestPath but with no crossing filter, so the route may pass blocked
	/// waypoints; it then rebuilds mesh from the route. Returns with mesh unchanged when no route
	/// of at least two waypoints exists.
	/// </summary>
	public void DrawBrokenPath(WayPoint wp1, WayPoint wp2)
	{
		resetWP1 = wp1;
		resetWP2 = wp2;
		Array frontier = new Array();
		//set all to infinity
		for (int i = 0; i < WayPoints.Length; i++)
		{
			WayPoints[i].vertex.cost = float.PositiveInfinity;
			WayPoints[i].vertex.previous = null;
			WayPoints[i].vertex.done = false;
			// set from start
			if(WayPoints[i] == wp1){
				WayPoints[i].vertex.cost = 0;
				frontier.Add(WayPoints[i]);
			}
		}
		Array newFrontier = new Array();
		Array removeList = new Array();
		while(frontier.Count > 0){
			removeList.Clear();
			newFrontier.Clear();
			foreach(WayPoint parent in frontier){
				for(int j = 0; j < parent.ConnectedWayPoints.Length; j++){
					WayPoint child = parent.ConnectedWayPoints[j];
					if(!child) continue;
					float length = Vector2.Distance(parent.transform.position, child.transform.position);
					if(child.vertex.cost > parent.vertex.cost + length){
						child.vertex.cost = parent.vertex.cost + length;
						child.vertex.previous = parent;
					} else if(child.vertex.done){
						continue;
					}
					newFrontier.Add(child);
				}
				parent.vertex.done = true;
				removeList.Add(parent);
			}
			// move to new frontier
			WayPoint o = null;
			foreach(WayPoint i in removeList){ o = i;
				frontier.Remove(o);
			}
			foreach(WayPoint i in newFrontier){ o = i;
				frontier.Add(o);
			}
		}
		// select vertexes
		newFrontier.Clear();
		WayPoint wp = wp2;
		while(wp != null){
			newFrontier.Add(wp);
			wp = wp.vertex.previous;
		}
		newFrontier.Reverse();
		//generate wp list
		if(newFrontier.Count < 2) return;
		WayPoint[] wps = (WayPoint[])newFrontier.ToBuiltin(typeof(WayPoint));
		Vector2[] pixels = new Vector2[]{};
		float totalDist = 0;
		blockMesh = -1;
		for(int i = 1; i < wps.Length; i++){
			Vector2 point1 = wps[i-1].transform.position;
			Vector2 point2 = wps[i].transform.position;
			Vector2 point = Vector2.zero;
			float distance = Vector2.Distance(point1, point2);
			// Each segment is sampled every 80 units from its start and then its end is appended.
			// E.g. a 200-unit segment adds points at 0, 80 and 160 plus the end, and the next
			// segment's first point repeats that end.
			int gap = 80;
			for(int it = 0; it <= distance; it += gap){
				point = new Vector2(Mathf.Sin(Angle(point1, point2) * Mathf.PI / 180) * it, -Mathf.Cos(Angle(point1, point2) * Mathf.PI / 180) * it);
				pixels = (Vector2[])RuntimeServices.AddArrays(typeof(Vector2), pixels, new Vector2[]{point1 + point});
			}
			pixels = (Vector2[])RuntimeServices.AddArrays(typeof(Vector2), pixels, new Vector2[]{point2});
			// Marks the first segment ending on a blocked waypoint at 4 vertices per point
			// collected so far; e.g. 5 points gives 20, so vertices 0–19 turn green.
			if(blockMesh == -1 && !WayPointCanCross(wps[i])) blockMesh = pixels.Length*4;
			if(i > 0) totalDist += Vector3.Distance(wps[i].transform.position, wps[(i-1)].transform.position);
		}
		// A fresh mesh each call; every consecutive pair of points becomes one quad 8 units wide.
		mesh = new Mesh();
		for(int i = 0; i < pixels.Length; i++){
			if(i > 0) AddLine(mesh, MakeQuad((Vector3)pixels[i-1], (Vector3)pixels[(i)], 8), false);
		}
	}
	
	public void ClearPath(){
		mesh = new Mesh();
	}
	
	public void ResetPath(){
		// A mesh that exists but has no vertices, as ClearPath leaves it, stops here; otherwise
		// the route is rebuilt from the stored endpoints, picking up changed WayPointCanCross
		// results.
		if(mesh && mesh.vertices.Length == 0) return;
		DrawBrokenPath(resetWP1, resetWP2);
	}
	
	public void Draw(){
		// Submits the mesh for the current frame only, which is why AnimLine calls it every frame.
		Graphics.DrawMesh(mesh, transform.localToWorldMatrix, mat, 0);
	}
	
	IEnumerator AnimLine(){
		while(true){
			// Offset moves 0.5 texture widths per real second, so the scroll ignores
			// Time.timeScale.
			mat.SetTextureOffset("_MainTex", new Vector2(-Time.realtimeSinceStartup*0.5f, 0));
			Draw();
			yield return null;
		}
	}
	
	/// <summary>
	/// Corners of a segment of width w. For points with z = 0, Cross(s, e) points along z, and
	/// crossing that with e−s gives an in-plane normal o. If s and e are parallel as vectors, o is
	/// zero and the corners collapse onto the segment.
	/// </summary>
	public Vector3[] MakeQuad(Vector3 s, Vector3 e, float w)
	{
		w /= 2;
		var q = new Vector3[4];
		var z = Vector3.Cross(s, e);
		var o = Vector3.Cross(z, e-s);
		o.Normalize();
		// Local space because Draw renders the mesh with localToWorldMatrix.
		q[0] = transform.InverseTransformPoint(s+(o*w));
		q[1] = transform.InverseTransformPoint(s+(o*-w));
		q[2] = transform.InverseTransformPoint(e+(o*w));
		q[3] = transform.InverseTransformPoint(e+(o*-w));
		return q;
	}
	
	/// <summary>
	/// Appends a quad to m, or with tmp overwrites the last one; an empty mesh always grows.
	/// Colours and UVs are regenerated for the whole mesh on every call.
	/// </summary>
	public void AddLine(Mesh m, Vector3[] quad, bool tmp)
	{
		var startVertices = m.vertices.Length;
		var vs = m.vertices;

		if (!tmp || startVertices == 0)
			vs = resizeVertices(vs, 4); // make space for the new vertices
		else
			startVertices = startVertices - 4; // overwrite the old temporary vertices

		vs[startVertices] 	= quad[0];
		vs[startVertices + 1] 	= quad[1];
		vs[startVertices + 2] 	= quad[2];	
		vs[startVertices + 3] 	= quad[3];

		var startTriangles = m.triangles.Length;
		var ts = m.triangles;

		if (!tmp || startTriangles == 0)
			ts = resizeTraingles(ts, 6); // make space for new triangles
		else // when the current index buffer is a temporary one we go back to override it
			startTriangles = startTriangles - 6;

		// Two triangles per quad, (0,1,2) and (1,3,2), offset by startVertices.
		ts[startTriangles] 	= startVertices;
		ts[startTriangles + 1]	= startVertices + 1;
		ts[startTriangles + 2]	= startVertices + 2;
		ts[startTriangles + 3] 	= startVertices + 1;
		ts[startTriangles + 4]	= startVertices + 3;
		ts[startTriangles + 5]	= startVertices + 2;

		// Vertices are set before triangles so the new indices are already in range when the
		// triangles are assigned.
		m.vertices = vs;
		m.triangles = ts;
		var colors = new Color[vs.Length];
		for (var i = 0; i < colors.Length; i++)
			colors[i] = (i < blockMesh) ? new Color(0f, 1f, 0f, 1f) : new Color(1f, 0f, 0f, 1f);		
		m.colors = colors;
		Vector2[] uvs = new Vector2[]{};
		// Corners get (0,0),(0,1),(1,0),(1,1); with MakeQuad's order u runs along the segment and
		// v across it, so the texture repeats once per quad.
		for (var i = 0; i < vs.Length; i += 4 ){
			uvs = (Vector2[])RuntimeServices.AddArrays(typeof(Vector2), uvs, new Vector2[]{new Vector2(0, 0)});
			uvs = (Vector2[])RuntimeServices.AddArrays(typeof(Vector2), uvs, new Vector2[]{new Vector2(0, 1)});
			uvs = (Vector2[])RuntimeServices.AddArrays(typeof(Vector2), uvs, new Vector2[]{new Vector2(1, 0)});
			uvs = (Vector2[])RuntimeServices.AddArrays(typeof(Vector2), uvs, new Vector2[]{new Vector2(1, 1)});	     
		}
		m.uv = uvs;
	}
	
	/// <summary>
	/// Copy of ovs with ns zeroed slots appended; resizeTraingles does the same for indices.
	/// </summary>
	public Vector3[] resizeVertices (  Vector3[] ovs,   int ns) {
		Vector3[] nvs = new Vector3[ovs.Length + ns];
		for (int i=0; i<ovs.Length; i++) {
			nvs[i] = ovs[i];
		}
		return nvs;
	}
	
	public int[] resizeTraingles ( int[] ovs, int ns) {
		int[] nvs = new int[ovs.Length + ns];
		for (int i=0; i<ovs.Length; i++) {
			nvs[i] = ovs[i];
		}
		return nvs;
	}
	
	public void EnableEditor(bool enable)
	{
		// Switches each waypoint's child named collider together with its circle marker.
		foreach(WayPoint wp in WayPoints){
			if(enable){
				wp.transform.FindChild("collider").active = true;
				AddCircle(wp);
			}else{
				wp.transform.FindChild("collider").active = false;
				DeleteCircle(wp);
			}
		}			
	}
	
	public void AddCircle(WayPoint wp){
		if(!wp) return;
		// A child already named circle means no second marker is made.
		if(wp.transform.FindChild("circle")) return;
		GameObject obj = (GameObject)Resources.Load("Prefabs/Editor/circle", typeof(GameObject));
		var circle = (GameObject)Instantiate(obj);
		circle.name = "circle";
		circle.transform.parent = wp.transform;
		circle.transform.localPosition = new Vector3(0,0,-2);
	}
	
	public void DeleteCircle(WayPoint wp){
		if(!wp) return;
		if(!wp.transform.FindChild("circle")) return;
		Destroy(wp.transform.FindChild("circle").gameObject);
	}
}
