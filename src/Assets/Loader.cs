/*
 * Tears down level state by resetting shared singleton controllers and destroying dropped resource
 * objects, with a static reference so other code can reach the loader.
 */
using System;

[Serializable]
public partial class Loader : UnityEngine.MonoBehaviour
{
    [NonSerialized]
    public static Loader instance;

    public Loader()
    {
    }

    public virtual void Awake()
    {
        // Each Awake overwrites the static field, so the most recently awakened Loader is the one
        // reached through it.
        instance = this;
    }

    public virtual void Unload()
    {
        Dialogue.instance.FastClose();
        iUI.instance.Reset();
        Dialogue.instance.Clear();
        Inventory.instance.Clear();
        WayPointsController.instance.Clear();
        BuildingsController.instance.Clear();
        DecorsController.instance.Clear();
        BonusController.instance.Clear();
        Tasks.instance.Clear();
        LevelController.instance.StopAmbient();
        UnitsController.instance.Reset();
        iUI.instance.LevelLoaded = false;
        Rainfall.instance.End();

        // FindObjectsOfType returns only active objects, so inactive dropped resources are left in
        // place.
        ResDropped[] res = (ResDropped[])UnityEngine.Object.FindObjectsOfType(typeof(ResDropped));
        foreach (ResDropped r in res)
            UnityEngine.Object.Destroy(r.gameObject);
    }
}
