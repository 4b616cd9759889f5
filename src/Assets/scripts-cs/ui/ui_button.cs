/*
 * Runs in the editor too. OnEnable looks up child sprites, and Start wires the clickable's down
 * and up events to a press scale. Update fades the optional "hl" highlight with the mouse-over
 * state.
 */
using UnityEngine;
using System;

[ExecuteInEditMode][Serializable]
public class ui_button : MonoBehaviour {
	
	public int width;
	private int height=54;
	
	private tk2dSlicedSprite frame;
	private BoxCollider boxcollider;
	private tk2dSlicedSprite _tophl_for_rt;
	private Transform _l;
	private Transform _r;
	private tk2dSlicedSprite hl;
	
	private float alfa = 0f;
	
	private clickable cl;
	
	public virtual void Start () {
		cl = (clickable)this.GetComponent(typeof(clickable));
		if(cl) {
			cl.OnDown = delegate { btnDown(); };
			cl.OnUp = delegate { btnUp(); };
		}
	}
	
	public virtual void btnDown() {
		// Pressing shrinks the button to 90 percent, and btnUp restores full size.
		this.transform.localScale = new Vector3(0.9f,0.9f,1);
	}
	
	public virtual void btnUp() {
		this.transform.localScale = new Vector3(1,1,1);
	}
	
	public virtual void OnEnable() {
		Transform n;
		frame = (tk2dSlicedSprite)this.transform.FindChild("frame").GetComponent(typeof(tk2dSlicedSprite));
		boxcollider = (BoxCollider)this.GetComponent(typeof(BoxCollider));
		n = this.transform.FindChild("_tophl_for_rt");
		// The "_tophl_for_rt", "left", "right" and "hl" children are optional; if one is missing,
		// its field keeps its previous value.
		if((bool)n) _tophl_for_rt = (tk2dSlicedSprite)n.GetComponent(typeof(tk2dSlicedSprite));
		n = this.transform.FindChild("left");
		
		if((bool)n) _l = n;
		n = this.transform.FindChild("right");
		
		if((bool)n) _r = n;
		
		// Resetting alfa and the hl alpha makes each enable start with the highlight hidden.
		alfa = 0;
		n = this.transform.FindChild("hl");
		
		if((bool)n) {
			hl = (tk2dSlicedSprite)n.GetComponent(typeof(tk2dSlicedSprite));
			int new_alpha = 0; Color c2 = hl.color; c2.a = new_alpha; hl.color = c2;
		}
    }
	
	public virtual void Click() {
		cl.MouseOver = false;
		bgMusic.inst.play("button");
	}
	
	public virtual void Update() {
		if(!hl) return;
		// alfa moves by 2 per unit of Time2.deltaTime and is clamped, so a full fade takes half a
		// unit. The sprite is written only when its alpha differs.
		if(cl.MouseOver) alfa+=Time2.deltaTime*2;
		else alfa-=Time2.deltaTime*2;
		
		alfa = Mathf.Clamp(alfa,0,1);
		
		if(hl.color.a != alfa) {
			float new_alpha = alfa; Color c2 = hl.color; c2.a = new_alpha; hl.color = c2;
		}
	}
	
	public void Main() {}
}
