/*
 * A neutral citizen house with three stages. Aerin's work moves it from Level 0 to 1, then a
 * worker's wood job moves it to Level 2. On level L01, the first Aerin visit outside a cutscene
 * only sends her back to the main building, and the FirstAerinPass flag tracks this.
 * UpdateLevelState turns on the animation for the current stage, and NeedToUpgrade gives a
 * separate cost for each stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Object = UnityEngine.Object;
using Array = System.Array;
[Serializable]
public class NeutralCitizen : Building, INeutral
{
	private bool _FirstAerinPass;
	public NeutralCitizen()
	{
	}
	public virtual bool FirstAerinPass
	{
		get
		{
			// Outside L01 this is always true and the setter does nothing, so only L01 has the
			// turned-back first visit.
			return !(LevelController.instance.LevelName != "L01") ? _FirstAerinPass : true;
		}
		set
		{
			if (LevelController.instance.LevelName != "L01") return;
			_FirstAerinPass = value;
		}
	}

	public override void Initialize()
	{
		AccessLevels = new int[]{0, 1, 2};
		Transform roots = transform.FindChild("Roots");
		Transform broken = transform.FindChild("Broken");
		Transform worked = transform.FindChild("Worked");
		ObjectLevels = new Transform[]{roots, broken, worked, null};
		LevelMax = MaxAccessLevels;
		Level = 0;
	}

	public override void UpdateLevelState()
	{
		base.UpdateLevelState();
		// The early return covers houses with no stage objects; otherwise ObjectLevels[Level]
		// picks the child for the current stage.
		if (((Array)ObjectLevels).Length == 0) return;
		if (Level == 0)
		{
			((Component)ObjectLevels[Level].GetChild(0).FindChild("citizens_house_destroy_anim")).active = true;
			((Component)ObjectLevels[Level].GetChild(0).FindChild("citizens_house_destroed")).active = false;
			((Behaviour)(Animator)((Component)ObjectLevels[Level].GetChild(0).FindChild("citizens_house_destroy_anim")).GetComponent(typeof(Animator))).enabled = true;
			// The sound plays only after the level has loaded, so setting Level 0 during loading
			// stays silent.
			if (iUI.instance.LevelLoaded) bgMusic.inst.play("house_destroy");
		}
		else if (Level == 1)
		{
			((Behaviour)(Animator)((Component)ObjectLevels[Level].GetChild(0).GetChild(0)).GetComponent(typeof(Animator))).enabled = true;
		}
	}

	public override void AerinReached()
	{
		base.AerinReached();
		Aerin aerin = UnitsController.instance.MyAerin;
		if (FirstAerinPass)
		{
			aerin.CurrentState = Aerin.UnitState.Work;
			StartCoroutine_Auto(ReturnAfterWork());
		}
		else
		{
			aerin.CurrentState = Aerin.UnitState.GoBack;
			aerin.Run((Building)BuildingsController.instance.GetMainBuilding());
			WaitingFor = (Unit)null;
		}
		// The flag is set after the check, so on L01 the first visit sends Aerin back and the next
		// one does the work. Visits during a cutscene leave the flag unset.
		if (!CinemaController.instance.IsPlaying) FirstAerinPass = true;
	}

	public override IEnumerator ReturnAfterWork()
	{
		float tmr = 0;
		while (tmr < TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		AerinFinished();
	}

	public override void AerinFinished()
	{
		base.AerinFinished();
		Level = 1;
		if (Tutorial.instance.show && Tutorial.instance.current == "ShowL01_6") Tutorial.instance.ShowL01_7();
	}

	public override void WorkerReached(Worker worker)
	{
		base.WorkerReached(worker);
		worker.CurrentState = Worker.UnitState.WorkWood;
		StartCoroutine_Auto(ReturnAfterWork(worker));
	}

	public override IEnumerator ReturnAfterWork(Worker worker)
	{
		float tmr = 0;
		while (tmr < TimeToUpgrade())
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / TimeToUpgrade());
			yield return null;
		}
		StartCoroutine_Auto(WorkerFinished(worker));
	}

	public override IEnumerator WorkerFinished(Worker worker)
	{
		// The base step runs as its own coroutine. The empty enumerator returned here ends this
		// one at once, so the changes below all apply on the frame it starts.
		StartCoroutine_Auto(base.WorkerFinished(worker));
		WaitingFor = (Unit)null;
		worker.WaitASec();
		Level = 2;
		BuildingsController.instance.UpdateSelect();
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override int TimeToUpgrade()
	{
		return 4;
	}

	public override int[] NeedToUpgrade()
	{
		// Level 0 costs {0,0,3,8}, Level 1 costs {5,0,0,5}, and Level 2 returns null.
		return Level != 0 ? (Level != 1 ? (int[])null : new int[]{5, 0, 0, 5}) : new int[]{0, 0, 3, 8};
	}
}
