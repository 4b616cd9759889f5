/*
 * Runs the level-selection map and stores progress for up to 40 levels. Awake calls _Start, which
 * fills Locations from the L01–L40 buttons whose XML exists and wires their hover and click
 * callbacks. One click on a level selects it; a second click fades into its cinematic or the
 * loading screen. Open returns to the map after a level, or diverts to the survey or outro when
 * UpdateInfo has flagged one. On the normal return it refreshes lock and star icons, then saves
 * settings and scores. UpdateInfo records the best results and unlocks the next slot.
 */
using System;
using UnityEngine;
using System.IO;

[Serializable]
public class MapController : MonoBehaviour
{
    [NonSerialized]
    public static MapController instance;
    public Location[] Locations;
    [DoNotSerialize]
    public int LocationCount;
    Transform back;
    Transform infoPanel;
    Transform	selected;
		tk2dSprite selectedSpr;
    public string	selectedLevel;
    public int CurrentLevel;
    public int smokespeed;
    public int currentIsland;
    public string ambientMap;
    bool SurveyOpen;
    bool OutroOpen;
    bool loading;
    int[] developerscores;

    public MapController()
    {
        // The struct array holds 40 default slots. Only the first LocationCount slots are filled.
        Locations = new Location[40];
        smokespeed = 2;
        currentIsland = 1;
        ambientMap = string.Empty;
        // Indexed by level number minus one, with one entry for each of L01..L40.
        developerscores = new int[] { 1236, 2650, 2300, 3275, 2770, 2920, 3800, 3506, 3694, 2980, 4539, 4193, 4398, 3830, 3403, 3709, 3170, 4950, 3890, 4890, 4356, 5347, 3816, 3900, 4908, 5006, 4836, 6108, 4788, 5219, 4100, 4836, 4572, 4728, 4764, 5328, 5100, 6876, 5201, 8784 };
    }

    public virtual void Awake()
    {
        // selected must be assigned before _Start runs, because _Start and UpdateSelect both use
        // it.
        selected = this.transform.FindChild("Screen/back/selected");
        selected.active = false;
				selectedSpr = (tk2dSprite)selected.GetComponent(typeof(tk2dSprite));
        instance = this;

        back = this.transform.FindChild("Screen/back");

        _Start();
    }

    //=============================================================
    //Инициализация списков уровней
    //=============================================================
    public virtual void _Start()
    {
        LocationCount = 0;
        for (int i = 1; i < 41; i++)
        {
            string name = "L" + (i >= 10 ? "" : "0") + i.ToString();
            Transform tr = this.transform.FindChild("Screen/back/Buttons/" + name);
            // Buttons that are missing are skipped, and so are levels with no XML file.
            if (!tr) continue;

            string path = System.IO.Path.Combine(Application.streamingAssetsPath, "Levels/" + name + ".xml");
            bool exists = File.Exists(path);
            tr.active = exists;

            if (exists)
            {
                clickable clk = (clickable)tr.GetComponent(typeof(clickable));
                clk.OnClick = LoadLevel;
                clk.OnIn = LocIn;
                clk.OnOut = LocOut;
                // Slots are packed densely. If L03 were absent, L04 would take index 2, and the
                // fixed indices 7, 8, 12 and 39 used elsewhere would then refer to other levels.
                Locations[LocationCount].name = name;
                // Only L01 starts unlocked. The developer score is chosen by level number, not by
                // slot.
                Locations[LocationCount].locked = (i != 1);
                Locations[LocationCount].stars = 0;
                Locations[LocationCount].developerscore = developerscores[i - 1];
                LocationCount++;
            }
        }
        ((clickable)this.transform.FindChild("Screen/buttons/btnMenu").GetComponent(typeof(clickable))).OnClick = go => MenuOpen();
        ((clickable)this.transform.FindChild("Screen/buttons/btnPlay").GetComponent(typeof(clickable))).OnClick = go => Play();

        infoPanel = this.transform.FindChild("Screen/back/locationInfo_panel");
        infoPanel.active = false;

        // An empty selection makes UpdateSelect fall back to L01.
        selectedLevel = string.Empty;

        selected.active = false;
        UpdateSelect();
    }
    public virtual void OnDeserialized()
    {
        UpdateSelect();
        // With the survey off, finishing slot 7 never unlocks slot 8 through UpdateInfo, so loaded
        // progress opens it here.
        if (!GameController.instance.Survey && Locations[7].stars > 0 && Locations[8].locked) Locations[8].locked = false;
    }
    public virtual void Update()
    {
        float scale = 1f / (768f / (float)Screen.height);
        back.localScale = new Vector3(scale, scale, 1f);

        if (selected && selected.active)
        {
            // Alpha swings from 0 to 1 at 10 rad/s, a period of about 0.63 s, so the highlight
            // pulses.
            float value = 0.5f + UnityEngine.Mathf.Sin(UnityEngine.Time.realtimeSinceStartup * 10f) * 0.5f;
            Color color = selectedSpr.color;
            color.a = value;
            selectedSpr.color = color;
        }
    }
    public virtual void Play()
    {
        // Passing the already-selected button sends LoadLevel straight to its load branch.
        if (selectedLevel != string.Empty) LoadLevel(this.transform.FindChild("Screen/back/Buttons/" + selectedLevel).gameObject);
    }
    public virtual void UpdateSelect()
    {
        if (selectedLevel == string.Empty) selectedLevel = "L01";
        // The marker sits 0.1 nearer the camera so it draws over the button.
        selected.transform.position = this.transform.FindChild("Screen/back/Buttons/" + selectedLevel).transform.position + new Vector3(0, 0, -.1f);
        selected.active = true;
    }

