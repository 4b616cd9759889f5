/*
 * Shows a 0..1 progress value by resizing the width of the "front" sliced sprite.
 */
using UnityEngine;
using System;

[Serializable]
public class icon_progress_anim : MonoBehaviour {
	
	private tk2dSlicedSprite bar;
	
	public void Awake() {
		bar = (tk2dSlicedSprite)transform.FindChild("front").GetComponent(typeof(tk2dSlicedSprite));
	}
	
	public virtual void SetProgress(float p) {
		p = Mathf.Clamp(p,0,1);
		// Input outside 0..1 is clamped first, and width grows linearly up to 125; for example, p
		// = 0.4 gives 50.
		float dw = p*125;
		Vector2 new_dims = bar.dimensions;
		new_dims.x = dw;
		bar.dimensions = new_dims;
	}
	
	public void Main() {}
}
