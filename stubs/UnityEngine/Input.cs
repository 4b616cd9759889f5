// Stand-in for UnityEngine.Input and KeyCode (Unity 4): what the host fed for this frame (Engine.PressKey, TypeText,
// SetMouseButton, MousePosition); a key is down and held for one frame.
using UnityEngine.Host;

namespace UnityEngine {
	public enum KeyCode {
		Backspace = 8, Return = 13, F = 102, Delete = 127, KeypadEnter = 271,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
	}

	public sealed class Input {
		public static string inputString { get { return Engine.text; } }
		public static Vector3 mousePosition { get { return Engine.MousePosition; } }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetMouseButton(int button) { return Engine.mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return Engine.mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return Engine.mouseUp[button]; }
	}
}