    public virtual void LoadLevel(GameObject ob)
    {
        if (EditorController.EditMode) return;

        // The loading flag blocks repeat starts until Open's normal branch clears it.
        if (loading)
        {
            Debug.LogWarning("double click");
            return;
        }

        Location location = default(Location);
        location.name = string.Empty;
        // If no slot matches, location stays at its default with locked false, so the click is not
        // blocked.
        for (int i = 0; i < LocationCount; i++) if (Locations[i].name == ob.name) location = Locations[i];

        // Cheat mode ignores locks.
        if (location.locked && !GameController.instance.CheatMode) return;
        // The first click on a button only moves the selection. A click on the already-selected
        // button starts the level.
        if (selectedLevel != ob.name)
        {
            selectedLevel = ob.name;
            UpdateSelect();
        }
        else
        {
            loading = true;
            // Both routes fade in first, then open the cinematic or the loading screen.
            if (Cinematic.instance.isPlayable(selectedLevel))
                StartCoroutine_Auto(fade.instance.In(Cinematic.instance.Open));
            else
                StartCoroutine_Auto(fade.instance.In(Loading.instance.Open));
        }
    }

    //=============================================================
    //Открытие панели с информацией об уровне
    //=============================================================
    public virtual void LocIn(GameObject go)
    {
        tk2dSlicedSprite infopanel = (tk2dSlicedSprite)infoPanel.FindChild("back").GetComponent(typeof(tk2dSlicedSprite));
        // The panel is 60 high for the one-line locked message and 80 high for the three-line info
        // block.
        int hpos = 60;

        Vector2 dim = infopanel.dimensions;
        dim.y = hpos;
        infopanel.dimensions = dim;

        tk2dTextMesh text = (tk2dTextMesh)infoPanel.FindChild("back/text").GetComponent(typeof(tk2dTextMesh));
        text.text = string.Empty;
        for (int i = 0; i < LocationCount; i++) if (Locations[i].name == go.name)
            {
                if (!Locations[i].locked)
                {
                    hpos = 80;

                    dim = infopanel.dimensions;
                    dim.y = hpos;
                    infopanel.dimensions = dim;

                    // Substring(1) strips the leading "L", so "L07" shows as 7.
                    text.text = LanguageManager_js.GetText("UI.playlevel") + int.Parse(go.name.Substring(1)).ToString() + "\n" +
                                LanguageManager_js.GetText("UI.topscore") + Locations[i].score.ToString()
                                + "\n" + LanguageManager_js.GetText("UI.developerscore") + Locations[i].developerscore.ToString();
                }
                else
                {
                    text.text = LanguageManager_js.GetText("UI.levelnotopened");
                }
            }

        text.Commit();
        // The panel is placed 100 above the button and 50 toward the camera.
        infoPanel.position = go.transform.position + new Vector3(0, 100, -50);
        infoPanel.active = true;
    }

