/*
 * A repair icon with a "bw" sprite and a "color" sprite that fade in and out each frame, on top of
 * the bobbing from icons.
 */
using UnityEngine;
using System;

[Serializable]
public class icon_repair_anim : icons {
	
	private tk2dSprite bw;
	private tk2dSprite color;
	
	private bool can_repair = false;
	private bool enaugh_resources = false;
	
	public virtual void Awake() {
		bw = (tk2dSprite)transform.FindChild("bw").GetComponent(typeof(tk2dSprite));
		color = (tk2dSprite)transform.FindChild("color").GetComponent(typeof(tk2dSprite));
	}
	
	public virtual void CanRepair(bool b) {
		can_repair = b;
		show = can_repair;
	}
	
	public virtual void EnaughResources(bool b) {
		enaugh_resources = b;
		show = can_repair;
	}
	
	public override void Update() {
		base.Update();
		
		// Each flag moves its sprite's alpha by 3 per unit of Time2.deltaTime, upward when true
		// and downward when false.
		float c, alpha = bw.color.a+Time2.deltaTime*3*(can_repair?1:-1);
		Color c2 = bw.color; c2.a = alpha; bw.color = c2;
		
		c = Mathf.Clamp(bw.color.a,0,1);
		c2 = bw.color; c2.a = c; bw.color = c2;
		
		alpha = color.color.a+Time2.deltaTime*3*(enaugh_resources?1:-1);
		c2 = color.color; c2.a = alpha; color.color = c2;
		
		// Capping at the bw alpha keeps the color layer from showing brighter than the bw layer;
		// for example, bw 0.3 and color 0.8 give 0.3.
		c = Mathf.Clamp(color.color.a,0,bw.color.a);
		c2 = color.color; c2.a = c; color.color = c2;
		
	}
}
