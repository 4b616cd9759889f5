/*
 * Shows a monster model picked by MonsterType on a blocker that the Gryphon or the Healer removes.
 * Setting the type swaps the prefab under ModelHolder. When a unit arrives, a per-frame coroutine
 * reports progress over TimeToRemove() minus one seconds and then calls the matching Finished
 * method. A CaveTroll uses 6 seconds and its own cost in place of the 4-second default and the
 * Economics cost.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class BlockerMonster : Building, IBlocker
{
	private int _timeToRemove;

	private MonsterType _currentMonsterType;

	private GameObject _monster;
	public override void Start()
	{
		base.Start();
		_timeToRemove = 4;
	}
	public override void Initialize()
	{
		CurrentMonsterType = MonsterType.Ghost;
		base.Model3d = true;
	}
	public virtual MonsterType CurrentMonsterType
	{
		get
		{
			return _currentMonsterType;
		}
		set
		{
			// The field starts as Undefined, so the Ghost set in Initialize gets past this check
			// and loads the first model; setting the same type again keeps the existing instance.
			if (value == _currentMonsterType)
			{
				return;
			}
			if ((bool) _monster)
			{
				Destroy(_monster);
			}
			// The prefab path is the monsters folder with the type value appended, so each
			// MonsterType used needs a matching prefab there.
			GameObject gameObject = (GameObject) Resources.Load(RuntimeServices.op_Addition("Prefabs/Monsters/", value), typeof(GameObject));
			_monster = (GameObject) Instantiate(gameObject);
			// Zero local position and rotation under ModelHolder place the model exactly at the
			// holder.
			_monster.transform.parent = transform.FindChild("ModelHolder");
			_monster.transform.localPosition = new Vector3(0f, 0f, 0f);
			Vector3 eulerAngles = new Vector3(0f, 0f, 0f);
			Quaternion localRotation = _monster.transform.localRotation;
			localRotation.eulerAngles = eulerAngles;
			_monster.transform.localRotation = localRotation;
			_currentMonsterType = value;
		}
	}
	public override void GryphonReached()
	{
		base.GryphonReached();
		Gryphon myGryphon = UnitsController.instance.MyGryphon;
		myGryphon.CurrentState = Gryphon.UnitState.Attack;
		StartCoroutine(ReturnAfterWork());
	}
	public override System.Collections.IEnumerator ReturnAfterWork()
	{
		float tmr = 0f;
		bool AttackFX = false;
		bool Away = false;
		Gryphon g = UnitsController.instance.MyGryphon;
		// Runs one second short of the removal time: 3 seconds by default, 5 for a CaveTroll.
		while (tmr < (float)(TimeToRemove() - 1))
		{
			tmr += Time.deltaTime;
			// Fires once, on the first frame whose elapsed time is above zero: starts the
			// gryphon's attack effect and plays "away" on a legacy Animation if there is one,
			// otherwise on the Animator.
			if (!(tmr <= 0f) && !AttackFX)
			{
				AttackFX = true;
				StartCoroutine(g.AttackFX(this));
				Animation anim = (Animation)transform.GetComponentInChildren(typeof(Animation));
				Animator anim_c = (Animator)transform.GetComponentInChildren(typeof(Animator));
				if ((bool) anim)
				{
					anim.Play("away");
				}
				else if ((bool) anim_c)
				{
					anim_c.Play("away");
				}
			}
			// Once 2 seconds have passed, the gryphon switches to AttackIdle, a single time.
			if (!(tmr <= 2f) && !Away)
			{
				g.CurrentState = Gryphon.UnitState.AttackIdle;
				Away = true;
			}
			UpdateProgress(tmr / (float)(TimeToRemove() - 1));
			yield return null;
		}
		GryphonFinished();
	}
	public override void HealerReached()
	{
		base.HealerReached();
		Healer myHealer = UnitsController.instance.MyHealer;
		myHealer.CurrentState = Healer.UnitState.Heal;
		StartCoroutine(ReturnAfterWork_h());
	}
	public override System.Collections.IEnumerator ReturnAfterWork_h()
	{
		float tmr = 0f;
		while (tmr < (float)(TimeToRemove() - 1))
		{
			tmr += Time.deltaTime;
			UpdateProgress(tmr / (float)(TimeToRemove() - 1));
			yield return null;
		}
		((Animator)transform.GetComponentInChildren(typeof(Animator))).Play("away");
		HealerFinished();
	}
	public override void HealerFinished()
	{
		base.HealerFinished();
		BuildingsController.instance.Delete(this);
		BuildingsController.instance.UpdateSelect();
	}
	public override int TimeToRemove()
	{
		return (CurrentMonsterType != MonsterType.CaveTroll) ? _timeToRemove : 6;
	}
	public override int[] NeedToRemove()
	{
		return (CurrentMonsterType != MonsterType.CaveTroll) ? Economics.blocker_monster_cost : new int[4] { 0, 4, 8, 0 };
	}

	[System.Serializable]
	public enum MonsterType
	{
		Undefined = 0,
		Ghost = 1,
		Troll = 2,
		Yeti = 3,
		Ogr = 4,
		CaveTroll = 5,
		Venus = 6
	}
}
