/*
 * Keeps per-player achievement progress in Scores, keyed by the active user's name, and runs the
 * achievements screen. Most Check methods either bump a counter or read a stored total, place it
 * in one of three threshold brackets and, when the stored level changes, start an unlock
 * animation. Names queued with AddUnlock are read by ResetFigures when the screen opens through
 * OpenFromMap: it plays FirstAnim for each queued figure, plays the door sequence if Originator is
 * queued, and then clears the queue. Hovering a figure (BoxIn, then BoxOut) fills the info panel
 * and pulses a highlight, and the HL field is what ends each pulse loop. Most methods index Scores
 * directly, so the active user needs an entry, which Reset creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

 [System.Serializable]

 

public class Achievements : MonoBehaviour 
{
	
	[System.NonSerialized]
	public static Achievements instance;
	/// <summary>
	/// When true, OpenFromMap returns at once and the screen does not open.
	/// </summary>
	public bool AchievementsBlock = false;
	[DoNotSerialize]
	public Dictionary<string , AchievementScores > Scores = new Dictionary<string, AchievementScores>();
	
	private Transform back;
	private Transform info;
	/// <summary>
	/// Highlight sprite that is pulsing now. StartHL keeps looping only while this still equals its
	/// argument, so setting it to null or to another sprite ends that loop.
	/// </summary>
	private tk2dSprite HL;
	private Transform btnMenu;
	/// <summary>
	/// Prefab created once per newly unlocked figure; it must carry a ParticleEmitter.
	/// </summary>
	public GameObject fw;
	
	/// <summary>
	/// Sets each figure's alpha from the unlock queue and the stored level, then starts the unlock
	/// effects. Because the queue is cleared at the end, a second call, such as the one from
	/// BoxOut, does not replay them.
	/// </summary>
	public void ResetFigures(){
		Transform a = back.FindChild("a");
		
		foreach(Transform t in a){
			// Children of back/a that have no children of their own are left untouched.
			if(t.childCount == 0)continue;
			
			bool unlock = peltaviaTools.Contains(stack, t.name);
			
			Color col = t.GetComponent<tk2dSprite>().color;
			// A queued figure starts at .5 and FirstAnim then takes it to 1. Otherwise level 0
			// gives .3 and any other level gives 1, so a Collector at level 2 that is not queued
			// shows at 1.
			col.a = unlock? .5f : ((GetAchievementLevel(t.name) == 0)? .3f:1);
			t.GetComponent<tk2dSprite>().color = col;
			
			if(unlock){
				StartCoroutine(FirstAnim(t.name));
				
				ParticleEmitter pe = (Instantiate(fw) as GameObject).GetComponent<ParticleEmitter>();
				// The burst is centred on the figure's box collider and destroyed after one
				// second.
				pe.transform.position = back.FindChild("a/" + t.name + "/box").collider.bounds.center;
				pe.emit = true;
				Destroy(pe.gameObject, 1);
			}
		}
		
		var cur = Scores[Players.instance.ActiveUser.name];
		
		// When Originator is queued, UnlockDoor handles the open and locked sprites; otherwise
		// they are switched at once from the stored level.
		if(peltaviaTools.Contains(stack, "Originator")){
			StartCoroutine(UnlockDoor());
		}else{
			a.FindChild("Originator").active = (cur.Originator != 0);
			a.FindChild("Originator_Locked").active = (cur.Originator == 0);
		}
		
		ClearUnlock();
	}
	
	/// <summary>
	/// Runs three phases of about one second each: the hole fades in to .9 alpha, the open and
	/// locked sprites crossfade while the door sound plays, and the hole fades out. Mathf.Lerp
	/// clamps its factor, so overshooting 1 on the last frame is harmless.
	/// </summary>
	public IEnumerator UnlockDoor(){
		tk2dSlicedSprite hole	 = back.FindChild("hole").GetComponent<tk2dSlicedSprite>();
		
		tk2dSprite open = back.FindChild("a/Originator").GetComponent<tk2dSprite>();
		tk2dSprite close = back.FindChild("a/Originator_Locked").GetComponent<tk2dSprite>();
		open.active = close.active = hole.active = true;
		
		float tmr = 0;
		while(tmr < 1){
			tmr += Time.deltaTime * (1/1f);
			
			Color holeColor = hole.color;
			holeColor.a = Mathf.Lerp(0, .9f, tmr);
			hole.color = holeColor;
			
			yield return null;
		}
		
		tmr = 0;	
		bgMusic.inst.play("opendoor");
		while(tmr < 1){
			tmr += Time.deltaTime;
			
			Color openColor = open.color;
			openColor.a = Mathf.Lerp(0, 1, tmr);
			open.color = openColor;
			
			Color closeColor = close.color;
			closeColor.a = Mathf.Lerp(1, 0, tmr);
			close.color = closeColor;
			
			yield return null;
		}
		
		tmr = 0;
		while(tmr < 1){
			tmr += Time.deltaTime * (1/1f);
			
			Color holeColor = hole.color;
			holeColor.a = Mathf.Lerp(.9f, 0, tmr);
			hole.color = holeColor;
			
			yield return null;
		}
		
		// The fades leave both door sprites active, so the final states are set here explicitly
		// before the highlight sweep starts.
		open.active = true;
		close.active = false;		
		hole.active = false;
		
		StartCoroutine(HighLightAll());
	}
		
	/// <summary>
	/// tmr grows by .25 per second, so the sweep lasts about four seconds. |sin(tmr·2π)| peaks
	/// twice in that time: figures swing between .2 and 1 alpha and highlights between 0 and .5. At
	/// the end figures are set to .2 and highlights to 0.
	/// </summary>
	public IEnumerator HighLightAll(){
		bgMusic.inst.play("achivment");
		
		// UnityScript Array holds untyped items, which is why each element is cast back to
		// tk2dSprite below.
		var achives = new Array();
		var achivesHL = new Array();
		
		foreach(Transform t in back.FindChild("a")){
			if(t.childCount == 0)continue;
			achives.Add(t.GetComponent<tk2dSprite>());
			achivesHL.Add(t.FindChild("HL").GetComponent<tk2dSprite>());
		}
		
		tk2dSprite spr = null;
		float tmr = 0;
		Color col;
		while(tmr < 1){
			tmr += Time.deltaTime * .25f/1;
			
			foreach(var hl in achives){
				spr = hl as tk2dSprite;
				col = spr.color;
				col.a = .2f + Mathf.Abs(Mathf.Sin(tmr*2*3.1415927f)) * .8f;
				spr.color = col;
			}			
			
			foreach(var id in achivesHL){
				spr = id as tk2dSprite;
				col = spr.color;
				col.a = Mathf.Abs(Mathf.Sin(tmr*2*3.1415927f)) * .5f;
				spr.color = col;
			}
			
			yield return null;
		}
		
		foreach(var or in achives){
			spr = or as tk2dSprite;
			col = spr.color;
			col.a = .2f;
			spr.color = col;
		}			
		
		foreach(var yy in achivesHL){
			spr = yy as tk2dSprite;
			col = spr.color;
			col.a = 0;
			spr.color = col;
		}
	}

	
	/// <summary>
	/// Maps an achievement name to the active user's stored level. An unknown name prints a message
	/// and returns 0, and a missing user entry is created, all zeros, through Reset.
	/// </summary>
	public int GetAchievementLevel(string s){
		if(!Scores.ContainsKey(Players.instance.ActiveUser.name))Reset();
		
		var cur = Scores[Players.instance.ActiveUser.name];
		
		if(s == "Winner")
			return cur.Winner;
		if(s == "Excellence")
			return cur.Excellence;
		if(s == "Collector")
			return cur.Collector;
		if(s == "Richman")
			return cur.Richman;
		if(s == "Waterboy")
			return cur.Waterboy;
		if(s == "Woodcutter")
			return cur.Woodcutter;
		if(s == "Wizard")
			return cur.Wizard;
		if(s == "Repairman")
			return cur.Repairman;
		if(s == "Originator")
			return cur.Originator;
		if(s == "Modernizer")
			return cur.Modernizer;
		if(s == "ForestSavior")
			return cur.ForestSavior;
		if(s == "Traveler")
			return cur.Traveler;
		if(s == "Hero")
			return cur.Hero;
		
		print("not found: " + s);
		return 0;
	}
	
	
	// CHECK ACHIEVEMNTS
	public void CheckWinner(){
		// Winner needs at least one star on every location. When LocationCount is 0 the loop never
		// runs and the condition holds.
		var cur = Scores[Players.instance.ActiveUser.name];
		
		var map = MapController.instance;
		var st = 1;
		
		for(var i=0; i<map.LocationCount; i++){
			if(map.Locations[i].stars == 0){
				st = 0;
				break;
			}
		}
		
		if(st == 1 && cur.Winner != 1){
			cur.Winner = 1;
		
			StartCoroutine(UIAnim.instance.AchievementUnlock("Winner",1));
		}
		
		// Traveler is checked after every Winner check, whether or not Winner unlocked.
		CheckTraveler();
	}
	
	public void CheckExcellence(){
		// Excellence needs exactly 3 stars on every location.
		var cur = Scores[Players.instance.ActiveUser.name];
		
		var map = MapController.instance;
		var st = 1;
		
		for(var i=0; i<map.LocationCount; i++){
			if(map.Locations[i].stars != 3){
				st = 0;
				break;
			}
		}
		
		if(st == 1 && cur.Excellence != 1){
			cur.Excellence = 1;
			
			StartCoroutine(UIAnim.instance.AchievementUnlock("Excellence",1));
		}
	}
	
	public void CheckCollector(){
		var cur = Scores[Players.instance.ActiveUser.name];
		
		// Thresholds apply to resources[1]: 300–699 gives level 1, 700–1499 level 2, and 1500 or
		// more level 3. For example, 800 gives level 2. Below 300 nothing changes. The level
		// follows the current bracket, so a total that drops back sets the lower level and replays
		// that level's unlock.
		var vals = new int[]{300, 700, 1500};
		
		if(vals[0] <= cur.resources[1] && cur.resources[1] < vals[1]){
			if(cur.Collector != 1){
				cur.Collector = 1;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Collector",1));
			}
		}else if(vals[1] <= cur.resources[1] && cur.resources[1] < vals[2]){
			if(cur.Collector != 2){
				cur.Collector = 2;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Collector",2));
			}
		}else if(vals[2] <= cur.resources[1] && cur.Collector != 3){
			cur.Collector = 3;
			StartCoroutine(UIAnim.instance.AchievementUnlock("Collector",3));
		}
	}
	
	public void CheckRichman(){
		var cur = Scores[Players.instance.ActiveUser.name];
		// Same bracket scheme on resources[2]: 500, 1000, 2000.
		var vals = new int[]{500, 1000, 2000};
		
		if(vals[0] <= cur.resources[2] && cur.resources[2] < vals[1]){
			if(cur.Richman != 1){
				cur.Richman = 1;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Richman", 1));
			}
		}else if(vals[1] <= cur.resources[2] && cur.resources[2] < vals[2]){
			if(cur.Richman != 2){
				cur.Richman = 2;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Richman",2));
			}
		}else if(vals[2] <= cur.resources[2] && cur.Richman != 3){
			cur.Richman = 3;
			StartCoroutine(UIAnim.instance.AchievementUnlock("Richman",3));
		}
	}
	
	public void CheckWaterboy(){
		var cur = Scores[Players.instance.ActiveUser.name];
		// Same bracket scheme on resources[3]: 400, 800, 1800.
		var vals = new int[]{400, 800, 1800};
		
		if(vals[0] <= cur.resources[3] && cur.resources[3] < vals[1]){
			if(cur.Waterboy != 1){
				cur.Waterboy = 1;
				
				StartCoroutine(UIAnim.instance.AchievementUnlock("Waterboy",1));
			}
		}else if(vals[1] <= cur.resources[3] && cur.resources[3] < vals[2]){
			if(cur.Waterboy != 2){
				cur.Waterboy = 2;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Waterboy",2));
			}
		}else if(vals[2] <= cur.resources[3] && cur.Waterboy != 3){
			cur.Waterboy = 3;
			StartCoroutine(UIAnim.instance.AchievementUnlock("Waterboy",3));
		}
	}
	
	public void CheckWoodcutter(){
		var cur = Scores[Players.instance.ActiveUser.name];
		// Same bracket scheme on resources[0]: 200, 1000, 2000.
		var vals = new int[]{200, 1000, 2000};
		
		if(vals[0] <= cur.resources[0] && cur.resources[0] < vals[1]){
			if(cur.Woodcutter != 1){
				cur.Woodcutter = 1;
				
				StartCoroutine(UIAnim.instance.AchievementUnlock("Woodcutter",1));
			}
		}else if(vals[1] <= cur.resources[0] && cur.resources[0] < vals[2]){
			if(cur.Woodcutter != 2){
				cur.Woodcutter = 2;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Woodcutter",2));
			}
		}else if(vals[2] <= cur.resources[0] && cur.Woodcutter != 3){
			cur.Woodcutter = 3;
			StartCoroutine(UIAnim.instance.AchievementUnlock("Woodcutter",3));
		}
	}
	
	public void CheckWizard(){
		var cur = Scores[Players.instance.ActiveUser.name];
		
		// Each call counts one event before bracketing, so the 50th call reaches level 1, the
		// 150th level 2 and the 200th level 3.
		var vals = new int[]{50, 150, 200};
		
		cur.wizard ++;
		if(vals[0] <= cur.wizard && cur.wizard < vals[1]){
			if(cur.Wizard != 1){
				cur.Wizard = 1;
				
				StartCoroutine(UIAnim.instance.AchievementUnlock("Wizard",1));
			}
		}else if(vals[1] <= cur.wizard && cur.wizard < vals[2]){
			if(cur.Wizard != 2){
				cur.Wizard = 2;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Wizard",2));
			}
		}else if(vals[2] <= cur.wizard && cur.Wizard != 3){
			cur.Wizard = 3;
			StartCoroutine(UIAnim.instance.AchievementUnlock("Wizard",3));
		}
	}
	
	public void CheckRepairman(){
		var cur = Scores[Players.instance.ActiveUser.name];
		
		// Counts one event per call; level 1 starts at 300, level 2 at 500 and level 3 at 750.
		var vals = new int[]{300, 500, 750};
		
		cur.repairman ++;
		if(vals[0] <= cur.repairman && cur.repairman < vals[1]){
			if(cur.Repairman != 1){
				cur.Repairman = 1;
				
				StartCoroutine(UIAnim.instance.AchievementUnlock("Repairman",1));
			}
		}else if(vals[1] <= cur.repairman && cur.repairman < vals[2]){
			if(cur.Repairman != 2){
				cur.Repairman = 2;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Repairman",2));
			}
		}else if(vals[2] <= cur.repairman && cur.Repairman != 3){
			cur.Repairman = 3;
			StartCoroutine(UIAnim.instance.AchievementUnlock("Repairman",3));
		}
	}
	
	public void CheckOriginator(){
		var cur = Scores[Players.instance.ActiveUser.name];
		
		// Single-level achievement: only the first call sets it and animates.
		if(cur.Originator != 1){
			cur.Originator = 1;
			
			StartCoroutine(UIAnim.instance.AchievementUnlock("Originator",1));
		}
	}
	
	public void CheckModernizer(){
		var cur = Scores[Players.instance.ActiveUser.name];
		
		// Counts one event per call with thresholds 250, 500 and 700.
		var vals = new int[]{250, 500, 700};
		
		cur.modernizer ++;
		if(vals[0] <= cur.modernizer && cur.modernizer < vals[1]){
			if(cur.Modernizer != 1){
				cur.Modernizer = 1;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Modernizer",1));
			}
		}else if(vals[1] <= cur.modernizer && cur.modernizer < vals[2]){
			if(cur.Modernizer != 2){
				cur.Modernizer = 2;
				StartCoroutine(UIAnim.instance.AchievementUnlock("Modernizer",2));
			}
		}else if(vals[2] <= cur.modernizer && cur.Modernizer != 3){
			cur.Modernizer = 3;
			StartCoroutine(UIAnim.instance.AchievementUnlock("Modernizer",3));
		}
	}
	
	public void CheckForestSavior(){
		var cur = Scores[Players.instance.ActiveUser.name];
		
		// Counts one event per call with thresholds 25, 50 and 70.
		var vals = new int[]{25, 50, 70};
		
		cur.forest ++;
		
		
		if(vals[0] <= cur.forest && cur.forest < vals[1]){
			if(cur.ForestSavior != 1){
				cur.ForestSavior = 1;
				StartCoroutine(UIAnim.instance.AchievementUnlock("ForestSavior",1));
			}
		}else if(vals[1] <= cur.forest && cur.forest < vals[2]){
			if(cur.ForestSavior != 2){
				cur.ForestSavior = 2;
				StartCoroutine(UIAnim.instance.AchievementUnlock("ForestSavior",2));
			}
		}else if(vals[2] <= cur.forest && cur.ForestSavior != 3){
			cur.ForestSavior = 3;
			StartCoroutine(UIAnim.instance.AchievementUnlock("ForestSavior",3));
		}
	}
	
	public void CheckTraveler(){
		var cur = Scores[Players.instance.ActiveUser.name];
		
		var map = MapController.instance;
		var st = 1;
		
		// Only the first LocationCount/2+1 locations need a star; with 10 locations that is
		// indexes 0 to 5. The level is stored and printed, with no unlock animation.
		for(var i=0; i<map.LocationCount/2+1; i++){
			if(map.Locations[i].stars == 0){
				st = 0;
				break;
			}
		}
		
		if(st == 1 && cur.Traveler != 1){
			cur.Traveler = 1;
			
			print("Traveler");
		}
	}
	
	public void CheckHero(){
		var cur = Scores[Players.instance.ActiveUser.name];
		
		// Counts one event per call with thresholds 25, 50 and 75; each level change is only
		// printed, not animated.
		var vals = new int[]{25, 50, 75};
		
		cur.hero ++;
		if(vals[0] <= cur.hero && cur.hero < vals[1]){
			if(cur.Hero != 1){
				cur.Hero = 1;
				print("Hero #1");
			}
		}else if(vals[1] <= cur.hero && cur.hero < vals[2]){
			if(cur.Hero != 2){
				cur.Hero = 2;
				print("Hero #2");
			}
		}else if(vals[2] <= cur.hero && cur.Hero != 3){
			cur.Hero = 3;
			print("Hero #3");
		}
	}
	
	public void IncResources(int[] inc){
		// inc must have at least four elements, which are added position by position. A null or
		// empty resources array is first replaced by four zeros, which is also what the four
		// resource checks that follow need.
		var cur = Scores[Players.instance.ActiveUser.name];
		if(cur.resources == null)cur.resources = new int[4];
		if(cur.resources.Length == 0)cur.resources = new int[4];
		
		cur.resources[0] += inc[0];
		cur.resources[1] += inc[1];
		cur.resources[2] += inc[2];
		cur.resources[3] += inc[3];
		
		CheckCollector();
		CheckRichman();
		CheckWaterboy();
		CheckWoodcutter();
	}
	
	
	
	public void Awake(){
		// Cached child transforms; BoxIn, FirstAnim and OpenFromMap rely on back/info and
		// back/btnMenu existing.
		instance = this;
		
		back 		= transform.FindChild("back");
		info 		= transform.FindChild("back/info");
		btnMenu		= transform.FindChild("back/btnMenu");
	}
	
	public void Start () {
		// Starts loading players as a coroutine, loads the records table, then opens the main
		// menu.
		StartCoroutine(Players.instance.LoadXml());
		
		windowTableOfRecords.instance.LoadXml();
		
		MenuController.instance.Open();
	}	
	
	public void Reset(){
		// Zeros every counter and level of the active user only, creating the entry first if
		// needed; other players' entries are left alone.
		if(!Scores.ContainsKey(Players.instance.ActiveUser.name))
			Scores.Add(Players.instance.ActiveUser.name, new AchievementScores());
		
		var cur = Scores[Players.instance.ActiveUser.name];
		
		cur.resources = new int[4];
		cur.wizard = 0;
		cur.repairman = 0;
		cur.modernizer = 0;
		cur.forest = 0;
		cur.hero = 0;
		
		cur.Winner = 0;
		cur.Excellence = 0;
		cur.Collector = 0;
		cur.Richman = 0;
		cur.Waterboy = 0;
		cur.Woodcutter = 0;
		cur.Wizard = 0;
		cur.Repairman = 0;
		cur.Originator = 0;
		cur.Modernizer = 0;
		cur.ForestSavior = 0;
		cur.Traveler = 0;
		cur.Hero = 0;
	}
	
	// FILL BOXIN INFO
	
	public void BoxIn(GameObject ob){
		// ob is a child of a figure, and the figure's name serves as both the Scores key and the
		// base of the localisation keys "Achievements.<name>" and "Achievements.<name>_desc".
		var name = ob.transform.parent.name;
		tk2dTextMesh tm = null;
		
		tm = info.FindChild("header").GetComponent<tk2dTextMesh>();
		tm.text = LanguageManager_js.GetText("Achievements." + name);
		tm.Commit();
		
		tm = info.FindChild("description").GetComponent<tk2dTextMesh>();
		tm.text = LanguageManager_js.GetText("Achievements." + ob.transform.parent.name + "_desc");
		tm.Commit();
		
		var lvl = GetAchievementLevel(name);
		
		var tr0 = info.FindChild("back/Copper");
		var tr1 = info.FindChild("back/Silver");
		var tr2 = info.FindChild("back/Gold");
		
		// Medals show cumulatively: level 2 shows copper and silver, and level 0 hides all three.
		tr0.active = (lvl > 0);
		tr1.active = (lvl > 1);
		tr2.active = (lvl > 2);
		
		
		// X layout per level: level 1 puts copper at 0; level 2 puts copper at -35 and silver at
		// 35; level 3 puts copper at -45, silver at 45 and gold at 0.
		var pos = (lvl == 1)? 0:((lvl == 2)? -35:-45);
		var vp = tr0.localPosition;
		vp.x = pos;
		tr0.localPosition = vp;
		
		pos = (lvl == 2)? 35:45;
		vp = tr1.localPosition;
		vp.x = pos;
		tr1.localPosition = vp;
		
		pos = 0;
		vp = tr2.localPosition;
		vp.x = pos;
		tr2.localPosition = vp;
		
		
		// The panel is moved to the figure's infopos anchor, then its local z is forced to -20
		// whatever the anchor's depth.
		info.position = ob.transform.parent.FindChild("infopos").position;		
		var z = -20;
		
		vp = info.localPosition;
		vp.z = z;
		info.localPosition = vp;
		info.active = true;
		
		// HL must be assigned before StartHL begins, because that loop runs only while HL matches;
		// a later BoxIn on another figure ends this loop.
		HL = ob.transform.parent.FindChild("HL").GetComponent<tk2dSprite>();
		StartCoroutine(StartHL(HL));
	}
	
	public void BoxOut(GameObject ob){
		// Hides the panel, restores figure alphas through ResetFigures, and fades the highlight
		// out.
		info.active = false;
		ResetFigures();
		StartCoroutine(StopHL(HL));
	}
	
	public IEnumerator StartHL(tk2dSprite spr){
		// tmr starts at 1.5, where sin(1.5π) = -1, so the highlight alpha starts at 0 and then
		// swings between 0 and .4 every two seconds. Meanwhile the figure fades up toward 1 at 2
		// per second.
		var spr2 = spr.transform.parent.GetComponent<tk2dSprite>();
		var a2 = spr2.color.a;
		float tmr = 1.5f;
		
		while(HL == spr){
			tmr += Time.deltaTime;
		
			Color col = spr.color;
			col.a = .2f + Mathf.Sin(tmr*Mathf.PI)*.2f;
			spr.color = col;
			
			a2 = Mathf.Clamp(a2 + Time.deltaTime*2, 0, 1);
			Color col2 = spr2.color;
			col2.a = a2;
			spr2.color = col2;
			
			yield return null;
		}
	}
	
	public IEnumerator StopHL(tk2dSprite spr){
		var spr2 = spr.transform.parent.GetComponent<tk2dSprite>();
		// The figure settles at .3 when still locked (level 0) and at 1 otherwise. Clearing HL
		// right away stops the StartHL loop for this sprite.
		var min = (GetAchievementLevel(spr2.name) == 0)? .3f:1;
		
		HL = null;
		
		var a = spr.color.a;
		var a2 = spr2.color.a;
		// Both alphas fall at 1 per second until the highlight reaches 0 and the figure reaches
		// its floor; a figure already below the floor is clamped up to it on the first frame.
		while(a > 0 || a2 > min){
			a = Mathf.Clamp(a - Time.deltaTime*1, 0, 1);
			Color col = spr.color;
			col.a = a;
			spr.color = col;
			
			a2 = Mathf.Clamp(a2 - Time.deltaTime*1, min, 1);
			Color col2 = spr2.color;
			col2.a = a2;
			spr2.color = col2;
			
			yield return null;
		}
	}
	
	public void Update(){}
		
	public void OpenFromMenu(){
		
	}
	
	
	public void OpenFromMap(){
		if(AchievementsBlock) return;
		
		// Rebinds the screen's menu button so it leads back to the map.
		btnMenu.FindChild("box").GetComponent<clickable>().OnClick = delegate { MapOpen(); };
		
		transform.GetChild(0).active = true;
		ResetFigures();
		
		bgMusic.inst.play("music_mainmenu",true);
	}
	
	public void MenuOpen(){
		// The fade runs first and then calls _MenuOpen, which closes this screen and opens the
		// menu; MapOpen does the same for the map.
		StartCoroutine(fade.instance.In(_MenuOpen));
	}
	
	public void MapOpen(){
		StartCoroutine(fade.instance.In(_MapOpen));
	}
	
	public void _MenuOpen(){
		Close();
		MenuController.instance.Open();
	}
	
	public void _MapOpen(){
		Close();
		MapController.instance.Open();
	}
	
	public void Close(){
		// The first child is the screen root that OpenFromMap shows.
		transform.GetChild(0).active = false;
	}
	
	
	
	// UNLOCK WAY
	
	private Array stack = new Array();
	
	/// <summary>
	/// Duplicates are allowed; ResetFigures only tests membership for each figure, so a name queued
	/// twice still plays once.
	/// </summary>
	public void AddUnlock(string s){
		stack.Add(s);
	}
	
	public void ClearUnlock(){
		stack.Clear();
	}
	
	/// <summary>
	/// True while any unlock is queued.
	/// </summary>
	public bool FullUnllock(){
		return stack.length > 0;
	}
	
	// ANIMS
	
	public IEnumerator FirstAnim(string s){
		// peltaviaTools.Lock is held for the whole animation and released at the end. The info
		// panel is filled and placed as in BoxIn and is left shown afterward.
		peltaviaTools.Lock(true);
		
		bgMusic.inst.play("achivment");
		
		var spr1 = back.FindChild("a/"+s).GetComponent<tk2dSprite>();
		var spr2 = spr1.transform.FindChild("HL").GetComponent<tk2dSprite>();
		
		tk2dTextMesh tm = null;
		
		tm = info.FindChild("header").GetComponent<tk2dTextMesh>();
		tm.text = LanguageManager_js.GetText("Achievements." + s);
		tm.Commit();
		
		tm = info.FindChild("description").GetComponent<tk2dTextMesh>();
		tm.text = LanguageManager_js.GetText("Achievements." + s + "_desc");
		tm.Commit();
		
		info.position = spr1.transform.FindChild("infopos").position;		
		var z = -20;
		
		var vp = info.localPosition;
		vp.z = z;
		info.localPosition = vp;
		info.active = true;
		
		
		////////// ANAM PART
		
		float tmr = 0;
		Color col1;
		Color col2;
		// The figure fades in at 2 per second, about half a second, while its highlight is held at
		// 0.
		while(tmr < 1){
			tmr += Time.deltaTime * 2;
			
			col1 = spr1.color;
			col1.a = Mathf.Clamp(tmr, 0, 1);
			spr1.color = col1;
			
			col2 = spr2.color;
			col2.a = 0;
			spr2.color = col2;
			
			yield return null;
		}
		
		tmr = 0;
		// tmr runs to 2π at 3 per second, about 2.1 seconds, and |sin| gives two highlight pulses
		// before the final alphas, 1 for the figure and 0 for the highlight, are set.
		while(tmr < Mathf.PI*2){
			tmr += Time.deltaTime * 3;
			
			col2 = spr2.color;
			col2.a = Mathf.Abs( Mathf.Sin(tmr) );
			spr2.color = col2;
			
			yield return null;
		}
		
		col1 = spr1.color;
		col1.a = 1;
		spr1.color = col1;
		
		col2 = spr2.color;
		col2.a = 0;
		spr2.color = col2;
		
		peltaviaTools.Lock(false);
	}
	
}
