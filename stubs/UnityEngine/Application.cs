// Stand-in for UnityEngine.Application, Screen, Resolution, SystemInfo, Time (1/30 s per frame) and Debug (Unity 4):
// paths under Engine.DataPath, Quit/OpenURL reported to the host, a 1366x768 screen, log lines through Engine.Log.
using System;
using System.IO;
using UnityEngine.Host;

namespace UnityEngine {
	public sealed class Application {
		/// <summary>
		/// Always true in this stub; in Unity it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static string dataPath { get { return Path.Combine(Engine.DataPath, "Assets"); } }
		public static string streamingAssetsPath { get { return Path.Combine(Engine.DataPath, "Assets", "StreamingAssets"); } }
		public static void OpenURL(string url) {
			Engine.OpenedUrls.Add(url);
			Engine.Log("OpenURL: " + url);
		}
		// Sends OnApplicationQuit to the running scripts, then tells the host.
		public static void Quit() {
			foreach (var b in Engine.behaviours.ToArray())
				if (b.live && !b.destroyed) Engine.Call(b, "OnApplicationQuit");
			Engine.QuitRequested = true;
		}
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	public sealed class Screen {
		static int w, h;
		static bool full, cursor;
		static Screen() { Reset(); }
		internal static void Reset() { w = 1366; h = 768; full = false; cursor = true; }
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get { return full; } set { full = value; } }
		public static bool showCursor { get { return cursor; } set { cursor = value; } }
		/// <summary>
		/// Only the one 1366x768 mode, where Unity lists the display's modes.
		/// </summary>
		public static Resolution[] resolutions { get { return new[] { new Resolution { width = 1366, height = 768 } }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; full = fullscreen; }
	}

	public sealed class SystemInfo {
		public static string graphicsDeviceVersion { get { return "Headless (stand-in)"; } }
	}

	public sealed class Time {
		/// <summary>
		/// A fixed 1/30 s scaled by timeScale on every frame, where Unity measures the time the
		/// last frame really took.
		/// </summary>
		public static float deltaTime { get { return Engine.timeScale / 30f; } }
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
		public static int frameCount { get { return Engine.frameCount; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0f, value); } }
	}

	public sealed class Debug {
		public static void Log(object message) { Engine.Log(Text(message)); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + Text(message)); }
		public static void LogError(object message) { Engine.Log("Error: " + Text(message)); }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
