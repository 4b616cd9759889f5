// Stand-in for UnityEngine.MonoBehaviour and the coroutine types (Unity 4): StartCoroutine(_Auto), print,
// YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, ScriptableObject. The engine loop is in Host.cs.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Host;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, live, started;   // Awake called; OnEnable called last (not OnDisable); Start called

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Engine.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int readyFrame;           // resumes in this frame or later
		internal double resumeTime = -1;   // WaitForSeconds: scaled time to reach
		internal bool endOfFrame;          // WaitForEndOfFrame
		internal Coroutine waitFor;        // yield of another Coroutine
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class ScriptableObject : Object { }
}
