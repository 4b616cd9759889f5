/*
 * Troll blocker that units can never path to, since TryReach always returns nopath, and whose
 * removal cost is all zeros. Horn plays the horn sound, waits 1 second and plays "away", then
 * deletes the troll and raises its DELETE event.
 */
using UnityEngine;

[System.Serializable]
public class BlockerTroll : Building, IBlocker
{
	private int _timeToRemove;
	public override void Start()
	{
		base.Start();
	}
	public override void Initialize()
	{
		base.Model3d = true;
	}
	public virtual System.Collections.IEnumerator Horn()
	{
		bgMusic.inst.play("horn");
		yield return new WaitForSeconds(1f);
		((Animator)transform.GetComponentInChildren(typeof(Animator))).Play("away");
		BuildingsController.instance.Delete(this);
		BuildingsController.instance.UpdateSelect();
		Tasks.instance.CheckEvent(GetType() + ":DELETE");
	}
	public override Building.ReachableType TryReach()
	{
		return Building.ReachableType.nopath;
	}
	public override int[] NeedToRemove()
	{
		return new int[4];
	}
}
