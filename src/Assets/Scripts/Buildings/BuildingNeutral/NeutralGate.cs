/*
 * Gate building that Aerin opens in one second, taking "gatekey" out of the inventory.
 * AerinReached sets Aerin to Speak, starts ReturnAfterWork and removes the key. When the timer
 * ends, AerinFinished sets Level to 1 and places a mask object in the level map relative to the
 * gate. ShowCutScene separately plays the "killallmonsters" cinematic and records that it was
 * shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Домик-ворота. Время постройки 1 секунда. При открытии
/// ключ gatekey (спицефичный нейтральный предмет) забирается из инвентаря.
/// Показывают кат-сцену, что все монстры уничтожены.
/// </summary>
[Serializable]
public class NeutralGate : Building, INeutral
{
 #region DATA
 private int _timeToUpgrade;
 public bool showcutscene = false;
 #endregion
 public override void Start()
 {
  base.Start();
  // The one-second work time is assigned here in Start, not in Initialize.
  _timeToUpgrade = 1;
 }

 #region INITIALIZATION
 public override void Initialize()
 {
  AccessLevels = new int[] { 0,1 };

  Transform closed = transform.FindChild("Closed");
  Transform opened = transform.FindChild("Opened");


  // Index 0 is the closed model and index 1 the opened one; the last two entries are null.
  ObjectLevels = new Transform[]
                        {
                         closed,
                         opened,
                         null,
                         null,
                        };
  Level = 0;
  LevelMax = MaxAccessLevels;
 }
 #endregion

 #region MESSAGES
 #region ONOPEN
 public virtual void ShowCutScene()
 {
  showcutscene = true;
  CinemaController.instance.Show("killallmonsters");
 }
 #endregion
 public override void AerinReached()
 {
  base.AerinReached();

  Aerin aerin = UnitsController.instance.MyAerin;
  aerin.CurrentState = Aerin.UnitState.Speak;
  StartCoroutine(ReturnAfterWork());
  // The key is removed when Aerin arrives, before the work timer has finished.
  Inventory.instance.Del("gatekey");
 }
 #endregion
 #region WORK
 public override IEnumerator ReturnAfterWork()
 {
  float tmr = 0;
  while (tmr < TimeToUpgrade())
  {
   tmr += Time.deltaTime;
   // With a one-second work time, progress reaches 1 after about one second.
   UpdateProgress(tmr / TimeToUpgrade());
   yield return null;
  }
  AerinFinished();
 }
 public override void AerinFinished()
 {
  base.AerinFinished();
  Level = 1;
  // The mask is found by a fixed path under LevelController, and this step is skipped if it is
  // missing.
  Transform mask = LevelController.instance.transform.FindChild("Map/Level23/mask");
  if (mask)
  {
   // The parent is switched on too, since a child under an inactive parent stays hidden.
   mask.parent.active = true;
   mask.active = true;
   // The mask is offset from the gate by -142 on x and +96 on y, with z fixed at -260; a gate at
   // (500, 300) puts it at (358, 396, -260).
   mask.localPosition =
       new Vector3(
           transform.localPosition.x - 142,
           transform.localPosition.y + 96,
           -260);
  }
 }
 public override int TimeToUpgrade()
 {
  return _timeToUpgrade;
 }
 
#endregion
 public override int[] NeedToUpgrade()
 {
  return new int[4];
 }
}
