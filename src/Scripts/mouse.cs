/*
 * Converts the mouse position into tk2d camera resolution units, caching the camera in a static
 * field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class mouse : MonoBehaviour {
    [NonSerialized()]
    private static tk2dCamera c;
    public virtual void Start() {
        c = (tk2dCamera)Camera.main.GetComponent(typeof(tk2dCamera));
    }
    public static Vector2 Pos() {
        // Fetches the camera here when Pos runs before Start.
        if (!c) c = (tk2dCamera)Camera.main.GetComponent(typeof(tk2dCamera));
        Vector3 a = Input.mousePosition;
        a.x = a.x * c.resolution.x / Screen.width + c.ScreenExtents.left;
        // Only x gets the ScreenExtents.left offset.
        a.y = a.y * c.resolution.y / Screen.height;
        return a;
    }
    public virtual void Main() {
    }

}
