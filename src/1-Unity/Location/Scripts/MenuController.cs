/*
 * Runs the main menu. Awake and Start cache scene objects, translate "UI." text keys and wire
 * button clicks to window and scene changes. Open triggers a one-time splash: either logo images
 * read from streaming assets, followed by the intro movie with timed subtitles, or, when showLogo
 * is off, the menu theme straight away. Methods that move to another screen fade out first, then
 * Close the menu before opening the target. Update rescales the background to the screen height
 * every frame.
 */
#pragma warning disable 168
#pragma warning disable 219
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class MenuController : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the most recently awakened instance.
	/// </summary>
	public static MenuController instance;
	private Transform back = null;
	private Transform btn = null;
	/// <summary>
	/// Becomes true on the first Splash call and is never cleared, so the splash runs at most once.
	/// </summary>
	private bool splash = false;
	/// <summary>
	/// Cleared for each logo and set by clicking it, which cuts that logo's two-second hold short.
	/// </summary>
	private bool splash_click = false;
	private tk2dTextMesh t_txt = null;
	/// <summary>
	/// Each row is used as: [0] video name matched by PlayTitles, [1] start time in seconds, [2]
	/// text key, [3] already-shown flag, [4] length and [5] hide flag passed to ShowTitle.
	/// </summary>
	private object[][] video_titles = new object[][] { new object[] { "intro", 1.0f, "videotitle.intro1", false, 5.0f, false }, new object[] { "intro", 8.0f, "videotitle.intro2", false, 6.0f, false }, new object[] { "intro", 15.0f, "videotitle.intro3", false, 7.0f, true } };
	public bool showLogo = false;
	public MovieTexture intro = null;
	public MovieTexture outro = null;
	public int depth = 0;
	/// <summary>
	/// Fills back and t_txt, which Update, crystalClick handlers and ShowTitle dereference later.
	/// </summary>
	public virtual void Awake() {
		instance = this;
		back = transform.FindChild("back");
		t_txt = (tk2dTextMesh)GameObject.Find("/Intro").transform.FindChild("bottom/txt").GetComponent(typeof(tk2dTextMesh));
		((clickable)back.FindChild("cheats/c1").GetComponent(typeof(clickable))).OnClick = crystalClick;
		((clickable)back.FindChild("cheats/c2").GetComponent(typeof(clickable))).OnClick = crystalClick;
		((clickable)back.FindChild("cheats/c3").GetComponent(typeof(clickable))).OnClick = crystalClick;
		((clickable)back.FindChild("cheats/c4").GetComponent(typeof(clickable))).OnClick = crystalClick;
		((clickable)back.FindChild("cheats/c5").GetComponent(typeof(clickable))).OnClick = crystalClick;
	}
	/// <summary>
	/// Drops the first character of the clicked object's name and parses the rest, so "c3" opens
	/// crystal 3.
	/// </summary>
	public virtual  void crystalClick(GameObject ob) {
		StartCoroutine(windowCrystall.instance.ShowCrystall(UnityScript.Lang.UnityBuiltins.parseInt(ob.name.Substring(1))));
	}
	/// <summary>
	/// Returns true only on the first call. Open uses a false result to start the theme and save
	/// the score itself.
	/// </summary>
	public virtual  bool Splash() {
		if (splash) {
			return false;
		}
		splash = true;
		if (showLogo) {
			StartCoroutine(AnimateSplash());
		}
		else {
			bgMusic.inst.play("el2_main_menu_theme", true);
			// Players.Add is also called after the intro ends, so it runs on whichever path the
			// splash takes.
			if (Players.instance.lateAdd) Players.instance.Add();
		}
		return true;
	}
	public virtual  System.Collections.IEnumerator AnimateSplash() {
		var black = transform.FindChild("back/BLACK");
		black.active = true;
		var i = 1;
		Vector2 size = new Vector2(1366, 768);
		UnityScript.Lang.Array splashes = new UnityScript.Lang.Array();
		Texture2D tex = null;
		FileStream _fileStream = null;
		BinaryReader _binaryReader = null;
		byte[] _byteArray = null;
		// Tries logo1.png, logo2.png and so on. The first file that fails to open or load ends the
		// loop, so the logos must be numbered without gaps.
		while (true) {
			try {
				_fileStream = new FileStream((Application.streamingAssetsPath + "/Logo/logo") + i.ToString() + ".png", FileMode.Open, FileAccess.Read, FileShare.Read);
				_binaryReader = new BinaryReader(_fileStream);
				// Reads at most 10,000,000 bytes of the file.
				_byteArray = _binaryReader.ReadBytes(10000000);
				tex = new Texture2D(1, 1);
				tex.LoadImage(_byteArray);
			}
			catch (System.Exception ex) {
				tex = null;
				break;
			}
			splashes.Add(tex);
			i++;
		}
		black.active = false;
		// Counts the logos shown. When it equals the number loaded, the current sprite is the last
		// one and is reused to display the intro movie.
		i = 1;
		{
			var splashIterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(splashes);
			while (splashIterator.MoveNext()) {
				var localTex = @splashIterator.Current as Texture2D;
				splash_click = false;
				var ob = tk2dSprite.CreateFromTexture(localTex, tk2dSpriteCollectionSize.ForTk2dCamera(), new Rect(0, 0, size.x, size.y), size / 2);
				UnityScript.Lang.UnityRuntimeServices.Update(splashIterator, localTex);
				ob.transform.parent = transform;
				ob.transform.localPosition = new Vector3(0, 0, -130);
				ob.name = "!SPLASH";
				ob.layer = LayerMask.NameToLayer("GUI");
				ob.AddComponent(typeof(BoxCollider));
				((clickable)ob.AddComponent(typeof(clickable))).OnClick = delegate { SplashClose(); };
				var sprite = (tk2dBaseSprite)ob.GetComponent(typeof(tk2dBaseSprite));
				sprite.color = Color.black;
				var scale = (float)0;
				float tmr = 0;
				// Fades from black to full colour over one second by using the elapsed time as
				// each RGB component.
				while (tmr < 1) {
					tmr += Time.deltaTime;
					sprite.color = new Color(tmr, tmr, tmr, 1);
					// Max makes the 1366x768 image cover the screen. At 1920x1080, Max(1.406,
					// 1.406) gives about 1.406, and the excess is cropped.
					scale = Mathf.Max(Screen.width / size.x, Screen.height / size.y);
					sprite.scale = new Vector3(scale, scale, 1);
					yield return null;
				}
				tmr = 0;
				// Holds for two seconds, or until the logo is clicked.
				while (!(tmr >= 2) && !splash_click) {
					tmr += Time.deltaTime;
					scale = Mathf.Max(Screen.width / size.x, Screen.height / size.y);
					sprite.scale = new Vector3(scale, scale, 1);
					yield return null;
				}
				tmr = 1;
				while (tmr > 0) {
					tmr -= Time.deltaTime;
					sprite.color = new Color(tmr, tmr, tmr, 1);
					scale = Mathf.Max(Screen.width / size.x, Screen.height / size.y);
					sprite.scale = new Vector3(scale, scale, 1);
					yield return null;
				}
				// The theme and Players.Add run only here, after the last logo. With no logo files
				// the loop body never runs, and neither happens on this path.
				if (i == splashes.length) {
					sprite.color = new Color(1, 1, 1, 0);
					var ob_intro = GameObject.Find("/Intro").transform;
					var btnSkip = ob_intro.FindChild("btn");
					var bottom = ob_intro.FindChild("bottom");
					var intro_audioSource = (AudioSource)ob_intro.GetComponent(typeof(AudioSource));
					((clickable)btnSkip.GetComponent(typeof(clickable))).OnClick = delegate { SkipIntro(); };
					btnSkip.active = true;
					bottom.active = true;
					sprite.transform.parent = ob_intro;
					sprite.name = "video";
					sprite.renderer.material.mainTexture = intro;
					// PlayVideo must run before PlayTitles, whose loop ends as soon as intro stops
					// playing.
					PlayVideo();
					StartCoroutine(PlayTitles("intro"));
					while (!intro.isReadyToPlay) {
						yield return null;
					}
					while (intro.isPlaying) {
						// During the movie, Min fits the whole frame inside the screen, unlike the
						// covering Max used for the logos.
						scale = Mathf.Min(Screen.width / size.x, Screen.height / size.y);
						sprite.scale = new Vector3(scale, scale, 1);
						var color = sprite.color;
						// Raises alpha by 2 per second, so the video sprite is fully opaque about
						// half a second after playback starts.
						color.a = Mathf.Clamp(sprite.color.a + Time.deltaTime * 2, 0, 1);
						sprite.color = color;
						yield return null;
					}
					// Detaches the intro audio once the movie has stopped, whether it ended or was
					// skipped.
					intro_audioSource.clip = null;
					btnSkip.active = false;
					bottom.active = false;
					tmr = 1.0f;
					while (tmr > 0) {
						tmr -= Time.deltaTime;
						sprite.color = new Color(0, 0, 0, tmr);
						scale = Mathf.Max(Screen.width / size.x, Screen.height / size.y);
						sprite.scale = new Vector3(scale, scale, 1);
						yield return null;
					}
					sprite.active = false;
					bgMusic.inst.play("el2_main_menu_theme", true);
					if (Players.instance.lateAdd) Players.instance.Add();
				}
				else {
					i++;
					// Earlier logos are destroyed together with the sprite collection that
					// CreateFromTexture built for them.
					UnityEngine.Object.Destroy(@sprite.gameObject);
					UnityEngine.Object.Destroy(((tk2dSprite)sprite.GetComponent(typeof(tk2dSprite))).Collection.gameObject);
				}
			}
		}
		yield break;
	}
	/// <summary>
	/// Clears every shown flag so that PlayTitles can trigger each title again.
	/// </summary>
	public virtual  void ResetTitles() {
		var i = 0;
		while (i < video_titles.Length) {
			video_titles[i][3] = false;
			i++;
		}
	}
	/// <summary>
	/// Each frame adds the frame time to the clock. A row for this file starts once the clock
	/// exceeds its start time and it has not yet been shown. For example, the 8.0 row fires on the
	/// first frame after 8 seconds.
	/// </summary>
	public virtual  System.Collections.IEnumerator PlayTitles(string file) {
		ResetTitles();
		yield return null;
		float time = 0;
		while (intro.isPlaying) {
			time += Time.deltaTime;
			var i = 0;
			var titles = video_titles;
			var count = titles.Length;
			while (i < count) {
				var title_tmr = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(titles[i][1]);
				if (object.Equals(titles[i][0], file) && (!(title_tmr >= time)) && !(Boo.Lang.Runtime.RuntimeServices.ToBool(titles[i][3]))) {
					titles[i][3] = true;
					StartCoroutine(ShowTitle((string)titles[i][2], Boo.Lang.Runtime.RuntimeServices.UnboxSingle(titles[i][4]), Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(titles[i][5])));
				}
				i++;
			}
			yield return null;
		}
	}
	/// <summary>
	/// Sets the translated text at alpha 0, then raises alpha by 2 per second for length seconds.
	/// It reaches full opacity after 0.5 s, and later calls replace the text.
	/// </summary>
	public virtual  System.Collections.IEnumerator ShowTitle(string title, float length, bool hide) {
		t_txt.text = LanguageManager_js.GetText(title);
		var color = t_txt.color;
		color.a = 0;
		t_txt.color = color;
		t_txt.Commit();
		float tmr = 0;
		while (tmr < length) {
			tmr += Time.deltaTime;
			color = t_txt.color;
			color.a = Mathf.Clamp(t_txt.color.a + Time.deltaTime * 2, 0, 1);
			t_txt.color = color;
			yield return null;
		}
	}
	/// <summary>
	/// Stopping before playing restarts the movie and its audio from the beginning together. The
	/// volume is config.volMuz / 100, so 75 becomes 0.75.
	/// </summary>
	public virtual  void PlayVideo() {
		var intro = GameObject.Find("/Intro").transform;
		var audioSource = (AudioSource)intro.GetComponent(typeof(AudioSource));
		audioSource.clip = this.intro.audioClip;
		audioSource.volume = config.volMuz / 100f;
		this.intro.Stop();
		audioSource.Stop();
		this.intro.Play();
		audioSource.Play();
	}
	/// <summary>
	/// Stopping the movie ends the isPlaying loop in AnimateSplash, which then fades the video out
	/// and starts the theme.
	/// </summary>
	public virtual  void SkipIntro() {
		intro.Stop();
	}
	public virtual  void SplashClose() {
		splash_click = true;
	}
	/// <summary>
	/// Any failure while loading the localized logo is logged and skips the rest of the try block,
	/// so the default "text" logo stays visible.
	/// </summary>
	public virtual void Start() {
		FileStream _fileStream1 = null;
		BinaryReader _binaryReader1 = null;
		byte[] _byteArray1 = null;
		Texture2D tex = null;
		GameObject ob = null;
		try {
			_fileStream1 = new FileStream((Application.streamingAssetsPath + "/Localization/Logo2.png"), FileMode.Open, FileAccess.Read, FileShare.Read);
			_binaryReader1 = new BinaryReader(_fileStream1);
			_byteArray1 = _binaryReader1.ReadBytes(10000000);
			tex = new Texture2D(1, 1);
			tex.LoadImage(_byteArray1);
			ob = tk2dSprite.CreateFromTexture(tex, tk2dSpriteCollectionSize.ForTk2dCamera(), new Rect(0, 0, tex.width, tex.height), new Vector2(tex.width, tex.height) / 2);
			ob.name = "textLocal";
			ob.transform.parent = transform.FindChild("back/logo");
			ob.transform.localPosition = Localization.instance.logoDelta;
			ob.layer = LayerMask.NameToLayer("GUI");
			transform.FindChild("back/logo/text").active = false;
		}
		catch (System.Exception e) {
			Debug.Log("1 - " + e.Message);
		}
		// Passing true includes inactive children. Any text starting with "UI." is treated as a
		// key and replaced by its translation.
		UnityEngine.Component[] tk2dTexts = GetComponentsInChildren(typeof(tk2dTextMesh), true);
		var textCount = tk2dTexts.Length;
		{
			var i = 0;
			while (i < textCount) {
				if (((tk2dTextMesh)tk2dTexts[i]).text.IndexOf("UI.") == 0) {
					((tk2dTextMesh)tk2dTexts[i]).text = LanguageManager_js.GetText(((tk2dTextMesh)tk2dTexts[i]).text);
					((tk2dTextMesh)tk2dTexts[i]).Commit();
				}
				i++;
			}
		}
		var mapTexts = MapController.instance.GetComponentsInChildren(typeof(tk2dTextMesh), true);
		{
			var i = 0;
			while (i < mapTexts.Length) {
				if (((tk2dTextMesh)mapTexts[i]).text.IndexOf("UI.") == 0) {
					((tk2dTextMesh)mapTexts[i]).text = LanguageManager_js.GetText(((tk2dTextMesh)mapTexts[i]).text);
					((tk2dTextMesh)mapTexts[i]).Commit();
				}
				i++;
			}
		}
		// This local variable reuses one name for each button and hides the btn field.
		var btn = (clickable)transform.FindChild("back/buttons/btn_Play").GetComponent(typeof(clickable));
		btn.OnClick = delegate { Play(); };
		btn = (clickable)transform.FindChild("back/buttons/btn_settings").GetComponent(typeof(clickable));
		btn.OnClick = delegate { Options(); };
		btn = (clickable)transform.FindChild("back/buttons/btn_achivments").GetComponent(typeof(clickable));
		btn.OnClick = delegate { btn_Achivments(); };
		// At this point the local variable holds the achievements button. In survey mode it is
		// tinted grey and its collider is disabled so clicks do not reach it.
		if (GameController.instance.Survey) {
			UnityEngine.Component[] sprites = btn.GetComponentsInChildren(typeof(tk2dBaseSprite), true);
			var spriteCount = sprites.Length;
			{
				tk2dBaseSprite item;
				var i = 0;
				while (i < spriteCount) {
					item = (tk2dBaseSprite)sprites[i];
					item.color = new Color(0.5f, 0.5f, 0.5f, 1);
					i++;
				}
			}
			tk2dTextMesh sprite = (tk2dTextMesh)btn.transform.FindChild("text").GetComponent(typeof(tk2dTextMesh));
			sprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
			btn.collider.enabled = false;
		}
		btn = (clickable)transform.FindChild("back/buttons/btn_capital").GetComponent(typeof(clickable));
		btn.OnClick = delegate { btn_Capital(); };
		btn = (clickable)transform.FindChild("back/buttons/btn_hiscores").GetComponent(typeof(clickable));
		btn.OnClick = delegate { Records(); };
		btn = (clickable)transform.FindChild("back/buttons/btn_help").GetComponent(typeof(clickable));
		btn.OnClick = delegate { Help(); };
		btn = (clickable)transform.FindChild("back/buttons/btn_exit").GetComponent(typeof(clickable));
		btn.OnClick = delegate { Exit(); };
		var cb = (clickable)transform.FindChild("back/player/change").GetComponent(typeof(clickable));
		cb.OnIn = btn_profiles_in;
		cb.OnOut = btn_profiles_out;
		cb.OnClick = delegate { Profiles(); };
	}
	/// <summary>
	/// Moves each vertex around an ellipse of radius 70 by 100 at 50 degrees per second, each
	/// starting from one of four angles. The mesh therefore needs no more than four vertices. The
	/// "test2" transform turns the opposite way at the same rate.
	/// </summary>
	public virtual  System.Collections.IEnumerator Test() {
		var ob = transform.FindChild("test");
		var ob2 = transform.FindChild("test2");
		var mesh = ((MeshFilter)ob.GetComponent(typeof(MeshFilter))).sharedMesh;
		Vector3[] vertices;
		vertices = mesh.vertices;
		var angs = new float[] { 0, 90, 270, 180 };
		while (true) {
			var i = 0;
			while (i < vertices.Length) {
				var ang = angs[i] + Time.realtimeSinceStartup * 50;
				vertices[i].x = Mathf.Sin(ang * Mathf.PI / 180) * 70;
				vertices[i].y = Mathf.Cos(ang * Mathf.PI / 180) * 100;
				i++;
			}
			var angles = ob2.eulerAngles;
			angles.z = -Time.realtimeSinceStartup * 50;
			ob2.eulerAngles = angles;
			mesh.vertices = vertices;
			yield return null;
		}
	}
	public virtual void Update() {
		// Keeps the background at its 768-pixel design height. A 1080-pixel screen gives a scale
		// of about 1.406.
		var scale = 1 / (768.0f / Screen.height);
		back.localScale = new Vector3(scale, scale, 1);
	}
	public virtual void OnEnable() {
	}
	public virtual void OnDisable() {
	}
	public virtual  void btn_Play_down() {
		transform.FindChild("back/buttons/btn_Play/text").localScale = new Vector3(0.96f, 0.96f, 1);
	}
	public virtual  void btn_Play_up() {
		transform.FindChild("back/buttons/btn_Play/text").localScale = new Vector3(1, 1, 1);
	}
	/// <summary>
	/// Stores the pressed button in the btn field, which btn_up reads and clears. btn_up therefore
	/// needs a preceding btn_down.
	/// </summary>
	public virtual  void btn_down(GameObject ob) {
		btn = ob.transform;
		btn.FindChild("text").localScale = new Vector3(0.96f, 0.96f, 1);
	}
	public virtual  void btn_up() {
		btn.FindChild("text").localScale = new Vector3(1, 1, 1);
		btn = null;
	}
	/// <summary>
	/// Hover on the profile "change" button recolours the text on its first child, and
	/// btn_profiles_out restores it.
	/// </summary>
	public virtual  void btn_profiles_in(GameObject ob) {
		var sprite = (tk2dTextMesh)ob.transform.GetChild(0).GetComponent(typeof(tk2dTextMesh));
		sprite.color = new Color32(255, 200, 0, 255);
		sprite.Commit();
	}
	public virtual  void btn_profiles_out(GameObject ob) {
		var sprite = (tk2dTextMesh)ob.transform.GetChild(0).GetComponent(typeof(tk2dTextMesh));
		sprite.color = new Color32(255, 255, 70, 255);
		sprite.Commit();
	}
	/// <summary>
	/// Mode 0 opens the mode selection window. Any other mode passes MapOpen to the fade as its
	/// callback.
	/// </summary>
	public virtual  void Play() {
		if (LevelController.instance.Mode == 0) {
			windowMode.instance.Show();
		}
		else {
			StartCoroutine(fade.instance.In(MapOpen));
		}
	}
	public virtual  void btn_Achivments() {
		((ui_window)windowAchivments.instance).Show();
	}
	public virtual  void btn_Capital() {
		StartCoroutine(fade.instance.In(CapitalOpen));
	}
	public virtual  void CapitalOpen() {
		Close();
		Capital.instance.OpenFromMenu();
	}
	public virtual  void btn_Achievements() {
		// Nothing happens while achievements are blocked.
		if (Achievements.instance.AchievementsBlock) {
			return;
		}
		StartCoroutine(fade.instance.In(AchievementsOpen));
	}
	public virtual  void AchievementsOpen() {
		Close();
		Achievements.instance.OpenFromMenu();
	}
	public virtual  void Options() {
		windowOptions.instance.Show();
	}
	public virtual  void Profiles() {
		windowProfiles.instance.Show();
	}
	public virtual  void Help() {
		windowHelp.instance.Show();
	}
	public virtual  void Records() {
		windowTableOfRecords.instance.Show();
	}
	public virtual  void Exit() {
		windowAreYou.instance.Show();
	}
	public virtual  void MapOpen() {
		Close();
		MapController.instance.Open();
	}
	/// <summary>
	/// Disables iUI and shows the menu. On later openings, when Splash returns false, this method
	/// starts the theme and saves the score itself.
	/// </summary>
	public virtual  void Open() {
		iUI.instance.Disable();
		active = true;
		if (!(Splash())) {
			bgMusic.inst.play("el2_main_menu_theme", true);
			windowTableOfRecords.instance.SaveScore();
		}
	}
	/// <summary>
	/// Stops the menu theme and hides the menu. Every screen change above calls it before opening
	/// its target.
	/// </summary>
	public virtual  void Close() {
		bgMusic.inst.stop("el2_main_menu_theme");
		active = false;
	}
	/// <summary>
	/// Writes the same name to the label and to its first child's text mesh, committing each one.
	/// </summary>
	public virtual  void SetUserName(string name) {
		var txt = (tk2dTextMesh)transform.FindChild("back/player/name").GetComponent(typeof(tk2dTextMesh));
		txt.text = name;
		txt.Commit();
		txt = (tk2dTextMesh)txt.transform.GetChild(0).GetComponent(typeof(tk2dTextMesh));
		txt.text = name;
		txt.Commit();
	}
}
