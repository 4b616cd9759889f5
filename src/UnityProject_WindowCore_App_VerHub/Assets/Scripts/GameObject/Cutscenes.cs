/*
 * Singleton that coordinates in-level cutscenes. Setting IsPlaying slides iUI's resource, task and
 * timer panels off-screen or back over about one second. Ending a cutscene also runs the win
 * pre-check of Tasks. Play starts the L40 finish coroutine on child "L40", and DialogEvents maps
 * exact dialog id pairs to side effects such as showing a crystal or a gnome attack.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Cutscenes : MonoBehaviour {
	
	[System.NonSerialized]
	public static Cutscenes instance;
	
	public GameObject aerin;
	public GameObject mortess;
	
	public virtual void  Awake ()
	{
		instance = this;
	}
	
	bool _isplaying = false;
	public virtual bool IsPlaying {
		get {
			return _isplaying;
		}
		set {
			_isplaying = value;
			if (_isplaying)
				StartCoroutine(HideUI());
			else {
				StartCoroutine(ShowUI());
				Tasks.instance.PreCheckWin(null);
			}
		}
	}
	
	/// <summary>
	/// Returns true for any scene. Only "L40_finish" triggers anything.
	/// </summary>
	public virtual bool Play(string scene)
	{
		if (scene == "L40_finish") StartCoroutine (((CutscenesEvents)transform.FindChild("L40").GetComponent(typeof(CutscenesEvents))).L40_finish());
		
		return true;
	}
	
	/// <summary>
	/// Matches exact (s, n) pairs, with string.Empty matched literally. For example, ("L08_3_4",
	/// "") shows crystal 1, and ("", "L09_1") plays the gnome attack.
	/// </summary>
	public virtual void DialogEvents (string s, string n)
	{
		if (s == "L08_3_4" && n == string.Empty)
			StartCoroutine(windowCrystall.instance.ShowCrystall(1));
		else if (s == "L30_2" && n == "L30_2_1")
			StartCoroutine(windowCrystall.instance.ShowCrystall(4));
		else if (s == "L36_3" && n == "L36_3_1")
			StartCoroutine(windowCrystall.instance.ShowCrystall(5));
		else if (s == string.Empty && n == "L09_1")
		{
			BlockerGnom bg = (BlockerGnom) LevelController.instance.transform.GetComponentInChildren(typeof(BlockerGnom));
			bg.AttackAnim();
		}
	}

	public virtual IEnumerator ShowUI ()
	{
		tk2dCameraAnchor panel_res = (tk2dCameraAnchor)
			iUI.instance.transform.FindChild("root/resources_panel").GetComponent(typeof(tk2dCameraAnchor));

		tk2dCameraAnchor panel_tsk = (tk2dCameraAnchor)
			iUI.instance.transform.FindChild("root/tasks").GetComponent(typeof(tk2dCameraAnchor));

		tk2dCameraAnchor panel_tmr = (tk2dCameraAnchor)
			iUI.instance.transform.FindChild("root/timer_panel").GetComponent(typeof(tk2dCameraAnchor));
		
		// SmoothStep eases resources y from 100 to 4, tasks x from 300 to 180 and timer x from
		// -100 to -6. It clamps its t, so the frame where tmr passes 1 lands exactly on the end
		// values.
		float tmr = 0;
		
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			
			Vector2 offset_res = panel_res.AnchorOffsetPixels;
			offset_res.y = Mathf.SmoothStep(100, 4, tmr);
			panel_res.AnchorOffsetPixels = offset_res;
			Vector2 offset_tsk = panel_tsk.AnchorOffsetPixels;
			offset_tsk.x = Mathf.SmoothStep(300, 180, tmr);
			panel_tsk.AnchorOffsetPixels = offset_tsk;
			Vector2 offset_tmr = panel_tmr.AnchorOffsetPixels;
			offset_tmr.x = Mathf.SmoothStep(-100, -6, tmr);
			panel_tmr.AnchorOffsetPixels = offset_tmr;
			
			yield return null;
		}
		
		// The achievement check runs only after the panels are back in place.
		Achievements.instance.CheckOriginator();
	}
	
	public virtual IEnumerator HideUI ()
	{
		tk2dCameraAnchor panel_res = (tk2dCameraAnchor)
			iUI.instance.transform.FindChild("root/resources_panel").GetComponent(typeof(tk2dCameraAnchor));

		tk2dCameraAnchor panel_tsk = (tk2dCameraAnchor)
			iUI.instance.transform.FindChild("root/tasks").GetComponent(typeof(tk2dCameraAnchor));

		tk2dCameraAnchor panel_tmr = (tk2dCameraAnchor)
			iUI.instance.transform.FindChild("root/timer_panel").GetComponent(typeof(tk2dCameraAnchor));
		
		float tmr = 0;
		
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			
			Vector2 offset_res = panel_res.AnchorOffsetPixels;
			offset_res.y = Mathf.SmoothStep(4, 100, tmr);
			panel_res.AnchorOffsetPixels = offset_res;
			Vector2 offset_tsk = panel_tsk.AnchorOffsetPixels;
			// Lerping from the panel's current x each frame makes the motion ease out, and the
			// panel reaches 300 once tmr hits 1.
			offset_tsk.x = Mathf.Lerp(panel_tsk.AnchorOffsetPixels.x, 300, tmr);
			panel_tsk.AnchorOffsetPixels = offset_tsk;
			Vector2 offset_tmr = panel_tmr.AnchorOffsetPixels;
			offset_tmr.x = Mathf.SmoothStep(-6, -100, tmr);
			panel_tmr.AnchorOffsetPixels = offset_tmr;
			
			yield return null;
		}
	}
	
	public virtual void  Reset (){
		if (LevelController.instance.LevelName == string.Empty)
			{}
	}
}
