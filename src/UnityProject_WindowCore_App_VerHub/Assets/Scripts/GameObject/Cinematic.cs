/*
 * Plays a paged cinematic for the level named by selectedLevel, which isPlayable assigns. Open
 * clears the caption, shows the first child, closes the map and starts the cutscene theme, then
 * waits for the fade to finish before Load instantiates that level's prefab from Resources. Each
 * direct child of the prefab is one page. OpenPage sets the localized caption, starts the page's
 * voiceover, fades the page's sprites in until the page changes, then fades them out. Next and
 * Skip buttons advance or leave, fading into loading, or into the menu after "Outro".
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Cinematic : MonoBehaviour {
	
	[System.NonSerialized]
	public static Cinematic instance;
	
	private Transform back;
	private Transform t;
	
	public int page = 0;
	public int pageCount = 0;
	
	public string selectedLevel;
	
	private Transform btn;
	
	public virtual void  Awake ()
	{
		instance = this;
		back = transform.FindChild("back");
	}
	public virtual void  Start ()
	{
		// Localizes every child text mesh, inactive ones included, whose text starts with "UI.",
		// replacing the key with its looked-up text and committing it.
		for (int c = 0; c < GetComponentsInChildren(typeof(tk2dTextMesh), true).Length; c++)
		if (((tk2dTextMesh)GetComponentsInChildren(typeof(tk2dTextMesh), true)[c]).text.IndexOf("UI.") == 0)
		{
			((tk2dTextMesh)GetComponentsInChildren(typeof(tk2dTextMesh), true)[c]).text = LanguageManager_js.GetText(((tk2dTextMesh)GetComponentsInChildren(typeof(tk2dTextMesh), true)[c]).text);
			((tk2dTextMesh)GetComponentsInChildren(typeof(tk2dTextMesh), true)[c]).Commit();
		}
		
		// This local only wires the handlers. The highlighted button is tracked in the field btn,
		// and both buttons share the hover handlers.
		clickable btn;
		btn = null;
		btn = (clickable) transform.FindChild("back/btnNext").GetComponent(typeof(clickable));
		btn.OnIn = btnIn;
		btn.OnOut = delegate { btnOut(); };
		btn.OnClick = delegate { btnNext(); };
			
		btn = null;
		btn = (clickable) transform.FindChild("back/btnSkip").GetComponent(typeof(clickable));
		btn.OnIn = btnIn;
		btn.OnOut = delegate { btnOut(); };
		btn.OnClick = delegate { btnSkip(); };
	}
	public virtual void btnIn (GameObject ob)
	{
		// Only one highlight is shown at a time: entering a button first clears the one
		// highlighted before.
		if (btn) btnOut();
		
		btn = ob.transform;
		tk2dSprite hl = (tk2dSprite) btn.FindChild("hl").GetComponent(typeof(tk2dSprite));
		Color color = hl.color;
		color.a = 1;
		hl.color = color;
	}
	public virtual void btnOut ()
	{
		if (btn)
		{
			tk2dSprite hl = (tk2dSprite) btn.FindChild("hl").GetComponent(typeof(tk2dSprite));
			Color color = hl.color;
			color.a = 0;
			hl.color = color;
		}
		btn = null;
	}
	public virtual void btnNext ()
	{
		// Voiceover keys are 1-based, so page 0 plays "Voiceover.<level>.1". The current clip is
		// stopped before page advances.
		print("stop: " + "Voiceover." + selectedLevel + "." + (page+1));
		bgMusic.inst.stop("Voiceover."+selectedLevel+"."+(page+1));
		
		page++;
		
		// With pageCount 3, pages 0 to 2 open normally. The click that makes page 3 calls btnSkip,
		// and any later click returns here.
		if (page > pageCount) 
			return;
			
		if (page == pageCount)
				btnSkip();
		else 
			StartCoroutine(OpenPage());
	}
	public virtual void btnSkip ()
	{
		bgMusic.inst.stop("Voiceover."+selectedLevel+"."+(page+1));
		
		// If a fade is already running, only the voiceover stop takes effect.
		if (!fade.instance.fading)
		if (selectedLevel != "Outro")
			StartCoroutine(fade.instance.In( _Loading ));
		else 
			StartCoroutine(fade.instance.In( _MenuOpen ));
	}
	public virtual void _Loading ()
	{
		Loading.instance.Open();
	}
	public virtual void _MenuOpen ()
	{
		Close();
		MenuController.instance.Open();
	}
	
	public virtual void Update ()
	{
		// Scale is Screen.height / 768, so back is 1:1 at 768 pixels tall and 1.40625 at 1080.
		float scale = 1 / (768f / Screen.height);
		back.localScale = new Vector3(scale, scale, 1);
	}
	
	public virtual void  OnEnable (){}
	public virtual void  OnDisable (){}
	
	public virtual void  Open ()
	{
		tk2dTextMesh txt = (tk2dTextMesh) transform.FindChild("back/text").GetComponent(typeof(tk2dTextMesh));
		txt.text = "";
		txt.Commit();
	
		transform.GetChild(0).active = true;
		MapController.instance.Close();
		
		bgMusic.inst.play("el2_cutscenes_theme", true);
		
		StartCoroutine(WaitAndLoad());
	}
	
	public virtual IEnumerator WaitAndLoad ()
	{
		// Load runs only once the fade state is 0, so the prefab appears after the fade has
		// settled.
		while (fade.instance.state != 0)
			yield return null;
		
		Load();
	}
	
	public virtual void Load ()
	{
		GameObject o = (GameObject) Resources.Load("Prefabs/Cinematic/" + selectedLevel, typeof(GameObject));
		t = ((GameObject) Instantiate(o)).transform;
		t.parent = transform.FindChild("back/back");
		t.localPosition = new Vector3(0,0,-1);
		
		page = 0;
		// Page count is the prefab's direct child count.
		pageCount = t.GetChildCount();
		
		StartCoroutine(OpenPage());
	}
	
	public virtual IEnumerator OpenPage ()
	{
		tk2dTextMesh txt = (tk2dTextMesh) transform.FindChild("back/text").GetComponent(typeof(tk2dTextMesh));
		txt.text = LanguageManager_js.GetText("Cinematic." + selectedLevel + "." + page);
		
		bgMusic.inst.play("Voiceover."+selectedLevel+"."+(page+1));
		
		txt.Commit();
		
		// cp pins the page this coroutine shows. The fade-in loop below ends only when btnNext
		// changes page.
		int cp = page;
		
		if (!t) yield break;
		
		if (!t.GetChild(cp)) yield break;
		
		t.GetChild(cp).active = true;
		
		Component[] sprites = t.GetChild(cp).GetComponentsInChildren(typeof(SpriteRenderer), true);
		float tmr = 0;
		
		while (cp == page)
		{
			if (!t) yield break;
			tmr += Time.deltaTime;
			foreach (SpriteRenderer sprite in sprites)
			{
				// Lerp clamps tmr, so alpha reaches 1 after one second and holds there.
				float a =  Mathf.Lerp(0, 1, tmr);
				Color color = sprite.color;
				color.a = a;
				sprite.color = color;
			}
			yield return null;
		}
		
		// The old page fades out over one second while the next page's OpenPage fades in, so the
		// pages crossfade.
		tmr = 0;
		while (tmr < 1)
		{
			if (!t) yield break;
			tmr += Time.deltaTime;
			foreach (SpriteRenderer sprite in sprites)
			{
				if (sprite)
				{
					float a =  Mathf.Lerp(1, 0, tmr);
					Color color = sprite.color;
					color.a = a;
					sprite.color = color;
				}
			}
			yield return null;
		}
		if (t)
		{
			if (t.GetChild(cp)) t.GetChild(cp).active = false;
			// When the last page's fade-out ends with page equal to pageCount, the prefab is
			// destroyed.
			if (page == pageCount)
				Destroy(t.gameObject);
		}
	}
	
	/// <summary>
	/// Stores name as selectedLevel even when returning false. Only the five listed levels and
	/// "Outro" count as playable.
	/// </summary>
	public virtual bool isPlayable (string name)
	{
		selectedLevel = name;
		if (name == "L01" || 
			name == "L09" ||  
			name == "L17" || 
			name == "L25" || 
			name == "L33" ||  
			name == "Outro") 
			return true;
			
		return false;
	}
	
	public virtual void  Close ()
	{
		if (t) Destroy(t.gameObject);
		
		bgMusic.inst.stop("el2_cutscenes_theme");
			
		transform.GetChild(0).active = false;
		// After "Outro" the in-game UI stays off, and _MenuOpen opens the menu instead.
		if (selectedLevel != "Outro")
			iUI.instance.Enable();
	}
}
