/*
 * Roots blocker with two visual levels, Broken and Worked, that Aerin clears. On arrival a fixed
 * 3-second coroutine runs; it plays the roots animation after 1 second and then calls
 * AerinFinished, which raises Level from 0 to 1.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class BlockerRoots : Building, IBlocker
{
	private int _timeToRemove;

	private Animator anim;
	public override void Start()
	{
		base.Start();
		_timeToRemove = 4;
		anim = (Animator)transform.FindChild("Broken/root_anim_0").GetComponent(typeof(Animator));
	}
	public override void Initialize()
	{
		base.AccessLevels = new int[2] { 0, 1 };
		Transform transform = this.transform.FindChild("Broken");
		Transform transform2 = this.transform.FindChild("Worked");
		// Array index matches Level: 0 shows Broken, 1 shows Worked, and the last two slots hold
		// null.
		base.ObjectLevels = new Transform[4] { transform, transform2, null, null };
		base.Level = 0;
		base.LevelMax = base.MaxAccessLevels;
	}
	public override void AerinReached()
	{
		base.AerinReached();
		Aerin myAerin = UnitsController.instance.MyAerin;
		myAerin.CurrentState = Aerin.UnitState.Work;
		StartCoroutine(ReturnAfterWork_a());
	}
	public override System.Collections.IEnumerator ReturnAfterWork_a()
	{
		StartCoroutine(AnimRoots());
		float tmr = 0f;
		while (tmr < 3f)
		{
			tmr += Time.deltaTime;
			// The progress value is the raw elapsed seconds, e.g. 1.5 after 1.5 seconds; the
			// 3-second length does not come from TimeToRemove().
			UpdateProgress(tmr / 1f);
			yield return null;
		}
		AerinFinished();
	}
	public virtual System.Collections.IEnumerator AnimRoots()
	{
		yield return new WaitForSeconds(1f);
		anim.Play("roots");
	}
	public override void AerinFinished()
	{
		base.AerinFinished();
		base.Level = 1;
	}
	public override int TimeToRemove()
	{
		return _timeToRemove;
	}
	public override int[] NeedToRemove()
	{
		return new int[4] { 0, 0, 3, 8 };
	}
}
