/*
 * Fills and shows the pre-level briefing window, then restores input when it is dismissed. Show
 * locks clicks to this window and writes the localized brief, a numbered goal list from Tasks, and
 * a header with the level number and name. Only after that does it call the base Show. The footer
 * button calls Ok, which hides the window: it plays the level-start music, releases the click lock
 * and re-enables the pause button's collider. BonusIn and BonusOut show and hide an info panel
 * placed over a bonus object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class windowBriffing : ui_window {
	[System.NonSerialized]
	public static windowBriffing instance;
	Transform info;
	
	override public void Awake(){
		instance = this;
	}
	override public void Start(){
		(transform.FindChild("window/footer/button").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Ok(); };
	}
	override public void Show(){
		clickManager.instance.Lock(transform);
		string text = LanguageManager_js.GetText("Brif." + LevelController.instance.LevelName);  
		((transform.FindChild("window/content/brif_text").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh)).text = text;
		((transform.FindChild("window/content/brif_text").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh)).Commit();
		string TasksList = string.Empty;
		int tc = Tasks.instance.GetTasksCount();
		string prefix = LanguageManager_js.GetText("UI.Briffing.goalprefix");
		for (int i = 0; i < tc; i++) {			
			// The "%d" in the localized prefix becomes the 1-based goal number, so task 0 is
			// listed as goal 1.
			TasksList += prefix .Replace( "%d",(i+1).ToString())+ LanguageManager_js .GetText( Tasks.instance.GetTask(i).text)+"\n";
		}
		((transform.FindChild("window/content/goals_text").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh)).text = TasksList;
		((transform.FindChild("window/content/goals_text").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh)).Commit();

		Int32 levelIndex=0;
		try {
			// Characters 1 and 2 of the level name are parsed as the level number; if parsing
			// fails, the exception is printed and 0 is used.
			levelIndex= int.Parse( LevelController.instance.LevelName.Substring(1,2));	
		} catch(Exception ee) {
			print (ee);
		}		

		// Only three-character names get a header; any other name leaves the header unchanged.
		if (LevelController.instance.LevelName.Length == 3) {
			tk2dTextMesh tt= (transform.FindChild("window/header/text").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh);
			tt.text =  LanguageManager_js.GetText("UI.level")+levelIndex+" - "+LanguageManager_js.GetText("LevelName." + LevelController.instance.LevelName);
			tt.Commit();
		}else{
			Debug.LogWarning("не форматный левел");
		}
		base.Show();
	}
	override public void Hide(){
		bgMusic.inst.play("level_start");
		clickManager.instance.Unlock();
		base.Hide();
		(iUI.instance.transform.FindChild("root/pause/collider").GetComponent(typeof(Collider))as Collider).enabled = true;
	}
	override public void Ok(){
		Hide();
	}
	virtual public void BonusIn(GameObject ob){											
		tk2dTextMesh tm = info.FindChild("text").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
		// The object name after its first three characters is a 1-based bonus index, so a suffix
		// of "2" reads Bonuses[1].
		string bi = "bonus_info."+BonusController.instance.Bonuses[(int.Parse(ob.name.Substring(3))-1)].Type;
		tm.text = LanguageManager_js.GetText(bi);
		tm.Commit();
		info.position = info.position = new Vector3(ob.transform.position.x,info.position.y,info.position.z);
		info.active = true;	
	}
	virtual public void BonusOut(GameObject ob){	
		info.active = false;
	}
}
