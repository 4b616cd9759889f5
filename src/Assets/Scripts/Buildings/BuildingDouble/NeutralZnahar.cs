/*
 * Healer's cage building that Aerin works on to free the healer. AerinReached sets Aerin to work
 * and starts ReturnAfterWork, which reports progress over four seconds and then calls
 * AerinFinished. AerinFinished sets Level to 1 and hides the healer model in the cage.
 * ChangePosition moves the healer unit to whatever building GetHealerPlace returns, and
 * UpdateLevelState tells UnitsController whether that place is this building. UpdateSelect
 * rebuilds the avatar icons and removes the task icon once the building is reachable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Домик знахаря.
/// После работы Эрина знахарь покидает клетку.
/// </summary>
[Serializable]
public class NeutralZnahar : Building, INeutral
{
 #region INITIALIZATION
 public override void Initialize()
 {
  AccessLevels = new int[] {0, 1};
  // No level models are set here.
  ObjectLevels = null;
  Level = 0;
  LevelMax = MaxAccessLevels;
 }
 #endregion

 #region MESSAGES
 public override void AerinReached()
 {
  base.AerinReached();
  Aerin aerin = UnitsController.instance.MyAerin;
  aerin.CurrentState = Aerin.UnitState.Work;
  StartCoroutine(ReturnAfterWork());
 }
 #endregion
 #region WORK

 public override IEnumerator ReturnAfterWork()
 {
  float tmr = 0;
  while (tmr < TimeToUpgrade())
  {
   tmr += Time.deltaTime;
   UpdateProgress(tmr/TimeToUpgrade());
   yield return null;
  }
  AerinFinished();
 }
 public override void AerinFinished()
 {
  base.AerinFinished();
  // Level is set straight to 1, not incremented.
  Level = 1;
  transform.FindChild("healer_cage_parent/cage_front/healer").active = false;
 }
 //расположение знахаря
 public override void ChangePosition()
 {
  Healer healer = UnitsController.instance.MyHealer;
  // Without a healer or a healer place, nothing moves.
  if (!healer) return;

  Building place = BuildingsController.instance.GetHealerPlace();
  if (!place) return;
  // The connected point wins when present; otherwise the place's position plus its Anchor is used,
  // and the zero offset adds nothing.
  if (place.ConnectedPoint)
   healer.transform.position = place.ConnectedPoint.transform.position + (Vector3)new Vector2(0, 0);
  else
   healer.transform.position = place.transform.position + place.Anchor + (Vector3)new Vector2(0, 0);
 }
 public override void UpdateSelect()
 {
  base.UpdateSelect();

  
  
  Transform persPlace = transform.FindChild("pers_place");
  // Old icons are destroyed on each call, so repeated selection does not stack them.
  foreach (Transform t in persPlace)
   Destroy(t.gameObject);
  
  // k is the icon slot, and each slot sits 100 units to the right; the healer is the only icon
  // here, so it lands at x = 0.
  int k = 0;
  //показываем все аватар-иконки в нужном окошке
  icon_pers_anim ip = null;
  Transform persTransfrom = null;
  //hardcode - Healer,
  if (UnitsController.instance.MyHealer &&
      BuildingsController.instance.GetHealerPlace() == this &&
      UnitsController.instance.MyHealer.CurrentState == Healer.UnitState.Wait)
  {
   persTransfrom = ((GameObject) Instantiate(iUI.instance.icon_pers)).transform;
   persTransfrom.parent = persPlace;
   persTransfrom.localPosition = new Vector3(k*100, 0, 0);
   ip = persTransfrom.GetComponent<icon_pers_anim>();
   ip.SetHealerAvatar();
   k++;
  }
  
  // The healer icon is built even in edit mode or before the level loads; only the reachability
  // step is skipped then.
  if (EditorController.EditMode) return;
  if (!iUI.instance.LevelLoaded) return;

  ReachableType reachType = TryReach();
  if (reachType != ReachableType.nopath)
  {
   // The event key is the type name plus ":REACHABLE", for example "NeutralZnahar:REACHABLE"; the
   // task icon is deleted only when the check returns true.
   if (Tasks.instance.CheckEvent(GetType() + ":REACHABLE"))
   {
    icon_task_anim ita = (icon_task_anim) GetComponentInChildren(typeof (icon_task_anim));
    if (ita) StartCoroutine(ita.Delete());
   } 
  }
 }

 public override void UpdateLevelState()
 {
  // After the base update, the healer is told whether this building is the current healer place.
  base.UpdateLevelState();
  //расположение знахаря
  UnitsController.instance.SetHealer(BuildingsController.instance.GetHealerPlace() == this);
 }
 
#endregion
 public override int TimeToUpgrade()
 {
  return 4;
 }

 public override int[] NeedToUpgrade()
 {
  return new int[4] {10, 10, 0, 0};
 }
}
