/*
 * Runs a bonus bar that fills over time, on which up to three bonus icons sit at percentage
 * positions. UpdateTimer grows BonusTime each frame; its setter resizes the fill sprite and calls
 * UpdateBonusState, which marks each icon ready once the bar's percentage reaches its Pos.
 * Clicking a ready icon starts its effect. Timed effects set bonusTime and run AnimTimer, which
 * marks the type active, empties the bar and counts down on the icon before clearing it. Hovering
 * an icon shows its localized description through ShowPanel. The nested Bonus reads the static
 * instance, so Awake must run before any Bonus is built.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityScript.Lang;

[Serializable]
public class BonusController : MonoBehaviour
{
	[Serializable]
	public enum BonusType
	{
		undefined,
		speed,
		freeze,
		worker,
		incpickup,
		renew,
		incgenerate
	}

	/// <summary>
	/// One icon on the bar: its type, its position as a percentage of the bar, and a gray overlay
	/// that is visible while it can't be used.
	/// </summary>
	[Serializable]
	public class Bonus
	{
		private bool _activated;

		private BonusType _type;

		/// <summary>
		/// Starts at -1, so the constructor's first Pos assignment always passes the change check
		/// and places the icon.
		/// </summary>
		private int _pos = -1;

		private Transform _image;

		private tk2dSprite _gray;

		private bool _ready;

		public BonusType Type
		{
			get
			{
				return _type;
			}
		}

		public int Pos
		{
			get
			{
				return _pos;
			}
			set
			{
				// Example: a value of 50 gives x = 0 + 380 * 0.5 = 190. The icon is ready when Pos
				// is no greater than the bar's fill percentage.
				if (_pos != value)
				{
					_pos = value;
					float num = 0.0f;
					int num2 = 380;
					_image.localPosition = new Vector3(num + (float)num2 * ((float)_pos / 100f), 9f, -1f);
					Activate(!((float)_pos > (BonusController.instance.BonusTime / (float)BonusController.instance.BonusTimeLimit * 100f)));
				}
			}
		}

		public GameObject Image
		{
			get
			{
				return _image.gameObject;
			}
		}

		public Bonus(BonusType t, int p, Transform i)
		{
			_type = t;
			_image = i;
			_gray = (tk2dSprite)i.FindChild("gray").GetComponent(typeof(tk2dSprite));
			Pos = p;
		}

		/// <summary>
		/// The gray overlay's alpha is 1 only when the icon is neither ready nor active, so an
		/// active bonus stays in colour even after the bar is emptied. The sound plays only on the
		/// change from not ready to ready.
		/// </summary>
		public void Activate(bool act)
		{
			float num = (!(act || Activated)) ? 1f : 0f;
			Color color = _gray.color;
			color.a = num;
			_gray.color = color;
			if (!_ready && act)
			{
				bgMusic.inst.play("bonusaccessable");
			}
			_ready = act;
		}

		public bool Activated
		{
			get
			{
				return _activated;
			}
			set
			{
				_activated = value;
			}
		}

		public bool Ready
		{
			get
			{
				return _ready;
			}
		}
	}

	[NonSerialized]
	public static BonusController instance;

	private int _bonusTimeLimit;

	private float _bonusTime = -1f;

	private tk2dSlicedSprite timeBonusFill;

	private Transform root;

	public bool tutorialSpeedUp;

	public GameObject BonusPrefab;

	public Bonus[] Bonuses;

	public float bonusTime;

	public BonusType[] activeBonuses = new BonusType[0];

	public Worker bonusWorker;

	public virtual int BonusTimeLimit
	{
		get
		{
			return _bonusTimeLimit;
		}
		set
		{
			// Zero is replaced with 60, which keeps the division by this limit in BonusTime's
			// setter from being by zero.
			if (value != 0)
			{
				_bonusTimeLimit = value;
			}
			else
			{
				_bonusTimeLimit = 60;
			}
		}
	}

	public virtual float BonusTime
	{
		get
		{
			return _bonusTime;
		}
		set
		{
			// Unchanged values return early, so the sprite is not resized and readiness is not
			// rechecked.
			if (!(_bonusTime == value))
			{
				_bonusTime = value;
				int num = 1;
				int num2 = 380;
				int num3 = num2 - num;
				if (!timeBonusFill)
				{
					timeBonusFill = (tk2dSlicedSprite)root.FindChild("bonus_panel/back/fill").GetComponent(typeof(tk2dSlicedSprite));
					MonoBehaviour.print(timeBonusFill);
				}
				if (_bonusTimeLimit != 0)
				{
					// Width is 1 + 379 * (time / limit), kept between 12 and 380. Example: with 30
					// of 60, 1 + 189.5 = 190.5 and a percentage of 50. At 0 the width is 1, so 12
					// is used.
					float num4 = Mathf.Clamp((float)num + (float)num3 * (_bonusTime / (float)_bonusTimeLimit), 12f, 380f);
					Vector2 dimensions = timeBonusFill.dimensions;
					dimensions.x = num4;
					timeBonusFill.dimensions = dimensions;
					UpdateBonusState(UnityBuiltins.parseInt(_bonusTime / (float)_bonusTimeLimit * 100f));
				}
			}
		}
	}

	public virtual void Awake()
	{
		instance = this;
		root = base.transform.GetChild(0);
		timeBonusFill = (tk2dSlicedSprite)root.FindChild("bonus_panel/back/fill").GetComponent(typeof(tk2dSlicedSprite));
		// The limit is set before the time. _bonusTime starts at -1, so assigning 0 runs the
		// setter and draws the empty bar with a nonzero limit.
		BonusTimeLimit = 60;
		BonusTime = 0f;
	}

	/// <summary>
	/// Removes every icon through Del, then empties the active list and resets the tutorial flag.
	/// </summary>
	public virtual void Clear()
	{
		UnityScript.Lang.Array array = (UnityScript.Lang.Array)(System.Array)Bonuses;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(array);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Del((Bonus)(current as Bonus));
			UnityRuntimeServices.Update(enumerator, current);
		}
		activeBonuses = new BonusType[0];
		tutorialSpeedUp = false;
	}

	public virtual void AddActiveBonus(BonusType b)
	{
		UnityScript.Lang.Array array = (UnityScript.Lang.Array)(System.Array)activeBonuses;
		array.Add(b);
		activeBonuses = (BonusType[])(object)array.ToBuiltin(typeof(BonusType));
		// Marking the Bonus as Activated keeps its gray overlay hidden while the effect runs. A
		// bonus of this type must already be on the bar.
		GetBonus(b).Activated = true;
	}

	public virtual void DelActiveBonus(BonusType b)
	{
		UnityScript.Lang.Array array = (UnityScript.Lang.Array)(System.Array)activeBonuses;
		array.Remove(b);
		activeBonuses = (BonusType[])(object)array.ToBuiltin(typeof(BonusType));
		GetBonus(b).Activated = false;
	}

	public virtual bool IsActiveBonus(BonusType b)
	{
		return peltaviaTools.Contains((UnityScript.Lang.Array)(System.Array)activeBonuses, b);
	}

	public virtual void UpdateTimer()
	{
		// The time grows only while below the limit. It plays the sound only when a step goes past
		// the limit. The clamp then puts it back at exactly the limit, so the sound plays once per
		// fill.
		if (!(BonusTime >= (float)BonusTimeLimit))
		{
			BonusTime += Time.deltaTime;
		}
		if (!(BonusTime <= (float)BonusTimeLimit))
		{
			bgMusic.inst.play("fillbar");
			BonusTime = BonusTimeLimit;
		}
	}

	public virtual Bonus Add(BonusType type, int pos)
	{
		// Refuses a fourth icon or a second icon of the same type, and returns null in both cases.
		if (Bonuses.Length == 3)
		{
			Debug.Log("Предел бонусов - 3");
			return null;
		}
		for (int i = 0; i < Bonuses.Length; i++)
		{
			if (Bonuses[i].Type == type)
			{
				Debug.Log("Такой бонус уже есть: " + type);
				return null;
			}
		}
		tk2dSprite tk2dSprite2 = (tk2dSprite)((GameObject)UnityEngine.Object.Instantiate(BonusPrefab)).GetComponent(typeof(tk2dSprite));
		// The undefined type leaves this empty and gets no click or hover handlers below.
		string text = string.Empty;
		switch (type)
		{
		case BonusType.speed:
			text = "level_gui__bonuses_haste";
			break;
		case BonusType.freeze:
			text = "level_gui__bonuses_freeze_time";
			break;
		case BonusType.worker:
			text = "level_gui__bonuses_more_workers";
			break;
		case BonusType.incpickup:
			text = "level_gui__bonuses_more_from_workers";
			break;
		case BonusType.renew:
			text = "level_gui__bonuses_resource_reveal";
			break;
		case BonusType.incgenerate:
			text = "level_gui__bonuses_buildings_x2";
			break;
		}
		tk2dSprite2.SetSprite(text);
		((tk2dSprite)((Transform)((Component)tk2dSprite2).transform.FindChild("gray")).GetComponent(typeof(tk2dSprite))).SetSprite(text + "_inactive");
		((Component)tk2dSprite2).transform.parent = root.FindChild("bonus_panel/back/fill");
		// The constructor sets Pos, so the new icon is placed and its readiness is checked against
		// the bar's current time right away.
		Bonus bonus = new Bonus(type, pos, ((Component)tk2dSprite2).transform);
		clickable obj = (clickable)bonus.Image.GetComponent(typeof(clickable));
		switch (type)
		{
		case BonusType.speed:
			obj.OnClick = delegate { ActivateSpeed(); };
			obj.OnIn = ActivateSpeedIn;
			break;
		case BonusType.freeze:
			obj.OnClick = delegate { ActivateFreeze(); };
			obj.OnIn = ActivateFreezeIn;
			break;
		case BonusType.worker:
			obj.OnClick = delegate { ActivateWorker(); };
			obj.OnIn = ActivateWorkerIn;
			break;
		case BonusType.incpickup:
			obj.OnClick = delegate { ActivateIncPickup(); };
			obj.OnIn = ActivateIncPickupIn;
			break;
		case BonusType.renew:
			obj.OnClick = delegate { ActivateRenew(); };
			obj.OnIn = ActivateRenewIn;
			break;
		case BonusType.incgenerate:
			obj.OnClick = delegate { ActivateIncGenerate(); };
			obj.OnIn = ActivateIncGenerateIn;
			break;
		}
		obj.OnOut = delegate { BonusOut(); };
		Bonuses = (Bonus[])RuntimeServices.AddArrays(typeof(Bonus), (System.Array)Bonuses, new Bonus[1] { bonus });
		return bonus;
	}

	/// <summary>
	/// Keeps every entry except b, destroys b's icon and swaps in the shorter array.
	/// </summary>
	public virtual void Del(Bonus b)
	{
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		for (int i = 0; i < Bonuses.Length; i++)
		{
			if (!RuntimeServices.EqualityOperator(Bonuses[i], b))
			{
				array.Add(Bonuses[i]);
			}
		}
		UnityEngine.Object.Destroy(b.Image);
		Bonuses = (Bonus[])(object)array.ToBuiltin(typeof(Bonus));
	}

	/// <summary>
	/// Gets the integer fill percentage from BonusTime's setter. An empty bar (0) leaves only icons
	/// at position 0 or below ready.
	/// </summary>
	public virtual void UpdateBonusState(int t)
	{
		for (int i = 0; i < Bonuses.Length; i++)
		{
			Bonuses[i].Activate(Bonuses[i].Pos <= t);
		}
	}

	public virtual void ActivateSpeedIn(GameObject ob)
	{
		ShowPanel("bonus_info.speed");
	}

	public virtual void ActivateWorkerIn(GameObject ob)
	{
		ShowPanel("bonus_info.worker");
	}

	public virtual void ActivateRenewIn(GameObject ob)
	{
		ShowPanel("bonus_info.renew");
	}

	public virtual void ActivateFreezeIn(GameObject ob)
	{
		ShowPanel("bonus_info.freeze");
	}

	public virtual void ActivateIncGenerateIn(GameObject ob)
	{
		ShowPanel("bonus_info.incgenerate");
	}

	public virtual void ActivateIncPickupIn(GameObject ob)
	{
		ShowPanel("bonus_info.incpickup");
	}

	public virtual void BonusOut()
	{
		ShowPanel(string.Empty);
	}

	public virtual void ShowPanel(string s)
	{
		// The path is searched under this object, so the panel must be at
		// root/bonus_panel/bonusInfo.
		Transform transform = base.transform.FindChild("root/bonus_panel/bonusInfo");
		tk2dTextMesh tk2dTextMesh2 = (tk2dTextMesh)((Component)transform.GetChild(0).GetChild(0)).GetComponent(typeof(tk2dTextMesh));
		((Component)transform).active = s != string.Empty;
		if (((Component)transform).active)
		{
			tk2dTextMesh2.text = LanguageManager_js.GetText(s);
		}
	}

	public virtual void ActivateSpeed()
	{
		// Does nothing unless the bar has reached this icon. bonusTime must be set before
		// AnimTimer starts, because the coroutine reads it once as its duration.
		if (GetBonus(BonusType.speed).Ready)
		{
			bgMusic.inst.play("bonuson");
			bonusTime = 15f;
			StartCoroutine_Auto(AnimTimer(GetBonus(BonusType.speed)));
			Achievements.instance.CheckWizard();
			if (Tutorial.instance.show && LevelController.instance.LevelName == "L01")
			{
				tutorialSpeedUp = true;
			}
		}
	}

	public virtual void ActivateWorker()
	{
		if (GetBonus(BonusType.worker).Ready)
		{
			bgMusic.inst.play("bonuson");
			bonusTime = 15f;
			// A worker is created only when none is held. AnimTimer removes it when the effect
			// ends.
			if (!bonusWorker)
			{
				bonusWorker = UnitsController.instance.AddWorker();
			}
			StartCoroutine_Auto(AnimTimer(GetBonus(BonusType.worker)));
			Achievements.instance.CheckWizard();
		}
	}

	public virtual void ActivateRenew()
	{
		if (GetBonus(BonusType.renew).Ready)
		{
			bgMusic.inst.play("bonuson");
			// Renew has no timed phase. It empties the bar and renews every Renewable building
			// once, and it never enters the active list.
			BonusTime = 0f;
			int num = 0;
			Building[] buildings = BuildingsController.instance.Buildings;
			int num2 = buildings.Length;
			while (num < num2)
			{
				if ((bool)(buildings[num] as Renewable))
				{
					(buildings[num] as Renewable).Renew();
				}
				num++;
			}
			Achievements.instance.CheckWizard();
		}
	}

	public virtual void ActivateFreeze()
	{
		if (GetBonus(BonusType.freeze).Ready)
		{
			bgMusic.inst.play("bonuson");
			bonusTime = 15f;
			StartCoroutine_Auto(AnimTimer(GetBonus(BonusType.freeze)));
			Achievements.instance.CheckWizard();
		}
	}

	public virtual void ActivateIncGenerate()
	{
		if (GetBonus(BonusType.incgenerate).Ready)
		{
			bgMusic.inst.play("bonuson");
			bonusTime = 20f;
			StartCoroutine_Auto(AnimTimer(GetBonus(BonusType.incgenerate)));
			Achievements.instance.CheckWizard();
		}
	}

	public virtual void ActivateIncPickup()
	{
		if (GetBonus(BonusType.incpickup).Ready)
		{
			bgMusic.inst.play("bonuson");
			bonusTime = 20f;
			StartCoroutine_Auto(AnimTimer(GetBonus(BonusType.incpickup)));
			Achievements.instance.CheckWizard();
		}
	}

	public virtual Bonus GetBonus(BonusType t)
	{
		for (int i = 0; i < Bonuses.Length; i++)
		{
			if (Bonuses[i].Type == t)
			{
				return Bonuses[i];
			}
		}
		return null;
	}

	public virtual IEnumerator AnimTimer(Bonus b)
	{
		// A second click while the same type is still running does nothing, so the effect is not
		// stacked or restarted.
		if (IsActiveBonus(b.Type))
		{
			Debug.Log("Еще не закончилось действие предыдущего бонуса");
			yield break;
		}
		AddActiveBonus(b.Type);
		ParticleSystem ps = (ParticleSystem)b.Image.transform.FindChild("bonus_active_particles").GetComponent(typeof(ParticleSystem));
		ps.Play();
		((ParticleSystem)b.Image.transform.FindChild("bonus_on_particles").GetComponent(typeof(ParticleSystem))).Play();
		// Emptying the bar makes every icon with a position above 0 not ready. The running icon
		// stays coloured because it is Activated.
		BonusTime = 0f;
		float timer = 0f;
		// Captured once, so later changes to bonusTime do not affect this countdown.
		float duration = bonusTime;
		tk2dTextMesh txt = (tk2dTextMesh)b.Image.transform.FindChild("text").GetComponent(typeof(tk2dTextMesh));
		tk2dTextMesh txts = (tk2dTextMesh)b.Image.transform.FindChild("text").GetChild(0).GetComponent(typeof(tk2dTextMesh));
		((Component)txt).active = true;
		while (timer < duration)
		{
			timer += Time.deltaTime;
			// If the icon's text is gone, for example after Del, the coroutine stops here and
			// skips the end steps below.
			if (!txt)
			{
				yield break;
			}
			// Both text meshes show the whole seconds left. The second is a child of the first.
			txt.text = UnityBuiltins.parseInt(duration - timer).ToString();
			txt.Commit();
			txts.text = UnityBuiltins.parseInt(duration - timer).ToString();
			txts.Commit();
			yield return null;
		}
		((Component)txt).active = false;
		ps.Stop();
		((ParticleSystem)b.Image.transform.FindChild("bonus_off_particles").GetComponent(typeof(ParticleSystem))).Play();
		bgMusic.inst.play("bonusoff");
		if (b.Type == BonusType.worker)
		{
			int i = 0;
			Worker[] workers = UnitsController.instance.Workers;
			int num = workers.Length;
			for (; i < num; i++)
			{
				// The bonus worker is removed only if it is waiting at this point.
				if (workers[i] == bonusWorker && workers[i].CurrentState == Worker.UnitState.Wait)
				{
					UnitsController.instance.DelWorker(workers[i]);
				}
			}
		}
		DelActiveBonus(b.Type);
	}
}