    public virtual void LocOut(GameObject go)
    {
        infoPanel.active = false;
    }
    public virtual void Open()
    {
        // Exactly one branch runs. A pending survey opens the survey. A pending outro fades to
        // Outro and returns before the map is shown. Otherwise the level is torn down and the map
        // is reset.
        if (GameController.instance.Survey && SurveyOpen)
        {
            StartCoroutine_Auto(fade.instance.In(Survey.instance.Open));
            SurveyOpen = false;
        }
        else
            if (OutroOpen)
            {
                StartCoroutine_Auto(fade.instance.In(Outro));
                OutroOpen = false;
                return;
            }
            else
            {
                loading = false;
                Loader.instance.Unload();
                LevelController.instance.Close();

                iUI.instance.Disable();
                iUI.instance.UnPause2();

                // The check result only triggers a log message.
                if (Achievements.instance.FullUnllock()) Debug.LogWarning("раньше тут перекидывало на Достижения.");
            }

        GameObject.Find("/Intro").transform.FindChild("btn").active = false;
        this.transform.GetChild(0).active = true;
        bgMusic.inst.play("map_ambient", true);

        // Island numbers 1 to 5 choose an ambient loop. Any other value keeps the previous
        // ambientMap.
        if (currentIsland == 1)
            ambientMap = "forest";
        else
            if (currentIsland == 2)
                ambientMap = "swamp";
            else
                if (currentIsland == 3)
                    ambientMap = "rocks";
                else
                    if (currentIsland == 4)
                        ambientMap = "desert";
                    else
                        if (currentIsland == 5)
                            ambientMap = "deadland";
        if (ambientMap != string.Empty) bgMusic.inst.play(ambientMap, true);

				for (int i = 0; i < LocationCount; i++) {
					Transform tr = this.transform.FindChild("Screen/back/Buttons/" + Locations[i].name);
					tr.FindChild("lock").active = Locations[i].locked;
					Transform stars = tr.FindChild("stars");
					stars.active = !Locations[i].locked;
					// k numbers the star icons from 1. With stars = 2, the first two icons show
					// their filled child and the third does not.
					int k = 1;
					if (stars.active)
						foreach (Transform star in stars) {
							Transform obj = star.GetChild(0);
							obj.active = (k++ <= Locations[i].stars);
						}
				}

        // Progress is saved on every visit to the map.
        UserSettings.instance.Save();
        windowTableOfRecords.instance.SaveScore();
    }

    public virtual void UpdateInfo(string level, int stars, int score)
    {
        for (int i = 0; i < LocationCount; i++) if (Locations[i].name == level)
            {
                // Reporting a result unlocks that level and keeps only its best stars and best
                // score.
                Locations[i].locked = false;
                if (Locations[i].stars < stars) Locations[i].stars = stars;
                if (Locations[i].score < score) Locations[i].score = score;
                // Advancing requires at least one star, or Mode 1.
                if (Locations[i].stars > 0 || LevelController.instance.Mode == 1)
                {
                    SurveyOpen = false;
                    OutroOpen = false;
                    // Slot 7 with the survey on defers to the survey instead of unlocking slot 8.
                    // Slot 39 flags the outro. Any other slot unlocks and selects the next slot if
                    // it is still locked.
                    if (i == 7 && GameController.instance.Survey) SurveyOpen = true;
                    else if (i == 39)
                    {
                        print("Win!!!");
                        OutroOpen = true;
                    }
                    else
                        if (Locations[i + 1].locked) { Locations[i + 1].locked = false; selectedLevel = Locations[i + 1].name; }

                    UpdateSelect();
                    // The loop stops at the first matching slot.
                    break;
                }
            }

        // Achievements are checked on every call, whether or not a slot matched.
        Achievements.instance.CheckWinner();
        Achievements.instance.CheckExcellence();
    }

    public virtual void Close()
    {
        // Both the shared map loop and the island loop are stopped.
        bgMusic.inst.stop("map_ambient");
        if (ambientMap != string.Empty) bgMusic.inst.stop(ambientMap);
        this.transform.GetChild(0).active = false;
    }

    public virtual void MenuOpen()
    {
        // The menu opens only after the fade finishes.
        StartCoroutine_Auto(fade.instance.In(_MenuOpen));
    }
    public virtual void _MenuOpen()
    {
        Close();
        MenuController.instance.Open();
    }

    public virtual void Outro()
    {
        // The level is unloaded and the cinematic opened only when an "Outro" cinematic is
        // playable.
        if (Cinematic.instance.isPlayable("Outro"))
        {
            Loader.instance.Unload();
            LevelController.instance.Close();
            iUI.instance.Disable();
            Cinematic.instance.Open();
        }
    }
    public virtual System.Collections.IEnumerator _Outro()
    {
        print("outro");
        yield break;
    }

    public virtual void SkipOutro()
    {
        MenuController.instance.outro.Stop();
    }

    /// <summary>
    /// Every filled slot is unlocked with 3 stars. Slot 39 is then reset to 0 and slot 12 to 1, so
    /// these indices need at least 40 filled slots.
    /// </summary>
    public virtual void TestUnlock()
    {
        print("test map unlock");
        print(LocationCount);
        for (int i = 0; i < LocationCount; i++)
        {
            Locations[i].locked = false;
            Locations[i].stars = 3;
        }
        Locations[39].stars = 0;
				Locations[12].stars = 1;
    }

}
/// <summary>
/// Holds one level's progress. score is the best result so far, stars (0 to 3) sets the lit star
/// icons, and locked both blocks loading and shows the lock icon.
/// </summary>
[Serializable]
public struct Location
{
    public string name;
    public int score;
    public int developerscore;
    public int stars;
    public bool locked;
}
