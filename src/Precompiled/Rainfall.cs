/*
 * Runs a level's weather backdrop. Begin reads a number from the level name, picks either the rain
 * or the snow particle child, and chooses between a moonlit set of child objects and an animated
 * set with clouds, light rays and a bird. In the animated case, coroutines loop until the level
 * stops being loaded: Animate switches precipitation between random-length pause and active
 * phases, and AnimBird replays a bird animation. fogPlay separately fades and scrolls two fog
 * sprites, and fogReset or fogStop end it through the shared fog flag.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class Rainfall : MonoBehaviour
{
/// <summary>
/// Set in Awake, so the last Rainfall to wake is the one other code reaches here.
/// </summary>
[System.NonSerialized]    public static Rainfall instance;
    /// <summary>
    /// Bounds for Random.Range in Reset, which returns whole seconds with the max excluded; if min
    /// equals max, the phase is exactly min seconds.
    /// </summary>
    public int min_raining_pause;
    public int max_raining_pause;
    public int min_raining_length;
    public int max_raining_length;
    /// <summary>
    /// Starts false, so Animate always begins with a pause phase and then flips this flag at the
    /// end of each phase.
    /// </summary>
    private bool raining;
    private int pause;
    private int length;
    private float time;
    private ParticleSystem ps;
    private bool init;
    /// <summary>
    /// Read each frame by a running fogPlay; clearing it makes that coroutine fade out and exit.
    /// </summary>
    private bool fog;
    public virtual void Awake()
    {
        instance = this;
    }
    public virtual void Start()
    {
    }
    public virtual void Begin()
    {
        this.fogReset();
        // Stays "rain" if the name cannot be parsed, leaving groundType at -1.
        string lightnameSuffix = "rain";
        int groundType = -1;
        try
        {
            // Takes the two characters after the first one; for example, a name like "x18..."
            // gives 18.
            groundType = UnityBuiltins.parseInt(LevelController.instance.LevelName.Substring(1, 2));
            switch (groundType)
            {
                case 9:
                case 10:
                case 12:
                    break;
                default:
                    // Values 17 to 24 switch to snow; 9, 10 and 12 skip this check and keep rain.
                    if (17 <= groundType && groundType < 25)
                    {
                        lightnameSuffix = "snow";
                    }
                    break;
            }
        }
        catch (Exception)
        {
        }
        this.ps = (ParticleSystem)((Component)((Component)this.transform.FindChild(((string)RuntimeServices.op_Addition(lightnameSuffix, "_particles")))).GetComponent(typeof(ParticleSystem)));
        // Time and both phase lengths are reset before any coroutine reads them.
        this.Reset();
        // True for 9 to 16, which shows moon_light, hides the other three children and starts no
        // coroutines, so no precipitation is played.
        bool byDefault = (8 < groundType && groundType < 17);
        ((Component)((Component)this.transform.FindChild("clouds_animation"))).gameObject.active = !byDefault;
        ((Component)((Component)this.transform.FindChild("light_rays"))).gameObject.active = !byDefault;
        ((Component)((Component)this.transform.FindChild("moon_light"))).gameObject.active = byDefault;
        ((Component)((Component)this.transform.FindChild("bird"))).gameObject.active = !byDefault;
        if (!byDefault)
        {
            this.StartCoroutine_Auto(this.Animate());
            this.StartCoroutine_Auto(this.AnimBird());
        }
    }
    public virtual void OnEnable()
    {
    }
    public virtual void End()
    {
        if (this.ps)
        {
            this.ps.Stop();
        }
    }
    public virtual void Reset()
    {
        this.time = 0;
        this.pause = UnityEngine.Random.Range(this.min_raining_pause, this.max_raining_pause);
        this.length = UnityEngine.Random.Range(this.min_raining_length, this.max_raining_length);
    }
    public virtual IEnumerator Animate()
    {
        // Ends once the level reports it is no longer loaded, leaving ps in whatever state it had.
        while (iUI.instance.LevelLoaded)
        {
            this.time += Time.deltaTime;
            if (this.raining)
            {
                if (!this.ps.isPlaying)
                {
// Only the rain particles also start the looping "rain" music; snow plays silently.
if ((((UnityEngine.Object)this.ps).name == "rain_particles")) {bgMusic.inst.play("rain", true);};                    this.ps.Play();
                }
                // Once a phase runs past its random length, the flag flips and Reset draws new
                // lengths, restarting time from zero.
                if (this.time > this.length)
                {
                    this.raining = !this.raining;
                    this.Reset();
                }
            }
            else
            {
                if (this.ps.isPlaying)
                {
if ((((UnityEngine.Object)this.ps).name == "rain_particles")) {bgMusic.inst.stop("rain");};                    this.ps.Stop();
                }
                if (this.time > this.pause)
                {
                    this.raining = !this.raining;
                    this.Reset();
                }
            }
            yield return null;
        }
    }
    public virtual IEnumerator AnimBird()
    {
        Animator bird = (Animator)((Component)((Component)this.transform.FindChild("bird/bird_anim_parent"))).GetComponent(typeof(Animator));
        bool firsttime = true;
        while (iUI.instance.LevelLoaded)
        {
            // On the first pass it plays only when the random value is above 0.6, a 40% chance;
            // after that it plays every time.
            if ((firsttime && UnityEngine.Random.value > 0.6f) || !firsttime)
            {
                bird.Play("bird_animation");
            }
            firsttime = false;
            // Waits between 20 and 40 seconds.
            yield return new WaitForSeconds(20 + (UnityEngine.Random.value * 20));
        }
    }
    public virtual void StopFog()
    {
        this.fogStop();
    }
    public virtual IEnumerator fogPlay()
    {
        fog = true;
        Transform fut1 = this.transform.FindChild("fogu1");
        Transform fdt1 = this.transform.FindChild("fogd1");
        tk2dTiledSprite fus1 = (tk2dTiledSprite)((Component)fut1).GetComponent(typeof(tk2dTiledSprite));
        tk2dTiledSprite fds1 = (tk2dTiledSprite)((Component)fdt1).GetComponent(typeof(tk2dTiledSprite));
        UnityEngine.Vector3 pointu = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 pointd = UnityEngine.Vector3.zero;
        Vector2 delta = UnityEngine.Vector2.zero;
        float tmr = 0;
        ((Component)fut1).gameObject.active = true;
        ((Component)fdt1).gameObject.active = true;
        float alpha = 0;
        while (true)
        {
            if (fog && alpha < 0.5f)
            {
                // Fades in at 0.5 alpha per second, so it reaches the 0.5 cap after about one
                // second.
                alpha += Time.deltaTime * 0.5f;
                alpha = UnityEngine.Mathf.Clamp(alpha, (float)0, 0.5f);
                Color upColor = ((tk2dBaseSprite)fus1).color;
                ((tk2dBaseSprite)fus1).color = new Color(upColor.r, upColor.g, upColor.b, alpha);
                Color downColor = ((tk2dBaseSprite)fds1).color;
                ((tk2dBaseSprite)fds1).color = new Color(downColor.r, downColor.g, downColor.b, alpha);
            }
            else
            {
                if (!fog)
                {
                    if (alpha > 0)
                    {
                        alpha -= Time.deltaTime * 0.5f;
                        alpha = UnityEngine.Mathf.Clamp(alpha, (float)0, 0.5f);
                        Color upColor = ((tk2dBaseSprite)fus1).color;
                        ((tk2dBaseSprite)fus1).color = new Color(upColor.r, upColor.g, upColor.b, alpha);
                        Color downColor = ((tk2dBaseSprite)fds1).color;
                        ((tk2dBaseSprite)fds1).color = new Color(downColor.r, downColor.g, downColor.b, alpha);
                    }
                    else
                    {
                        // Leaves the loop only after fog is cleared and alpha has dropped back to
                        // zero, which then hides both sprites.
                        break;
                    }
                }
            }
            // Anchors the sprites at the screen's left corners; the division is integer, so a
            // width of 1025 gives -512.
            pointu = new UnityEngine.Vector3(UnityEngine.Screen.width / -2, UnityEngine.Screen.height / 2, 0.1f);
            pointd = new UnityEngine.Vector3(UnityEngine.Screen.width / -2, UnityEngine.Screen.height / -2, 0.1f);
            if (!(delta.x >= 668))
            {
                // Scrolls at 20 units per second; after about 33 seconds it reaches 668 and is
                // pulled back by 668, making the tiled fog loop.
                delta.x = delta.x + (Time.deltaTime * 20f);
            }
            else
            {
                delta.x = delta.x - 668;
            }
            fut1.localPosition = pointu - (UnityEngine.Vector3)delta;
            fdt1.localPosition = pointd - (UnityEngine.Vector3)delta;
            yield return null;
        }
        ((Component)fut1).gameObject.active = false;
        ((Component)fdt1).gameObject.active = false;
    }
    public virtual void fogReset()
    {
        // Also clearing the flag makes any running fogPlay begin fading out on its next frame.
        fog = false;
        Transform fut1 = this.transform.FindChild("fogu1");
        Transform fut2 = this.transform.FindChild("fogu2");
        Transform fdt1 = this.transform.FindChild("fogd1");
        Transform fdt2 = this.transform.FindChild("fogd2");
        ((Component)fut1).gameObject.active = false;
        ((Component)fut2).gameObject.active = false;
        ((Component)fdt1).gameObject.active = false;
        ((Component)fdt2).gameObject.active = false;
    }
    public virtual void fogStop()
    {
        fog = false;
    }
}
