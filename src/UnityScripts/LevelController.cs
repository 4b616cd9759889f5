/*
 * Runs one level's session state: a countdown clock with two star thresholds, four resource
 * counters with optional caps, and the level's background and water art. Awake finds the HUD
 * objects by path and allocates the resource arrays. Start sets a default limit, puts the clock at
 * zero and deactivates the object until Open turns it on. UpdateTimer advances LevelTime when
 * called, and the LevelTime setter redraws the timer fill and progress bar, while the star-state
 * setters launch pulse animations that end by hiding a star. Resource setters clamp, push the
 * number to the HUD, refresh building icons and report a task event, and DelResources spends only
 * when every amount is available. Setting BackgroundImage loads PNGs from StreamingAssets into
 * runtime sprites, and WaterAnim loops the caustic layers while the object is enabled.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class LevelController : MonoBehaviour {
    /// <summary>
    /// Star marker lifecycle: active until the clock nears its threshold, pulse while AnimStarPulse
    /// runs, and inactive once the star has shrunk away.
    /// </summary>
    [System.Serializable]
    public enum StarState { active, pulse, fly, inactive }

    /// <summary>
    /// Raised for the duration of LoadBackgroundImage and cleared on each exit from it, including
    /// both failed file reads.
    /// </summary>
    public bool loadingBackgroundImages = false;
    public WayPoint WayOut;

    /// <summary>
    /// Set in Awake to the controller that woke most recently; Reset and other code reach the level
    /// through it.
    /// </summary>
    [System.NonSerialized]
    public static LevelController instance;

    public Transform Map;

    private string _levelName = string.Empty;

    /// <summary>
    /// Normal and pro time limits in seconds; the LevelTimeLimit getter picks between them by Mode.
    /// </summary>
    private int _levelTimeLimit;
    private int _levelTimeLimit_pro;

    /// <summary>
    /// Elapsed seconds of the level; stays at -1 until Start sets it to 0.
    /// </summary>
    private float _levelTime = -1;

    /// <summary>
    /// Fill bar whose height shrinks as time passes; the cover below is moved to sit 5 units above
    /// its top.
    /// </summary>
    private tk2dSlicedSprite timeFill;
    private Transform timeFillCover;

    /// <summary>
    /// Starting amounts that SetInitResourceValues copies into the live counters, indexed through
    /// Economics like the other arrays.
    /// </summary>
    private int[] _initresources;
    private int[] _resources;
    private int[] _maxresources; // 0 - infinity (not full)

    /// <summary>
    /// Percent of the limit that must still remain for three stars; the threshold second is
    /// LevelTimeLimit/100*(100-_stars3), so 50 with a 300 s limit gives 150 s.
    /// </summary>
    private int _stars3 = 50; // %
    /// <summary>
    /// Same rule for two stars: 25 with a 300 s limit puts the threshold at 225 s.
    /// </summary>
    private int _stars2 = 25; // %

    private StarState _stars3state = StarState.active;
    private StarState _stars2state = StarState.active;

    /// <summary>
    /// Filled by DelResources with a copy of the request, overwritten with shortfalls when the
    /// request can't be met.
    /// </summary>
    private int[] _needmore;
    private string backgroundImage;

    /// <summary>
    /// Speeds are cycles per second of real time, alphas are the peak opacity a layer reaches, and
    /// dx/dy are the offset each layer slides from towards the origin in one cycle.
    /// </summary>
    public float water_caustic_speed  = 0.1f;
    public float water_waves_speed    = 0.1f;
    public float water_caustic_alpha  = 0.1f;
    public float water_waves_alpha    = 0.07f;
    public float water_caustic_dx     = 10;
    public float water_caustic_dy     = 10;
    public float water_waves_dx       = 20;
    public float water_waves_dy       = 20;

    private Transform star1;
    private Transform star2;

    private Transform divider1, divider2;

    /// <summary>
    /// Latch so the hurry-up cue plays only once per level; Reset clears it.
    /// </summary>
    private bool hurryup;

    public string ambientSound;
    public string musicSound;

    public int[] CollectedResources;

    public progressbar timer;

    /// <summary>
    /// Stars still earned by time, 3 down to 1; UpdateTimer steps it down once per crossed
    /// threshold and recolors the timer bar.
    /// </summary>
    private int timeStars = 3;

    void Awake() {
        instance = this;

        // HUD objects are found by fixed hierarchy paths, so renaming or moving any of them in the
        // scene makes these lookups fail with a null reference.
        Transform el = GameObject.Find("/UI/root").transform.FindChild("timer_panel/back");
        timeFill = el.FindChild("fill").GetComponent<tk2dSlicedSprite>();
        timeFillCover = el.FindChild("fill/top").transform;

        star1 = el.FindChild("star_position_1/frame/back");
        star2 = el.FindChild("star_position_2/frame/back");

        // Climbs from timer_panel/back two levels up to the UI root, then down into the resources
        // panel's timer.
        el = el.parent.parent.FindChild("resources_panel/timer");
        timer = el.FindChild("time").GetComponent<progressbar>();

        divider1 = el.FindChild("dividers/d1");
        divider2 = el.FindChild("dividers/d2");

        // Four slots each, one per resource type; the per-resource properties index them through
        // Economics.
        _resources = new int[4];
        _maxresources = new int[4];
        _initresources = new int[4];
        _needmore = new int[4];
    }

    void Start() {
        // Goes through the LevelTimeLimit setter, so only the normal limit is set here; the pro
        // limit stays 0 until LevelTimeLimitPro is assigned.
        LevelTimeLimit = 300;
        // A clock at exactly 0 makes UpdateTimer pause the game instead of advancing.
        LevelTime = 0;

        // Deactivating the object also stops the WaterAnim coroutine; Open re-enables it, which
        // runs OnEnable and starts a fresh one.
        this.active = false;
    }

    void OnEnable() {
        StartCoroutine(WaterAnim());
    }

    public void Open() {
        this.active = true;
        // Restores the timer bar's white tint, which AnimFadeColor may have shifted toward red.
        iUI.instance.transform.FindChild("root/resources_panel/timer/time").GetComponent<tk2dBaseSprite>().color = Color.white;
    }

    public void Close() {
        this.active = false;
    }

    public void Reset() {
        // Both the runtime sprites and their generated sprite collection objects are destroyed,
        // since the collections are separate GameObjects.
        if (background) Destroy(background);
        if (backgroundSpriteCollection) Destroy(backgroundSpriteCollection);

        foreach (Transform t in transform.FindChild("Map")) t.active = false;

        if (backgroundWater) Destroy(backgroundWater);
        if (backgroundWaterSpriteCollection) Destroy(backgroundWaterSpriteCollection);

        // Clearing the name lets the next BackgroundImage assignment reload even when it repeats
        // the previous level's name.
        backgroundImage = string.Empty;

        background = null;
        backgroundSpriteCollection = null;
        backgroundWater = null;
        backgroundWaterSpriteCollection = null;

        hurryup = false;

        // Brings back stars that AnimStarPulse shrank to zero and deactivated.
        star1.parent.active = true;
        star1.parent.localScale = new Vector3(1, 1, 1);
        star2.parent.active = true;
        star2.parent.localScale = new Vector3(1, 1, 1);

        // Goes through the setters, but active starts no pulse animation.
        Stars2state = StarState.active;
        Stars3state = StarState.active;

        CollectedResources = new int[4];

        timeStars = 3;
        iUI.instance.transform.FindChild("root/resources_panel/timer/time").GetComponent<tk2dBaseSprite>().color = Color.white;

        // Per-level props are put back into their starting state by path.
        instance.transform.FindChild("Map/Level08/root").active = false;

        tk2dSprite sprite1 = instance.transform.FindChild("Map/Level11/1").GetComponent<tk2dSprite>();
        Color color1 = sprite1.color; color1.a = 0.95f; sprite1.color = color1;
        tk2dSprite sprite2 = instance.transform.FindChild("Map/Level11/2").GetComponent<tk2dSprite>();
        Color color2 = sprite2.color; color2.a = 0.95f; sprite2.color = color2;
        tk2dSprite sprite3 = instance.transform.FindChild("Map/Level11/3").GetComponent<tk2dSprite>();
        Color color3 = sprite3.color; color3.a = 0.95f; sprite3.color = color3;

        instance.transform.FindChild("Map/Level23/mask").active = false;
        instance.transform.FindChild("Map/Level33/mask").active = false;
        instance.transform.FindChild("Map/Level39/evil_treant_L39").active = false;
    }

    public void UpdateTimer() {
        // While the clock reads exactly 0 the game is paused, and this method never moves it off
        // zero itself.
        if (LevelTime == 0) iUI.instance.Pause();
        else {
            // Mode 1 has no clock, and an active freeze bonus stops it.
            if (Mode == 1) return;
            if (BonusController.instance.IsActiveBonus(BonusController.BonusType.freeze)) return;

            if (LevelTime < LevelTimeLimit) {
                // Mode 2 counts real seconds; other modes run 15% faster, so a 300 s limit lasts
                // about 261 s of play.
                LevelTime += Time.deltaTime * ((Mode == 2 ? 1 : 1.15f));

                // A star starts pulsing once the clock is within 5 s either side of its threshold;
                // the else-if lets at most one star switch per call, the three-star one first.
                if (Stars3state == StarState.active && Mathf.Abs(LevelTime - (LevelTimeLimit / 100f * (100 - Stars3))) < 5) Stars3state = StarState.pulse;
                else if (Stars2state == StarState.active && Mathf.Abs(LevelTime - (LevelTimeLimit / 100f * (100 - Stars2))) < 5) Stars2state = StarState.pulse;

                // timeStars drops one step per call: 3 to 2 after the three-star threshold passes,
                // 2 to 1 after the two-star threshold, each time tinting the bar.
                if (timeStars == 2 && (LevelTime - (LevelTimeLimit / 100f * (100 - Stars2))) > 0) {
                    timeStars = 1;
                    StartCoroutine(AnimFadeColor(Color.red));
                }
                else if (timeStars == 3 && (LevelTime - (LevelTimeLimit / 100f * (100 - Stars3))) > 0) {
                    timeStars = 2;
                    StartCoroutine(AnimFadeColor(new Color(1, 0.7f, 0.7f, 1)));
                }

                // Under 10 s left triggers the hurry-up music once.
                if (LevelTimeLimit - LevelTime < 10 && !hurryup) {
                    bgMusic.inst.play("hurryup");
                    hurryup = true;
                }
            }
            else {
                // Clamps to the limit so the bar reads empty before the loss is reported.
                LevelTime = LevelTimeLimit;
                bgMusic.inst.play("fillbar");
                GameController.instance.Lose();
            }
        }
    }

    public void PlayAmbient() {
        bgMusic.inst.stopAll();
        // Ambient and music both loop; an empty name skips that track.
        if (ambientSound != string.Empty) bgMusic.inst.play(ambientSound, true);
        if (musicSound != string.Empty) bgMusic.inst.play(musicSound, true);
    }

    public void StopAmbient() { bgMusic.inst.stopAll(); }

    /// <summary>
    /// The mode lives on iUI; setting it also shows the star markers and dividers for every mode
    /// except 1.
    /// </summary>
    public int Mode {
        get {
            return iUI.instance.GameMode;
        }
        set {
            iUI.instance.GameMode = value;

            star1.parent.parent.active = value != 1;
            star2.parent.parent.active = value != 1;

            divider1.active = value != 1;
            divider2.active = value != 1;
        }
    }

    /// <summary>
    /// Reapplies the Mode setter's visibility rule using the mode iUI currently holds, without
    /// assigning it.
    /// </summary>
    public void ResetMode() {
        int v = Mode;

        star1.parent.parent.active = v != 1;
        star2.parent.parent.active = v != 1;

        divider1.active = v != 1;
        divider2.active = v != 1;
    }

    /// <summary>
    /// Only pulse starts an animation, on star1; other values are just stored.
    /// </summary>
    public StarState Stars3state {
        get {
            return _stars3state;
        }
        set {
            _stars3state = value;
            if (_stars3state == StarState.pulse) StartCoroutine(AnimStarPulse(star1));
        }
    }

    public StarState Stars2state {
        get {
            return _stars2state;
        }
        set {
            _stars2state = value;
            if (_stars2state == StarState.pulse) StartCoroutine(AnimStarPulse(star2));
        }
    }

    /// <summary>
    /// Moves the three-star marker along the 300-unit bar and turns its divider: 50 gives y = -25 -
    /// 0.5*300 = -175 and a 180 degree rotation, 100 gives -25, 0 gives -325.
    /// </summary>
    public int Stars3 {
        get {
            return _stars3;
        }
        set {
            _stars3 = value;
            float y = -25 - (1 - value / 100f) * 300;
            Transform position = iUI.instance.transform.FindChild("root/timer_panel/back/star_position_1");
            Vector3 pos = position.localPosition;
            pos.y = y;
            position.localPosition = pos;

            float rotation = value / 100f * 360f;
            Vector3 angles = divider1.localEulerAngles;
            angles.z = rotation;
            divider1.localEulerAngles = angles;
        }
    }

    /// <summary>
    /// Same mapping for the two-star marker: 25 gives y = -25 - 0.75*300 = -250 and a 90 degree
    /// turn.
    /// </summary>
    public int Stars2 {
        get {
            return _stars2;
        }
        set {
            _stars2 = value;
            float y = -25 - (1 - value / 100f) * 300;
            Transform position = iUI.instance.transform.FindChild("root/timer_panel/back/star_position_2");
            Vector3 pos = position.localPosition;
            pos.y = y;
            position.localPosition = pos;

            float rotation = value / 100f * 360f;
            Vector3 angles = divider2.localEulerAngles;
            angles.z = rotation;
            divider2.localEulerAngles = angles;
        }
    }

    /// <summary>
    /// Blends the timer bar toward c; tmr grows by half of deltaTime, so it takes about 2 s, and
    /// since each step lerps from the current color by a growing fraction the blend speeds up
    /// toward the end. The lost-star sound plays only if UnitsController's AnimHappy did not end it
    /// early.
    /// </summary>
    public IEnumerator AnimFadeColor(Color c) {
        tk2dBaseSprite spr = iUI.instance.transform.FindChild("root/resources_panel/timer/time").GetComponent<tk2dBaseSprite>();
        float tmr = 0;
        while (tmr < 1) {
            tmr += Time.deltaTime / 2;
            spr.color = Color.Lerp(spr.color, c, tmr);
            if (UnitsController.instance.AnimHappy) yield break;
            yield return null;
        }
        bgMusic.inst.play("loststar");
    }

    /// <summary>
    /// Pulses the star's frame for 5 s, scale running 1 to 1.2 as the sine covers a half wave every
    /// PI/5 s (about 0.63 s), then shrinks it to nothing over 0.5 s and hides it.
    /// </summary>
    public IEnumerator AnimStarPulse(Transform star) {
        float tmr = 0;
        while (tmr < 5) {
            tmr += Time.deltaTime;
            float scale = 1 + Mathf.Sin(tmr * 5 % Mathf.PI) * 0.2f;
            star.parent.localScale = new Vector3(scale, scale, 1);
            if (UnitsController.instance.AnimHappy) break;
            yield return null;
        }

        // When AnimHappy ends the pulse, the star is restored to normal size and kept.
        if (UnitsController.instance.AnimHappy) {
            star.parent.localScale = new Vector3(1, 1, 1);
            yield break;
        }

        tmr = 0;
        bgMusic.inst.play("loststar");

        while (tmr < 1) {
            tmr += Time.deltaTime * 2;
            star.parent.localScale = new Vector3(1 - tmr, 1 - tmr, 1);
            yield return null;
        }

        star.parent.active = false;
        // Writes the backing fields rather than the setters, identifying the star by comparing
        // with star1 and star2.
        if (star == star1) _stars3state = StarState.inactive;
        if (star == star2) _stars2state = StarState.inactive;
    }

    public string LevelName {
        get {
            return _levelName;
        }
        set {
            _levelName = value;
        }
    }

    /// <summary>
    /// Mode 3 and above reads the pro limit. Assigning 0 stores 300 instead, and the setter always
    /// writes the normal limit.
    /// </summary>
    public int LevelTimeLimit {
        get {
            return (Mode >= 3 ? _levelTimeLimit_pro : _levelTimeLimit);
        }
        set {
            if (value != 0) _levelTimeLimit = value;
            else _levelTimeLimit = 300;
        }
    }

    /// <summary>
    /// Unlike LevelTimeLimit, stores 0 as given.
    /// </summary>
    public int LevelTimeLimitNorm {
        get {
            return _levelTimeLimit;
        }
        set {
            _levelTimeLimit = value;
        }
    }

    /// <summary>
    /// 0 becomes 300, as in LevelTimeLimit.
    /// </summary>
    public int LevelTimeLimitPro {
        get {
            return _levelTimeLimit_pro;
        }
        set {
            if (value != 0) _levelTimeLimit_pro = value;
            else _levelTimeLimit_pro = 300;
        }
    }

    /// <summary>
    /// Stores the value first, then skips the redraw when the current limit is 0.
    /// </summary>
    public float LevelTime {
        get {
            return _levelTime;
        }
        set {
            _levelTime = value;
            if (LevelTimeLimit == 0) return;
            // Progress is remaining time in percent: 150 s of a 300 s limit gives 50.
            timer.progress = 100 - _levelTime / LevelTimeLimit * 100f;

            // The fill runs from 300 units at the start down to the 15-unit height at the limit:
            // at 150 of 300 s it is 300 - 285*0.5 = 157.5, and the cover sits 5 above at 162.5.
            int height = 15;
            int rgba1 = 300 - height;
            float top_fill = 300 - (rgba1 * (_levelTime / LevelTimeLimit));
            Vector2 dim = timeFill.dimensions;
                dim.y = top_fill;
            timeFill.dimensions = dim;
            top_fill = (timeFill.dimensions.y)+5;
            Vector3 coverPos = timeFillCover.localPosition;
            coverPos.y = top_fill;
            timeFillCover.localPosition = coverPos;
        }
    }

    /// <summary>
    /// Assigning the current name again does nothing; a new name triggers LoadBackgroundImage right
    /// away.
    /// </summary>
    public string BackgroundImage {
        get {
            return backgroundImage;
        }
        set {
            if (value != backgroundImage) {
                backgroundImage = value;
                LoadBackgroundImage(backgroundImage);
            }
        }
    }

    /// <summary>
    /// Per-resource caps; 0 means uncapped, as the setters clamp only when the cap is positive.
    /// </summary>
    public int treeResourceMax { set { _maxresources[Economics.tree()] = value; } get { return _maxresources[Economics.tree()]; } }
    public int crystallResourceMax { set { _maxresources[Economics.crystall()] = value; } get { return _maxresources[Economics.crystall()]; } }
    public int foodResourceMax { set { _maxresources[Economics.food()] = value; } get { return _maxresources[Economics.food()]; } }
    public int waterResourceMax { set { _maxresources[Economics.water()] = value; } get { return _maxresources[Economics.water()]; } }

    /// <summary>
    /// Returns the live array, so writes through it bypass the setters, the HUD and the task
    /// events.
    /// </summary>
    public int[] allResources {
        get {
            return _resources;
        }
    }

    public int treeResource {
        get {
            return _resources[Economics.tree()];
        }
        set {
            // Values above a positive cap are cut to the cap; negative values pass through
            // unchanged.
            if (treeResourceMax > 0) {
                if (value > treeResourceMax) value = treeResourceMax;
            }

            // An unchanged value returns before the HUD, icon and task updates, so repeated hits
            // on the cap fire no repeated events.
            if (_resources[Economics.tree()] == value) return;

            _resources[Economics.tree()] = value;

            tk2dTextMesh field = iUI.instance.transform.FindChild("root/resources_panel/back/tree/num").GetComponent<tk2dTextMesh>();
            field.text = value.ToString(); field.Commit();

            BuildingsController.instance.UpdateIcons();

            // The event string carries the new total, e.g. RTree:COLLECT:8.
            Tasks.instance.CheckEvent("RTree:COLLECT:" + _resources[Economics.tree()].ToString());

            // Tutorial hook on L01: reaching exactly 8 during step ShowL01_5 prepares the next
            // step.
            if (Tutorial.instance.show && instance.LevelName == "L01") {
                if (Tutorial.instance.current == "ShowL01_5") {
                    if (_resources[Economics.tree()] == 8) Tutorial.instance.ShowL01_6_prepare();
                }
            }
        }
    }

    /// <summary>
    /// Same clamp, early return, HUD and event flow as treeResource, without a tutorial hook.
    /// </summary>
    public int crystallResource {
        get {
            return _resources[Economics.crystall()];
        }
        set {
            if (crystallResourceMax > 0) {
                if (value > crystallResourceMax) value = crystallResourceMax;
            }

            if (_resources[Economics.crystall()] == value) return;

            _resources[Economics.crystall()] = value;

            tk2dTextMesh field = iUI.instance.transform.FindChild("root/resources_panel/back/crystall/num").GetComponent<tk2dTextMesh>();
            field.text = value.ToString(); field.Commit();

            BuildingsController.instance.UpdateIcons();

            Tasks.instance.CheckEvent("RCrystall:COLLECT:" + _resources[Economics.crystall()].ToString());
        }
    }

    public int foodResource {
        get {
            return _resources[Economics.food()];
        }
        set {
            if (foodResourceMax > 0) {
                if (value > foodResourceMax) value = foodResourceMax;
            }

            if (_resources[Economics.food()] == value) return;

            _resources[Economics.food()] = value;

            tk2dTextMesh field = iUI.instance.transform.FindChild("root/resources_panel/back/food/num").GetComponent<tk2dTextMesh>();
            field.text = value.ToString(); field.Commit();

            BuildingsController.instance.UpdateIcons();

            Tasks.instance.CheckEvent("RFood:COLLECT:" + _resources[Economics.food()].ToString());

            // Reaching exactly 3 food during tutorial step 3 or 4 on L01 advances to step 5.
            if (Tutorial.instance.show && instance.LevelName == "L01") {
                if (Tutorial.instance.current == "ShowL01_4" || Tutorial.instance.current == "ShowL01_3") {
                    if (_resources[Economics.food()] == 3) Tutorial.instance.ShowL01_5();
                }
            }
        }
    }

    /// <summary>
    /// Same flow as crystallResource, for water.
    /// </summary>
    public int waterResource {
        get {
            return _resources[Economics.water()];
        }
        set {
            if (waterResourceMax > 0) {
                if (value > waterResourceMax) value = waterResourceMax;
            }

            if (_resources[Economics.water()] == value) return;

            _resources[Economics.water()] = value;

            tk2dTextMesh field = iUI.instance.transform.FindChild("root/resources_panel/back/water/num").GetComponent<tk2dTextMesh>();
            field.text = value.ToString(); field.Commit();

            BuildingsController.instance.UpdateIcons();

            Tasks.instance.CheckEvent("RWater:COLLECT:" + _resources[Economics.water()].ToString());
        }
    }

    /// <summary>
    /// Setting a starting amount only stores it and refreshes icons; the live counter is untouched
    /// until SetInitResourceValues.
    /// </summary>
    public int initTreeResource {
        set {
            _initresources[Economics.tree()] = value;
            BuildingsController.instance.UpdateIcons();
        }
        get { return _initresources[Economics.tree()]; }
    }

    public int initCrystallResource {
        set {
            _initresources[Economics.crystall()] = value;
            BuildingsController.instance.UpdateIcons();
        }
        get { return _initresources[Economics.crystall()]; }
    }

    public int initFoodResource {
        set {
            _initresources[Economics.food()] = value;
            BuildingsController.instance.UpdateIcons();
        }
        get { return _initresources[Economics.food()]; }
    }

    public int initWaterResource {
        set {
            _initresources[Economics.water()] = value;
            BuildingsController.instance.UpdateIcons();
        }
        get { return _initresources[Economics.water()]; }
    }

    /// <summary>
    /// Each assignment goes through the live setter, so caps apply and the HUD and task events
    /// update for every value that changes.
    /// </summary>
    public void SetInitResourceValues() {
        treeResource = initTreeResource;
        crystallResource = initCrystallResource;
        foodResource = initFoodResource;
        waterResource = initWaterResource;
    }

    /// <summary>
    /// Positional order here is tree, food, crystall, water, independent of the Economics indices
    /// used by the arrays; a wrong-length array is logged and ignored.
    /// </summary>
    public void AddResources(int[] resources) {
        if (resources.Length != 4) Debug.Log("Не правильное количество переданных ресурсов.");
        else {
            treeResource += resources[0];
            foodResource += resources[1];
            crystallResource += resources[2];
            waterResource += resources[3];
        }
    }

    /// <summary>
    /// All-or-nothing spend in the same tree, food, crystall, water order: every amount is checked
    /// first and subtracted only when all are covered. On failure NeedMore holds each slot's
    /// shortfall, e.g. 5 wood against a cost of 8 gives 3, and covered slots come out zero or
    /// negative.
    /// </summary>
    public bool DelResources(int[] resources) {
        if (resources.Length != 4) {
            Debug.Log("Не правильное количество переданных ресурсов.");
            return false;
        }

        // Cloned so later writes don't touch the caller's array; on success NeedMore keeps this
        // copy of the cost.
        _needmore = (int[])resources.Clone();

        bool ok = treeResource >= resources[0];
        if (ok) ok = foodResource >= resources[1];
        if (ok) ok = crystallResource >= resources[2];
        if (ok) ok = waterResource >= resources[3];

        if (ok) {
            treeResource -= resources[0];
            foodResource -= resources[1];
            crystallResource -= resources[2];
            waterResource -= resources[3];
        }
        else {
            _needmore[0] = resources[0] - treeResource;
            _needmore[1] = resources[1] - foodResource;
            _needmore[2] = resources[2] - crystallResource;
            _needmore[3] = resources[3] - waterResource;
        }

        return ok;
    }

    public int[] NeedMore {
        get {
            return _needmore;
        }
    }

    /// <summary>
    /// Generated textures and sprites are 1366x768, anchored at their centre.
    /// </summary>
    private Vector2 backgroundSize = new Vector2(1366, 768);

    private GameObject background;
    private GameObject backgroundSpriteCollection;

    private GameObject backgroundWater;
    private GameObject backgroundWaterSpriteCollection;

    /// <summary>
    /// Shows the Map child named after the level, builds the background sprite from
    /// Backgrounds/&lt;name&gt;.png, then an optional &lt;name&gt;_water.png layer. A missing main
    /// image leaves no background sprite, and a missing water image leaves only the main one.
    /// </summary>
    private void LoadBackgroundImage(string filename) {
        loadingBackgroundImages = true;

        Texture2D bg = null;

        // background

        if (background) Destroy(background);
        if (backgroundSpriteCollection) Destroy(backgroundSpriteCollection);

        // Deactivates every Map child, including Map/water, except the one named like the file;
        // water is switched back on only after its image loads.
        Transform m = transform.FindChild("Map");
        foreach (Transform t in m) t.active = (t.name == filename);

        if (backgroundWater) Destroy(backgroundWater);
        if (backgroundWaterSpriteCollection) Destroy(backgroundWaterSpriteCollection);

        // Reads at most 10,000,000 bytes; LoadImage resizes the texture to the PNG's own size.
        try {
            System.IO.FileStream f = new System.IO.FileStream(Application.streamingAssetsPath + "/Backgrounds/" + filename + ".png", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            System.IO.BinaryReader b = new System.IO.BinaryReader(f);
            byte[] bytes = b.ReadBytes(10000000);
            bg = new Texture2D((int)backgroundSize.x, (int)backgroundSize.y);
            bg.LoadImage(bytes);
        } catch (System.Exception) { loadingBackgroundImages = false; return; }

        // Anchored at half the size so the sprite's centre sits at Map's origin.
        background = tk2dSprite.CreateFromTexture(bg, tk2dSpriteCollectionSize.ForTk2dCamera(), new Rect(0, 0, backgroundSize.x, backgroundSize.y), backgroundSize / 2);
        background.transform.parent = m;
        background.transform.localPosition = new Vector3(0, 0, 0);
        background.name = "Background";
        background.AddComponent<BoxCollider>();
        // Only when an EditorController exists does a click on the background reach it.
        if (EditorController.instance) background.AddComponent<clickable>().OnClick = delegate { EditorController.instance.backgroundClick(); };
        // Keeps the generated collection object so Reset and the next load can destroy it.
        backgroundSpriteCollection = background.GetComponent<tk2dSprite>().Collection.gameObject;

        // bg, water

        try {
            System.IO.FileStream f2 = new System.IO.FileStream(Application.streamingAssetsPath + "/Backgrounds/" + filename + "_water.png", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            System.IO.BinaryReader b2 = new System.IO.BinaryReader(f2);
            byte[] bytes2 = b2.ReadBytes(10000000);
            bg = new Texture2D((int)backgroundSize.x, (int)backgroundSize.y);
            bg.LoadImage(bytes2);
        } catch (System.Exception) { loadingBackgroundImages = false; return; }

        transform.FindChild("Map/water").active = true;

        backgroundWater = tk2dSprite.CreateFromTexture(bg, tk2dSpriteCollectionSize.ForTk2dCamera(), new Rect(0, 0, backgroundSize.x, backgroundSize.y), backgroundSize / 2);
        backgroundWater.transform.parent = m;
        // Placed at z 30, against the main background at z 0.
        backgroundWater.transform.localPosition = new Vector3(0, 0, 30);
        backgroundWater.name = "Background_water";
        backgroundWaterSpriteCollection = backgroundWater.GetComponent<tk2dSprite>().Collection.gameObject;

        loadingBackgroundImages = false;
    }

    public bool IsWater {
        get {
            return backgroundWater != null;
        }
    }

    /// <summary>
    /// Endless loop driven by real time, so it keeps moving while Time.timeScale is 0. Each pair of
    /// layers runs half a cycle apart: with speed 0.1 a cycle takes 10 s, and when p11 is 0.2, p12
    /// is 0.7.
    /// </summary>
    public IEnumerator WaterAnim() {
        tk2dTiledSprite c11 = transform.FindChild("Map/water/caustic11").GetComponent<tk2dTiledSprite>();
        tk2dTiledSprite c12 = transform.FindChild("Map/water/caustic12").GetComponent<tk2dTiledSprite>();
        tk2dTiledSprite c21 = transform.FindChild("Map/water/caustic21").GetComponent<tk2dTiledSprite>();
        tk2dTiledSprite c22 = transform.FindChild("Map/water/caustic22").GetComponent<tk2dTiledSprite>();

        while (true) {
            float p11 = Time.realtimeSinceStartup * water_caustic_speed % 1;
            float p12 = (p11 + 0.5f) % 1;
            float p21 = Time.realtimeSinceStartup * water_waves_speed % 1;
            float p22 = (p21 + 0.5f) % 1;

            // Each layer slides from (dx, dy) to the origin over one cycle, then jumps back.
            c11.transform.localPosition = Vector2.Lerp(new Vector2(water_caustic_dx, water_caustic_dy), new Vector2(0, 0), p11);
            c12.transform.localPosition = Vector2.Lerp(new Vector2(water_caustic_dx, water_caustic_dy), new Vector2(0, 0), p12);
            c21.transform.localPosition = Vector2.Lerp(new Vector2(water_waves_dx, water_waves_dy), new Vector2(0, 0), p21);
            c22.transform.localPosition = Vector2.Lerp(new Vector2(water_waves_dx, water_waves_dy), new Vector2(0, 0), p22);

            Color col;

            // Alpha is a triangle wave that peaks at the set alpha mid-cycle and is zero at the
            // jump, hiding it: p 0.25 with alpha 0.1 gives 0.05.
            float wp = (p11 >= 0.5f ? (1 - p11) : p11) * water_caustic_alpha * 2;
            col = c11.color; col.a = wp; c11.color = col;

            wp = (p12 >= 0.5f ? (1 - p12) : p12) * water_caustic_alpha * 2;
            col = c12.color; col.a = wp; c12.color = col;

            wp = (p21 >= 0.5f ? (1 - p21) : p21) * water_waves_alpha * 2;
            col = c21.color; col.a = wp; c21.color = col;

            wp = (p22 >= 0.5f ? (1 - p22) : p22) * water_waves_alpha * 2;
            col = c22.color; col.a = wp; c22.color = col;

            // Assigning a Vector2 to localPosition zeroes z, so the depth order of the four layers
            // is restored afterwards.
            Vector3 pos;
            pos = c11.transform.localPosition; pos.z = 0.4f; c11.transform.localPosition = pos;
            pos = c12.transform.localPosition; pos.z = 0.3f; c12.transform.localPosition = pos;
            pos = c21.transform.localPosition; pos.z = 0.6f; c21.transform.localPosition = pos;
            pos = c22.transform.localPosition; pos.z = 0.5f; c22.transform.localPosition = pos;

            yield return null;
        }
    }
}
