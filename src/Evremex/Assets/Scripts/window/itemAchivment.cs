/*
 * Plays the reward scene for a newly gained item and then adds that item to the inventory.
 * Show(item) stores the item key and sets the localized header text. SetScreen then picks which
 * sprites under the content screen's Front node are visible and remembers the one named exactly
 * like the item. When the window's open transition ends, three coroutines run one after another:
 * the item flies in, the window shakes, and fireworks go off. When the close transition ends, the
 * item is added to the inventory and the stored key is cleared.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class windowItem2 : ui_window {
	[System.NonSerialized]
	public static windowItem2 instance;
	private int p;
	private int count;
	
	private Transform animItem;
	
	private string _item;
	
	public override void Awake() {
		instance = this;
	}
	
	public override void Start() {
		_item = String.Empty;
		(transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Ok(); };
	}
	
	/// <summary>
	/// Every child text mesh under the header, including inactive ones, gets the text looked up
	/// under "UI." plus the item key, so the key has to be stored before the plain Show runs
	/// SetScreen.
	/// </summary>
	public override void Show(string item) {
		_item = item;
		foreach (tk2dTextMesh t in transform.FindChild("window/header/text").GetComponentsInChildren(typeof(tk2dTextMesh), true)) {
			t.text = LanguageManager_js.GetText("UI." + item);
			t.Commit();
		}
		Show();
	}
	
	public override void Show() {
		clickManager.instance.Lock(transform);
		if (_item.IndexOf("posoh") != 0) Debug.Log("что-то пошло не так");
		SetScreen("posoh");
		// Resets timeScale to 1; the later animations are driven by Time.deltaTime, which would
		// stay at zero if the game were paused.
		Time.timeScale = 1;
		base.Show();
	}
	
	public override void Hide() {
		clickManager.instance.Unlock();
		base.Hide();
	}
	
	public override void Ok() {
		Hide();
	}
	
	public override void SetScreen(string i) {
		Transform screen = null;
		foreach (Transform t in transform.FindChild("window/content")) {
			screen = transform.FindChild("window/content/" + i);
		}
		screen.gameObject.SetActive(true);
		int from = 0;
		// The item key's last character gives the item's tier, for example "posoh3" gives 3. An
		// empty key, or one that doesn't end in a digit, leaves the tier at 0.
		if (_item != String.Empty) {
			try {
				from = int.Parse(_item.Substring(_item.Length - 1));
			} catch (Exception) {
				
			}
		}
		foreach (tk2dSprite s in transform.FindChild("window/content/" + i + "/Front").transform.GetComponentsInChildren(typeof(tk2dSprite), true)) {
			// With tier 0, every Front sprite is hidden. Otherwise a sprite stays visible when the
			// digit its name ends with is lower than the tier. With tier 3, sprites ending in 1
			// and 2 show and the one ending in 3 is hidden. Sprites whose names don't end in a
			// digit stay visible.
			if (from == 0) {
				s.transform.gameObject.SetActive(false);
			} else {
				try {
					int _from = int.Parse(s.name.Substring(s.name.Length - 1));
					s.transform.gameObject.SetActive(_from < from);
				} catch (Exception) {
					s.transform.gameObject.SetActive(true);
				}
			}
		}
		print(_item);
		// This transform must be set before OnWindowShowEnd, because _OnShow dereferences it and
		// makes the hidden new item visible.
		animItem = transform.FindChild("window/content/" + i + "/Front/" + _item);
	}
	
	public override void OnWindowShowEnd() {
		bgMusic.inst.play("achivment");
		StartCoroutine(_OnShow());
	}
	
	public override void OnWindowHideEnd() {
		// Clearing the key right after the add keeps a later hide from adding the same item again.
		if (_item != String.Empty) Inventory.instance.Add(_item);
		_item = String.Empty;
	}
	
	/// <summary>
	/// Over roughly one second, the sprite fades in along a SmoothStep curve and slides 3000 units
	/// in from the left. It also arcs 500 units up at the halfway point and back down.
	/// </summary>
	public override IEnumerator _OnShow() {
		AnimationCurve anim = new AnimationCurve(
			new Keyframe(0, animItem.localPosition.y),
			new Keyframe(0.5f, animItem.localPosition.y + 500),
			new Keyframe(1, animItem.localPosition.y)
		);
		animItem.gameObject.SetActive(true);
		float x = animItem.localPosition.x;
		tk2dSprite spr = animItem.GetComponent<tk2dSprite>();
		float tmr = 0;
		while (tmr < 1) {
			tmr += Time.deltaTime;
			float a = Mathf.SmoothStep(0, 1, tmr);
			Color c = spr.color;
			c.a = a;
			spr.color = c;
			float _x = Mathf.Lerp(x - 3000, x, tmr);
			Vector3 pos = animItem.localPosition;
			pos.x = _x;
			animItem.localPosition = pos;
			float _y = anim.Evaluate(tmr);
			Vector3 pos2 = animItem.localPosition;
			pos2.y = _y;
			animItem.localPosition = pos2;
			yield return null;
		}
		StartCoroutine(Shake());
	}
	
	public override IEnumerator Shake() {
		Transform a = transform.FindChild("window");
		float tmr = 0;
		while (tmr < 1) {
			tmr += Time.deltaTime * 2;
			// tmr grows at twice the frame time, so the shake lasts about half a second. Its
			// amplitude drops from 4 units to 0 around the resting y of -210, where the window is
			// then placed exactly.
			float y = -210 + Mathf.Sin(tmr * 30f) * (4 - 4 * tmr);
			Vector3 pos = a.localPosition;
			pos.y = y;
			a.localPosition = pos;
			yield return null;
		}
		a.localPosition = new Vector3(0, -210, 0);
		StartCoroutine(FireWorks());
	}
	
	/// <summary>
	/// Fires the three emitters one second apart, each with its firework sound.
	/// </summary>
	public override IEnumerator FireWorks() {
		Transform f1 = transform.FindChild("window/fw1");
		Transform f2 = transform.FindChild("window/fw2");
		Transform f3 = transform.FindChild("window/fw3");
		ParticleEmitter p1 = f1.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
		ParticleEmitter p2 = f2.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
		ParticleEmitter p3 = f3.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
		p1.Emit();
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1f);
		p2.Emit();
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1f);
		p3.Emit();
		bgMusic.inst.playforce("firework");
		yield return new WaitForSeconds(1f);
	}
}
