/*
 * Drives the capital screen, where the player spends gold leafs on twenty buildings, shown both as
 * a scrolling strip of icons and as objects in the city view. Awake wires the hover, click and
 * arrow handlers. Hovering an icon shows a cost tooltip and pulses the matching building. Clicking
 * buys the building when leafs and prerequisites allow, and PrepareCity then redraws every
 * building and icon from the builded flags. Elements, builded and links share one zero-based
 * index, while icon names carry the one-based number.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[Serializable]
public class Capital : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the awakened instance, giving other scripts a static handle.
	/// </summary>
	[NonSerialized]
	public static Capital instance;
	
	private Transform back;
	private Transform btnMenu;
	private Transform elements;
	private Transform arrow;
	/// <summary>
	/// Guards ElementsSlide so only one slide runs at a time; page stays between 0 and 12.
	/// </summary>
	private bool sliding;
	private int page;
	
	private Transform cost;
	
	/// <summary>
	/// Price in gold leafs of each building, indexed like builded and links, so the first icon
	/// costs 36.
	/// </summary>
	private int[] Elements = new int[20] {
		36,
		44,
		45,
		105,
		110,
		63,
		60,
		130,
		400,
		331,
		350,
		260,
		300,
		200,
		190,
		370,
		800,
		204,
		202,
		50};
	
	public bool wasOpened = false;
	
	public string CapitalName = string.Empty;
	/// <summary>
	/// Purchase flags per building; indices 0/1 and 3/4 are exclusive pairs, so building one locks
	/// and dims the other.
	/// </summary>
	public bool[] builded = new bool[20];
	
	[DoNotSerialize]
	public GameObject[] links;
	
	public virtual void Awake()
	{
		instance = this;
		back = transform.FindChild("back");
		btnMenu = transform.FindChild("back/ui/btnMenu");
		
		elements = transform.FindChild("back/ui/elements");
		
		// click on arrows
		clickable click;
		// Pressing an arrow slides once and stores it in arrow, so ElementsSlide keeps repeating
		// until ArrowUp clears it.
		click = (clickable)transform.FindChild("back/ui/arrowLeft").GetComponent(typeof(clickable));
		click.OnClick = go => ArrowLeft();
		click.OnDown = ArrowDown;
		click.OnUp = go => ArrowUp();
		
		click = (clickable)transform.FindChild("back/ui/arrowRight").GetComponent(typeof(clickable));
		click.OnClick = go => ArrowRight();
		click.OnDown = ArrowDown;
		click.OnUp = go => ArrowUp();
		
		cost = transform.FindChild("back/ui/cost");
		
		// events for elements
		foreach (clickable ob in transform.FindChild("back/ui/elements").GetComponentsInChildren(typeof(clickable), true)) {
			click = (clickable)ob;
			click.OnIn = ElIn;
			click.OnOut = go => ElOut();
			click.OnClick = ElClick;
		}
		
		// click on debug buttons
		((clickable)transform.FindChild("back/ui/Cheats/U010").GetComponent(typeof(clickable))).OnClick = CheatLeafs;
		((clickable)transform.FindChild("back/ui/Cheats/U100").GetComponent(typeof(clickable))).OnClick = CheatLeafs;
		((clickable)transform.FindChild("back/ui/Cheats/D010").GetComponent(typeof(clickable))).OnClick = CheatLeafs;
		((clickable)transform.FindChild("back/ui/Cheats/D100").GetComponent(typeof(clickable))).OnClick = CheatLeafs;
	}
	
	/// <summary>
	/// Adds or subtracts leafs according to the button's name; any other name passes 0.
	/// </summary>
	public virtual void CheatLeafs(GameObject go)
	{
		int incVal = 0;
		switch (go.name) {
		case "U010" : incVal = 10; break;
		case "U100" : incVal = 100; break;
		case "D010" : incVal = -10; break;
		case "D100" : incVal = -100; break;
		}
		iUI.instance.IncGoldLeafs(incVal);
	}
	
	public virtual void SetCapitalName(string s)
	{
		CapitalName = s;
		tk2dTextMesh tm;
		tm = (tk2dTextMesh)transform.FindChild("back/ui/CapitalName").GetComponent(typeof(tk2dTextMesh));
		tm.text = s;
		tm = (tk2dTextMesh)tm.transform.FindChild("s").GetComponent(typeof(tk2dTextMesh));
		tm.text = s;
	}
	
	/// <summary>
	/// tmr starts at 0.5, so the scale begins at 1.1 and eases back to 1 over about a sixth of a
	/// second, since tmr grows by three per second.
	/// </summary>
	public virtual System.Collections.IEnumerator TextAccent(Transform t)
	{
		float tmr = 0.5f;
		while (tmr < 1) {
			tmr += Time.deltaTime * 3;
			float scale = 1 + Mathf.Sin(tmr * Mathf.PI) * 0.1f;
			t.localScale = new Vector3(scale, scale, 1);
			yield return null;
		}
		t.localScale = Vector3.one;
	}
	
	private Transform animatedBuilding;
	/// <summary>
	/// n is one-based. Alpha pulses between 0.5 and 1 while this stays the hovered building and is
	/// unbuilt; once hover moves away or ends, the second loop fades alpha toward 0, or toward 1 if
	/// built, within about a second.
	/// </summary>
	public virtual System.Collections.IEnumerator Animate(int n)
	{
		animatedBuilding = links[n-1].transform;
		Transform animB = animatedBuilding;
		Component[] sprites = animB.GetComponentsInChildren(typeof(SpriteRenderer));
		float tmr = 0;
		// If the building is bought while still hovered, animatedBuilding still matches, so the
		// fade loop below is skipped and the alpha set by PrepareCity remains.
		while (animB == animatedBuilding && !builded[n-1]) {
			for (int j=0; j<sprites.Length; ++j) {
				float a = 0.75f + Mathf.Sin(Time.realtimeSinceStartup * 10) * 0.25f;
				Color c;
				c = ((SpriteRenderer)sprites[j]).color;
				c.a = a;
				((SpriteRenderer)sprites[j]).color = c;
			}
			yield return null;
		}
		
		tmr = 0;
		while (tmr < 1 && animB != animatedBuilding) {
			tmr += Time.deltaTime;
			for (int j=0; j<sprites.Length; ++j) {
				// Lerping from the current alpha with a growing tmr gives an eased approach that
				// reaches the target when tmr hits 1.
				float a = Mathf.Lerp(((SpriteRenderer)sprites[j]).color.a, (!builded[n-1]) ? 0 : 1, tmr);
				Color c;
				c = ((SpriteRenderer)sprites[j]).color;
				c.a = a;
				((SpriteRenderer)sprites[j]).color = c;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Built buildings get full alpha and running animators and particles; unbuilt ones are
	/// invisible and stopped. Each icon's second child is darkened when its building or its
	/// exclusive partner is built.
	/// </summary>
	public virtual void PrepareCity()
	{
		for (int j=0; j<20; ++j) {
			Component[] sprites = links[j].GetComponentsInChildren(typeof(SpriteRenderer));
			for (int i=0, i_max=sprites.Length; i < i_max; ++i) {
				int a = (builded[j]) ? 1 : 0;
				Color c = ((SpriteRenderer)sprites[i]).color;
				c.a = a;
				((SpriteRenderer)sprites[i]).color = c;
			}
			Component[] animators = links[j].GetComponentsInChildren(typeof(Animator));
			for (int i=0, i_max=animators.Length; i < i_max; ++i)
				((Animator)animators[i]).enabled = builded[j];
			Component[] particles = links[j].GetComponentsInChildren(typeof(ParticleSystem));
			for (int i=0, i_max=particles.Length; i < i_max; ++i)
				((ParticleSystem)particles[i]).active = builded[j];
			SpriteRenderer spr_dim = (SpriteRenderer)transform.FindChild("back/ui/elements/img"+(j+1)).GetChild(1).GetComponent(typeof(SpriteRenderer));
			spr_dim.color = (!builded[j]) ? Color.white : new Color(0.2f, 0.2f, 0.2f, 0.7f);
			if (j == 0 && builded[1])
				spr_dim.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
			else if (j == 1 && builded[0])
				spr_dim.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
			else if (j == 3 && builded[4])
				spr_dim.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
			else if (j == 4 && builded[3])
				spr_dim.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
		}
	}
	
	public virtual void SetLeafs(int i)
	{
		tk2dTextMesh tm = (tk2dTextMesh)transform.FindChild("back/ui/leafs/text").GetComponent(typeof(tk2dTextMesh));
		tm.text = i.ToString();
		tm.Commit();
	}

	/// <summary>
	/// Name of the missing prerequisite, written by IsNotDepended as a side effect and read by ElIn
	/// for the dep label.
	/// </summary>
	private string dependedOf;
	/// <summary>
	/// n is zero-based. Returns false when a prerequisite is missing: 14 and 6 each need one
	/// building, 17 and 18 share one, and 19 needs every other building, accepting either member of
	/// the 0/1 and 3/4 pairs.
	/// </summary>
	public virtual bool IsNotDepended(int n)
	{
		switch (n) {
		case 14: dependedOf = LanguageManager_js.GetText("Capital.element14"); return builded[13];
		case 17: dependedOf = LanguageManager_js.GetText("Capital.element17"); return builded[16];
		case 18: dependedOf = LanguageManager_js.GetText("Capital.element17"); return builded[16];
		case 6: dependedOf = LanguageManager_js.GetText("Capital.element8"); return builded[7];
		case 19: // need all capital
			dependedOf = LanguageManager_js.GetText("Capital.All");
			if (((builded[0] || builded[1]) && builded[2]) && (builded[3] || builded[4]))
				if (((builded[5] && builded[6]) && builded[7]) && builded[8])
					if (((builded[9] && builded[10]) && builded[11]) && builded[12])
						if (((builded[13] && builded[14]) && builded[15]) && builded[16])
							if (((builded[17] && builded[18])))
								return true;
			return false;
		}
		return true;
	}
	
	public virtual void ElIn(GameObject ob)
	{
		float el_x = ob.transform.position.x;
		// The number after the first three characters of the parent's name is the one-based index,
		// e.g. img7 gives 7.
		int n = UnityBuiltins.parseInt(((GameObject)ob.transform.parent.gameObject).name.Substring(3));
		if (builded[n-1]) return; // if built -- do not show anything
		if ((n-1) == 0 && builded[1]) return;
		if ((n-1) == 1 && builded[0]) return;
		if ((n-1) == 3 && builded[4]) return;
		if ((n-1) == 4 && builded[3]) return;
		
		cost.active = true;
		cost.position = new Vector3(ob.transform.position.x, cost.position.y, cost.position.z);
		
		tk2dTextMesh el;
		el = null;
		el = ((tk2dTextMesh)cost.FindChild("cost").GetComponent(typeof(tk2dTextMesh)));
		el.text = Elements[n-1].ToString();
		// The cost turns red when it exceeds the current leaf count.
		el.color = Elements[n-1] <= iUI.instance.GoldLeafs ? Color.white : Color.red;
		el.Commit();

		bool depended = IsNotDepended(n-1);
		
		el = ((tk2dTextMesh)cost.FindChild("name").GetComponent(typeof(tk2dTextMesh)));
		el.text = LanguageManager_js.GetText("Capital.element" + n);
		el.color = Color.white;
		el.Commit();
	
		// Text bounds are in world units scaled by Update; multiplying by 768/Screen.height
		// converts them back, plus 35 padding. At height 1536, a half extent of 100 gives 135.
		float wic = el.GetComponent<Renderer>().bounds.extents.x * 2 * (768 / (float)Screen.height) + 35;
		int goinc = 0;
		el = ((tk2dTextMesh)cost.FindChild("dep").GetComponent(typeof(tk2dTextMesh)));
		el.gameObject.active = !depended;
		if (el.gameObject.active) {
			el.text = LanguageManager_js.GetText("Capital.DepOf")+dependedOf;
			el.Commit();
			goinc = (int)(el.GetComponent<Renderer>().bounds.extents.x * 2 *  (768 / (float)Screen.height) + 35);
		}
	
		float wix = Mathf.Max(wic, (float)goinc);
		
		Vector2 s;
		s = ((tk2dSlicedSprite)cost.GetComponent(typeof(tk2dSlicedSprite))).dimensions;
		s.x = wix;
		((tk2dSlicedSprite)cost.GetComponent(typeof(tk2dSlicedSprite))).dimensions = s;
		
		// The box is taller when the dependency line is shown.
		int h = (!depended) ? 100 : 78;
		s = ((tk2dSlicedSprite)cost.GetComponent(typeof(tk2dSlicedSprite))).dimensions;
		s.y = h;
		((tk2dSlicedSprite)cost.GetComponent(typeof(tk2dSlicedSprite))).dimensions = s;
		
		// Animate replaces animatedBuilding, which ends the pulse of any previously hovered
		// building.
		StartCoroutine(Animate(n));
	}
	
	public virtual void ElClick(GameObject ob)
	{
		int n = UnityBuiltins.parseInt(((GameObject)ob.transform.parent.gameObject).name.Substring(3));
		n -= 1;
		if (builded[n]) return;				// if builded
		if (n == 0 && builded[1]) return;
		if (n == 1 && builded[0]) return;
		if (n == 3 && builded[4]) return;
		if (n == 4 && builded[3]) return;
		
		// Leafs are checked before prerequisites, so only the cost text is accented when both
		// fail.
		if (Elements[n] > iUI.instance.GoldLeafs) {	// if insufficent leafs
			StartCoroutine(TextAccent(cost.FindChild("cost")));
		} else if (!IsNotDepended(n)) {	// if depended not builded
			StartCoroutine(TextAccent(cost.FindChild("dep")));
		} else {
			// build new child
			iUI.instance.DecGoldLeafs(Elements[n]);
			builded[n] = true;		
			// Redraws everything, which also locks an exclusive partner.
			PrepareCity();
		}
	}
	
	public virtual void ElOut()
	{
		cost.active = false;
		// Clearing this ends Animate's pulse loop and starts its fade.
		animatedBuilding = null;
	}
	
	public virtual void ArrowDown(GameObject ob)
	{
		arrow = ob.transform;
		arrow.localScale = new Vector3(0.9f, 0.9f, 1);
		if (ob.name == "arrowRight")
			ArrowRight();
		else if (ob.name == "arrowLeft")
			ArrowLeft();
	}
	
	public virtual void ArrowUp()
	{
		arrow.localScale = Vector3.one;
		arrow = null;
	}
	
	public virtual void ArrowLeft()
	{
		StartCoroutine(ElementsSlide(-1));
	}
	
	public virtual void ArrowRight()
	{
		StartCoroutine(ElementsSlide(1));
	}
	
	public virtual System.Collections.IEnumerator ElementsSlide(int inc)
	{
		// Ignores requests while a slide runs or at either end of pages 0 to 12.
		if (sliding) yield break;
		if (inc > 0 && page == 12) yield break;
		if (inc < 0 && page == 0) yield break;
		sliding = true;
		float from = elements.localPosition.x;
		page += inc;
		// The target x is -page*112, so page 3 lands at -336, reached in about a quarter second.
		int to = page * 112;
		float tmr = 0;
		while (tmr < 1) {
			tmr += Time.deltaTime * 4;
			float a = (Mathf.Lerp(from, -to, tmr));
			Vector3 b;
			b = elements.localPosition;
			b.x = a;
			elements.localPosition = b;
			yield return null;
		}
		sliding = false;
		// If an arrow is still held, another slide starts in the same direction, so holding
		// scrolls to the end page.
		if (arrow) if (inc == 1) ArrowRight(); else ArrowLeft();
	}
	
	public virtual void Start()
	{
		tk2dTextMesh up;
		// Any text mesh, inactive ones included, whose text starts with UI. is replaced by its
		// localized string.
		foreach (tk2dTextMesh tm in GetComponentsInChildren(typeof(tk2dTextMesh), true)) if (tm.text.IndexOf("UI.") == 0) {
			up = tm;
			tm.text = LanguageManager_js.GetText(up.text);
			up.Commit();
		}
	}
	
	/// <summary>
	/// Clears progress: not yet opened, unnamed, nothing built, zero leafs.
	/// </summary>
	public virtual void Reset()
	{
		wasOpened = false;
		CapitalName = string.Empty;
		builded = new bool[20];
		iUI.instance.GoldLeafs = 0;
		SetLeafs(0);
	}
	
	public virtual void Update()
	{
		// Scales the screen root by Screen.height/768, e.g. 1.40625 at height 1080, which ElIn
		// undoes with its 768 factor.
		float i = 1 / ((float)768 / Screen.height);
		back.localScale = new Vector3(i, i, 1);
	}
	
	public virtual void OpenFromMenu()
	{
		((clickable)btnMenu.GetComponent(typeof(clickable))).OnClick = go => MenuOpen();
		transform.GetChild(0).gameObject.active = true;
		PrepareCity();
		
		bgMusic.inst.play("el2_capital_theme", true);

		AnimEffects();

		// Only the first opening shows an intro: the tutorial if it is active, otherwise the
		// new-player window.
		if (!wasOpened) {
			if (Tutorial.instance.show)
				Tutorial.instance.ShowCapital();
			else
				windowNewPlayer.instance.ShowCapital();	
		}
		SetCapitalName(CapitalName);
		wasOpened = true;
	}
	
	public virtual void MenuOpen()
	{
		// The fade runs first and calls _MenuOpen when it finishes.
		StartCoroutine(fade.instance.In(_MenuOpen));
	}
	
	public virtual void _MenuOpen()
	{
		Close();
		
		MenuController.instance.Open();
	}
	
	/// <summary>
	/// Saves settings, hides the child that OpenFromMenu showed and stops the capital theme.
	/// </summary>
	public virtual void Close()
	{
		UserSettings.instance.Save();
		
		transform.GetChild(0).gameObject.active = false;
		
		bgMusic.inst.stop("el2_capital_theme");
	}
	
	public virtual void AnimEffects()
	{
	}
}
