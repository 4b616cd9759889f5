/*
 * Runs a one-at-a-time dialogue window: LoadXml fills Speeches from a per-language XML file, and
 * Show or CinemaShow then picks a speech by name and slides the window up. Next steps through the
 * speech's phrases, and at the end it either chains into the speech named by next or slides the
 * window down. The current speech, the phrase index and the window's vertical position are shared
 * by all of these. A y of -150 marks the window as hidden and 0 as fully shown, and AnimShow, Next
 * and AnimClose each check it before acting.
 */
using UnityEngine;
using System.Xml;

[System.Serializable]
public class Dialogue : MonoBehaviour
{
	[System.NonSerialized]
	public static Dialogue instance;
	
	public System.Collections.Generic.List<Speech> Speeches = new System.Collections.Generic.List<Speech>();
	private int _currentPhrase = 0;
	private Speech _currentSpeech;
	private Transform _bg;
	private tk2dTextMesh _text;
	
	private bool direction = false;
	private int AvatarPos = 0;
	private bool hlavatars = false;
	
	private Transform p_up;
	private Transform p_down;
	
	private Transform btn;
	
	public virtual void Awake()
	{
		instance = this;
		// The window, its text mesh and both buttons are looked up once here, so they must exist
		// under these child names before Awake runs.
		_bg = gameObject.transform.FindChild("window");
		_text = (tk2dTextMesh) _bg.FindChild("text").GetComponent(typeof(tk2dTextMesh));
		clickable bt = (clickable) _bg.FindChild("btnNext").GetComponent(typeof(clickable));
		bt.OnDown = delegate { btnDown(); };
		bt.OnUp = delegate { btnUp(); };
		bt.OnIn = btnIn;
		bt.OnOut = delegate { btnOut(); };
		bt.OnClick = delegate { Next(); };
		
		bt = (clickable) _bg.FindChild("btnSkip").GetComponent(typeof(clickable));
		bt.OnDown = delegate { btnDown(); };
		bt.OnUp = delegate { btnUp(); };
		bt.OnIn = btnIn;
		bt.OnOut = delegate { btnOut(); };
		bt.OnClick = delegate { Skip(); };
		p_up = gameObject.transform.parent;
		p_down = p_up.parent.FindChild("cinema_skip");
	}
	
	public virtual void Update()
	{
		// Scales the window's parent and the cinema_skip object with screen height against a
		// 768-pixel reference, e.g. a 1536-pixel-high screen gives u = 2.
		float u = 1 / (768f/Screen.height);
		p_up.localScale = new Vector3(u, u, 1);
		p_down.localScale = new Vector3(u, u, 1);
	}
	
	public virtual void btnIn(GameObject ob)
	{
		// Only one button is highlighted at a time: the previous one is dimmed before the new one
		// takes the highlight.
		if (btn) btnOut();
		btn = ob.transform;
		btn.FindChild("hl").GetComponent<tk2dSprite>().color = new Color(btn.FindChild("hl").GetComponent<tk2dSprite>().color.r, btn.FindChild("hl").GetComponent<tk2dSprite>().color.g, btn.FindChild("hl").GetComponent<tk2dSprite>().color.b, 1);
	}
	
	public virtual void btnOut()
	{
		if (btn) btn.FindChild("hl").GetComponent<tk2dSprite>().color = new Color(btn.FindChild("hl").GetComponent<tk2dSprite>().color.r, btn.FindChild("hl").GetComponent<tk2dSprite>().color.g, btn.FindChild("hl").GetComponent<tk2dSprite>().color.b, 0);
		btn = null;
	}
	
	public virtual void Start()
	{
		
	}
	
	public virtual void btnDown()
	{
		if (btn) btn.localScale = new Vector3(0.9f, 0.9f, 1);
	}
	
	public virtual void btnUp()
	{
		if (btn) btn.localScale = new Vector3(1, 1, 1);
	}
	
	public virtual System.Collections.IEnumerator LoadXml(Language_js lng)
	{
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		// The file name takes the language value's string form, giving Dialogues_<lng>.xml in
		// streaming assets.
		string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "Dialogues_" + lng + ".xml");
		
