/*
 * Delegate types and adapters between them and the click and drag callbacks: aah ignores the
 * clicked object, aaj hands on the drag point without its z, and aaf converts back to
 * clickable.del.
 */
using UnityEngine;

// Boo's callable types and adapters that Building.Awake wires its colliders with.
public static class CompilerGenerated {
	public delegate void aab();
	public delegate void aae();
	public delegate void aai(Vector2 v);

	public class aaf {
		private clickable.del f;
		public aaf(clickable.del f) { this.f = f; }
		public static implicit operator clickable.del(aaf a) { return a.f; }
	}

	public static class aah {
		public static clickable.del Adapt(aae f) { return delegate(GameObject ob) { f(); }; }
	}

	public static class aaj {
		public static dragable.dragDel Adapt(aai f) { return delegate(Vector3 p) { f(p); }; }
	}
}
