/*
 * Single-use neutral crystal that Aerin clears, rather than a worker. From Start, a light sprite
 * pulses until Aerin arrives. Her arrival stops the pulse, sets her to Work and runs a timed
 * progress coroutine. On completion it reports a task event, removes the building through
 * BuildingsController and stops its particles.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class NeutralDarkCrystall : Building, INeutral
{
    private int _timeToUpgrade;
    bool anim;
    public NeutralDarkCrystall()
    {
    }
    public override void Start()
    {
        base.Start();
        _timeToUpgrade = 4;
        anim = true;
        StartCoroutine(Animate());
    }
    public virtual IEnumerator Animate()
    {
        tk2dSprite light = (tk2dSprite)transform.FindChild("Worked/light").GetComponent(typeof(tk2dSprite));
        // Alpha follows 0.5 + 0.5·sin(5t) on real time, so it swings between 0 and 1 about every
        // 1.26 s, independent of the time scale.
        while (anim)
        {
            (light).color = new Color((light).color.r, (light).color.g, (light).color.b, 0.5f + Mathf.Sin(Time.realtimeSinceStartup * 5) * 0.5f);
            yield return null;
        }
    }

    public override void AerinReached()
    {
        // Clearing the flag ends the pulse loop on its next frame.
        anim = false;
        base.AerinReached();
        Aerin aerin = UnitsController.instance.MyAerin;
        aerin.CurrentState = Aerin.UnitState.Work;
        StartCoroutine(ReturnAfterWork());
    }
    public override IEnumerator ReturnAfterWork()
    {
        float tmr = 0;
        while (tmr < TimeToUpgrade())
        {
            tmr += Time.deltaTime;
            this.UpdateProgress(tmr / TimeToUpgrade());
            yield return null;
        }
        AerinFinished();
    }
    public override void AerinFinished()
    {
        base.AerinFinished();
        // The key is built from the runtime type, so here it reads "NeutralDarkCrystall:DELETE".
        if (Tasks.instance.CheckEvent(this.GetType()+ ":DELETE"))
        {
            icon_task_anim iconanim = (icon_task_anim)gameObject.GetComponentInChildren(typeof(icon_task_anim));
            if (iconanim) StartCoroutine(iconanim.Delete());
        }
        BuildingsController.instance.Delete(this);
        ((ParticleSystem)transform.FindChild("Worked").GetComponentInChildren(typeof(ParticleSystem))).Stop();
    }
    public override int TimeToUpgrade()
    {
        return _timeToUpgrade;
    }
    public override int[] NeedToUpgrade()
    {
        return Economics.darkcrystall_cost;
    }

}
