/*
 * Runs the loading screen between the map and a level. Open shows the panel, closes the map and
 * cinematic, and picks a random hint. WaitAndLoad then unloads the previous level and waits for
 * the fade to settle before Load opens the level and starts Loader's coroutine. _waitForLoading
 * waits until iUI reports the level loaded, then animates progress for one second and starts level
 * sound once. It then fades in with Close as the callback and finally shows the briefing window.
 * The static instance is set in Awake, and the PreparedSound flag is reset by each Open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Loading : MonoBehaviour
{
    [NonSerialized]
    public static Loading instance;
    Transform back;
    tk2dSlicedSprite progressSpr;
    bool PreparedSound;

    public virtual void Awake()
    {
        instance = this;

        back = this.transform.FindChild("back");
        progressSpr = (tk2dSlicedSprite)this.transform.FindChild("back/loading/progress").GetComponent(typeof(tk2dSlicedSprite));
    }

    public virtual void Start()
    {
        // Inactive children are included, so hidden texts whose content starts with a "UI." key
        // are also replaced by their localized strings.
        foreach (tk2dTextMesh textMesh in this.GetComponentsInChildren(typeof(tk2dTextMesh), true))
        {
            if (textMesh.text.IndexOf("UI.") == 0)
            {
                textMesh.text = LanguageManager_js.GetText(textMesh.text);
                textMesh.Commit();
            }
        }
    }

    public virtual object Progress
    {
        set
        {
            object p = (object)((object)value);
            // The boxed value is multiplied by 10 before clamping, so scale.x saturates early. For
            // example, 0.05 gives 0.5, and anything from 0.1 upward gives 1.
            float val = UnityEngine.Mathf.Clamp(Boo.Lang.Runtime.RuntimeServices.UnboxSingle(p) * 10f, 0f, 1f);
            Vector3 vector = progressSpr.scale;
            vector.x = val;
            progressSpr.scale = vector;
            // Width grows linearly from 42 at progress 0 to 386 at progress 1.
            float dx = 42f + (Boo.Lang.Runtime.RuntimeServices.UnboxSingle(p) * 344f);
            Vector2 vectors = progressSpr.dimensions;
            vectors.x = dx;
            progressSpr.dimensions = vectors;
        }
    }

    public virtual void Update()
    {
        // The background scale equals Screen.height / 768, so 768 px gives 1 and 1536 px gives 2.
        float scale = 1f / (768f / (float)Screen.height);
        back.localScale = new Vector3(scale, scale, 1f);
    }
    public virtual void OnEnable()
    {
    }
    public virtual void OnDisable()
    {
    }
    public virtual void Open()
    {
        Progress = 0f;
        this.transform.GetChild(0).active = true;
        MapController.instance.Close();
        Cinematic.instance.Close();
        StartCoroutine_Auto(WaitAndLoad());
        // Range with int bounds excludes 11, giving 1 to 10. Numbers below 10 get a leading zero,
        // producing keys "UI.hint01" through "UI.hint10".
        int i = UnityEngine.Random.Range(1, 11);
        string name = LanguageManager_js.GetText("UI.hint" + ((float)i >= 10f ? "" : "0") + i.ToString());
        tk2dTextMesh textMesh = null;
        textMesh = (tk2dTextMesh)this.transform.FindChild("back/text/text").GetComponent(typeof(tk2dTextMesh));
        textMesh.text = name;
        textMesh.Commit();
        // Resetting the flag lets each load trigger PrepareSound once more.
        PreparedSound = false;
    }
    public virtual IEnumerator WaitAndLoad()
    {
        Loader.instance.Unload();
        while (fade.instance.state != 0) yield return null;
        Load(MapController.instance.selectedLevel);
    }

    public virtual void Load(string name)
    {
        LevelController.instance.Open();
        LevelController.instance.LevelName = name;
        StartCoroutine_Auto(Loader.instance.Load(name));
        LevelController.instance.UpdateTimer();
        StartCoroutine_Auto(_waitForLoading());
    }
    public virtual IEnumerator _waitForLoading()
    {
        while (!iUI.instance.LevelLoaded) yield return null;
        float time = 0f;
        // Time2.deltaTime accumulates to one second. Through the setter's ×10, the bar scale is
        // full after 0.1 s while its width keeps growing until 1 s.
        while (time < 1f)
        {
            time += Time2.deltaTime;
            Progress = Mathf.Clamp(time, 0f, 1f);
            // Sound setup fires once, the first frame past 0.2 s.
            if (time > 0.2f && !PreparedSound) this.PrepareSound();
            yield return null;
        }

        // The pause collider is switched off before the fade-in hands control to the level.
        iUI.instance.transform.FindChild("root/pause/collider").GetComponent<Collider>().enabled = false;
        // Close runs as the fade callback. The briefing waits until the fade returns to state 0.
        StartCoroutine_Auto(fade.instance.In(Close));
        while (fade.instance.state != 0) yield return null;
				RunGame();
    }
    public virtual void PrepareSound()
    {
        PreparedSound = true;
        LevelController.instance.ambientSound = string.Empty;
        LevelController.instance.musicSound = string.Empty;
        // Characters 1–2 of the level name give its number, so the name must be at least three
        // characters. Examples: "L05" gives forest, "L12" cave_ambient, "L20" winter_ambient,
        // "L30" desert, and 33 and above fall back to forest.
        if (int.Parse(LevelController.instance.LevelName.Substring(1, 2)) < 9)
            LevelController.instance.ambientSound = "forest";
        else
            if (int.Parse(LevelController.instance.LevelName.Substring(1, 2)) < 17)
                LevelController.instance.ambientSound = "cave_ambient";
            else
                if (int.Parse(LevelController.instance.LevelName.Substring(1, 2)) < 25)
                    LevelController.instance.ambientSound = "winter_ambient";
                else
                    if (int.Parse(LevelController.instance.LevelName.Substring(1, 2)) < 33)
                        LevelController.instance.ambientSound = "desert";
                    else
                        LevelController.instance.ambientSound = "forest";
        // Truncating 1 + value × 3 yields track suffix 1 to 3, and 4 only if value is exactly 1.
        LevelController.instance.musicSound = "el2_music_track" + ((int)(1 + UnityEngine.Random.value * 3)).ToString();
        LevelController.instance.PlayAmbient();
    }

    public virtual void RunGame()
    {
        windowBriffing.instance.Show();
    }

    public virtual void LoadingCompleete()
    {
    }

    public virtual void Close()
    {
        // Hiding child 0 hides the whole panel. iUI is re-enabled for play.
        this.transform.GetChild(0).active = false;
        iUI.instance.Enable();
    }
}
