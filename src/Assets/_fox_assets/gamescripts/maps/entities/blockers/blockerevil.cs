/*
 * A treant blocker that Aerin clears by talking to it, not a worker. Initialize attaches an Aerin
 * target icon under the icons child and starts at Level 0. AerinReached puts Aerin into her Speak
 * state and starts ReturnAfterWork. That coroutine waits each frame until the dialogue window is
 * inactive, then AerinFinished sets Level to 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlockerEvilTreant : Building, IBlocker
{
	private int _timeToRemove = 0;
	
	public override void Start()
	{
		base.Start();
		_timeToRemove = 4;
	}
	
	public override void Initialize(){
		Transform icons = transform.FindChild ("icons");
		icon_pers_anim new_icon = null;
		Transform instance = null;

			instance = (Instantiate(iUI.instance.icon_pers) as GameObject).transform;
			instance.parent = icons;
			instance.localPosition = new Vector3 (0, 0, 0);
			new_icon = instance.GetComponent (typeof(icon_pers_anim)) as icon_pers_anim;
			new_icon.SetAerin ();
			new_icon.SetTargetIcon ();
		Model3d = true;
		AccessLevels = new int[]{0, 1};
		Level = 0;
	}
	

	public override void UpdateLevelState()
	{
		base.UpdateLevelState();
	}
	
	public override IEnumerator AnimTransform()
	{
		// The animated model is the first child of ModelHolder. After the stand-up clip plays for
		// 6.1 seconds, it switches to the second idle clip and starts the particle system.
		Animation anim = transform.FindChild("ModelHolder").GetChild(0).animation;
		bgMusic.inst.play("treant");
		anim.Play("stand_up");
		yield return new WaitForSeconds(6.1f);
		anim.Play("idle_2");
		((transform.GetComponentInChildren(typeof(ParticleSystem))) as ParticleSystem).Play();
	}



	public override void AerinReached()
	{
		base.AerinReached ();

		Aerin aerin = UnitsController.instance.MyAerin;

		aerin.CurrentState = Aerin.UnitState.Speak;
		
		StartCoroutine(ReturnAfterWork());
	}



	public override IEnumerator ReturnAfterWork()
	{
		Transform window = Dialogue.instance.transform.FindChild("window");
		
		while (window.active){
			yield return null;
		}


		AerinFinished();
	}
	
	public override void AerinFinished()
	{
		base.AerinFinished();
		Level = 1;
	}

	
	public override int TimeToRemove()
	{
		return _timeToRemove;
	}
	
	public override int[] NeedToRemove()
	{
		return new int[]{0, 0, 0, 0};
	}
}
