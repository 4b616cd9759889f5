/*
 * Spawns the short-lived popups that float above buildings, such as resource and gold changes and
 * message markers, and slides the achievement banner in and out. UIAnim keeps one static instance
 * and a list, stackposition, that holds each building once for every resource popup still
 * animating over it. Each new popup reads that count before adding itself, so popups on the same
 * building stack instead of overlapping, and the building is removed again when the popup ends.
 * UIAnimEvents answers animation events at the end of star flights: it shows the star's back,
 * hides the flying sprites, stops their particles and shakes the object two levels up.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Math = System.Math;
using String = System.String;
using UnityObject = UnityEngine.Object;

[Serializable]
public class UIAnim : MonoBehaviour
{
	[NonSerialized]
	public static UIAnim instance;
	public GameObject prefabResourceInc;
	public GameObject prefabGoldInc;
	public GameObject prefabGryphonAttackAdd;
	public GameObject prefabMessage;
	private int resIncAnimCount;
	/// <summary>
	/// Untyped list with one entry for each live resource popup, holding that popup's building;
	/// Count reads it and ResourceFly adds and removes entries.
	/// </summary>
	private Array stackposition;
	private Transform root;
	
	public UIAnim()
	{
	}
	
	public virtual void Awake()
	{
		instance = this;
		root = transform.GetChild(0);
		stackposition = new Array();
	}
	
	public virtual void Start()
	{
	}
	
	/// <summary>
	/// Returns at once when achievements are blocked; the unlock is recorded before the survey
	/// check, so survey mode records it but shows nothing.
	/// </summary>
	public virtual IEnumerator AchievementUnlock(string s, int level)
	{
		if (Achievements.instance.AchievementsBlock)
		{
			yield break;
		}
		Achievements.instance.AddUnlock(s);
		if (GameController.instance.Survey)
		{
			yield break;
		}
		bgMusic.inst.play("achievement");
		Transform t = root.FindChild("achievement/info");
		string text = LanguageManager_js.GetText(RuntimeServices.op_Addition("Achievements.", s));
		int i = 0;
		Component[] component = t.FindChild("achievement_name").GetComponentsInChildren(typeof(tk2dTextMesh), true);
		int length = component.Length;
		while (i < length)
		{
			((tk2dTextMesh)component[i]).text = text;
			((tk2dTextMesh)component[i]).Commit();
			i++;
		}
		// tmr grows at twice the frame time, so the slide-in from x 50 to x -340 takes about half
		// a second, the banner then stays for three seconds, and the last loop counts tmr back
		// down from 1 to 0 to slide it out along the same curve.
		float tmr = 0.0f;
		while ((double)tmr < 1.0)
		{
			tmr += Time2.deltaTime * 2f;
			Vector3 localPosition = t.localPosition;
			localPosition.x = Mathf.SmoothStep(50f, -340f, tmr);
			t.localPosition = localPosition;
			yield return null;
		}
		tmr = 0.0f;
		while ((double)tmr < 3.0)
		{
			tmr += Time2.deltaTime;
			yield return null;
		}
		tmr = 1f;
		while ((double)tmr > 0.0)
		{
			tmr -= Time2.deltaTime * 2f;
			Vector3 localPosition2 = t.localPosition;
			localPosition2.x = Mathf.SmoothStep(50f, -340f, tmr);
			t.localPosition = localPosition2;
			yield return null;
		}
	}

    /// <summary>
    /// Non-coroutine entry point that starts the coroutine with drop set to true.
    /// </summary>
    public virtual void ResourceFly(bool inc, int resType, int amount, Building building)
    {
        this.StartCoroutine_Auto(this.ResourceFly(inc, resType, amount, building, true));
    }
	
	/// <summary>
	/// A missing or destroyed building ends the coroutine before anything is spawned.
	/// </summary>
	public virtual IEnumerator ResourceFly(bool inc, int resType, int amount, Building building, bool drop)
	{
		if (!building)
		{
			yield break;
		}
		tk2dBaseSprite img = null;
		if (drop)
		{
			for (int i = 0; i < amount; i++)
			{
				Transform rd = ((GameObject)UnityObject.Instantiate(iUI.instance.ResDropped_Prefab)).transform;
				// The building centre goes from world space to screen space with the main camera
				// and back with the UI camera, so the dropped icons appear over the building
				// inside the UI. Each icon takes z equal to its index so they layer.
				Vector3 pos = building.SelectPos.center;
				pos = Camera.mainCamera.WorldToScreenPoint(pos);
				pos = iUI.instance.camUI.ScreenToWorldPoint(pos);
				rd.position = pos;
				Vector3 localPosition = rd.localPosition;
				localPosition.z = i;
				rd.localPosition = localPosition;
				((ResDropped)rd.GetComponent(typeof(ResDropped))).SetResource(resType);
			}
			bgMusic.inst.play("drop_resource");
		}
		GameObject obj = (GameObject)UnityObject.Instantiate(prefabResourceInc);
		obj.transform.parent = building.transform;
		// Count runs before this popup is added to the list, so with two popups already over the
		// building the third goes 100 units above InfoPos.
		obj.transform.position = building.InfoPos + new Vector3(0f, (float)(Count(building) * 50), 0f);
		Vector3 localPosition2 = obj.transform.localPosition;
		localPosition2.z = -200f;
		obj.transform.localPosition = localPosition2;
		stackposition.Add(building);
		tk2dTextMesh txt = (tk2dTextMesh)obj.transform.FindChild("num").GetComponent(typeof(tk2dTextMesh));
		txt.text = RuntimeServices.op_Addition(inc ? "+" : "-", amount.ToString());
		txt.color = (inc ? new Color(1f, 1f, 0f, 1f) : new Color(1f, 0f, 0f, 1f));
		txt.color2 = new Color(1f, 0.5f, 0f, 1f);
		txt.Commit();
		// The text's first child is a second text mesh that gets the same string but keeps its
		// prefab colours.
		txt = (tk2dTextMesh)((Component)txt.transform.GetChild(0)).GetComponent(typeof(tk2dTextMesh));
		txt.text = RuntimeServices.op_Addition(inc ? "+" : "-", amount.ToString());
		txt.Commit();
		img = (tk2dSprite)((Component)obj.transform.FindChild("img")).GetComponent(typeof(tk2dSprite));
		// Only types 0 to 3 pick a sprite; any other value keeps the sprite from the prefab.
		if (resType == 0)
		{
			img.SetSprite("ui__winner_tree");
		}
		else if (resType == 1)
		{
			img.SetSprite("ui__winner_food");
		}
		else if (resType == 2)
		{
			img.SetSprite("ui__winner_crystals");
		}
		else if (resType == 3)
		{
			img.SetSprite("ui__winner_water");
		}
		float tmr = 0.0f;
		// The popup rises 20 units per second for two seconds, about 40 units in all. The loop
		// ends early if the popup is destroyed first, for example with its parent building.
		while (!((double)tmr >= 2.0) && obj)
		{
			tmr += Time.deltaTime;
			Vector3 localPosition3 = obj.transform.localPosition;
			localPosition3.y = obj.transform.localPosition.y + Time.deltaTime * 20f;
			obj.transform.localPosition = localPosition3;
			yield return null;
		}
		if ((bool)obj)
		{
			UnityObject.Destroy(obj.gameObject);
		}
		resIncAnimCount--;
		// Remove drops a single matching entry, which frees this popup's slot in the stack.
		stackposition.Remove(building);
	}
	
	/// <summary>
	/// Like ResourceFly but always a gain, at a fixed 50 units above InfoPos and without stacking
	/// or dropped icons.
	/// </summary>
	public virtual IEnumerator GoldFly(int amount, Building building)
	{
		if (!building)
		{
			yield break;
		}
		GameObject obj = (GameObject)UnityObject.Instantiate(prefabGoldInc);
		obj.transform.parent = building.transform;
		obj.transform.position = building.InfoPos + new Vector3(0f, 50f, 0f);
		Vector3 localPosition = obj.transform.localPosition;
		localPosition.z = -200f;
		obj.transform.localPosition = localPosition;
		tk2dTextMesh txt = (tk2dTextMesh)obj.transform.FindChild("num").GetComponent(typeof(tk2dTextMesh));
		txt.text = RuntimeServices.op_Addition("+", amount.ToString());
		txt.color = new Color(1f, 1f, 0f, 1f);
		txt.color2 = new Color(1f, 0.5f, 0f, 1f);
		txt.Commit();
		txt = (tk2dTextMesh)((Component)txt.transform.GetChild(0)).GetComponent(typeof(tk2dTextMesh));
		txt.text = RuntimeServices.op_Addition("+", amount.ToString());
		txt.Commit();
		float tmr = 0.0f;
		while (!((double)tmr >= 2.0) && obj)
		{
			tmr += Time.deltaTime;
			Vector3 localPosition2 = obj.transform.localPosition;
			localPosition2.y = obj.transform.localPosition.y + Time.deltaTime * 20f;
			obj.transform.localPosition = localPosition2;
			yield return null;
		}
		if ((bool)obj)
		{
			UnityObject.Destroy(obj.gameObject);
		}
	}
	
	/// <summary>
	/// Counts the list entries equal to b, coercing each untyped entry to Building before the
	/// comparison.
	/// </summary>
	public virtual int Count(Building b)
	{
		int num = 0;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(stackposition);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Building))
			{
				current = RuntimeServices.Coerce(current, typeof(Building));
			}
			Building building = (Building)current;
			if (building == b)
			{
				num++;
			}
		}
		return num;
	}
	
	public virtual void MessageAdd(Building building)
	{
		if (!building)
		{
			return;
		}
		// Parented to the building and named "!Message" so that MessageDel can find it by name.
		GameObject obj = (GameObject)UnityObject.Instantiate(prefabMessage);
		obj.transform.parent = building.transform;
		Vector3 infoPos = building.InfoPos;
		Vector3 position = Camera.main.WorldToScreenPoint(infoPos);
		obj.transform.position = Camera.main.ScreenToWorldPoint(position);
		int i = -150;
		Vector3 messagePos = obj.transform.position;
		// Only z is changed from the projected position, to -150, which sets its depth.
		messagePos.z = i;
		obj.transform.position = messagePos;
		obj.name = "!Message";
	}
	
	public virtual void MessageDel(Building building)
	{
		if (!building)
		{
			return;
		}
		// FindChild looks only at direct children and returns the first match, so each call
		// removes at most one message.
		Transform transform = building.transform.FindChild("!Message");
		if ((bool)transform)
		{
			UnityObject.Destroy(transform.gameObject);
		}
	}
}

[Serializable]
public class UIAnimEvents : MonoBehaviour
{
	public bool shakeAnim;
	
	public UIAnimEvents()
	{
	}
	
	public virtual void StarFlyEnd1()
	{
		Transform transform = this.transform.FindChild("1");
		transform.FindChild("back").active = true;
		int i = 0;
		Component[] component = this.transform.FindChild("star_fly_1").GetComponentsInChildren(typeof(tk2dSprite), true);
		int length = component.Length;
		while (i < length)
		{
			((tk2dSprite)component[i]).renderer.enabled = false;
			i++;
		}
		((ParticleSystem)this.transform.FindChild("star_fly_1/fx").GetComponent(typeof(ParticleSystem))).Stop();
		StartCoroutine_Auto(Shake());
	}
	
	public virtual void StarFlyEnd2()
	{
		// Returns when this star's flight object is inactive; StarFlyEnd2 and StarFlyEnd3 check
		// this, while StarFlyEnd1 does not.
		if (!this.transform.FindChild("star_fly_2").active)
		{
			return;
		}
		Transform transform = this.transform.FindChild("2");
		transform.FindChild("back").active = true;
		int i = 0;
		Component[] component = this.transform.FindChild("star_fly_2").GetComponentsInChildren(typeof(tk2dSprite), true);
		int length = component.Length;
		while (i < length)
		{
			((tk2dSprite)component[i]).renderer.enabled = false;
			i++;
		}
		((ParticleSystem)this.transform.FindChild("star_fly_2/fx").GetComponent(typeof(ParticleSystem))).Stop();
		StartCoroutine_Auto(Shake());
	}
	
	public virtual void StarFlyEnd3()
	{
		if (!this.transform.FindChild("star_fly_3").active)
		{
			return;
		}
		Transform transform = this.transform.FindChild("3");
		transform.FindChild("back").active = true;
		int i = 0;
		Component[] component = this.transform.FindChild("star_fly_3").GetComponentsInChildren(typeof(tk2dSprite), true);
		int length = component.Length;
		while (i < length)
		{
			((tk2dSprite)component[i]).renderer.enabled = false;
			i++;
		}
		((ParticleSystem)this.transform.FindChild("star_fly_3/fx").GetComponent(typeof(ParticleSystem))).Stop();
		StartCoroutine_Auto(Shake());
	}
	
	/// <summary>
	/// When a shake is running, it clears the flag and waits a frame so the old loop sees false and
	/// exits, then starts its own. tmr rises at twice the frame time, so y goes from -29 to -25 in
	/// about half a second; at tmr 0.5, sin(π/4)·4 ≈ 2.83 gives y ≈ -26.17.
	/// </summary>
	public virtual IEnumerator Shake()
	{
		if (shakeAnim)
		{
			shakeAnim = false;
			yield return null;
		}
		shakeAnim = true;
		Transform w = transform.parent.parent;
		float tmr = 0.0f;
		while (!((double)tmr >= 1.0) && shakeAnim)
		{
			tmr += Time.deltaTime * 2f;
			Vector3 localPosition = w.localPosition;
			localPosition.y = -29f + Mathf.Sin(tmr * ((float)Math.PI / 2f)) * 4f;
			w.localPosition = localPosition;
			yield return null;
		}
		// The end position is set only when no newer shake took over.
		if (shakeAnim)
		{
			w.localPosition = new Vector3(0f, -25f, 0f);
		}
		shakeAnim = false;
	}
	
	public virtual void Main()
	{
	}
}
