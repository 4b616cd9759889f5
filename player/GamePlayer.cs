// The player's commands (see README): it feeds the engine stand-in the mouse and keys that Unity would deliver
// and prints the screen. A job is always run through the objects and messages the game wires, never by a call
// into the job's own method.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Host;

public partial class GamePlayer
{
	/// <summary>
	/// The object that last got OnMouseEnter and no OnMouseExit since, and the object that got
	/// OnMouseDown and still awaits its OnMouseUp; each is null when there is none.
	/// </summary>
	GameObject hovered, pressed;

	/// <summary>
	/// Program checks this before reading each line and stops once it is true.
	/// </summary>
	public bool Quit { get { return Engine.QuitRequested; } }

	/// <summary>
	/// Splits the trimmed line at its first space into a command and its argument ("mouse 100 200"
	/// gives "mouse" and "100 200") and returns the text to print, empty for most commands. Blank
	/// lines and lines starting with # do nothing. A bad number, key or path throws, and Program
	/// prints the message.
	/// </summary>
	public string Do(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return "";
		int sp = line.IndexOf(' ');
		string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
		switch (cmd)
		{
			// The invariant culture reads "0.5" the same whatever the machine's locale.
			case "wait": Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return "";
			case "frames": Engine.Frames(int.Parse(arg)); return "";
			case "mouse":
				var xy = arg.Split(' ');
				Engine.MousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
				// While an object is pressed, each move sends it OnMouseDrag before the frame
				// runs.
				if (pressed != null) Engine.SendMouseMessage(pressed, "OnMouseDrag");
				Engine.Frame();
				return "";
			case "hover": Hover(Find(arg)); Engine.Frame(); return "";
			case "out": Hover(null); Engine.Frame(); return "";
			// The object's OnMouseDown goes out before the button flag is set and the frame runs.
			case "down": Down(Find(arg)); Engine.SetMouseButton(0, true); Engine.Frame(); return "";
			case "up": Up(); Engine.SetMouseButton(0, false); Engine.Frame(); return "";
			// A press and a release with a frame after each. Down also hovers the object, so Up
			// sends OnMouseUpAsButton as well as OnMouseUp.
			case "click":
				Down(Find(arg));
				Engine.SetMouseButton(0, true);
				Engine.Frame();
				Up();
				Engine.SetMouseButton(0, false);
				Engine.Frame();
				return "";
			case "key":
				// The key name ignores case, so "return" gives KeyCode.Return. Return, KeypadEnter
				// and Backspace also type "\n" or "\b" before the key is pressed.
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
				if (key == KeyCode.Return || key == KeyCode.KeypadEnter) Engine.TypeText("\n");
				if (key == KeyCode.Backspace) Engine.TypeText("\b");
				Engine.PressKey(key);
				Engine.Frame();
				return "";
			case "type": Engine.TypeText(arg); Engine.Frame(); return "";
			case "gui":
				// Without an argument this lists the current labels joined by " | "; with one it
				// presses the button of that label.
				if (arg.Length == 0) return string.Join(" | ", Engine.GuiLabels);
				Engine.PressGuiButton(arg); Engine.Frame(); return "";
			case "guitext":
				sp = arg.IndexOf(' ');
				// "guitext 2 hello world" gives field 2 the text "hello world"; an index alone
				// sets an empty text.
				Engine.SetGuiText(int.Parse(sp < 0 ? arg : arg.Substring(0, sp)), sp < 0 ? "" : arg.Substring(sp + 1));
				Engine.Frame();
				return "";
			case "guislider":
				sp = arg.IndexOf(' ');
				// Without a space, Substring(0, -1) throws ArgumentOutOfRangeException, which is
				// an ArgumentException, so Program reports it.
				Engine.SetGuiSlider(int.Parse(arg.Substring(0, sp)), float.Parse(arg.Substring(sp + 1), CultureInfo.InvariantCulture));
				Engine.Frame();
				return "";
			case "activate": Find(arg).SetActive(true); Engine.Frame(); return "";
			case "show": return Show(arg);
			case "quit": Application.Quit(); Engine.Frame(); return "";
			default: return "unknown command: " + cmd;
		}
	}

	/// <summary>
	/// Throws instead of returning null, so a mistyped path is reported and the session goes on.
	/// </summary>
	static GameObject Find(string path)
	{
		var go = Engine.FindPath(path);
		if (go == null) throw new ArgumentException("no object at " + path);
		return go;
	}

	void Hover(GameObject go)
	{
		// The same object again sends nothing. A new one gets OnMouseEnter after the old one's
		// OnMouseExit, and null only sends the exit.
		if (hovered == go) return;
		if (hovered != null) Engine.SendMouseMessage(hovered, "OnMouseExit");
		hovered = go;
		if (go != null) Engine.SendMouseMessage(go, "OnMouseEnter");
	}

	void Down(GameObject go)
	{
		Hover(go);
		pressed = go;
		Engine.SendMouseMessage(go, "OnMouseDown");
	}

	void Up()
	{
		// A release with nothing pressed sends nothing. OnMouseUpAsButton only goes out while the
		// pointer is still over the pressed object, and OnMouseUp always follows.
		if (pressed == null) return;
		var go = pressed;
		pressed = null;
		if (hovered == go) Engine.SendMouseMessage(go, "OnMouseUpAsButton");
		Engine.SendMouseMessage(go, "OnMouseUp");
	}

	// The screen: the subtree at PATH with active flags and the texts of its text meshes.
	public string Show(string path)
	{
		var sb = new StringBuilder();
		// An empty path prints every root in turn; any other path prints only the subtree under
		// that object.
		if (path.Length == 0) foreach (var root in Engine.Roots) Print(sb, root.transform, 0);
		else Print(sb, Find(path).transform, 0);
		// TrimEnd drops the newline after the last object.
		return sb.ToString().TrimEnd();
	}

	static void Print(StringBuilder sb, Transform t, int depth)
	{
		// Two spaces of indent per level: a root's child prints as "  name".
		sb.Append(' ', depth * 2).Append(t.name);
		if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
		tk2dTextMesh text = null;
		// The search also returns descendants and inactive meshes, so only a mesh on t itself is
		// kept, and the last one wins if there are several. A child's text prints on the child's
		// own line.
		foreach (tk2dTextMesh m in t.GetComponentsInChildren(typeof(tk2dTextMesh), true)) if (m.transform == t) text = m;
		// Newlines are escaped so that each object stays on one line; an empty text is left out.
		if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++) Print(sb, t.GetChild(i), depth + 1);
	}
}
