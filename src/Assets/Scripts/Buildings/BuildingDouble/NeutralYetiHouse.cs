/*
 * Yeti house that a worker upgrades from its broken model to its worked one. WorkerReached puts
 * the worker on wood work and starts ReturnAfterWork, which reports progress over TimeToUpgrade
 * seconds and then runs WorkerFinished. WorkerFinished releases the worker, raises Level and
 * starts AnimFade, which crossfades the previous level's sprites out and the new level's sprites
 * in over about one second. Initialize must run first, because AnimFade indexes ObjectLevels by
 * Level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Домик йети.
/// При клике на него отправляется йетюня и когда работа закончена
/// домик плавно превращается в радостный.
/// </summary>
[Serializable]
public class NeutralYetiHouse : Building, INeutral
{
 /// <summary>
 /// Seconds of work; set to 4 in Initialize and returned by TimeToUpgrade.
 /// </summary>
 private int _timeToUpgrade;

 #region INITIALIZATION
 public override void Initialize()
 {
  AccessLevels = new int[] { 0, 1 };
  // Index 0 is the broken model and index 1 the worked one, so the Level value selects the model;
  // AnimFade reads them this way.
  ObjectLevels = new Transform[]
                        {
                         transform.FindChild("Broken"),
                         transform.FindChild("Worked")
                        };
  Level = 0;
  LevelMax = MaxAccessLevels;
  _timeToUpgrade = 4;
 }
 #endregion

 #region MESSAGES
 public override void WorkerReached(Worker worker)
 {
  base.WorkerReached(worker);
  worker.CurrentState = Worker.UnitState.WorkWood;
  StartCoroutine(ReturnAfterWork(worker));
 }
 
#endregion
 #region WORK
 public override void UpdateLevelState()
 {
  base.UpdateLevelState();

  //включение анимации стадий выполнения
  Transform worked = transform.FindChild("Worked");
  // The worked model is visible only at Level 1, and its alpha is reset to opaque whatever value a
  // fade left on it.
  worked.active = Level == 1;
  Color col = worked.GetComponent<tk2dSprite>().color;
  col.a = 1;
  worked.GetComponent<tk2dSprite>().color = col;
 }

 //fade in-out
 public override IEnumerator AnimFade()
 {
  // Right after Level goes from 0 to 1, bkp is 0 (broken) and bkr is 1 (worked).
  int bkp = Level - 1;
  int bkr = Level;

  // The old model is switched back on so it can be seen while it fades out.
  ObjectLevels[bkp].active = true;

  // Passing true also collects sprites on inactive children.
  Component[] broken = ObjectLevels[bkp].GetComponentsInChildren(typeof(tk2dSprite), true);
  Component[] worked = ObjectLevels[bkr].GetComponentsInChildren(typeof(tk2dSprite), true);
  Component[] broken_ = ObjectLevels[bkp].GetComponentsInChildren(typeof(SpriteRenderer), true);
  Component[] worked_ = ObjectLevels[bkr].GetComponentsInChildren(typeof(SpriteRenderer), true);
  tk2dSprite spr = null;
  SpriteRenderer spr_ = null;
  float tmr = 0;
  // tmr grows by the frame time; after 0.25 s the broken sprites have alpha 0.75 and the worked
  // ones 0.25.
  while (tmr < 1)
  {
   tmr += Time.deltaTime;
   foreach (tk2dSprite sprite in broken)
   {
    spr = sprite;
    Color color = spr.color;
    color.a = 1 - tmr;
    spr.color = color;
   }
   foreach (tk2dSprite sprite in worked)
   {
    spr = sprite;
    Color color = spr.color;
    color.a = tmr;
    spr.color = color;
   }

   foreach (SpriteRenderer renderer in broken_)
   {
    spr_ = renderer;
    Color color = spr_.color;
    color.a = 1 - tmr;
    spr_.color = color;
   }
   foreach (SpriteRenderer renderer in worked_)
   {
    spr_ = renderer;
    Color color = spr_.color;
    color.a = tmr;
    spr_.color = color;
   }
   yield return null;
  }
  // The old model is hidden once the fade has finished.
  ObjectLevels[bkp].active = false;
 }
 public override IEnumerator ReturnAfterWork(Worker worker)
 {
  float tmr = 0;
  // Progress is tmr / TimeToUpgrade; with 4 seconds, 1 second of work reports 0.25.
  while (tmr < TimeToUpgrade())
  {
   tmr += Time.deltaTime;
   UpdateProgress(tmr / TimeToUpgrade());
   yield return null;
  }
  StartCoroutine(WorkerFinished(worker));
 }

 public override IEnumerator WorkerFinished(Worker worker)
 {
  // Level must be raised before AnimFade starts, because AnimFade reads Level - 1 and Level.
  StartCoroutine(base.WorkerFinished(worker));
  WaitingFor = null;
  WaitASec(worker);
  Level++;
  StartCoroutine(AnimFade());
  // The body has no yield, so it all runs at the moment of the call; the empty enumerator it
  // returns ends at once.
  return new object[0].GetEnumerator();
 }

 public override int TimeToUpgrade()
 {
  return _timeToUpgrade;
 }
 
#endregion
 public override int[] NeedToUpgrade()
 {
  return new int[4] { 15, 20, 20, 10 };
 }
}
