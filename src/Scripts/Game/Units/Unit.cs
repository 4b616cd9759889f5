/*
 * Base class for units, giving default no-op behaviour that subclasses override.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Unit : MonoBehaviour
{
	public float speed;

	public virtual void Start()
	{
	}

	// What every unit answers: the controllers and the cutscenes drive them through these.
	public virtual void Awake() { }
	public virtual void UpdateState() { }
	public virtual void UpdateStay() { }
	/// <summary>
	/// By default a unit reports that it cannot be routed to a building.
	/// </summary>
	public virtual bool Run(Building b) { return false; }
	/// <summary>
	/// These coroutines finish at once unless a subclass overrides them.
	/// </summary>
	public virtual IEnumerator Run2(WayPoint wp) { yield break; }
	public virtual void GoTo(WayPoint wp) { }
	public virtual IEnumerator TargetRaeched() { yield break; }
	public virtual void Show() { }
	public virtual void Hide() { }
	public virtual void InCinema() { }
	public virtual void OutCinema() { }
	public virtual void AnimSpellFX() { }
}
