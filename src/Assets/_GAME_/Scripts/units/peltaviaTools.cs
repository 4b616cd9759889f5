using System.Collections;
using UnityEngine;

// Small helpers shared by the units, the windows and the buttons.
public static class peltaviaTools {
	// Colour of a sprite, or of the material of a plain mesh.
	public static void SetColor(GameObject go, Color c) {
		tk2dBaseSprite sprite = (tk2dBaseSprite)go.GetComponent(typeof(tk2dBaseSprite));
		if (sprite) sprite.color = c;
		else if (go.renderer && go.renderer.material) go.renderer.material.color = c;
	}

	// Heading from one point to another in degrees, 0..360, clockwise from up (as localEulerAngles.y).
	public static float Angle(Vector2 from, Vector2 to) {
		float a = Mathf.Atan2(to.x - from.x, to.y - from.y) * Mathf.Rad2Deg;
		return a < 0 ? a + 360 : a;
	}

	public static bool Contains(IEnumerable list, object item) {
		foreach (object o in list) if (object.Equals(o, item)) return true;
		return false;
	}

	// A quad of width x height centred on the object, at depth z; flip turns the texture upside down.
	public static void CreateMesh(GameObject go, int width, int height, int z, int flip) {
		MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
		if (!filter) filter = (MeshFilter)go.AddComponent(typeof(MeshFilter));
		float w = width * 0.5f, h = height * 0.5f;
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(-w, -h, z), new Vector3(-w, h, z), new Vector3(w, -h, z), new Vector3(w, h, z) };
		mesh.uv = (flip == 0 ? new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0), new Vector2(1, 1) }
			: new Vector2[] { new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0) });
		mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
		filter.mesh = mesh;
	}

	// Hides an object that stays in place: its renderers stop drawing.
	public static void Hide(GameObject go) {
		foreach (Renderer r in go.GetComponentsInChildren(typeof(Renderer))) r.enabled = false;
	}

	// Locks the mouse while an animation plays: the cursor stops picking objects.
	public static void Lock(bool l) {
		clickManager.instance.canupdate = !l;
	}
}
