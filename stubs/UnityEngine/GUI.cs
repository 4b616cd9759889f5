// Stand-in for Unity 4's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIUtility, Event) and the drawing
// calls that draw nothing (Gizmos, Graphics). Buttons answer the host's Engine.PressGuiButton by their text, text
// fields Engine.SetGuiText and sliders Engine.SetGuiSlider by their order in the pass; every text drawn goes to
// Engine.GuiLabels. A request "LABEL#K" presses the K-th (from 0) button with that text; a blank image button's text is "".
using UnityEngine.Host;

namespace UnityEngine {
	public sealed class GUILayoutOption { }

	public sealed class GUIStyle {
		internal GUIStyle() { }
		/// <summary>
		/// Copies nothing from other, where Unity copies its settings.
		/// </summary>
		public GUIStyle(GUIStyle other) { }
	}

	public sealed class GUISkin : ScriptableObject {
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public sealed class Event {
		/// <summary>
		/// A fresh event at each call, and the setter is ignored; Unity gives the event being
		/// processed.
		/// </summary>
		public static Event current { get { return new Event(); } set { } }
		// GUI coordinates: y grows downwards.
		public Vector2 mousePosition { get { return new Vector2(Engine.MousePosition.x, Screen.height - Engine.MousePosition.y); } set { } }
	}

	public class GUIUtility {
		/// <summary>
		/// Leaves GUI.matrix alone, where Unity rotates it around the pivot.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public class GUI {
		public delegate void WindowFunction(int id);
		static GUISkin defaultSkin;

		public static Color backgroundColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; }
		public static GUISkin skin { get { return defaultSkin ?? (defaultSkin = new GUISkin()); } set { defaultSkin = value; } }

		/// <summary>
		/// Runs the window's function at once and returns the rect as given, so the window never
		/// moves.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
			Engine.GuiLabels.Add(text);
			func(id);
			return clientRect;
		}
		/// <summary>
		/// Does nothing, where Unity lets the user drag the window.
		/// </summary>
		public static void DragWindow() { }
		public static void DrawTexture(Rect position, Texture image) { }

		internal static bool Pressed(string text) {
			if (text == null) return false;
			Engine.GuiLabels.Add(text);
			Engine.buttonCounts.TryGetValue(text, out var k);
			Engine.buttonCounts[text] = k + 1;
			return Engine.presses.Remove(text) || Engine.presses.Remove(text + "#" + k);
		}
		internal static int Choose(int selected, string[] texts) {
			int chosen = selected;
			for (int i = 0; i < texts.Length; i++) if (Pressed(texts[i]) && chosen == selected) chosen = i;
			return chosen;
		}
		internal static string Field(string text) {
			if (Engine.texts.TryGetValue(Engine.textFieldIndex++, out var typed)) text = typed;
			Engine.GuiLabels.Add(text);
			return text;
		}
	}

	public class GUILayout {
		static GUILayoutOption option = new GUILayoutOption();
		public static GUILayoutOption Width(float width) { return option; }
		public static GUILayoutOption Height(float height) { return option; }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// Returns the position unchanged, so scrolling never moves, unlike Unity.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }

		public static void Box(string text, params GUILayoutOption[] options) { Engine.GuiLabels.Add(text); }
		public static void Label(string text, params GUILayoutOption[] options) { Engine.GuiLabels.Add(text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return GUI.Pressed(image != null ? image.name : ""); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Pressed(text) ? !value : value; }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return GUI.Choose(selected, texts); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GUI.Choose(selected, texts); }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options) {
			var names = new string[images.Length];
			for (int i = 0; i < images.Length; i++) names[i] = images[i] != null ? images[i].name : "";
			return GUI.Choose(selected, names);
		}
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) {
			return Engine.sliders.TryGetValue(Engine.sliderIndex++, out var set) ? set : value;
		}
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
	}

	public sealed class Gizmos {
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public sealed class Graphics {
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}
}
