/*
 * End-of-level door that opens once every NeutralTotem under BuildingsController is Ready.
 * CheckDoor tests the totems and starts ShowCutScene at most once. ShowCutScene plays the
 * "opendoor" cinematic, raises Level after two seconds and then waits for the cinematic to end.
 * UpdateLevelState plays the door's animation when Level is 1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Дверь которую нужно открыть в конце уровня.
/// Если все тотемы горят - показывается кат-сцена и анимация открытия двери.
/// </summary>
[Serializable]
public class NeutralDoor : Building, INeutral
{
 /// <summary>
 /// Set when the cutscene starts, so CheckDoor returns early afterwards.
 /// </summary>
 public bool showcutscene = false;
 #region INITIALIZATION
 public override void Start()
 {
  base.Start();
 }
 public override void Initialize()
 {
  AccessLevels = new int[] { 0, 1 };
  Level = 0;
 }
 #endregion

 #region WORK
 public override void UpdateLevelState()
 {
  base.UpdateLevelState();
  if (Level == 1)
   ((Animation)GetComponentInChildren(typeof(Animation))).Play();
 }
 public virtual void CheckDoor()
 {
  if (showcutscene) return;//уже показывали cutscene, хватит

  // If no totems are found, this stays true and the door opens.
  bool alldlaunched = true;
  foreach (NeutralTotem totem in BuildingsController.instance.GetComponentsInChildren(typeof(NeutralTotem)))
   if (!totem.Ready) alldlaunched = false;
  if (alldlaunched)
  {
   StartCoroutine(ShowCutScene());
  }
 }
 public virtual IEnumerator ShowCutScene()
 {
  showcutscene = true;
  CinemaController.instance.Show("opendoor");
  // Level rises two seconds in while the cutscene is still playing; the loop then waits until it
  // ends.
  yield return new WaitForSeconds(2);
  Level++;
  while (CinemaController.instance.IsPlaying) yield return null;
 }
 public override int TimeToUpgrade()
 {
  return 0;
 }
 
#endregion
 public override int[] NeedToUpgrade()
 {
  // A four-entry array of zeros.
  return new int[4];
 }
}
