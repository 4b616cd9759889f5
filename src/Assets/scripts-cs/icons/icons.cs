/*
 * Base for floating icons. Update sets the local y to 2·sin(5·realtime), a bob between -2 and 2
 * that ignores time scale, and subclasses set show.
 */
using UnityEngine;
using System;

[Serializable] 
public class icons : MonoBehaviour {

	public bool show;	

	public virtual void Start () {
	}
	
	public virtual void Update() {
		float dy = Mathf.Sin(Time.realtimeSinceStartup*5)*2;
		Vector3 posi = transform.localPosition; posi.y = dy; transform.localPosition = posi;
	}
	
	public void Main() {}
}