		// Paths containing "://" are fetched with WWW and parsed from text; other paths are read
		// directly with xml.Load inside the try below.
		if (filePath.Contains("://"))
		{
			WWW www = new WWW(filePath);
			yield return www;
			xml.LoadXml(www.text);
		}
		{
			try
			{
				// One list is reused for every speech: ToArray copies its contents into the
				// speech, and Clear empties it for the next one.
				System.Collections.Generic.List<string>_phrases = new System.Collections.Generic.List<string>();
				if (!filePath.Contains("://")) xml.Load(filePath);
				XmlNode _globalNode = xml.SelectSingleNode("Speeches");
				foreach (XmlNode _speechNodes in _globalNode.SelectNodes("speech"))
				{
					Speech _speech = new Speech();
					string _spName = _speechNodes.Attributes.GetNamedItem("name").Value;
					string _spPers = _speechNodes.Attributes.GetNamedItem("persona").Value;
					string _spNext = _speechNodes.Attributes.GetNamedItem("next").Value;
					foreach(XmlNode _phraseNodes in _speechNodes.SelectNodes("phrase"))
					{
						// The sequence "#n" in a phrase's text becomes a line break.
						_phrases.Add(_phraseNodes.Attributes.GetNamedItem("text").Value.Replace("#n", System.Environment.NewLine));
					}
					XmlNode _pos = _speechNodes.Attributes.GetNamedItem("pos");
					// Only pos="r" places the speaker on the right; a missing pos or any other
					// value means left.
					_speech.SetSpeech(_spName, _spPers, _phrases.ToArray(), _spNext, (_pos != null && (_pos.Value == "r")) ? Speech.Pos.right : Speech.Pos.left);
					_phrases.Clear();
					Speeches.Add(_speech);
				}
			}
			catch (XmlException ex)
			{
				print(ex);
			}
		}
		
