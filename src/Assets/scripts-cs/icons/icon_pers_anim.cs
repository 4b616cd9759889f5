/*
 * Controls a character icon built from child sprites that Awake finds by name before it applies
 * the home look. SetHomeIcon shows the circle and halves the gryphon sprite's scale. SetTargetIcon
 * hides the circle, restores full scale and deactivates the component. The character and avatar
 * setters only switch a child on and never off, so calling several leaves several visible. Hide
 * and Show toggle activation, then ask iUI.instance to rearrange the icons of the Building found
 * on this transform's grandparent.
 */
using UnityEngine;
using System;

[Serializable]
public class icon_pers_anim : MonoBehaviour {
	
	private Transform a;
	private Transform g;
	private Transform g_a;
	private Transform a_a;
	private Transform w_a;
	private Transform h_a;
	private Transform c;
	private Transform s;

	public void Awake() {
		c = transform.FindChild("circle");
		a = transform.FindChild("aerin");
		
		g = transform.FindChild("gryphon");
		
		g_a = transform.FindChild("gryphon_avatar");
		a_a = transform.FindChild("aerin_avatar");
		w_a = transform.FindChild("worker_avatar");
		h_a = transform.FindChild("healer_avatar");
		
		SetHomeIcon();
	}
	
	public virtual void SetHomeIcon() {
		c.active = true;
		((tk2dSprite)g.GetComponent(typeof(tk2dSprite))).scale = new Vector3(0.5f,0.5f,1);
	}
	
	public virtual void SetTargetIcon() {
		c.active = false;
		((tk2dSprite)g.GetComponent(typeof(tk2dSprite))).scale = new Vector3(1,1,1);
		this.active = false;
	}
	
	public virtual void SetAerin() {
		a.active = true;
	}
	
	public virtual void SetHealer() {
		g.active = true;
	}
	
	public virtual void SetGryphon() {
		g.active = true;
	}
	
	public virtual void SetGryphonAvatar() {
		g_a.active = true;
	}
	
	public virtual void SetHealerAvatar() {
		h_a.active = true;
	}
	
	public virtual void SetAerinAvatar() {
		a_a.active = true;
	}
	
	public virtual void SetWorkerAvatar() {
		w_a.active = true;
	}
	
	public virtual void Hide() {
		this.active = false;
		iUI.instance.IconRearrange((Building)this.transform.parent.parent.GetComponent(typeof(Building)));
	}
	
	public virtual void Show() {
		this.active = true;
		iUI.instance.IconRearrange((Building)this.transform.parent.parent.GetComponent(typeof(Building)));
	}
	
	public void Main() {}
}
