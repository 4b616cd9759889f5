/*
 * Animation event handlers: one hides a citizen and shows a destroyed house, another disables the
 * Animator.
 */
using UnityEngine;

[System.Serializable]
public class animEvents : MonoBehaviour {
	public virtual void citizenRoot(){
		transform.active = false;	
		transform.parent.FindChild("citizens_house_destroed").active	=	true;

		}
	public virtual void citizenRootAway(){((Animator)GetComponent(typeof(Animator))).enabled = false;}
	
	public virtual void Main () {
		
	}
}
