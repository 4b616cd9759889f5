/*
 * Shows a reward window for one item key. Show(string) stores the key, fills the localized header
 * and calls Show. Show takes the click lock, hides the box back, chooses the content screen from
 * the key and sets timeScale to 1. When the show finishes, music plays and three coroutines run in
 * a chain: _OnShow flies the item in, then Shake fades the back in and jolts the window, then
 * FireWorks fires three emitters. When the hide finishes, OnWindowHideEnd adds the stored key to
 * Inventory and clears it, so every shown item is added once, on close.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class windowItem : ui_window {

    [System.NonSerialized]public static windowItem instance;

    public override void Awake() {
        instance = this;
    }

    // Use this for initialization
    public override void Start () {
        // Starting empty means OnWindowHideEnd adds nothing if the window closes before any
        // Show(string).
        _item = string.Empty;
        ((clickable)transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable))).OnClick = new clickable.ClickEvent(Ok);        
    }

    int p;
    int count;

    /// <summary>
    /// The Front child of the chosen screen whose name equals _item; _OnShow animates it.
    /// </summary>
    private Transform animItem;
    private string _item;

    public override void Show(string item) {
        _item = item;
        // Passing true includes inactive text meshes, so every copy of the header text gets the
        // string looked up under "UI."+item.
        foreach (tk2dTextMesh txt in transform.FindChild("window/header/text").GetComponentsInChildren(typeof(tk2dTextMesh), true)) {
            txt.text = LanguageManager_js.GetText("UI."+item);
            txt.Commit();
        }
        Show();
    }

    public override void Show() {
        clickManager.instance.Lock(transform);

        // back1 alpha is set to 0 here so that Shake can fade it from 0 up to 1.
        Color c = ((tk2dSprite)transform.FindChild("window/content/box/back1").GetComponent(typeof(tk2dSprite))).color;
        c.a = 0;
        ((tk2dSprite)transform.FindChild("window/content/box/back1").GetComponent(typeof(tk2dSprite))).color = c;

        // "posoh" is matched as a prefix, so keys with a suffix such as "posoh3" share one screen;
        // other keys must match exactly. If no key matches, SetScreen is not called and animItem
        // keeps its earlier value.
        if (_item.IndexOf("posoh")==0)
            SetScreen("posoh");
        else if (_item == "potion")
            SetScreen("potion");
        else if (_item == "seed")
            SetScreen("seed");
        else if (_item == "crystall")
            SetScreen("crystall");

        // Time.deltaTime is scaled by timeScale, so the timed loops in the coroutines below only
        // advance while it is non-zero.
        Time.timeScale = 1;

        base.Show();
    }

    public override void Hide() {
        clickManager.instance.Unlock();
        base.Hide();
    }

    public override void Ok() {
        Hide();
    }

    public override void SetScreen(string i) {
        // Every content child except "box" is hidden, so the box back stays visible under
        // whichever screen is chosen.
        foreach (Transform c in transform.FindChild("window/content")) 
            if (c.name!="box") {
                c.gameObject.active = false;
            }

        Transform o = transform.FindChild("window/content/"+i);
        o.gameObject.active = true;

        // The level is the last character of _item: "posoh3" gives 3. If parsing throws, lvl stays
        // 0.
        int lvl = 0;
        if (_item != string.Empty) 
        try {
            lvl = UnityScript.Lang.UnityBuiltins.parseInt(_item.Substring(_item.Length-1));
        } catch (System.Exception) {
            
        }

        // With lvl 0 every Front sprite is hidden. Otherwise a sprite shows only if its name ends
        // in a digit below lvl, so lvl 3 shows names ending in 1 and 2 and hides the one ending in
        // 3. Sprites whose last character fails to parse stay shown.
        foreach (tk2dSprite f in o.FindChild("Front").GetComponentsInChildren(typeof(tk2dSprite), true)) {
            if (lvl == 0) 
                ((tk2dSprite)f).transform.gameObject.active = false;
            else {
                try { 
                    int flvl = UnityScript.Lang.UnityBuiltins.parseInt(((tk2dSprite)f).name.Substring(((tk2dSprite)f).name.Length-1));
                    ((tk2dSprite)f).transform.gameObject.active = flvl < lvl;
                } catch (System.Exception) {
                ((tk2dSprite)f).transform.gameObject.active = true;                
                }
            }
        }
        print(_item);

        // Found by the exact key, so a sprite hidden by the loop above is switched on again in
        // _OnShow.
        animItem = o.FindChild("Front/"+_item);
    }

    public override void OnWindowShowEnd() {
        bgMusic.inst.play("achivment");
        StartCoroutine(_OnShow());
    }

    public override void OnWindowHideEnd() {
        // The item goes into the inventory only when the hide has finished, and the clear below
        // stops a second hide from adding it again.
        if (_item != string.Empty)
            Inventory.instance.Add(_item);
        _item = string.Empty;
    }

    public override IEnumerator _OnShow() {
        // The curve raises y by 500 at t=0.5 and brings it back to the start height at t=1.
        Keyframe[] ks = new Keyframe[3];
        ks[0] = new Keyframe(0f, animItem.localPosition.y);
        ks[1] = new Keyframe(0.5f, animItem.localPosition.y+500);
        ks[2] = new Keyframe(1f, animItem.localPosition.y);

        AnimationCurve anim = new AnimationCurve(ks);

        animItem.gameObject.active = true;
        float x = animItem.localPosition.x;
        tk2dSprite spr = (tk2dSprite)animItem.GetComponent(typeof(tk2dSprite));

        float tmr = 0;
        // For one second, alpha rises along SmoothStep from 0 to 1, x slides in from x-3000 to x,
        // and y follows the arc curve.
        while (tmr < 1) {
            tmr += Time.deltaTime;

            float a = Mathf.SmoothStep(0,1,tmr);
            Color c = spr.color;
            c.a = a;
            spr.color = c;

            float xx = Mathf.Lerp(x-3000,x,tmr);            
            Vector3 nx = animItem.localPosition;
            nx.x = xx;
            animItem.localPosition = nx;

            float y = anim.Evaluate(tmr);
            Vector3 ny = animItem.localPosition;
            ny.y = y;
            animItem.localPosition = ny;   

            yield return null;
        }
        StartCoroutine(Shake());
    }

    public override IEnumerator Shake() {
        Transform window = transform.FindChild("window");
        tk2dSprite back = (tk2dSprite)window.FindChild("content/box/back1").GetComponent(typeof(tk2dSprite));
        float tmr=0;
        while (tmr < 1) {
            // The factor of 2 makes the loop last about half a second. Back alpha rises linearly
            // to 1, and y shakes as Sin(30t) with an amplitude of 4-4t that shrinks to 0. At
            // t=0.5, for example, the amplitude is 2.
            tmr += Time.deltaTime*2;
            float a = tmr;
            Color c = back.color;
            c.a = a;
            back.color = c;

            float y = Mathf.Sin(tmr*30)*(4-4*tmr);
            Vector3 ny = window.localPosition;
            ny.y = y;
            window.localPosition = ny;   
            yield return null;
        }
        // The final frame can leave a small offset, so the window is put back at the local origin
        // before the fireworks start.
        window.localPosition = new Vector3(0,0,0);
        StartCoroutine(FireWorks());
    }

    public override IEnumerator FireWorks() {
        Transform f1 = transform.FindChild("window/fw1");
        Transform f2 = transform.FindChild("window/fw2");
        Transform f3 = transform.FindChild("window/fw3");
        ParticleEmitter p1 = (ParticleEmitter)f1.GetComponent(typeof(ParticleEmitter));
        ParticleEmitter p2 = (ParticleEmitter)f2.GetComponent(typeof(ParticleEmitter));
        ParticleEmitter p3 = (ParticleEmitter)f3.GetComponent(typeof(ParticleEmitter));

        // The three emitters fire one second apart, and each is paired with a forced "firework"
        // sound.
        p1.Emit();      bgMusic.inst.playforce("firework");yield return new WaitForSeconds(1);
        p2.Emit();      bgMusic.inst.playforce("firework");yield return new WaitForSeconds(1);
        p3.Emit();      bgMusic.inst.playforce("firework");yield return new WaitForSeconds(1);
    }
}
