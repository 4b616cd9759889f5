/*
 * Shows one of several human models under ModelHolder. Changing the type hides the current child
 * and shows the new one, and a click plays a greeting animation except for the gnome.
 */
using UnityEngine;

[System.Serializable]
public class NeutralHuman : Building {
	
	[System.Serializable]
	public enum HumanType {
		Undefined,
		Man,
		Woman,
		Gnom,
		Winter,
		Jungle,
		Shaman
	}
	private HumanType _currentHumanType;
	
	Transform _human;
	
	override public void Start() {
		base.Start();
	}
	
	override public void Initialize() {
		Model3d = true;
		
		_human = transform.FindChild("ModelHolder/man");
		// The field starts as Undefined, so this assignment gets past the setter's equality check;
		// _human is looked up just before so the setter has a model to hide.
		CurrentHumanType = HumanType.Man;
	}
	
	virtual public NeutralHuman.HumanType CurrentHumanType {
		get {
			return _currentHumanType;
		}
		set {
			if (value == _currentHumanType) return;
			
			_human.active = false;
			_currentHumanType = value;
			// Undefined has no case, so _human keeps the old model, which is then shown again.
			switch(CurrentHumanType) {
				case HumanType.Man:
					_human = transform.FindChild("ModelHolder/man");
					break;
				case HumanType.Woman:
					_human = transform.FindChild("ModelHolder/woman");
					break;
				case HumanType.Gnom:
					_human = transform.FindChild("ModelHolder/gnome");
					break;
				case HumanType.Winter:
					_human = transform.FindChild("ModelHolder/man_winter");
					break;
				case HumanType.Jungle:
					_human = transform.FindChild("ModelHolder/man_jungle");
					break;
				case HumanType.Shaman:
					_human = transform.FindChild("ModelHolder/shaman");
					break;
			}
			_human.active = true;
		}
	}
	
	override public void ClickAnim() {
		if (CurrentHumanType == HumanType.Gnom) return;
		
		((Animator)_human.GetComponent(typeof(Animator))).Play("hello");
	}
}
