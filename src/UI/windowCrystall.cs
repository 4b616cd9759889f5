/*
 * Shows collected crystals in a window. ShowCrystall(i) lays out the numbered crystal slots under
 * window/content/crystall/center, opens the window, and flies slot i in from a circle of radius
 * 260. While that happens, PulseCrystal pulses the slot's highlight under rotating sun lights.
 * When the new slot is "5", PulseCrystal then gathers all five crystals into the center and fades
 * in the combined "r" crystal. Each animation loop runs until windowState becomes closed. Start
 * must run before ShowCrystall, since it caches the sunLights that PulseCrystal reparents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityScript.Lang;
using System;

[Serializable]
public class windowCrystall : ui_window
{
	[NonSerialized]
	static public windowCrystall instance;

	private Transform animItem;
	private Transform sunLights;

	public override void Awake()
	{
		// Each Awake overwrites the static reference, so the last window to wake is the one
		// reachable through instance.
		instance = this;
	}


	public override void Start ()
	{
		transform.FindChild("window/footer/button_ok").GetComponent<clickable>().OnClick= delegate { Ok(); };
		// Cached once here. PulseCrystal moves it under whichever sprite is animating and puts it
		// back under the crystall node at the end.
		sunLights = transform.FindChild("window/content/crystall/sunLights");
	}
	
	public override void Ok()
	{
		Hide();
	}
	
	public virtual IEnumerator ShowCrystall(int i)
	{	
		Transform root = transform.FindChild("window/content/crystall/center");
		tk2dSprite rSpr = root.FindChild("r").GetComponent<tk2dSprite>();
		// The combined "r" crystal starts transparent and inactive; only the slot-5 merge in
		// PulseCrystal shows it.
		Color rCol = rSpr.color;
		rCol.a = 0;
		rSpr.color = rCol;
		Transform itemroot = null;
		foreach (Transform t in root)
		{
			if( t.name=="r" ) t.active=false;
			else
			{
				// Every child except "r" must be named by its slot number. For i=3, slots 1 and 2
				// show at full alpha, slot 3 starts at alpha 0 and becomes itemroot, and slots 4
				// and 5 are deactivated.
				int n = UnityBuiltins.parseInt(t.name);
				t.active = (i >= n);
				t.GetChild(0).active = true;
				if( i>=n)
				{
					int a = (i>n)?1:0;
					tk2dSprite s = t.GetChild(0).GetComponent<tk2dSprite>();
					Color col = s.color;
					col.a = a;
					s.color = col;
					tk2dSprite sHL = t.GetChild(0).GetChild(0).GetComponent<tk2dSprite>();
					col = sHL.color;
					col.a = 0;
					sHL.color = col;
					// Some child must be named exactly i, or itemroot stays null for the code
					// below.
					if(i==n) itemroot = t.GetChild(0);
				}
			}
		}
		
		Material mat = root.parent.FindChild("5path").renderer.sharedMaterial;
		// This is the shared material, so the reset reaches every renderer using it. Only a slot-5
		// show later lowers _Radius1 toward 0.
		mat.SetFloat("_Radius1", 1);

		tk2dSprite spr = itemroot.GetComponent<tk2dSprite>();
		tk2dSprite sprHL = itemroot.GetChild(0).GetComponent<tk2dSprite>();
		Show();

		float tmr = 0;
		float z = itemroot.localPosition.z;
		Vector2 posTo = itemroot.localPosition;
		float angle = peltaviaTools.Angle(Vector2.zero,posTo);
		// Converts degrees to radians and starts 260 units out along the slot's direction. With
		// Sin for x and Cos for y, an angle of 0 gives a start of (0,260).
		Vector2 posFrom = new Vector2(Mathf.Sin(angle*3.1415927f/180f)*260,Mathf.Cos(angle*3.1415927f/180f)*260);



		while(windowState != WindowState.opened)yield return 0;

		 StartCoroutine(PulseCrystal(sprHL));
		while (tmr <1 && windowState!=WindowState.closed)
		{
			tmr += Time.deltaTime;
			// Scale shrinks from 2 at tmr=0 to about 0.74 at tmr=1, since 2-1.5*sin(1)≈0.74.
			float scale = 2-(Mathf.Sin(tmr))*1.5f;
			itemroot.localScale = new Vector3(scale,scale,1);
			itemroot.localPosition = new Vector3(scale,scale,1);
			Vector3 euler = itemroot.eulerAngles;
			euler.z = 180-tmr*180;
			itemroot.eulerAngles = euler;
			Vector3 pos = Vector2.Lerp(posFrom, posTo, tmr);
			itemroot.localPosition = new Vector3(pos.x,pos.y,z);

			Color col = spr.color;
			// Alpha reaches full at about tmr=0.33 because of the factor 3.
			col.a = Mathf.Lerp(0,1,tmr*3);
			spr.color = col;

			col = sprHL.color;
			col.a = Mathf.Abs(Mathf.Sin(tmr));
			sprHL.color = col;
			
			yield return 0;
		}
		
		print("- - -");
		
		if( windowState!=WindowState.closed) StartCoroutine(Shake());		

		
		// Snaps to the exact target and zero rotation. At loop exit tmr has passed 1, so euler.z
		// would otherwise be slightly below 0.
		Vector3 lp = itemroot.localPosition;
		lp.x = posTo.x;
		itemroot.localPosition = lp;
		lp = itemroot.localPosition;
		lp.y = posTo.y;
		itemroot.localPosition = lp;
		Vector3 rot = itemroot.eulerAngles;
		rot.z = 0;
		itemroot.eulerAngles = rot;


		tmr = 0;
		while(windowState!=WindowState.closed)
		{
			tmr +=Time.deltaTime*6;
			
			// Idle breathing between scale 0.5 and 0.7. For slot 5 it stops after the first 1/6
			// second, so it does not fight PulseCrystal's merge scaling.
			float scale = 0.6f - Mathf.Sin(tmr)*0.1f;
			if(i != 5 || tmr < 1) itemroot.localScale = new Vector3(scale,scale,1);
			
			// _Radius1 falls from 1 to 0 once tmr*0.07 reaches 1, at tmr≈14.3, about 2.4 seconds.
			if(i == 5) mat.SetFloat("_Radius1",Mathf.Lerp(1f,0,tmr*0.07f));
			yield return 0;
		}


		itemroot.localScale = Vector3.one*0.5f;
		
	}

	public virtual IEnumerator PulseCrystal(tk2dSprite spr)
	{		
		Transform t = spr.transform;
		sunLights.parent = t;
		sunLights.active = true;
		sunLights.localPosition = Vector2.zero;
		sunLights.localScale = Vector2.one;

		// t is the highlight, t.parent the crystal and t.parent.parent the slot, so this tests for
		// the fifth slot.
		bool collect5 = t.parent.parent.name=="5";

		float tmr = 0;
		while(windowState!=WindowState.closed)
		{
			tmr += Time.deltaTime*3;
			float scale = 1 + Mathf.Abs(Mathf.Sin(tmr));
			t.localScale = new Vector3(scale,scale,1);
			Color col = spr.color;
			col.a = 1-Mathf.Abs(Mathf.Sin(tmr));
			spr.color = col;
			Vector3 euler = sunLights.eulerAngles;
			// The rotation uses real time since startup, so it is not tied to this loop's timer.
			euler.z = -Time.realtimeSinceStartup*10;
			sunLights.eulerAngles = euler;
			
			// For slot 5 the pulse ends at tmr>6, about 2 seconds.
			if(collect5 && tmr>6) break;
			yield return 0;
		}




		Color off = spr.color;
		off.a = 0;
		spr.color = off;
		t.localScale = Vector3.one;
		sunLights.active = false;


		if(collect5==false) yield break;
//5 -----------

		int i;
		tmr = 0;
		tk2dSprite crystal = t.parent.parent.parent.FindChild("r").GetComponent<tk2dSprite>();
		tk2dSprite crystalHL = crystal.transform.GetChild(0).GetComponent<tk2dSprite>();

		Transform[] crystals = 
			new Transform[]{
					t.parent.parent.parent.FindChild("1").GetChild(0),
					t.parent.parent.parent.FindChild("2").GetChild(0),
					t.parent.parent.parent.FindChild("3").GetChild(0),
					t.parent.parent.parent.FindChild("4").GetChild(0),
					t.parent.parent.parent.FindChild("5").GetChild(0)
			};

		Vector3[] crystalsPos =
			new Vector3[]{
					crystals[0].localPosition,
					crystals[1].localPosition,
					crystals[2].localPosition,
					crystals[3].localPosition,
					crystals[4].localPosition
			};

		while(windowState!=WindowState.closed)
		{
			tmr += Time.deltaTime*1;

			// During the first second, all five crystals grow from 0.5 to 1 with up to 0.1 random
			// jitter per axis. In the next, each reaches the center after 0.25 s, since the factor
			// is (tmr-1)*4, and holds there until tmr=2.
			if(tmr < 1)
			{
				float scale = Mathf.Lerp(0.5f,1f,tmr);
				for(i=0;i<5;i++) crystals[i].localScale = new Vector3(scale+UnityEngine.Random.value*0.1f, scale+UnityEngine.Random.value*0.1f,1);
			}
			else if(tmr < 2)
			{
				for(i=0;i<5;i++) crystals[i].localPosition = Vector3.Lerp(crystalsPos[i],new Vector3(0,0,crystalsPos[i].z),(tmr-1)*4);
			}
			else
			{
				break;
			}

			yield return 0;
		}






		crystal.active = true;
		Color cc = crystal.color;
		cc.a = 0;
		crystal.color = cc;
		cc = crystalHL.color;
		cc.a = 0;
		crystalHL.color = cc;
		
		sunLights.parent = crystal.transform.parent;
		sunLights.localPosition = Vector3.zero;
		sunLights.localScale = Vector3.one;
		sunLights.active = true;

		tmr = 0;
		while(windowState!=WindowState.closed)
		{
			tmr += Time.deltaTime*1;
			Vector3 euler = sunLights.eulerAngles;
			euler.z = -Time.realtimeSinceStartup*10;
			sunLights.eulerAngles = euler;

			Color col = crystal.color;
			col.a = Mathf.Lerp(0,1,tmr);
			crystal.color = col;
			
			col = crystalHL.color;
			// The highlight pulses up to 0.8 alpha while the combined crystal fades in over one
			// second.
			col.a = Mathf.Abs(Mathf.Sin(tmr) * 0.8f);
			crystalHL.color = col;
			yield return 0;
		}

		// After closing, the slots are restored to their recorded layout and hidden, ready for the
		// next show.
		for(i=0;i<5; ++i)
		{
			crystals[i].localPosition = crystalsPos[i];
			crystals[i].localScale = Vector3.one * 0.5f;
			crystals[i].active = false;
		}

		// This returns sunLights to the crystall node, where Start found it.
		sunLights.parent = crystal.transform.parent.parent;
	}
	


	public override void OnWindowShowEnd()
	{
	}
	
	public override void OnWindowHideEnd()
	{
	}
	
	public override IEnumerator _OnShow()
	{
		Keyframe[] ks = new Keyframe[3];
		// Y rises 500 units at the halfway point and comes back, while x slides in from 3000 units
		// left.
		ks[0] = new Keyframe(0,animItem.localPosition.y); 
		ks[1] = new Keyframe(0.5f,animItem.localPosition.y+500);
		ks[2] = new Keyframe(1,animItem.localPosition.y); 
		AnimationCurve anim = new AnimationCurve (ks);

		animItem.active = true;
		float x = animItem.localPosition.x;
		tk2dSprite spr = animItem.GetComponent<tk2dSprite>();

		float tmr = 0;
		while (tmr <1)
		{
			tmr += Time.deltaTime;
			Color col = spr.color;
			col.a = Mathf.SmoothStep(0,1,tmr);
			spr.color = col;
			Vector3 lp = animItem.localPosition;
			lp.x = Mathf.Lerp(x-3000,x,tmr);
			animItem.localPosition = lp;
			lp = animItem.localPosition;
			lp.y = anim.Evaluate(tmr);
			animItem.localPosition = lp;
			yield return 0;
		}
		
		StartCoroutine(Shake());	
	}
	
	public override IEnumerator Shake()
	{
		Transform w = transform.FindChild("window");	

		float tmr = 0;
		while(tmr < 1)
		{
			tmr += Time.deltaTime*2;
			// The window jolts vertically with amplitude falling from 4 to 0 over half a second,
			// then is reset to the origin.
			float n = Mathf.Sin(tmr*30f)*(4-4*tmr);
			Vector3 lp = w.localPosition;
			lp.y = n;
			w.localPosition = lp;
			
			yield return 0;
		}
		
		w.localPosition = new Vector3(0,0,0);
	}
}
