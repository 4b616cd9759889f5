/*
 * A task icon that is shown on Awake and removes itself through the Delete coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class icon_task_anim : icons {
	
	private Transform ind;
	
	public virtual void Awake() {
		ind = transform.FindChild("ind");
		show = true;
	}
	
	/// <summary>
	/// Must be started as a coroutine. It first clears show and requests an icon rearrange, then
	/// fades every tk2dSprite below, inactive ones included, over about one second before
	/// destroying the object.
	/// </summary>
	public virtual IEnumerator Delete() {
		show = false;
		iUI.instance.IconRearrange((Building)this.transform.parent.parent.GetComponent(typeof(Building)));
		
		Component[] sprites = this.GetComponentsInChildren(typeof(tk2dSprite),true);
		float tmr = 0;
		while(tmr < 1) {
			tmr += Time.deltaTime;
			for(int i=0;i<sprites.Length;i++) {
				float alpha = 1 - tmr;
				Color c2 = ((tk2dSprite)sprites[i]).color; c2.a = alpha; ((tk2dSprite)sprites[i]).color = c2;
			}
			yield return null;
		}
		if(this.gameObject) GameObject.Destroy(this.gameObject);
	} 
}
