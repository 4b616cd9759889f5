/*
 * Runs in the editor too. OnEnable caches a framed panel's parts by child path: four corners and
 * four sliced edges under "frame", plus the "header", "footer" and "content" children. Update does
 * nothing.
 */
using UnityEngine;
using System;

[ExecuteInEditMode][Serializable]
public class ui_frame : MonoBehaviour {

	public int width;
	public int height;
	
	private Transform frame_ur;
	private Transform frame_ul;
	private Transform frame_dr;
	private Transform frame_dl;

	private tk2dSlicedSprite frame_u;	
	private tk2dSlicedSprite frame_d;	
	private tk2dSlicedSprite frame_l;	
	private tk2dSlicedSprite frame_r;	
	
	private Transform frame_header;
	private Transform frame_footer;
	private Transform frame_content;
	private Transform frame;
	
	public virtual void OnEnable() {
		frame = this.transform.FindChild("frame");
		frame_ur = this.transform.FindChild("frame/corner_ur");
		frame_ul = this.transform.FindChild("frame/corner_ul");
		frame_dr = this.transform.FindChild("frame/corner_dr");
		frame_dl = this.transform.FindChild("frame/corner_dl");
		// These lookups have no null check, so a missing "frame/u", "frame/d", "frame/l" or
		// "frame/r" child makes OnEnable throw before the later fields are set.
		frame_u = (tk2dSlicedSprite)this.transform.FindChild("frame/u").GetComponent(typeof(tk2dSlicedSprite));
		frame_d = (tk2dSlicedSprite)this.transform.FindChild("frame/d").GetComponent(typeof(tk2dSlicedSprite));
		frame_l = (tk2dSlicedSprite)this.transform.FindChild("frame/l").GetComponent(typeof(tk2dSlicedSprite));
		frame_r = (tk2dSlicedSprite)this.transform.FindChild("frame/r").GetComponent(typeof(tk2dSlicedSprite));
		frame_header = this.transform.FindChild("header");
		frame_footer = this.transform.FindChild("footer");
		frame_content = this.transform.FindChild("content");
    }
	
	public virtual void Update() {
    }
	
	public void Main() {}
}