		yield break;
	}
	
	public virtual void Clear()
	{
		// Makes every speech showable again through Show.
		foreach(Speech _sp in Speeches)
		{
			_sp.asked = false;
		}
	}
	
	public virtual void Show(string sp)
	{
		Show(sp, 0, false);
	}
	
	public virtual void CinemaShow(string sp)
	{
		Show(sp, 0, true);
		Cutscenes.instance.DialogEvents("", sp);
	}
	
	public virtual void Show(string sp, int from, object cinema)
	{
		Speech _phrases = null;
		foreach(Speech _sp in Speeches)
		{
			// Takes the first speech with this name that has not been asked, so a name that is
			// already used up shows nothing.
			if (_sp.speech == sp && !_sp.asked)
			{
				_phrases = _sp;
				break;
			}
		}
		
		if (_phrases == null) return;
		if (_phrases.count == 0) return;
		
		_currentSpeech = _phrases;
		// cinema must be a boxed bool. Normal shows mark the speech as asked so it plays once
		// until Clear, while cinema shows leave it repeatable.
		if (!((System.Boolean) cinema)) _currentSpeech.asked = true;
		
		if (_currentSpeech.pos == Speech.Pos.left)
		{
			_bg.FindChild("frame1").active = true;
			_bg.FindChild("frame1/avatar").GetComponent<tk2dSprite>().SetSprite(_currentSpeech.person);
		}
		else
		{
			_bg.FindChild("frame2").active = true;
			_bg.FindChild("frame2/avatar").GetComponent<tk2dSprite>().SetSprite(_currentSpeech.person);
		}
		AvatarPos++;
		
		_bg.active = true;
		_currentPhrase = from;
		// Shows phrase from and leaves _currentPhrase on the following one, which Next displays.
		_text.text = _currentSpeech.phrases[_currentPhrase];
		_text.Commit();
		_currentPhrase++;
		StartCoroutine_Auto(AnimShow());
	}
	
	public virtual System.Collections.IEnumerator AnimShow()
	{
		// Slides only from the hidden position, so a chained speech shown while the window is
		// already up just swaps its text.
		if (_bg.localPosition.y != -150)
			yield break;
		
		float tmr = 0;
		while (tmr < 1)
		{
			// tmr grows at twice real time, so the SmoothStep slide from -150 to 0 lasts about
			// half a second.
			tmr += Time.deltaTime * 2;
			float t = Mathf.SmoothStep(-150, 0, tmr);
			Vector3 bgPos = _bg.localPosition;
			bgPos.y = t;
			_bg.localPosition = bgPos;
			yield return null;
		}
		StartCoroutine_Auto(HLAvatars());
	}
	
	public virtual System.Collections.IEnumerator HLAvatars()
	{
		// The flag stops a second highlight loop from starting while one already runs.
		if (hlavatars)
			yield break;
		
		hlavatars = true;
		Transform f1 = _bg.FindChild("frame1");
		Transform f2 = _bg.FindChild("frame2");
		tk2dSprite a1 = (tk2dSprite) f1.FindChild("avatar").GetComponent(typeof(tk2dSprite));
		tk2dSprite a2 = (tk2dSprite) f2.FindChild("avatar").GetComponent(typeof(tk2dSprite));
		while (_bg.active)
		{
			// Each frame moves a share of the remaining gap, e.g. about 0.083 at 60 fps, so scale
			// and alpha approach their targets gradually and follow pos changes when a chained
			// speech starts.
			float tmr = Time.deltaTime * 5;
			
			
			if (_currentSpeech.pos == Speech.Pos.left)
			{
				f1.localScale = Vector3.Lerp(f1.localScale, new Vector3(1.1f, 1.1f, 1), tmr);
				f2.localScale = Vector3.Lerp(f2.localScale, new Vector3(1.0f, 1.0f, 1), tmr);
				
				float n = Mathf.Lerp(a1.color.a, 1, tmr);
				Color c1 = a1.color;
				c1.a = n;
				a1.color = c1;
				
				float h = Mathf.Lerp(a2.color.a, 0.3f, tmr);
				Color c2 = a2.color;
				c2.a = h;
				a2.color = c2;
			}
			else
			{
				f2.localScale = Vector3.Lerp(f2.localScale, new Vector3(1.1f, 1.1f, 1), tmr);
				f1.localScale = Vector3.Lerp(f1.localScale, new Vector3(1.0f, 1.0f, 1), tmr);
				
				float p = Mathf.Lerp(a2.color.a, 1, tmr);
				Color c2 = a2.color;
				c2.a = p;
				a2.color = c2;
				
				float s = Mathf.Lerp(a1.color.a, 0.3f, tmr);
				Color c1 = a1.color;
				c1.a = s;
				a1.color = c1;
			}
			yield return null;
		}
		
		hlavatars = false;
	}
	
	public virtual void Next()
	{
		// Clicks count only while the window is fully up, not during a slide.
		if (_bg.localPosition.y != 0) return;
		
		// For a three-phrase speech: Show displays phrase 0; two Next calls display 1 and 2; the
		// third finds 3 == count and ends the speech.
		if (_currentPhrase < _currentSpeech.count)
		{
			_text.text = _currentSpeech.phrases[_currentPhrase];
			
			_text.Commit();

			_currentPhrase++;
		}
		else
		{
			// The end of a speech is reported with its name and next before moving on; an empty
			// next closes the window.
			Cutscenes.instance.DialogEvents(_currentSpeech.speech, _currentSpeech.next);
			
			if (_currentSpeech.next != string.Empty)
				CinemaShow(_currentSpeech.next);
			else
				Close();
		}
	}
	
	public virtual void Skip()
	{
		// Jumping to count makes Next take its end-of-speech branch.
		_currentPhrase = _currentSpeech.count;
		Next();
	}
	
	public virtual void FastClose()
	{
		_bg.active = false;
		Vector3 bgPos = _bg.localPosition;
		// Resetting y to -150 lets the next Show slide the window up again.
		bgPos.y = -150;
		_bg.localPosition = bgPos;
		AvatarPos = 0;
	}
	
	public virtual void Close()
	{
		StartCoroutine_Auto(AnimClose());
	}
	
	public virtual System.Collections.IEnumerator AnimClose()
	{
		// If the window is not fully up, it is hidden at once without sliding.
		if (_bg.localPosition.y == 0)
		{
			float tmr = 0;
			while (tmr < 1)
			{
				tmr += Time.deltaTime * 2;
				float t = Mathf.SmoothStep(0, -150, tmr);
				Vector3 bgPos = _bg.localPosition;
				bgPos.y = t;
				_bg.localPosition = bgPos;
				yield return null;
			}
		}
		
		
		_bg.active = false;

		_bg.FindChild("frame1").active = false;
		_bg.FindChild("frame2").active = false;
		AvatarPos = 0;
		// Runs after the window and both avatar frames are hidden.
		Tasks.instance.PreCheckWin(null);
	}
	
	public virtual bool IsShown()
	{
		return _bg.active;
	}
}

[System.Serializable]
[SerializeAll]
public class Speech
{
	private string _speech;
	private bool _asked;
	private string _person;
	private string _next;
	private string[] _phrases;
	private Speech.Pos _pos;
	
	[System.Serializable]
	public enum Pos
	{
		left,
		right
	}
	
	public virtual void SetSpeech(string sp, string person, string[] ph, string next, Speech.Pos pos)
	{
		_speech = sp;
		_person = person;
		_phrases = ph;
		_next = next;
		_pos = pos;
	}
	
	public virtual string speech
	{
		get
		{
			return _speech;
		}
	}
	
	public virtual string person
	{
		get
		{
			return _person;
		}
	}
	
	public virtual string next
	{
		get
		{
			return _next;
		}
	}
	
	public virtual string[] phrases
	{
		get
		{
			return _phrases;
		}
	}
	
	public virtual int count
	{
		get
		{
			// Reads the phrase array, so SetSpeech must have run first.
			return _phrases.Length;
		}
	}
	
	public virtual bool asked
	{
		get
		{
			return _asked;
		}
		set
		{
			_asked = value;
		}
	}
	
	public virtual Speech.Pos pos
	{
		get
		{
			return _pos;
		}
	}
	
	
}
