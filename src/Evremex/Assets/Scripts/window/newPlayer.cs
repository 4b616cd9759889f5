/*
 * Text-entry window that creates a new player, or names the capital when opened through
 * ShowCapital. Show fills in a localized default name and starts a per-frame coroutine. That
 * coroutine reads keyboard input, redraws the text and moves a blinking cursor until the window
 * starts closing. Ok validates the trimmed name and stores it.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class windowNewPlayer : ui_window {
	[System.NonSerialized]
	public static windowNewPlayer instance;
	
	private tk2dTextMesh text;
	private tk2dSlicedSprite cursor;
	
	private string inputText;
	private bool keyPressed;
	
	private bool EnterCapital;
	
	public override void Awake() {
		instance = this;
		Transform w = transform.FindChild("window");
		(w.FindChild("footer/button_ok").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Ok(); };
		(w.FindChild("footer/button_cancel").GetComponent(typeof(clickable)) as clickable).OnClick = delegate { Cancel(); };
		cursor = w.FindChild("content/cursor").GetComponent<tk2dSlicedSprite>();
		text = w.FindChild("content/text").GetComponent<tk2dTextMesh>();
	}
	
	public override void Show() {
		clickManager.instance.Lock(transform);
		// The default name stays in the field until the first key that is not Enter replaces it;
		// see InputText.
		inputText = EnterCapital ? LanguageManager_js.GetText("UI.DefaultCapitalName") : LanguageManager_js.GetText("UI.DefaultPlayerName");
		keyPressed = false;
		StartCoroutine(Cursor());
		transform.FindChild("window/header/textNP").gameObject.SetActive(!EnterCapital);
		transform.FindChild("window/header/textCN").gameObject.SetActive(EnterCapital);
		base.Show();
	}
	
	public virtual void ShowCapital() {
		EnterCapital = true;
		Show();
	}
	
	/// <summary>
	/// Refuses to close while the capital name is empty or no player exists yet, so Cancel cannot
	/// leave the game without one. Resetting EnterCapital only here keeps the capital mode active
	/// until the window actually closes.
	/// </summary>
	public override void Hide() {
		if (EnterCapital) {
			if (Capital.instance.CapitalName == String.Empty) {
				print("Вы должны хоть что-то ввести");
				return;
			}
		} else {
			if (Players.instance.UserCount == 0) {
				print("Вы должны создать как минимум одного игрока");
				return;
			}
		}
		clickManager.instance.Unlock();
		EnterCapital = false;
		base.Hide();
	}
	
	public override void Ok() {
		print("[" + inputText.Trim() + "]");
		if (inputText.Trim() == String.Empty) return;
		if (EnterCapital) {
			Capital.instance.SetCapitalName(inputText.Trim());
			Hide();
		} else {
			// A duplicate name is ignored and the window stays open; the very first player created
			// also becomes the main-menu user name.
			if (Players.instance.AlreadyExist(inputText.Trim())) return;
			Players.instance.AddNew(inputText.Trim());
			if (Players.instance.UserCount == 1) Players.instance.SetMainMenuUserName();
			Hide();
		}
	}
	
	public override void Cancel() {
		Hide();
	}
	
	public virtual void InputText() {
		if (Input.inputString.Length > 0) {
			if (!keyPressed && !Input.GetKey(KeyCode.KeypadEnter) && !Input.GetKey(KeyCode.Return)) {
				keyPressed = true;
				inputText = String.Empty;
			}
			// Backspace removes one character and does nothing on an empty field. Other input is
			// appended only while the text is shorter than 15 characters. Enter strips the line
			// break it added and then submits.
			if (Input.GetKey(KeyCode.Backspace)) {
				if (inputText.Length > 1) {
					inputText = inputText.Remove(inputText.Length - 1);
				} else if (inputText.Length == 1) {
					inputText = String.Empty;
				}
			} else {
				if (inputText.Length < 15) {
					inputText += Input.inputString;
				}
				if (Input.GetKey(KeyCode.KeypadEnter) || Input.GetKey(KeyCode.Return)) {
					inputText = inputText.TrimEnd('\r', '\n');
					Ok();
				}
			}
		}
	}
	
	public virtual IEnumerator Cursor() {
		while (windowState != WindowState.closing) {
			InputText();
			text.text = inputText; text.Commit();
			Vector3 pos = cursor.transform.localPosition;
			// Puts the cursor just past the text's right edge. The text's world-space half-width
			// plus 4 is divided by its world scale to get a local offset.
			pos.x = (text.renderer.bounds.extents.x + 4) / text.transform.lossyScale.x;
			cursor.transform.localPosition = pos;
			Color c = cursor.color;
			// The blink uses unscaled real time, so it keeps pulsing between 0 and 1 alpha even
			// when timeScale is 0.
			c.a = 0.5f + Mathf.Sin(Time.realtimeSinceStartup * 10) * 0.5f;
			cursor.color = c;
			yield return null;
		}
	}
}
