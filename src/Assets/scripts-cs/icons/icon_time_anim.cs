/*
 * Passes a 0..1 value to the progressbar on "front", which expects 0..100; for example, 0.25
 * becomes 25.
 */
using UnityEngine;
using System;

[Serializable]
public class icon_time_anim : MonoBehaviour {
	
	private progressbar bar;
	
	public void Awake() {
		bar = (progressbar)transform.FindChild("front").GetComponent(typeof(progressbar));
	}
	
	public virtual void SetProgress(float p) {
		p = Mathf.Clamp(p,0,1);
		bar.progress = p*100;
	}
	
	public void Main() {}
}
