/*
 * Level-complete window. Show does nothing while a dialogue, cutscene or cinema is running.
 * Otherwise it locks clicks to the window, hides the star backs, resets the time scale and shows
 * the window. When showing ends, the fireworks coroutine starts and, unless Mode is 1, the
 * StarsFly animation plays with as many flying stars as stars allows; starting to hide replays
 * that animation with negative speed. OK opens the map; replay fades out and loads the current
 * level again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class windowWinner : ui_window {
	[NonSerialized]
	static public windowWinner instance;
	/// <summary>
	/// Stars earned. star_fly_1 is always enabled, star_fly_2 only when stars &gt; 1, and
	/// star_fly_3 only when stars &gt; 2; for example, stars = 2 shows the first two.
	/// </summary>
	public int stars;

	public override void Awake () {
		instance = this;
	}

	public override void Start () {
		clickable btn;
		btn = (clickable)transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable));
		btn.OnClick = delegate { Ok(); };
		btn = (clickable)transform.FindChild("window/footer/button_replay").GetComponent(typeof(clickable));
		btn.OnClick = delegate { Restart(); };
	}

	public override void Restart () {
		// Makes the current level the selected one before the fade runs LoadLevel, which opens
		// Loading.
		MapController.instance.selectedLevel = LevelController.instance.LevelName;
		StartCoroutine(fade.instance.In(LoadLevel));
		Hide();
	}

	public override void LoadLevel () {
		Loading.instance.Open();
	}

	public override void Show () {
		/* если показан диалог, тогда пусть сам и открывает это окно
		 */
		if(Dialogue.instance.IsShown()){print("показан диалог. пусть сам и открывает WIN-окно");return;}
		// These returns come before Lock, so clicks stay unlocked and the window stays hidden.
		if(Cutscenes.instance.IsPlaying){print("показана катсцена. пусть сама и закрывает WIN-окно");return;}
		if(CinemaController.instance.IsPlaying){print("показано кино. пусть само и закрывает WIN-окно");return;}

		clickManager.instance.Lock(transform);
		
		Transform star = null;
		// Turns off the "back" child of each of the three star slots before showing.
		star = transform.FindChild("window/content/Stars/1"); star.FindChild("back").active = false;
		star = transform.FindChild("window/content/Stars/2"); star.FindChild("back").active = false;
		star = transform.FindChild("window/content/Stars/3"); star.FindChild("back").active = false;

		// Restores normal time so the animations and the scaled-time WaitForSeconds in FireWorks
		// run at normal speed.
		Time.timeScale = 1f;
		base.Show ();
	}

	public override void Hide () {
		clickManager.instance.Unlock();
		base.Hide ();
	}

	public override void Ok () {
		iUI.instance.MapOpen();
		Hide();
	}

	public override void OnWindowShowBegin () {
	}

	public override void OnWindowShowEnd () {
		StartCoroutine(FireWorks());
		tk2dSprite pp;
		Animation star;
		if(LevelController.instance.Mode != 1) {
			pp = null;
			// preparing animation
			transform.FindChild("window/content/Stars/star_fly_1").active=true;
			// The true argument includes inactive children, so every sprite under the star gets
			// its renderer re-enabled.
			foreach(tk2dSprite p in transform.FindChild("window/content/Stars/star_fly_1").GetComponentsInChildren(typeof(tk2dSprite), true)){ pp = (tk2dSprite)p; pp.renderer.enabled=true; }
			transform.FindChild("window/content/Stars/star_fly_2").active=(instance.stars>1);
			foreach(tk2dSprite p in transform.FindChild("window/content/Stars/star_fly_2").GetComponentsInChildren(typeof(tk2dSprite), true)){ pp = (tk2dSprite)p; pp.renderer.enabled=true; }
			transform.FindChild("window/content/Stars/star_fly_3").active=(instance.stars>2);
			foreach(tk2dSprite p in transform.FindChild("window/content/Stars/star_fly_3").GetComponentsInChildren(typeof(tk2dSprite), true)){ pp = (tk2dSprite)p; pp.renderer.enabled=true; }
			star = transform.FindChild("window/content/Stars").animation;
			// Rewinds and plays forward; OnWindowHideBegin uses speed -1 to run the same clip
			// backwards.
			star["StarsFly"].time = 0;
			star["StarsFly"].speed = 1;
			star.Play("StarsFly");
			
			
			int i=0;
			Component[] particles = star.GetComponentsInChildren(typeof(ParticleSystem),true);
			// Starts every particle system under Stars, including inactive ones.
			for(int mx=particles.Length;(i<mx);++i) ((ParticleSystem)particles[i]).Play();
		}
	}

	public override void OnWindowHideBegin () {
		Animation star = transform.FindChild("window/content/Stars").animation;

		star["StarsFly"].time = 0;
		star["StarsFly"].speed = -1;
		star.Play("StarsFly");
	}

	public override IEnumerator FireWorks () {
		Transform f1 = transform.FindChild("window/fw1");
		Transform f2 = transform.FindChild("window/fw2");
		Transform f3 = transform.FindChild("window/fw3");

		ParticleEmitter p1 = (ParticleEmitter)f1.GetComponent(typeof(ParticleEmitter));
		ParticleEmitter p2 = (ParticleEmitter)f2.GetComponent(typeof(ParticleEmitter));
		ParticleEmitter p3 = (ParticleEmitter)f3.GetComponent(typeof(ParticleEmitter));
		// The first three bursts fire at the emitters' existing positions, one second apart.
		p1.Emit();
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1f);
		p2.Emit();
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1f);
		p3.Emit();
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1f);
		// The count starts at 3 for the opening bursts. The limit is checked only once per frame,
		// before up to three relaunches, so between four and six more bursts happen; for example,
		// 6 can jump to 9 in one frame.
		int fireworkCounter = 3;
		// Runs once per frame until the window starts closing, and then the coroutine ends.
		while(windowState != WindowState.closing){
			if(fireworkCounter < 7) {
				// An emitter is relaunched only after its last burst has no particles left, at a
				// random point within the screen's pixel width and height.
				if (p1.particleCount == 0){
					f1.position = new Vector3( UnityEngine.Random.value * (Screen.width), UnityEngine.Random.value * (Screen.height), -105);	
					p1.Emit();
					bgMusic.inst.playforce("firework");
					fireworkCounter++;
				}
				if (p2.particleCount == 0){
					f2.position = new Vector3( UnityEngine.Random.value * (Screen.width), UnityEngine.Random.value * (Screen.height), -105);	
					p2.Emit();
					bgMusic.inst.playforce("firework");
					fireworkCounter++;
				}
				if (p3.particleCount == 0){
					f3.position = new Vector3( UnityEngine.Random.value * (Screen.width), UnityEngine.Random.value * (Screen.height), -105);	
					p3.Emit();
					bgMusic.inst.playforce("firework");
					fireworkCounter++;
				}
			}
			yield return null; 
		}
	}
}
