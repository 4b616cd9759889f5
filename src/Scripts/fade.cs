/*
 * Full-screen black sprite that fades to opaque and back again. `In` raises alpha at 2 per second
 * (about half a second), runs the callback while the screen is covered, then starts `Out`, which
 * fades back and hides the renderer. `fading` is true whenever the renderer is enabled, and
 * `clickManager` uses it to block input. `state` is 0 when idle, 1 while fading in and 2 while
 * fading out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class fade : MonoBehaviour {
	[System.NonSerialized]
	public static fade instance;
	public void Awake() {
		instance = this;
		renderer.enabled = false;
		spr = GetComponent(typeof(tk2dSlicedSprite)) as tk2dSlicedSprite;
		// Sized to the screen in pixels, and resized again in `In` and `Out`.
		spr.dimensions = new Vector2(Screen.width, Screen.height);
	}
	
	float tmr = 0;
	
	
	
	tk2dSlicedSprite spr;
	public float progress;
	
	public int state = 0;

	public delegate void del();
	
	public IEnumerator In(del f) {
		this.spr.dimensions = new Vector2(Screen.width, Screen.height);
		renderer.enabled = true;
		
		tk2dSlicedSprite spr = GetComponent(typeof(tk2dSlicedSprite)) as tk2dSlicedSprite;
		tmr = 0;
		state = 1;
		while(tmr < 1) {
			tmr += Time2.deltaTime * 2;
			spr.color = new Color(0,0,0, tmr);
			progress = tmr * 100;
			yield return null;
		}
		// `Out` waits until `progress` is exactly 100, so started from here it proceeds at once.
		progress = 100;
		if(f != null) f();
		StartCoroutine(Out());
	}

	public IEnumerator Out() {
		this.spr.dimensions = new Vector2(Screen.width, Screen.height);
		while(progress != 100)
			yield return null;
		state = 2;
		tk2dSlicedSprite spr = GetComponent(typeof(tk2dSlicedSprite)) as tk2dSlicedSprite;
		tmr = 0;
		while(tmr < 1) {
			tmr += Time2.deltaTime * 2;
			spr.color = new Color(0,0,0, 1-tmr);
			yield return null;
		}
		renderer.enabled = false;
		state = 0;
	}
		
	public bool fading {
		get { return renderer.enabled; }
	}	
}
