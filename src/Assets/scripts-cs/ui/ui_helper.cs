/*
 * Awake stores the most recently awakened instance in the static field, and Start looks up a
 * shader by name.
 */
using UnityEngine;
using System;

[Serializable]
public class ui_helper : MonoBehaviour {
	
	[NonSerialized]
	public static ui_helper instance;
	
	public Shader shader;
	
	public virtual void Awake() {
		instance = this;
	}
	
	public virtual void Start() {
		shader = Shader.Find("GAME/2DBackfaceCulled");
	}
	
	public void Main() {}
}
