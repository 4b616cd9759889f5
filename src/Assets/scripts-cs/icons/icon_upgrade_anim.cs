/*
 * An upgrade icon whose "star" sprite fades in while CanUpgrade was last given true and fades out
 * otherwise, besides the bobbing from icons.
 */
using UnityEngine;
using System;

[Serializable]
public class icon_upgrade_anim : icons {
	
	private tk2dSprite star;
	
	private bool can_upgrade = false;
	
	public virtual void Awake() {
		star = (tk2dSprite)transform.FindChild("star").GetComponent(typeof(tk2dSprite));
	}
	
	public virtual void CanUpgrade(bool b) {
		can_upgrade = b;
		show = can_upgrade;
	}
	
	public override void Update() {
		base.Update();
		
		// Alpha changes by 3 per unit of Time2.deltaTime, then is clamped to 0..1 so it rests at
		// either end.
		float alpha = star.color.a+Time2.deltaTime*3*(can_upgrade?1:-1);
		Color c2 = star.color; c2.a = alpha; star.color = c2;
		
		float c = Mathf.Clamp(star.color.a,0,1);
		c2 = star.color; c2.a = c; star.color = c2;
		
	}
}
