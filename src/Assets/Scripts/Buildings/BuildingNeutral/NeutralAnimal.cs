/*
 * Decorative animal that shows one of several child models and plays its animations. Initialize
 * selects the white rabbit and starts RandomAnim, an endless coroutine that plays an idle
 * animation every five to ten seconds. ClickAnim plays the click animation for the current type.
 * The CurrentAnimalType setter hides the current model and shows the one for the new type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Нейтральное животное.
/// Время от времени и по клику проигрывает анимацию
/// того животного, которое стоит в состоянии.
/// </summary>
[Serializable]
public class NeutralAnimal : Building
{
 #region DATA

 //это не хардкод, эти типы зашиты в спрайты, и их трогать нельзя.
 [Serializable]
 public enum AnimalType
 {
  /// <summary>
  /// Undefined is the default value of _currentAnimalType, so the first assignment in Initialize
  /// passes the equality check.
  /// </summary>
  Undefined,
  RabbitWhite,
  RabbitGray,
  Duck,
 }

 private AnimalType _currentAnimalType;
 private Transform _animal;

 #endregion
 #region INITIALIZATION
 public override void Start()
 {
  base.Start();
 }
 public override void Initialize()
 { 
  // _animal is set before the property because the setter deactivates the current _animal first.
  _animal = transform.FindChild("ModelHolder/rabbitwhite");
  CurrentAnimalType = AnimalType.RabbitWhite;
  StartCoroutine(RandomAnim());
 }

 public virtual AnimalType CurrentAnimalType
 {
  get { return _currentAnimalType; }
  set
  {
   // Assigning the current type changes nothing.
   if (value == _currentAnimalType) return;
   
   _animal.active = false;
   _currentAnimalType = value;
   // Undefined has no case, so _animal stays the old model and is switched back on.
   switch (CurrentAnimalType)
   {
    case AnimalType.RabbitWhite :
     _animal = transform.FindChild("ModelHolder/rabbitwhite");
     break;
    case AnimalType.RabbitGray :
     _animal = transform.FindChild("ModelHolder/rabbitgray");
     break;
    case AnimalType.Duck :
     _animal = transform.FindChild("ModelHolder/duck");
     break;
   }
   _animal.active = true;

  }
 }
 #endregion
 #region ANIMAITON
 public virtual IEnumerator RandomAnim()
 {
  while (true)
  {
   // The wait lies between 5 and 10 seconds; a Random.value of 0.4 gives 7 seconds.
   yield return new WaitForSeconds(5 + UnityEngine.Random.value*5);
   // The duck has no idle animation here; it animates only on click.
   switch (CurrentAnimalType)
   {
    case AnimalType.RabbitWhite :
     ((Animator)_animal.GetComponent(typeof (Animator))).Play("white_rabbit_anim2");
     break;
    case AnimalType.RabbitGray:
     ((Animator)_animal.GetComponent(typeof (Animator))).Play("rabbit_animation2");
     break;
   }
  }
 }
 /// <summary>
 /// Undefined plays nothing.
 /// </summary>
 public override void ClickAnim()
 {
  switch (CurrentAnimalType)
  {
   case AnimalType.RabbitWhite:
    ((Animator)_animal.GetComponent(typeof(Animator))).Play("white_rabbit_onclick_anim");
    break;
   case AnimalType.RabbitGray:
    ((Animator)_animal.GetComponent(typeof(Animator))).Play("rabbit_animation_onclick");
    break;
   case AnimalType.Duck:
    ((Animator)_animal.GetComponent(typeof(Animator))).Play("duck_anim_onclick");
    break;
  }
 }
 #endregion
}
