/*
 * Switches an icon between a "flag" child carrying a numeric text label and a "check" child. Awake
 * caches both and starts on the check.
 */
using UnityEngine;
using System;

[Serializable]
public class icon_check_anim : MonoBehaviour {
	
	private Transform f;
	private Transform c;
	
	private tk2dTextMesh n;

	public void Awake() {
		f = transform.FindChild("flag");
		n = (tk2dTextMesh)f.FindChild("num").GetComponent(typeof(tk2dTextMesh));
		c = transform.FindChild("check");
		ToCheck();
	}
	
	public virtual void ToFlag() {
		f.active = true;
		c.active = false;
	}
	
	public virtual void ToCheck() {
		f.active = false;
		c.active = true;
	}
	
	public virtual void SetNum(int i) {
		n.text = i.ToString();
		// Commit applies the changed text to the rendered mesh.
		n.Commit();
	}
	
	public void Main() {}
}
