/*
 * A statue that a worker upgrades once. When the worker arrives, a four-second progress timer
 * starts. When it ends, WorkerFinished clears WaitingFor, raises Level from 0 to 1 and fades in
 * the Level1 sprite over one second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NeutralStatue : Building, INeutral {

    private int _timeToUpgrade;
	
	public override void Initialize () {
        // Создаем массив уровней
        AccessLevels = new [] { 0, 1 };
        ObjectLevels = new [] { transform.FindChild("Level0"),
                                transform.FindChild("Level1") };

        // Начальные параметры
        Level = 0;
        _timeToUpgrade = 4;
	}
	
	public override void WorkerReached (Worker worker) {
		base.WorkerReached(worker);
		
		
        // Запускам задание для рабочего
        worker.CurrentState = Worker.UnitState.WorkWood;
        StartCoroutine(ReturnAfterWork(worker));
    }
	
	public override IEnumerator AnimFade() {
		// Only the first child of the Level1 object fades. Its alpha follows elapsed time, for
		// example 0.5 after half a second.
		tk2dSprite spr = (tk2dSprite)ObjectLevels[1].transform.GetChild(0).GetComponent(typeof(tk2dSprite));
		
		float tmr = 0;
        while (tmr < 1) {
			tmr += Time.deltaTime;
			spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, tmr);
            yield return null;
        }
	}
	
	public override IEnumerator ReturnAfterWork (Worker worker) {
        float tmr = 0;
        while (tmr < TimeToUpgrade()) {
            tmr += Time.deltaTime;
            // Progress after one second is 1/4 = 0.25.
            UpdateProgress(tmr / TimeToUpgrade());
            yield return null;
        }

        StartCoroutine(WorkerFinished(worker));
    }
    public override IEnumerator WorkerFinished (Worker worker) {
		// The base finish runs as its own coroutine, so the lines below run without waiting for it
		// to end.
		StartCoroutine(base.WorkerFinished(worker));
        WaitingFor = null;
		WaitASec(worker);
        Level += 1;
		
		StartCoroutine(AnimFade());
		
        yield break;
    }
    public override int TimeToUpgrade() { return _timeToUpgrade; }
    public override int[] NeedToUpgrade() { return new [] { 10, 15, 10, 0 }; }
}
