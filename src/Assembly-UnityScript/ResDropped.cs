/// <summary>
/// A dropped resource pickup on the screen, whose first child holds the sprite and a clickable.
/// Start runs Animate and routes the clickable's OnIn to MouseIn. Animate scatters the child along
/// a random bouncing arc and waits up to five seconds, and setting mouseover cuts both phases
/// short. FlyAway then moves the child into the matching slot of the resource panel, credits one
/// unit through LevelController and destroys the object. resType, set by SetResource, indexes both
/// the panel names and the four-slot resource array, so it must be 0–3.
/// </summary>
[System.Serializable]
public class ResDropped : UnityEngine.MonoBehaviour
{
    private bool mouseover;
    private int resType;

    public ResDropped() : base()
    {
    }

    public virtual void Start()
    {
        this.StartCoroutine_Auto(this.Animate());
        // Assumes child 0 has a clickable component. Hovering sets mouseover, which ends the
        // current Animate phase early.
        clickable cl = ((clickable)((UnityEngine.Component)((UnityEngine.Component)this).transform.GetChild(0)).GetComponent(typeof(clickable)));
        cl.OnIn = delegate { MouseIn(); };
    }

    public virtual void SetResource(int r)
    {
        this.resType = r;
        tk2dSprite spr = ((tk2dSprite)((UnityEngine.Component)((UnityEngine.Component)this).transform.GetChild(0)).GetComponent(typeof(tk2dSprite)));
        if (this.resType == 0)
            ((tk2dBaseSprite)spr).SetSprite("wood");
        else if (this.resType == 1)
            ((tk2dBaseSprite)spr).SetSprite("food");
        else if (this.resType == 2)
            ((tk2dBaseSprite)spr).SetSprite("crystal");
        else if (this.resType == 3)
            ((tk2dBaseSprite)spr).SetSprite("water");
    }

    public virtual System.Collections.IEnumerator Animate()
    {
        // Scales relative to a 768-pixel screen height. For example, a height of 1536 gives a
        // scale of 2.
        float scale = 1 / (768f / UnityEngine.Screen.height);
        // A random delay of 0–0.4 s, so several drops do not start moving in lockstep.
        yield return new UnityEngine.WaitForSeconds((UnityEngine.Random.value * 0.4f));
        UnityEngine.Transform t = ((UnityEngine.Component)this).transform.GetChild(0);
        t.localScale = new UnityEngine.Vector3(scale, scale, (float)1);
        // An angle of 120–240 degrees in radians. Because x uses sin and y uses cos, the drop
        // always lands below its start, spread left or right.
        float angle = (((120 + (UnityEngine.Random.value * 120f)) * 3.1415927f) / 180f);
        float radius = ((25f + (UnityEngine.Random.value * 10f)) * scale);
        float tmr = 0;
        float amp = 0;
        UnityEngine.Vector3 pos;
        while (!(tmr >= 1) && !this.mouseover)
        {
            tmr += UnityEngine.Time.deltaTime;
            pos = t.localPosition;
            pos.x = UnityEngine.Mathf.Lerp((float)0, (UnityEngine.Mathf.Sin(angle) * radius), tmr);
            t.localPosition = pos;
            pos = t.localPosition;
            pos.y = UnityEngine.Mathf.Lerp((float)0, (UnityEngine.Mathf.Cos(angle) * radius), tmr);
            t.localPosition = pos;
            // |sin(3πt)| gives three arcs that fade from 30 to 0. At t = 0.5 the arc value is 1
            // and the fade is 15, so the drop is lifted by 15. The lerped y is set again every
            // frame, so this lift does not accumulate.
            amp = (UnityEngine.Mathf.Abs(UnityEngine.Mathf.Sin(((tmr * 3) * 3.1415927f))) * UnityEngine.Mathf.Lerp((float)30, (float)0, tmr));
            float bounceY = t.localPosition.y + amp;
            pos = t.localPosition;
            pos.y = bounceY;
            t.localPosition = pos;
            yield return null;
        }

        // Snaps each coordinate to the nearest integer plus 0.5. For example, 12.3 becomes 12.5.
        float roundX = (UnityEngine.Mathf.RoundToInt(t.localPosition.x) + 0.5f);
        pos = t.localPosition;
        pos.x = roundX;
        t.localPosition = pos;
        float roundY = (UnityEngine.Mathf.RoundToInt(t.localPosition.y) + 0.5f);
        pos = t.localPosition;
        pos.y = roundY;
        t.localPosition = pos;
        tmr = 0;
        while (!(tmr >= 5) && !this.mouseover)
        {
            tmr += UnityEngine.Time.deltaTime;
            yield return null;
        }

        this.StartCoroutine_Auto(this.FlyAway());
    }

    public virtual void MouseIn() => this.mouseover = true;

    public virtual System.Collections.IEnumerator FlyAway()
    {
        string[] resnames = new string[]
        {
            "tree",
            "food",
            "crystall",
            "water"
        };
        float tmr = 0;
        UnityEngine.Transform t = ((UnityEngine.Component)this).transform.GetChild(0);
        UnityEngine.Vector3 from = t.position;
        // Panel child names are indexed by resType and differ from the sprite names used in
        // SetResource.
        UnityEngine.Vector3 to = ((UnityEngine.Component)iUI.instance).transform.FindChild(("root/resources_panel/back/" + resnames[this.resType])).position;
        to.z = to.z + 1;
        while (tmr < 1)
        {
            // The doubled time step makes the flight last about half a second.
            tmr += UnityEngine.Time.deltaTime * 2;
            t.position = UnityEngine.Vector3.Slerp(from, to, tmr);
            yield return null;
        }

        if (!((bool)((UnityEngine.Object)((UnityEngine.Component)this).gameObject)))
        {
            yield break;
        }

        int[] resval = new int[]
        {
            0,
            0,
            0,
            0
        };
        // Example: a resType of 2 gives {0,0,1,0}.
        resval[this.resType] = 1;
        LevelController.instance.AddResources(resval);
        UnityEngine.Object.Destroy(((UnityEngine.Component)this).gameObject);
    }

    /// <summary>
    /// Credits the resource and destroys the object at once, without the flight.
    /// </summary>
    public virtual void FastAway()
    {
        int[] resval = new int[]
        {
            0,
            0,
            0,
            0
        };
        resval[this.resType] = 1;
        UnityEngine.MonoBehaviour.print(resval);
        LevelController.instance.AddResources(resval);
        UnityEngine.Object.Destroy(((UnityEngine.Component)this).gameObject);
    }
}
