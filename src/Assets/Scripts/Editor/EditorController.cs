/*
 * Runs an in-game level editor built on Unity's immediate-mode GUI: OnGUI draws a main tool
 * window, a goals window and, when something is selected, a parameter window whose contents depend
 * on the selection. Selection goes through OpenParamWindow, which fills one typed field per kind
 * of object; the first non-null field in OnGUI's else-if chain decides which parameter window
 * appears. Each window writes slider, toggle and text values straight back into the selected
 * object or into LevelController, BonusController and Tasks. The static flags carry editor state
 * to other scripts. Update links and unlinks way points by dwell time, attaches a dragged building
 * to the nearest way point, and handles the Delete and F keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Single editor component; Awake stores it in the static instance field so other scripts can reach
/// the editor without holding a reference.
/// </summary>
[System.Serializable]
public class EditorController : MonoBehaviour
{
	/// <summary>
	/// Set at the end of each OnGUI pass to whether the mouse is over a visible editor window;
	/// reset to false in OnDisable so a stale true does not outlive the editor.
	/// </summary>
	static public bool MouseOnGUI;
	/// <summary>
	/// True while this component is enabled: OnEnable sets it, OnDisable clears it, and both pass
	/// it on to the way point and building controllers.
	/// </summary>
	static public bool EditMode;
    /// <summary>
    /// Toggled in the way point tab; Update creates a way point with the F key only while this is
    /// true.
    /// </summary>
    static public bool EditWayPoints;
    /// <summary>
    /// Toggled in the buildings tab; the building palettes are drawn only while it is true.
    /// </summary>
    static public bool EditBuildings;
    /// <summary>
    /// Toggled in the decor tab; the pack buttons and decor palettes are drawn only while it is
    /// true.
    /// </summary>
    static public bool EditDecors;
    static public EditorController instance;

    /// <summary>
    /// Backing field of ActiveWayPoint; Update reads it directly when the Delete key is pressed.
    /// </summary>
    WayPoint activeWayPoint;
    Building activeBuilding;
    /// <summary>
    /// Way point currently being timed toward a link or unlink with ActiveWayPoint, or null when no
    /// attempt is running. Its circle is coloured blue for a pending link and yellow for a pending
    /// unlink.
    /// </summary>
    WayPoint tryConnectToWayPoint;
    /// <summary>
    /// Seconds the same candidate has stayed the nearest in range; reaching 1 completes the pending
    /// link or unlink.
    /// </summary>
    float tryConnectToTmr;
    /// <summary>
    /// Kind of attempt running for tryConnectToWayPoint; returns to undefined after each completed
    /// or abandoned attempt.
    /// </summary>
    AttachingState activeWayPointState = AttachingState.undefined;
		
	/// <summary>
	/// Builds the editor's file-based lists once: background names and decor prefab names, both
	/// stripped of their extension and sorted so the buttons appear in a stable order.
	/// </summary>
	public void Awake ()
	{
		instance = this;
        // The zoom slider in windowBaseEditor writes into this camera's nativeResolutionHeight, so
        // the main camera must carry a tk2dCamera component.
        cam = (tk2dCamera)Camera.main.GetComponent(typeof(tk2dCamera));
        // Lists the PNG files in StreamingAssets/Backgrounds and drops names ending in _water; for
        // example a.png, a_water.png and b.png yield the entries a and b.
        backgrounds = System.Array.FindAll(System.Array.ConvertAll(System.IO.Directory.GetFiles(Application.streamingAssetsPath + "/Backgrounds", "*.png"), System.IO.Path.GetFileNameWithoutExtension), b => !b.EndsWith("_water"));
        System.Array.Sort(backgrounds);
        // Decor names come from prefab files under Resources/Prefabs/Decors beneath
        // Application.dataPath; each name is later used both as an icon path and as the key passed
        // to DecorsController.Add.
        string[] decors = System.Array.ConvertAll(System.IO.Directory.GetFiles(Application.dataPath + "/Resources/Prefabs/Decors", "*.prefab"), System.IO.Path.GetFileNameWithoutExtension);
        System.Array.Sort(decors);
        // Nine environment packs are set up to match the nine pack buttons (indices 0 to 8) in the
        // decor tab. Every pack gets the same collection name and the same single-key dictionary
        // holding the full decor list, so switching packs shows the same buttons.
        DecorCollectionName = new string[9];
        DecorSprites = new Dictionary<string, string[]>[9];
        for (int i = 0; i < 9; i++) { DecorCollectionName[i] = "Decors"; DecorSprites[i] = new Dictionary<string, string[]> { { "Decors", decors } }; }
        // One scroll position per dictionary key of the current pack; with the single key above
        // this array has length 1, which the decor tab's loop relies on when it indexes
        // sliderDecor by key position.
        sliderDecor = new Vector2[DecorSprites[envpack].Count];
	}
	
	/// <summary>
	/// Entering edit mode: raises EditMode, enables decor colliders and editor behaviour in the way
	/// point and building controllers, then shows the level while closing the map and the menu.
	/// </summary>
	public void OnEnable()
	{
		EditMode = true;
		// DecorsController.instance is called without a presence check here, so it must exist
		// before the editor is enabled.
		DecorsController.instance.EnableColliders(true);
        // These controllers are optional: each call is skipped when its instance is missing.
        if (WayPointsController.instance) WayPointsController.instance.EnableEditor(EditMode);
        if (BuildingsController.instance) BuildingsController.instance.EnableEditor(EditMode);

		if (LevelController.instance) LevelController.instance.Open();
		if (MapController.instance) MapController.instance.Close();
		if (MenuController.instance) MenuController.instance.Close();
	
		// Turns on the first child of the iUI object through the legacy active property.
		iUI.instance.transform.GetChild(0).active = true;
	}
	
	/// <summary>
	/// Leaving edit mode mirrors OnEnable: clears EditMode and switches the same controllers back
	/// out of editor behaviour.
	/// </summary>
	public void OnDisable()
	{
		EditMode = false;
		DecorsController.instance.EnableColliders(false);
        if (WayPointsController.instance) WayPointsController.instance.EnableEditor(EditMode);
        if (BuildingsController.instance) BuildingsController.instance.EnableEditor(EditMode);
		
		// Cleared so other input code does not keep treating the mouse as over a window that no
		// longer draws.
		MouseOnGUI = false;
        // Marks the level as loaded on the iUI object once editing ends.
        iUI.instance.LevelLoaded = true;
	}


    #region Gui
    /// <summary>
    /// Passes straight through to LevelController, so the name typed in the main window is the one
    /// Load, Reset and Save use.
    /// </summary>
    public string levelName { get { return LevelController.instance.LevelName; } set { LevelController.instance.LevelName = value; } }
    /// <summary>
    /// Clears every parameter-window selection so OnGUI draws no parameter window; clearing
    /// selectedObject also hides the add-goal button. selectedWayPoint is not in this list and is
    /// changed only by OpenParamWindow.
    /// </summary>
    public void backgroundClick() 
	{
        selectedObject = null;
        selectedMainBuilding = null;
        selectedSawmill = null;
        selectedFarm = null;
        selectedMine = null;
        selectedWell = null;
        selectedGriffin = null;
        selectedHP = null;
        selectedTreeOfLife = null;
        selectedTreeOfLife_p = null;
        selectedDecor = null;
        selectedResOrBlock = null;
        selectedResStore = null;
        selectedRenewable = null;
        selectedNeutral = null;
        selectedItem = null;
        selectedDruidsAltar = null;
        selectedLighthouse = null;
        selectedStoneGiant = null;
        selectedMarket = null;
        selectedNeutralAnimal = null;
        selectedNeutralHuman = null;
    }

    /// <summary>
    /// Default height in pixels of the main window; windowBaseEditor resets the window to it every
    /// pass before a tab may shrink or grow it.
    /// </summary>
    int termline = 680;
    /// <summary>
    /// Unity calls this for each GUI event, possibly several times per frame, so the window
    /// rectangles live in fields: each GUI.Window call returns the rect after any drag and it is
    /// stored back.
    /// </summary>
    public void OnGUI() 
	{
        // Window ids 0, 1 and 2 keep the main, parameter and goals windows apart; the lambdas
        // ignore the id and draw fixed content.
        windowRect = GUI.Window(0, windowRect, id => windowBaseEditor(), "Редактор");
        taskWindowRect = GUI.Window(2, taskWindowRect, id => windowTaskEditor(), "Цели");

        // While the main window sits at the origin and the parameter window at the left edge, the
        // parameter window is kept directly below the main one; for example a main window height
        // of 320 in the resources tab puts the parameter window at y = 320.
        if (windowRect.x == 0 && windowRect.y == 0 && paramWindowRect.x == 0) paramWindowRect.y = windowRect.height;
        bool isSelected = false;
        // Only the first non-null selection in this else-if chain gets a window, so order matters
        // when OpenParamWindow fills several fields for one object: an object filling both
        // selectedMarket and selectedNeutral shows the market window because that branch comes
        // first. Each branch sets the height after drawing, so a new height takes effect from the
        // next pass.
        if (selectedMarket) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamMarketEditor(), "Параметры (рынок)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedNeutralAnimal) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamNeutralAnimalEditor(), "Параметры (живность)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedNeutralHuman) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamNeutralHumanEditor(), "Параметры (жители)"); paramWindowRect.height = 300; isSelected = true; }
        else if (selectedWayPoint) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamWayPointEditor(), "Параметры (Узловая точка)"); paramWindowRect.height = 100; isSelected = true; }
        else if (selectedMainBuilding) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamMainEditor(), "Параметры (Главное)"); isSelected = true; paramWindowRect.height = 200; }
        else if (selectedSawmill) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamSawmillEditor(), "Параметры (Лесопилка)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedFarm) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamFarmEditor(), "Параметры (Ферма)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedMine) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamMineEditor(), "Параметры (Шахта)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedWell) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamWellEditor(), "Параметры (Колодец)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedGriffin) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamGriffinEditor(), "Параметры (Дом грифона)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedHP) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamHealerPlace(), "Параметры (Дом знахаря)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedTreeOfLife) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamTreeOfLifeEditor(), "Параметры (Дерево жизни)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedTreeOfLife_p) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamTreeOfLifePEditor(), "Параметры (будущее Дерево жизни)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedDecor) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamDecorEditor(), "Параметры (Декор)"); paramWindowRect.height = 300; isSelected = true; }
        else if (selectedResOrBlock)
        {
            // Resources and blockers share one window; windowParamResOrBlockEditor adds extra
            // controls depending on the concrete blocker type.
            paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamResOrBlockEditor(), "Параметры (ресурсы или блокеры)");
            paramWindowRect.height = 180;
            isSelected = true;
        }
        else if (selectedResStore) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamResStoreEditor(), "Параметры (генератор ресурсов)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedRenewable) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamRenewableEditor(), "Параметры (генератор ресурсов)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedNeutral) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamNeutralEditor(), "Параметры (нейтральные)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedItem) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamItemEditor(), "Параметры"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedDruidsAltar) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamDruidsAltarEditor(), "Параметры (Алтарь Друидов)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedLighthouse) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamLighthouseEditor(), "Параметры (Маяк)"); paramWindowRect.height = 200; isSelected = true; }
        else if (selectedStoneGiant) { paramWindowRect = GUI.Window(1, paramWindowRect, id => windowParamStoneGiantEditor(), "Параметры (Алтарь Друидов)"); paramWindowRect.height = 200; isSelected = true; }
        
		// Input.mousePosition counts y from the bottom of the screen while GUI rectangles count
		// from the top, hence the flip; on a 768-pixel-high screen a mouse at y = 700 becomes y =
		// 68.
		Vector3 mp = Input.mousePosition;
		mp.y = Screen.height-mp.y; 
		// The parameter window counts only when one was drawn this pass, because its rect keeps
		// its last position even while hidden.
		MouseOnGUI = (isSelected && paramWindowRect.Contains(mp)) || windowRect.Contains(mp) || taskWindowRect.Contains(mp);
	}
    #endregion
	
	/// <summary>
	/// Started by the Continue button; the yield puts off the switch-off by one frame so the GUI
	/// pass that handled the click finishes first. Setting the legacy active property deactivates
	/// the game object, after which Unity calls OnDisable.
	/// </summary>
	public IEnumerator CloseEditor()
	{
        yield return null;
		active = false;
	}

    #region window
    /// <summary>
    /// Collection name per environment pack, used as the folder under Editor_Icons and passed on to
    /// DecorsController.Add.
    /// </summary>
    string[] DecorCollectionName;
    /// <summary>
    /// Index of the selected environment pack, 0 to 8, set by the pack buttons in the decor tab.
    /// </summary>
    int envpack=0;
    /// <summary>
    /// Per pack, a map from group name to decor names; each key becomes one scroll row of buttons.
    /// </summary>
    Dictionary<string, string[]>[] DecorSprites;
    /// <summary>
    /// Scroll positions, one per key of DecorSprites[envpack]; reallocated whenever the pack
    /// changes so its length matches the key count.
    /// </summary>
    Vector2[] sliderDecor;
		
	/// <summary>
	/// Sorted background names from Awake, shown as buttons in the first tab.
	/// </summary>
	string[] backgrounds;

    tk2dCamera cam;
    /// <summary>
    /// Main window: 300 wide and termline high, at the top-left corner.
    /// </summary>
    Rect windowRect = new Rect(0, 0, 300, 680);
    /// <summary>
    /// Parameter window starts just below the main window's default height.
    /// </summary>
    Rect paramWindowRect = new Rect(0, 680, 300, 350);
    /// <summary>
    /// Goals window starts to the right of the main window, which is 300 wide.
    /// </summary>
    Rect taskWindowRect = new Rect(300, 0, 300, 300);
    /// <summary>
    /// Edit buffer for the background name field; typed text reaches the level only through the set
    /// button, or is replaced when a background button is clicked.
    /// </summary>
    string _backgroundImage = string.Empty;
    /// <summary>
    /// Refreshes the buffer from LevelController so the field shows the level's current background,
    /// for example after a load.
    /// </summary>
    public void UpdateData()
    {
        _backgroundImage = LevelController.instance.BackgroundImage;
    }
    /// <summary>
    /// Selected tab of the main window, 0 to 5; windowBaseEditor switches on it.
    /// </summary>
    int editorTools;
    /// <summary>
    /// One icon per tab button in the six-column selection grid.
    /// </summary>
    Texture2D[] editorToolsPanelImages = new Texture2D[6];
    /// <summary>
    /// Icons for the six bonus types, used by the add-bonus buttons and, indexed by type minus one,
    /// by the bonus list.
    /// </summary>
    Texture2D[] editorToolsBonusImages = new Texture2D[6];
	
	/// <summary>
	/// Horizontal scroll positions of the four building palettes, kept across passes so each row
	/// stays where it was scrolled.
	/// </summary>
	public Vector2 buildingsMainScrollPos;
	public Vector2 buildingsResourceScrollPos;
	public Vector2 buildingsBlockerScrollPos;
	public Vector2 buildingsNeutralScrollPos;
	
    public Vector2 backgroundScrollPos;

    /// <summary>
    /// Draws the goals window: an add button for the selected object's type, then one editable row
    /// per task.
    /// </summary>
    public void windowTaskEditor()
    {
        string building = string.Empty;
        if (selectedObject != null)
        {
            // Way points are left out, so only a non-way-point selection can start a goal.
            if (selectedObject.GetType() != typeof(WayPoint))
                building = selectedObject.GetType().ToString();
            if (building != string.Empty)
                if (GUILayout.Button("+ " + building))
                    Tasks.instance.Add(building, string.Empty, string.Empty);
        }

        Task atask;
        // The count is read on every iteration, so a task removed by the minus button shortens the
        // loop within this same pass.
        for (int i = 0; i < Tasks.instance.GetTasksCount(); ++i)
        {
            GUILayout.BeginHorizontal();
            atask = Tasks.instance.GetTask(i);
            if (atask == null) continue;
            // Shows the building name but discards the returned text, so the field cannot change
            // it.
            GUILayout.TextField(atask.building, GUILayout.Width(80));
            // Condition and text are written back each pass, so edits reach the Task object
            // immediately.
            atask.condition = GUILayout.TextField(atask.condition, GUILayout.Width(80));
            atask.text = GUILayout.TextField(atask.text, GUILayout.Width(80));
            if (GUILayout.Button("-"))
                Tasks.instance.Del(atask);
            GUILayout.EndHorizontal();
        }
        // Lets the window be dragged by any area not taken by a control.
        GUI.DragWindow();
    }
	
	/// <summary>
	/// Draws the main window: zoom, level name and file buttons, cinematic tabs, the tool tab grid,
	/// then the content of the selected tab.
	/// </summary>
	public void windowBaseEditor() 
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Масштаб:", GUILayout.Width(70));
		// The slider yields a float between 768 and 1536 that is truncated to whole pixels of the
		// camera's native height.
		cam.nativeResolutionHeight = (int)GUILayout.HorizontalSlider(cam.nativeResolutionHeight, 768, 1536);
		GUILayout.EndHorizontal();
		
        // Edits the name through the levelName property, so it lands in LevelController right
        // away.
        levelName = GUILayout.TextField(levelName);
        GUILayout.BeginHorizontal();
        // Load discards the current level before the Load coroutine runs: iUI and Loader are reset
        // first, then the map and menu are closed and the level view opened.
        if (GUILayout.Button("Load"))
        {
            iUI.instance.Reset();
            Loader.instance.Unload();
            StartCoroutine(Loader.instance.Load(levelName));
            MapController.instance.Close();
            MenuController.instance.Close();
            LevelController.instance.Open();
        }
        // Saves under the name currently in the text field.
        if (GUILayout.Button("Save"))
            Loader.instance.Save(levelName);

        GUILayout.Space(15);

        // Runs the same steps as Load with the same name, which reloads the level from its saved
        // file and drops unsaved edits.
        if (GUILayout.Button("Reset"))
        {
            iUI.instance.Reset();
            Loader.instance.Unload();
            StartCoroutine(Loader.instance.Load(levelName));
            MapController.instance.Close();
            MenuController.instance.Close();
            LevelController.instance.Open();
        }
        // Closing goes through a coroutine rather than switching off here; see CloseEditor.
        if (GUILayout.Button("Continue"))
			StartCoroutine(CloseEditor());
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        // One tab label per cinematic, taken from its name; when there are none the toolbar is
        // skipped and only the + button remains.
        string[] labels = new string[CinemaController.instance.cinemations.Length];
        for (int i = 0; i < CinemaController.instance.cinemations.Length; ++i)
            labels[i] = CinemaController.instance.cinemations[i].name;
        if (labels.Length > 0)
        {
            // Each tab is given 32 pixels, so three cinematics make a 96-pixel toolbar; the chosen
            // index becomes the active cinematic.
            CinemaController.instance.cinemationActive = GUILayout.Toolbar(CinemaController.instance.cinemationActive, labels, GUILayout.Width(32 * labels.Length));
            GUILayout.Space(10);
        }
        if (GUILayout.Button("+", GUILayout.Width(20))) CinemaController.instance.NewCinema();
        GUILayout.EndHorizontal();

        GUILayout.Space(20);
        // Six-column grid of tab icons; the selected index persists in editorTools across passes.
        editorTools = GUILayout.SelectionGrid(editorTools, editorToolsPanelImages, 6,GUILayout.Height(50));
        // Reset before the switch so each tab can set its own height; the background tab keeps
        // termline.
        windowRect.height = termline;
        switch (editorTools)
        {
            case 0:
                
                // Caustic and wave controls appear only for water levels; speeds and alphas range
                // 0 to 1, offsets -100 to 100.
                if (LevelController.instance.IsWater)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical();
                    GUILayout.Label("каустика:");
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("speed:");
                    LevelController.instance.water_caustic_speed = GUILayout.HorizontalSlider(LevelController.instance.water_caustic_speed, 0, 1, GUILayout.Width(60));
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("alpha:");
                    LevelController.instance.water_caustic_alpha = GUILayout.HorizontalSlider(LevelController.instance.water_caustic_alpha, 0, 1, GUILayout.Width(60));
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("dx:");
                    LevelController.instance.water_caustic_dx = GUILayout.HorizontalSlider(LevelController.instance.water_caustic_dx, -100, 100, GUILayout.Width(60));
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("dy:");
                    LevelController.instance.water_caustic_dy = GUILayout.HorizontalSlider(LevelController.instance.water_caustic_dy, -100, 100, GUILayout.Width(60));
                    GUILayout.EndHorizontal();
                    GUILayout.EndVertical(); 

                    GUILayout.BeginVertical();
                    GUILayout.Label("волны:");
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("speed:");
                    LevelController.instance.water_waves_speed = GUILayout.HorizontalSlider(LevelController.instance.water_waves_speed, 0, 1, GUILayout.Width(60));
                    GUILayout.EndHorizontal();                  
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("alpha:");
                    LevelController.instance.water_waves_alpha = GUILayout.HorizontalSlider(LevelController.instance.water_waves_alpha, 0, 1, GUILayout.Width(60));
                    GUILayout.EndHorizontal();                  
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("dx:");
                    LevelController.instance.water_waves_dx = GUILayout.HorizontalSlider(LevelController.instance.water_waves_dx, -100, 100, GUILayout.Width(60));
                    GUILayout.EndHorizontal();                  
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("dy:");
                    LevelController.instance.water_waves_dy = GUILayout.HorizontalSlider(LevelController.instance.water_waves_dy, -100, 100, GUILayout.Width(60));
                    GUILayout.EndHorizontal();
                    GUILayout.EndVertical(); 
                    GUILayout.EndHorizontal(); 
                }
                
                GUILayout.BeginHorizontal();
                // Typed names stay in _backgroundImage and reach the level only through the set
                // button.
                _backgroundImage = GUILayout.TextField(_backgroundImage);
                if (GUILayout.Button("set", GUILayout.Width(30)))
                    LevelController.instance.BackgroundImage = _backgroundImage;
                GUILayout.EndHorizontal();

                backgroundScrollPos = GUILayout.BeginScrollView(backgroundScrollPos);
                // Clicking a background applies it at once and copies it into the text buffer so
                // the field matches.
                foreach (string back in backgrounds)
                    if (GUILayout.Button(back))
                    {
                        _backgroundImage = back;
                        LevelController.instance.BackgroundImage = back;
                    }
                GUILayout.EndScrollView();
                break;
            case 1:
                // Resources tab: four columns of starting amount and maximum for tree, food,
                // crystal and water.
                windowRect.height = 320;
                GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical();
                        GUILayout.Label("дерево:");
                        // Each field is parsed on every pass; text that is not a whole number
                        // makes int.Parse throw and the catch writes 0, so clearing the field or
                        // typing 12a sets the value to 0 and the field then shows 0.
                        try {LevelController.instance.initTreeResource = 
                            int.Parse(GUILayout.TextField(LevelController.instance.initTreeResource.ToString()));}
                        catch (System.Exception) {LevelController.instance.initTreeResource = 0;}
                        GUILayout.Label("макс.:");
                        try {LevelController.instance.treeResourceMax = 
                            int.Parse(GUILayout.TextField(LevelController.instance.treeResourceMax.ToString()));}
                        catch (System.Exception) {LevelController.instance.treeResourceMax = 0;}
                    GUILayout.EndVertical();
                    GUILayout.BeginVertical();
                        GUILayout.Label("еда:");
                        try {LevelController.instance.initFoodResource = 
                            int.Parse(GUILayout.TextField(LevelController.instance.initFoodResource.ToString()));}
                        catch (System.Exception) {LevelController.instance.initFoodResource = 0;}
                        GUILayout.Label("макс.:");
                        try {LevelController.instance.foodResourceMax = 
                            int.Parse(GUILayout.TextField(LevelController.instance.foodResourceMax.ToString()));}
                        catch (System.Exception) {LevelController.instance.foodResourceMax = 0;}
                    GUILayout.EndVertical();
                    GUILayout.BeginVertical();
                        GUILayout.Label("кристаллы:");
                        try {LevelController.instance.initCrystallResource = 
                            int.Parse(GUILayout.TextField(LevelController.instance.initCrystallResource.ToString()));}
                        catch (System.Exception) {LevelController.instance.initCrystallResource = 0;}
                        GUILayout.Label("макс.:");
                        try {LevelController.instance.crystallResourceMax = 
                            int.Parse(GUILayout.TextField(LevelController.instance.crystallResourceMax.ToString()));}
                        catch (System.Exception) {LevelController.instance.crystallResourceMax = 0;}
                    GUILayout.EndVertical();
                    GUILayout.BeginVertical();
                        GUILayout.Label("вода:");
                        try {LevelController.instance.initWaterResource = 
                            int.Parse(GUILayout.TextField(LevelController.instance.initWaterResource.ToString()));}
                        catch (System.Exception) {LevelController.instance.initWaterResource = 0;}
                        GUILayout.Label("макс.:");
                        try {LevelController.instance.waterResourceMax = 
                            int.Parse(GUILayout.TextField(LevelController.instance.waterResourceMax.ToString()));}
                        catch (System.Exception) {LevelController.instance.waterResourceMax = 0;}
                    GUILayout.EndVertical();
                GUILayout.EndHorizontal();
                // Applies the starting amounts as the current amounts through LevelController.
                if (GUILayout.Button("Установить как текущие")) LevelController.instance.SetInitResourceValues();
                break;
            case 2:
                // Way point tab: the window grows from 220 to 240 while editing is on, to fit the
                // add button.
                windowRect.height = 220;
                EditWayPoints = GUILayout.Toggle(EditWayPoints, "редактировать точки");
                if (EditWayPoints)
                {
                    windowRect.height = 240;
                    GUILayout.BeginHorizontal();
                    // Adds a way point through the controller; Update also adds one at the cursor
                    // on the F key.
                    if (GUILayout.Button("добавить")) WayPointsController.instance.Add();
                    GUILayout.EndHorizontal();
                }
                break;
            case 3:
                EditBuildings = GUILayout.Toggle(EditBuildings, "редактировать постройки");
                windowRect.height = 220;
				 // With building editing off the window stays at 220; with it on it returns to
				 // termline to fit the four palettes.
				 if (EditBuildings)
                {
                    windowRect.height = termline; 
                    
					//здания
                    GUILayout.Label("Основные");
                    // Each palette is an 85-pixel-high scroll view holding one horizontal row of
                    // 60x60 buttons, so overflow scrolls sideways.
                    buildingsMainScrollPos = GUILayout.BeginScrollView(buildingsMainScrollPos, new GUILayoutOption[]{ GUILayout.Height(85)});
                    GUILayout.BeginHorizontal();
                    // Icons are loaded by name from Resources/Editor_Icons/Buildings on each pass;
                    // each button passes its building type to BuildingsController.Add.
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/main", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.main);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/sawmill", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.sawmill);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/farm", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.farm);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/mine", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.mine);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/well", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.well);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/griffin", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.griffin);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/fishing_place", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.fishingplace);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/warehouse", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.warehouse);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/mine_large", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.minelarge);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/water_tower", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.watertower);
                    // lifetree and lifetree_place share the tree_of_life icon and differ only in
                    // the type passed on.
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/tree_of_life", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.lifetree);
                    if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/tree_of_life", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.lifetree_place);

					if (GUILayout.Button(Resources.Load("Editor_Icons/Buildings/renewable", typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.renewable);
					// Text button; no icon is loaded for the item type.
					if (GUILayout.Button("ITEM",  GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.item);

                    GUILayout.EndHorizontal();
                    GUILayout.EndScrollView();

                    //ресурсы
                    GUILayout.Label("Ресурсы");
                    // Resource sources use text buttons instead of icons.
                    buildingsResourceScrollPos = GUILayout.BeginScrollView(buildingsResourceScrollPos, new GUILayoutOption[] { GUILayout.Height(85) });
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button("tree",	GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.tree);
                    if (GUILayout.Button("food",	GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.food);
					if (GUILayout.Button("crystall",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.crystall);
					if (GUILayout.Button("water",	GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.water);
                    GUILayout.EndHorizontal();
                    GUILayout.EndScrollView();
					
					//блокеры
                    GUILayout.Label("Блокеры");
                    // Blockers are added through the same BuildingsController.Add call as
                    // buildings.
                    buildingsBlockerScrollPos = GUILayout.BeginScrollView(buildingsBlockerScrollPos, new GUILayoutOption[] { GUILayout.Height(85) });
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button("яма",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerpit);
                    if (GUILayout.Button("мост",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerbrokenbridge);
                    if (GUILayout.Button("камень",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerstone);
					if (GUILayout.Button("большой\nкамень",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigstone);
					if (GUILayout.Button("большой\nкамень 2",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigstone2);
					if (GUILayout.Button("огонь",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerfire);
					if (GUILayout.Button("огонь2",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerfire2);
					if (GUILayout.Button("куча\nкамней",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerbulkstone);
					if (GUILayout.Button("куча\nветок",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerbulksticks);
					if (GUILayout.Button("большой\nкристалл",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigcrystall);
					if (GUILayout.Button("животное",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockeranimal);
					if (GUILayout.Button("энт",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerant);
					if (GUILayout.Button("король призраков",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerghostking);
					if (GUILayout.Button("монстр",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockermonster);
					if (GUILayout.Button("болото",GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockermarsh);
                    GUILayout.EndHorizontal();
                    GUILayout.EndScrollView();

                    //нейтралы
                    GUILayout.Label("Нейтральные");
                    // Neutral objects; this row also holds some blocker and item types, such as
                    // blockerroots and the scarecrow items, each added with its own type.
                    buildingsNeutralScrollPos = GUILayout.BeginScrollView(buildingsNeutralScrollPos, new GUILayoutOption[] { GUILayout.Height(85) });
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button("яма грфона",		    GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralpit);
                    if (GUILayout.Button("маяк",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutrallighthouse);
                    if (GUILayout.Button("хр.посоха",			GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralstickkeeper);
                    if (GUILayout.Button("алтарь1",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar1);
                    if (GUILayout.Button("алтарь2",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar2);
                    if (GUILayout.Button("алтарь3",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar3);
                    if (GUILayout.Button("гигант",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralstonegiant);
                    if (GUILayout.Button("ледяной",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralicecube);
                    if (GUILayout.Button("волк",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralhangrywolf);
                    if (GUILayout.Button("гнездо",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralnest);
                    if (GUILayout.Button("снежок",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnowball);
                    if (GUILayout.Button("мельница",			GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralmill);
                    if (GUILayout.Button("шар",					GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralairballoon);
                    if (GUILayout.Button("дамба2",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraldam2);
                    if (GUILayout.Button("гейзер",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralgeyser);
                    if (GUILayout.Button("водопад",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralicewaterfall);
                    if (GUILayout.Button("бассейн",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralpond);
                    if (GUILayout.Button("корни",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralroots);
                    if (GUILayout.Button("корабль",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralship);
                    if (GUILayout.Button("огр",					GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralogr);
                    if (GUILayout.Button("ети",					GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralyeti);
					if (GUILayout.Button("темный",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraldarkcrystall);
					if (GUILayout.Button("лава",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralwelllava);
					if (GUILayout.Button("цепи",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralchains);
					if (GUILayout.Button("дракон",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralreddragon);
					if (GUILayout.Button("клетка",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralparents);
					if (GUILayout.Button("мортесса",			GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralmortess);
					if (GUILayout.Button("жители", 				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralcitizen);
					// Same label as the earlier корни button, but this one adds blockerroots
					// rather than neutralroots.
					if (GUILayout.Button("корни",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerroots);
					if (GUILayout.Button("пугало",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralscarecrow);
					if (GUILayout.Button("тыква",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowpumpkin);
					if (GUILayout.Button("тряпье",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowrag);
					if (GUILayout.Button("грабли",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowrake);
					if (GUILayout.Button("клетка знахаря",		GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralznahar);
					if (GUILayout.Button("травка",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemgrass);
					if (GUILayout.Button("листик",				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemgoldleaf);
					if (GUILayout.Button("знахарь", 			GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.healerplace);
					if (GUILayout.Button("рынок", 				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.market);
					if (GUILayout.Button("живность", 			GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralanimal);
					if (GUILayout.Button("люди", 				GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralhuman);
					if (GUILayout.Button("злойэнт", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockereviltreant);
					if (GUILayout.Button("сталагмит", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralstalagmit);
					if (GUILayout.Button("коисталл", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemcrystall);
					if (GUILayout.Button("гном", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockergnom);
					if (GUILayout.Button("гном кинг", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockergnomking);
					if (GUILayout.Button("лютень", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemluten);

					if (GUILayout.Button("б.троль", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockertroll);
					if (GUILayout.Button("горн", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemhorn);
					if (GUILayout.Button("крот", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockermole);
					if (GUILayout.Button("очки1", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_g1);
					if (GUILayout.Button("очки2", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_g2);
					if (GUILayout.Button("очки3", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_op);
					if (GUILayout.Button("завал", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraldam);
					if (GUILayout.Button("лампа", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutrallamp);

					
					if (GUILayout.Button("пус.обоз", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagonempty);
					if (GUILayout.Button("обоз", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagon);
					if (GUILayout.Button("м.обоза", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagonplace);
					if (GUILayout.Button("катапульта", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralcatapult);
					if (GUILayout.Button("пут.кам.", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralstone);
					
					// Same label as the earlier снежок button, but this one adds neutralsnow
					// rather than neutralsnowball.
					if (GUILayout.Button("снежок", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnow);
					if (GUILayout.Button("котелок", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralkotelok);
					if (GUILayout.Button("жаровня", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraljarovnya);
					if (GUILayout.Button("сноп", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnop);
					if (GUILayout.Button("статуя", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralstatue);
					
					if (GUILayout.Button("л.гигант", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.icegiant);
					if (GUILayout.Button("таверна", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraltavern);					
					if (GUILayout.Button("дом ети", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralyetihouse);
					if (GUILayout.Button("гол.огр", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralhangryogr);
					if (GUILayout.Button("кр.монстр", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigmonster);
					if (GUILayout.Button("льдина", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraliceplato);
					
					if (GUILayout.Button("добр.ети", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralyeti2);
					if (GUILayout.Button("врата", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralgate);
					if (GUILayout.Button("ключ", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemgatekey);
					if (GUILayout.Button("льдина", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraliceplato);
					if (GUILayout.Button("б.сорняк", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralbigweed);
					
					if (GUILayout.Button("х.лоза", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralloza);
					if (GUILayout.Button("х.лиана", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralliana);
					if (GUILayout.Button("тотем", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraltotem);
					if (GUILayout.Button("дверь", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraldoor);
					if (GUILayout.Button("алтарь", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraljunglealtar);
					if (GUILayout.Button("алт.чист.", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralcleanaltar);
					
					if (GUILayout.Button("ч.промен.", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralpromenad);
					if (GUILayout.Button("улитка", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnail);
					if (GUILayout.Button("место улитки", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnailplace);
					if (GUILayout.Button("листик", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.itemleaf);
					if (GUILayout.Button("врата2", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralgate2);
					if (GUILayout.Button("м.энт", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralsmalltreeant);
					
					if (GUILayout.Button("цветок", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralflower);
					if (GUILayout.Button("грибы", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralmushrooms);
					if (GUILayout.Button("кл.из лиан", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutrallianacage);
					if (GUILayout.Button("б.лист", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralleaf);
					if (GUILayout.Button("рук.энт", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutraltreeanthand);
					if (GUILayout.Button("пилон", GUILayout.Width(60), GUILayout.Height(60))) BuildingsController.instance.Add(BuildingsController.buildingType.neutralpylon);

                    GUILayout.EndHorizontal();
                    GUILayout.EndScrollView();
				}
                break; 
			case 4:
                // Decor tab: 220 high while editing is off, 565 once the pack buttons and palettes
                // are shown.
                windowRect.height = 220;
                EditDecors = GUILayout.Toggle(EditDecors, "редактировать декор");
                if (EditDecors)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("EL1");
                    // EL1 buttons pick packs 0 to 4 and EL2 buttons packs 5 to 8; EL2 button 3
                    // sets envpack to 7. Each switch reallocates sliderDecor to the new pack's key
                    // count so the index in the loop below stays in range.
                    if (GUILayout.Button("1", GUILayout.Width(40))) 
                    { envpack = 0; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
                    if (GUILayout.Button("2", GUILayout.Width(40))) { envpack = 1; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
                    if (GUILayout.Button("3", GUILayout.Width(40))) { envpack = 2; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
                    if (GUILayout.Button("4", GUILayout.Width(40))) { envpack = 3; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
                    if (GUILayout.Button("5", GUILayout.Width(40))) { envpack = 4; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                        GUILayout.Label("EL2");
                        if (GUILayout.Button("1", GUILayout.Width(40))) { envpack = 5; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
                        if (GUILayout.Button("2", GUILayout.Width(40))) { envpack = 6; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
                        if (GUILayout.Button("3", GUILayout.Width(40))) { envpack = 7; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
                        if (GUILayout.Button("4", GUILayout.Width(40))) { envpack = 8; sliderDecor = new Vector2[DecorSprites[envpack].Count]; }
					GUILayout.EndHorizontal();
			        windowRect.height = 565;
				
					// i counts keys in enumeration order and picks each row's scroll position; the
					// post-increment reads sliderDecor[i] and then moves on for the next key.
					int i = 0;
                    foreach (string body in DecorSprites[envpack].Keys)
                    {
						sliderDecor[i] = GUILayout.BeginScrollView(sliderDecor[i++], GUILayout.Height(85));
						GUILayout.BeginHorizontal();
						// The icon path is Editor_Icons/<collection>/<decor name>, so collection
						// Decors and decor tree01 load Editor_Icons/Decors/tree01; the same name
						// and collection go to DecorsController.Add.
						foreach (string button in DecorSprites[envpack][body])
							if (GUILayout.Button(Resources.Load("Editor_Icons/" + DecorCollectionName[envpack] + "/" + button, typeof(Texture2D)) as Texture2D, GUILayout.Width(60), GUILayout.Height(60)))	
								DecorsController.instance.Add(button, DecorCollectionName[envpack]);
						GUILayout.EndHorizontal();
						GUILayout.EndScrollView();
                    }
                }
				break; 
			case 5:
                // Time and bonus tab, 620 high.
                windowRect.height = 620;
                GUILayout.BeginHorizontal();
                GUILayout.Label("Лимит (сек):", GUILayout.Width(85));
                // Normal and pro time limits in seconds; unparsable text falls back to 300.
                try { LevelController.instance.LevelTimeLimitNorm = int.Parse(GUILayout.TextField(LevelController.instance.LevelTimeLimitNorm.ToString(), GUILayout.Width(40))); }
                catch (System.Exception) { LevelController.instance.LevelTimeLimitNorm = 300; }
                try { LevelController.instance.LevelTimeLimitPro = int.Parse(GUILayout.TextField(LevelController.instance.LevelTimeLimitPro.ToString(), GUILayout.Width(40))); }
                catch (System.Exception) { LevelController.instance.LevelTimeLimitPro = 300; }
                GUILayout.Space(10);
                GUILayout.Label("Сейчаc:", GUILayout.Width(50));
                // Current level time is a float; unparsable text resets it to 0.
                try { LevelController.instance.LevelTime = float.Parse(GUILayout.TextField(LevelController.instance.LevelTime.ToString(), GUILayout.Width(40))); }
                catch (System.Exception) { LevelController.instance.LevelTime = 0; }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Лимит бонуса (сек):", GUILayout.Width(130));
                // Bonus time limit falls back to 60 and current bonus time to 0 on unparsable
                // text.
                try { BonusController.instance.BonusTimeLimit = int.Parse(GUILayout.TextField(BonusController.instance.BonusTimeLimit.ToString(), GUILayout.Width(40))); }
                catch (System.Exception) { BonusController.instance.BonusTimeLimit = 60; }
                GUILayout.Space(10);
                GUILayout.Label("Сейчаc:", GUILayout.Width(50));
                try { BonusController.instance.BonusTime = float.Parse(GUILayout.TextField(BonusController.instance.BonusTime.ToString(), GUILayout.Width(40))); }
                catch (System.Exception) { BonusController.instance.BonusTime = 0; }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("3(*):", GUILayout.Width(50));
                // Score thresholds for three and two stars, with fallbacks 50 and 25.
                try { LevelController.instance.Stars3 = int.Parse(GUILayout.TextField(LevelController.instance.Stars3.ToString(), GUILayout.Width(40))); }
                catch (System.Exception) { LevelController.instance.Stars3 = 50; }
                GUILayout.Space(10);
                GUILayout.Label("2(*):", GUILayout.Width(50));
                try { LevelController.instance.Stars2 = int.Parse(GUILayout.TextField(LevelController.instance.Stars2.ToString(), GUILayout.Width(40))); }
                catch (System.Exception) { LevelController.instance.Stars2 = 25; }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                // Each button adds a bonus of its type at position 50, the middle of the 0 to 100
                // slider range used below.
                if (GUILayout.Button(editorToolsBonusImages[0])) BonusController.instance.Add(BonusController.BonusType.speed, 50);
                if (GUILayout.Button(editorToolsBonusImages[1])) BonusController.instance.Add(BonusController.BonusType.freeze, 50);
                if (GUILayout.Button(editorToolsBonusImages[2])) BonusController.instance.Add(BonusController.BonusType.worker, 50);
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                if (GUILayout.Button(editorToolsBonusImages[3])) BonusController.instance.Add(BonusController.BonusType.incpickup, 50);
                if (GUILayout.Button(editorToolsBonusImages[4])) BonusController.instance.Add(BonusController.BonusType.renew, 50);
                if (GUILayout.Button(editorToolsBonusImages[5])) BonusController.instance.Add(BonusController.BonusType.incgenerate, 50);
                GUILayout.EndHorizontal();

                // One row per bonus: icon, position readout, slider and remove button.
                for (int i = 0; i < BonusController.instance.Bonuses.Length; ++i)
                {
                    GUILayout.BeginHorizontal();
                    // Type minus one selects the icon, so this expects bonus type values to start
                    // at 1; a bonus whose type value is 1 shows editorToolsBonusImages[0].
                    GUILayout.Label(editorToolsBonusImages[(int)BonusController.instance.Bonuses[i].Type-1], GUILayout.Width(40), GUILayout.Height(40));
                    GUILayout.TextField(BonusController.instance.Bonuses[i].Pos.ToString(), GUILayout.Width(30));
                    // Position is a whole number from 0 to 100; the slider's float is truncated.
                    BonusController.instance.Bonuses[i].Pos = (int)GUILayout.HorizontalSlider(BonusController.instance.Bonuses[i].Pos, 0, 100);
                    // Removes the bonus through the controller; Bonuses.Length in the loop
                    // condition is read again on each iteration.
                    if (GUILayout.Button("x",GUILayout.Width(30))) BonusController.instance.Del(BonusController.instance.Bonuses[i]);
                    GUILayout.EndHorizontal();
                }

                break;
        }
        
        GUI.DragWindow();
    }

    /// <summary>
    /// Main building parameters: current and maximum level, worker count, mirroring and deletion.
    /// </summary>
    public void windowParamMainEditor() 
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.BeginVertical();
        GUILayout.Label("Текущ.:");
        // Readout only: the text field's return is discarded, so the slider below is the only way
        // to change the level.
        GUILayout.TextField(selectedMainBuilding.Level.ToString(), GUILayout.Width(50));
        // The slider is bounded by the building's own allowed range; with MinAccessLevels 1 and
        // MaxAccessLevels 3 a thumb at 2.7 stores 2, since the cast truncates.
        selectedMainBuilding.Level = (int)GUILayout.HorizontalSlider(selectedMainBuilding.Level, selectedMainBuilding.MinAccessLevels, selectedMainBuilding.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        GUILayout.Label("Макс.:");
        GUILayout.TextField(selectedMainBuilding.LevelMax.ToString(), GUILayout.Width(50));
        // LevelMax uses the same allowed range as Level and is set independently of it.
        selectedMainBuilding.LevelMax = (int)GUILayout.HorizontalSlider(selectedMainBuilding.LevelMax, selectedMainBuilding.MinAccessLevels, selectedMainBuilding.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Рабочих:");
        // Worker count is shown only; no setter is called.
        GUILayout.TextField(selectedMainBuilding.WorkerAmount.ToString(), GUILayout.Width(50));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        // Inverted is written back from the toggle on every pass.
        selectedMainBuilding.Inverted = GUILayout.Toggle(selectedMainBuilding.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        // Deletes through BuildingsController, passing true as the second argument.
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedMainBuilding, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Same level controls as the main building, plus the tree income for the current level.
    /// </summary>
    public void windowParamSawmillEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.BeginVertical();
        GUILayout.Label("Текущ.:");
        GUILayout.TextField(selectedSawmill.Level.ToString(), GUILayout.Width(50));
        selectedSawmill.Level = (int)GUILayout.HorizontalSlider(selectedSawmill.Level, selectedSawmill.MinAccessLevels, selectedSawmill.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        GUILayout.Label("Макс.:");
        GUILayout.TextField(selectedSawmill.LevelMax.ToString(), GUILayout.Width(50));
        selectedSawmill.LevelMax = (int)GUILayout.HorizontalSlider(selectedSawmill.LevelMax, selectedSawmill.MinAccessLevels, selectedSawmill.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Приносит ресурсов (дерево):");
        // Looks up Economics.sawmill_generate by current level, then by the tree resource index,
        // so the readout follows the level slider.
        GUILayout.TextField(Economics.sawmill_generate[selectedSawmill.Level][Economics.tree()].ToString(), GUILayout.Width(50));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedSawmill.Inverted = GUILayout.Toggle(selectedSawmill.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedSawmill, true);
        GUI.DragWindow();
    }

    public void windowParamFarmEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.BeginVertical();
        GUILayout.Label("Текущ.:");
        GUILayout.TextField(selectedFarm.Level.ToString(), GUILayout.Width(50));
        selectedFarm.Level = (int)GUILayout.HorizontalSlider(selectedFarm.Level, selectedFarm.MinAccessLevels, selectedFarm.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        GUILayout.Label("Макс.:");
        GUILayout.TextField(selectedFarm.LevelMax.ToString(), GUILayout.Width(50));
        selectedFarm.LevelMax = (int)GUILayout.HorizontalSlider(selectedFarm.LevelMax, selectedFarm.MinAccessLevels, selectedFarm.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Приносит ресурсов (еда):");
        // Food income for the current level, from Economics.farm_generate.
        GUILayout.TextField(Economics.farm_generate[selectedFarm.Level][Economics.food()].ToString(), GUILayout.Width(50));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedFarm.Inverted = GUILayout.Toggle(selectedFarm.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedFarm, true);
        GUI.DragWindow();
    }

    public void windowParamMineEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.BeginVertical();
        GUILayout.Label("Текущ.:");
        GUILayout.TextField(selectedMine.Level.ToString(), GUILayout.Width(50));
        selectedMine.Level = (int)GUILayout.HorizontalSlider(selectedMine.Level, selectedMine.MinAccessLevels, selectedMine.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        GUILayout.Label("Макс.:");
        GUILayout.TextField(selectedMine.LevelMax.ToString(), GUILayout.Width(50));
        selectedMine.LevelMax = (int)GUILayout.HorizontalSlider(selectedMine.LevelMax, selectedMine.MinAccessLevels, selectedMine.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Приносит ресурсов (кристалл):");
        // Crystal income for the current level, from Economics.mine_generate.
        GUILayout.TextField(Economics.mine_generate[selectedMine.Level][Economics.crystall()].ToString(), GUILayout.Width(50));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedMine.Inverted = GUILayout.Toggle(selectedMine.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedMine, true);
        GUI.DragWindow();
    }

    public void windowParamWellEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.BeginVertical();
        GUILayout.Label("Текущ.:");
        GUILayout.TextField(selectedWell.Level.ToString(), GUILayout.Width(50));
        selectedWell.Level = (int)GUILayout.HorizontalSlider(selectedWell.Level, selectedWell.MinAccessLevels, selectedWell.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        GUILayout.Label("Макс.:");
        GUILayout.TextField(selectedWell.LevelMax.ToString(), GUILayout.Width(50));
        selectedWell.LevelMax = (int)GUILayout.HorizontalSlider(selectedWell.LevelMax, selectedWell.MinAccessLevels, selectedWell.MaxAccessLevels);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Приносит ресурсов (вода):");
        // Water income for the current level, from Economics.well_generate.
        GUILayout.TextField(Economics.well_generate[selectedWell.Level][Economics.water()].ToString(), GUILayout.Width(50));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedWell.Inverted = GUILayout.Toggle(selectedWell.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedWell, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Single-level window: one level slider within the allowed range, mirroring and deletion.
    /// </summary>
    public void windowParamGriffinEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.TextField(selectedGriffin.Level.ToString(), GUILayout.Width(50));
        selectedGriffin.Level = (int)GUILayout.HorizontalSlider(selectedGriffin.Level, selectedGriffin.MinAccessLevels, selectedGriffin.MaxAccessLevels);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedGriffin.Inverted = GUILayout.Toggle(selectedGriffin.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedGriffin, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Same layout as the griffin window, for the HealerPlace selection.
    /// </summary>
    public void windowParamHealerPlace()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.TextField(selectedHP.Level.ToString(), GUILayout.Width(50));
        selectedHP.Level = (int)GUILayout.HorizontalSlider(selectedHP.Level, selectedHP.MinAccessLevels, selectedHP.MaxAccessLevels);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedHP.Inverted = GUILayout.Toggle(selectedHP.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedHP, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Same layout as the griffin window, with a Lenta toggle next to mirroring.
    /// </summary>
    public void windowParamTreeOfLifeEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.TextField(selectedTreeOfLife.Level.ToString(), GUILayout.Width(50));
        selectedTreeOfLife.Level = (int)GUILayout.HorizontalSlider(selectedTreeOfLife.Level, selectedTreeOfLife.MinAccessLevels, selectedTreeOfLife.MaxAccessLevels);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedTreeOfLife.Inverted = GUILayout.Toggle(selectedTreeOfLife.Inverted, "Отразить");
        selectedTreeOfLife.Lenta = GUILayout.Toggle(selectedTreeOfLife.Lenta, "Лента");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedTreeOfLife, true);
        GUI.DragWindow();
    }
	
	/// <summary>
	/// Window for the TreeOfLife_place selection, same layout as the griffin window.
	/// </summary>
	public void windowParamTreeOfLifePEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.TextField(selectedTreeOfLife_p.Level.ToString(), GUILayout.Width(50));
        selectedTreeOfLife_p.Level = (int)GUILayout.HorizontalSlider(selectedTreeOfLife_p.Level, selectedTreeOfLife_p.MinAccessLevels, selectedTreeOfLife_p.MaxAccessLevels);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedTreeOfLife_p.Inverted = GUILayout.Toggle(selectedTreeOfLife_p.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedTreeOfLife_p, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Way point window: index readout, deletion, and whether this point is the level's exit.
    /// </summary>
    public void windowParamWayPointEditor()
    {
        GUILayout.Label(selectedWayPoint.index.ToString());
        if (GUILayout.Button("Удалить")) WayPointsController.instance.Delete(selectedWayPoint);
        // The toggle starts from whether this point is the current exit.
        bool outpoint = LevelController.instance.WayOut == selectedWayPoint;
        outpoint = GUILayout.Toggle(outpoint, "Точка выхода");
        // WayOut changes only when the toggle disagrees with it: turning on makes this point the
        // exit, replacing any other; turning off clears WayOut only if it still points here.
        if (outpoint && LevelController.instance.WayOut != selectedWayPoint)
            LevelController.instance.WayOut = selectedWayPoint;
        else if (!outpoint && LevelController.instance.WayOut == selectedWayPoint)
            LevelController.instance.WayOut = null;
        GUI.DragWindow();
    }

    /// <summary>
    /// Decor window: sorting order, uniform and per-axis scale, light, and colour.
    /// </summary>
    public void windowParamDecorEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Слой:");
        // Each стандарт button restores a default: order 0 here, scale 1 for the three scale rows.
        if (GUILayout.Button("стандарт", GUILayout.Width(70))) selectedDecor.Order = 0;
        GUILayout.TextField(selectedDecor.Order.ToString(), GUILayout.Width(30));
        // Order ranges -100 to 100 in whole steps.
        selectedDecor.Order = (int)GUILayout.HorizontalSlider(selectedDecor.Order, -100, 100, GUILayout.Width(80));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("масштаб:");
        if (GUILayout.Button("стандарт", GUILayout.Width(70))) selectedDecor.Scale = 1;
        GUILayout.TextField(selectedDecor.Scale.ToString(), GUILayout.Width(30));
        // Uniform scale from 0.2 to 2.
        selectedDecor.Scale = (float)GUILayout.HorizontalSlider(selectedDecor.Scale, 0.2f, 2, GUILayout.Width(80));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("масштаб (x):");
        if (GUILayout.Button("стандарт", GUILayout.Width(70))) selectedDecor.ScaleX = 1;
        GUILayout.TextField(selectedDecor.ScaleX.ToString(), GUILayout.Width(30));
        // Per-axis scales range from -1 to 1.
        selectedDecor.ScaleX = (float)GUILayout.HorizontalSlider(selectedDecor.ScaleX, -1f, 1, GUILayout.Width(80));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("масштаб (y):");
        if (GUILayout.Button("стандарт", GUILayout.Width(70))) selectedDecor.ScaleY = 1;
        GUILayout.TextField(selectedDecor.ScaleY.ToString(), GUILayout.Width(30));
        selectedDecor.ScaleY = (float)GUILayout.HorizontalSlider(selectedDecor.ScaleY, -1f, 1, GUILayout.Width(80));
        GUILayout.EndHorizontal();

        // Colour channels are copied to ints because the sliders work on floats; the colour is
        // rebuilt and assigned on every pass, even when no slider moved.
        int c_r = selectedDecor.DecorColor.r;
        int c_g = selectedDecor.DecorColor.g;
        int c_b = selectedDecor.DecorColor.b;
        int c_a = selectedDecor.DecorColor.a;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Light:");
        // Light ranges 0 to 255 and is stored as an int.
        selectedDecor.DecorLight = (int)GUILayout.HorizontalSlider(selectedDecor.DecorLight, 0, 255, GUILayout.Width(80));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("R:");
        c_r = (int)GUILayout.HorizontalSlider(c_r, 0, 255, GUILayout.Width(80));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("G:");
        c_g = (int)GUILayout.HorizontalSlider(c_g, 0, 255, GUILayout.Width(80));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("B:");
        c_b = (int)GUILayout.HorizontalSlider(c_b, 0, 255, GUILayout.Width(80));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("A:");
        c_a = (int)GUILayout.HorizontalSlider(c_a, 0, 255, GUILayout.Width(80));
        GUILayout.EndHorizontal();
        // Each channel stays within 0 to 255 from its slider range, so the byte casts do not wrap;
        // a slider at 200.9 stores 200.
        selectedDecor.DecorColor = new Color32((byte)c_r, (byte)c_g, (byte)c_b, (byte)c_a);

        if (GUILayout.Button("Удалить")) DecorsController.instance.Delete(selectedDecor);
        GUI.DragWindow();
    }

    /// <summary>
    /// Resource and blocker window: message toggle, type-specific pickers, 3D placement or
    /// mirroring, deletion.
    /// </summary>
    public void windowParamResOrBlockEditor()
    {
        selectedResOrBlock.Message = GUILayout.Toggle(selectedResOrBlock.Message, "Облачко");

        // The as-casts give null for other types and Unity's bool conversion treats null as false,
        // so only the matching picker is drawn.
        if ((selectedResOrBlock as BlockerMonster))
        {
            // Monster types are numbered from 1 while the grid is 0-based, hence minus one going
            // in and plus one coming out; a CurrentMonsterType value of 3 selects index 2, Yeti,
            // and is stored back as 3.
            string[] labels = new string[] {  "Ghost", 
                                        "Troll",
                                        "Yeti", 
                                        "Ogr",
                                        "CaveTroll", 
                                        "Venus"};
            (selectedResOrBlock as BlockerMonster).CurrentMonsterType = (BlockerMonster.MonsterType)(GUILayout.SelectionGrid((int)(selectedResOrBlock as BlockerMonster).CurrentMonsterType - 1, labels, 3) + 1);
        }
        if ((selectedResOrBlock as BlockerBigMonster))
        {
            // Two choices in a three-column grid, with the same one-based offset.
            string[] labels = new string[] {  "Yeti", "WinterBeast"};
            (selectedResOrBlock as BlockerBigMonster).CurrentMonsterType = (BlockerBigMonster.MonsterType)(GUILayout.SelectionGrid((int)(selectedResOrBlock as BlockerBigMonster).CurrentMonsterType - 1, labels, 3) + 1);
        }
        if ((selectedResOrBlock as BlockerBulkSticks))
        {
            // TreeType is used as the grid index directly: 0 for sticks, 1 for tree.
            string[] labels = new string[] {"Sticks", "Tree"};
            (selectedResOrBlock as BlockerBulkSticks).TreeType = GUILayout.SelectionGrid((selectedResOrBlock as BlockerBulkSticks).TreeType, labels, 2);
        }
        BlockerBridge br = selectedResOrBlock as BlockerBridge;
        if (br)
        {
            // Six bridge styles in two rows of three; BridgeType is the chosen index.
            string[] labels = new string[] {  "wood", "stone", "stone2", "stone3", "stone4", "L29"};
            br.BridgeType = GUILayout.SelectionGrid(br.BridgeType, labels, 3);

            GUILayout.BeginHorizontal();
            GUILayout.Label("Пломан/Целый:");
            GUILayout.TextField(br.Level.ToString(), GUILayout.Width(50));
            // Bridge level within its allowed range, labelled as broken or whole.
            br.Level = (int)GUILayout.HorizontalSlider(br.Level, br.MinAccessLevels, br.MaxAccessLevels);
            GUILayout.EndHorizontal();
        }

        // 3D models get a direction from 0 to 360 and a distance from 0 to 300 instead of the
        // mirror toggle.
        if (selectedResOrBlock.Model3d)
        {
            GUILayout.Label("Направление 3D модели");
            selectedResOrBlock.Angle3d = GUILayout.HorizontalSlider(selectedResOrBlock.Angle3d, 0, 360);
            GUILayout.Label("отдаленность 3D модели");
            selectedResOrBlock.Distance3d = (int)GUILayout.HorizontalSlider(selectedResOrBlock.Distance3d, 0, 300);
        }
        else
            selectedResOrBlock.Inverted = GUILayout.Toggle(selectedResOrBlock.Inverted, "Отразить");
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedResOrBlock, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Resource store window: stored amount as text, mirroring and deletion.
    /// </summary>
    public void windowParamResStoreEditor()
    {
        GUILayout.BeginHorizontal();
        // The amount goes through IResourceStorage and is parsed on every pass; text that is not a
        // whole number makes int.Parse throw FormatException inside this GUI pass.
        GUILayout.Label("Количество ресурса:");
        (selectedResStore as IResourceStorage).SetAmount(int.Parse(GUILayout.TextField((selectedResStore as IResourceStorage).GetAmount().ToString(), GUILayout.Width(50))));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedResStore.Inverted = GUILayout.Toggle(selectedResStore.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedResStore, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Renewable source window: four resource types in one row, the grid index passed straight to
    /// SetResourceType.
    /// </summary>
    public void windowParamRenewableEditor()
    {
        GUILayout.Label("Тип ресурса:");
        IResourcePostament target = selectedRenewable as IResourcePostament;
        string[] labels = new string[] { "wood", "food", "crystall", "water" };
        // Index 0 to 3 maps to wood, food, crystall and water in label order.
        target.SetResourceType(GUILayout.SelectionGrid(target.GetResourceType(), labels, 4));
        GUILayout.BeginHorizontal();
        selectedRenewable.Inverted = GUILayout.Toggle(selectedRenewable.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedRenewable, true);
        GUI.DragWindow();
    }
    /// <summary>
    /// Market window, with the same resource-type picker as the renewable source.
    /// </summary>
    public void windowParamMarketEditor()
    {
        GUILayout.Label("Тип ресурса:");
        Market target = selectedMarket as Market;
        string[] labels = new string[] { "wood", "food", "crystall", "water" };
        target.SetResourceType(GUILayout.SelectionGrid(target.GetResourceType(), labels, 4));
        GUILayout.BeginHorizontal();
        selectedMarket.Inverted = GUILayout.Toggle(selectedMarket.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedMarket, true);
        GUI.DragWindow();
    }
    /// <summary>
    /// Animal window; animal types are numbered from 1, so the grid index is offset by one each
    /// way.
    /// </summary>
    public void windowParamNeutralAnimalEditor()
    {
        GUILayout.Label("Тип живности:");
        NeutralAnimal target = selectedNeutralAnimal as NeutralAnimal;
        string[] labels = new string[] {  "rabbitwhite", "rabbitgray", "duck" };
        // A duck, the third label, is grid index 2 and is stored as type value 3.
        target.CurrentAnimalType = (NeutralAnimal.AnimalType)(GUILayout.SelectionGrid((int)target.CurrentAnimalType - 1, labels, 3) + 1);       
        GUILayout.BeginHorizontal();
        selectedNeutralAnimal.Inverted = GUILayout.Toggle(selectedNeutralAnimal.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedNeutralAnimal, true);
        GUI.DragWindow();
    }
	   /// <summary>
	   /// Human window: six types in two columns (three rows), one-based like the animal types,
	   /// plus 3D direction and distance shown without checking Model3d.
	   /// </summary>
	   public void windowParamNeutralHumanEditor()
    {
        GUILayout.Label("Тип жителя:");
        NeutralHuman target = selectedNeutralHuman as NeutralHuman;
        string[] labels = new string[] { "мужчина", "женщина", "гном", "холод", "жара", "шаман" };
        target.CurrentHumanType = (NeutralHuman.HumanType)(GUILayout.SelectionGrid((int)target.CurrentHumanType - 1, labels, 2) + 1);

        GUILayout.Label("Направление 3D модели");
        selectedNeutralHuman.Angle3d = GUILayout.HorizontalSlider(selectedNeutralHuman.Angle3d, 0, 360);
        GUILayout.Label("отдаленность 3D модели");
        selectedNeutralHuman.Distance3d = (int)GUILayout.HorizontalSlider(selectedNeutralHuman.Distance3d, 0, 300);

        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedNeutralHuman, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Neutral window: message toggle, a type-specific row chosen by the first matching subtype,
    /// then 3D or mirroring, lamp and snow extras, and deletion.
    /// </summary>
    public void windowParamNeutralEditor()
    {
        selectedNeutral.Message = GUILayout.Toggle(selectedNeutral.Message, "Облачко");
        GUILayout.BeginHorizontal();
        // Subtype checks run in order and only the first match gets its row; a type that matches
        // none gets a bare level readout and slider.
        if ((selectedNeutral as NeutralTreeAntHand))
        {
            GUILayout.BeginVertical();
            NeutralTreeAntHand target = selectedNeutral as NeutralTreeAntHand;
            GUILayout.Label("Рука:");
            string[] labels = new string[] { "?", "L", "R" };
            // Hand index 0, 1 or 2, stored directly.
            target.hand = GUILayout.SelectionGrid(target.hand, labels, 3);
            GUILayout.EndVertical();
        }
        else if ((selectedNeutral as NeutralLoza))
        {
            GUILayout.BeginVertical();
            GUILayout.Label("Тип:");
            NeutralLoza target = selectedNeutral as NeutralLoza;
            string[] labels = new string[] { "t1", "t2" };
            // Two loza types; the enum value equals the grid index.
            target.lozaType = (NeutralLoza.LozaType)GUILayout.SelectionGrid((int)target.lozaType, labels, 2);
            GUILayout.EndVertical();
        }
        else if ((selectedNeutral as NeutralTotem))
        {
            GUILayout.BeginVertical();
            GUILayout.Label("Тип:");
            NeutralTotem target = selectedNeutral as NeutralTotem;
            string[] labels = new string[] { "Aerin", "Griffin", "Healer", "Worker" };
            // Four totem types in one row; the enum value equals the grid index.
            target.totemType = (NeutralTotem.TotemType)GUILayout.SelectionGrid((int)target.totemType, labels, 4);
            GUILayout.EndVertical();
        }
        else if ((selectedNeutral as NeutralStone))
        {
            GUILayout.BeginVertical();
            GUILayout.Label("Тип:");
            NeutralStone target = selectedNeutral as NeutralStone;
            string[] labels = new string[] { "L17", "L28", "L32" };
            // Three stone types in a two-column grid, so the third wraps to a second row.
            target.stoneType = (NeutralStone.StoneType)GUILayout.SelectionGrid((int)target.stoneType, labels, 2);
            GUILayout.EndVertical();
        }
        else if ((selectedNeutral as NeutralJungleAltar))
        {
            GUILayout.BeginVertical();
            GUILayout.Label("Тип живности:");
            NeutralJungleAltar target = selectedNeutral as NeutralJungleAltar;
            string[] labels = new string[] { "a1", "a2", "a3", "a4" };
            // Four altar types; reuses the animal window's label, but the value set is altarType.
            target.altarType = (NeutralJungleAltar.AltarType)GUILayout.SelectionGrid((int)target.altarType, labels, 4);
            GUILayout.EndVertical();
        }
        else if ((selectedNeutral as NeutralPit))
        {
            // NeutralPit gets both current and maximum level, like the main buildings.
            GUILayout.BeginVertical();
            GUILayout.Label("Текущ.:");
            GUILayout.TextField(selectedNeutral.Level.ToString(), GUILayout.Width(50));
            selectedNeutral.Level = (int)GUILayout.HorizontalSlider(selectedNeutral.Level, selectedNeutral.MinAccessLevels, selectedNeutral.MaxAccessLevels);
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            GUILayout.Label("Макс.:");
            GUILayout.TextField(selectedNeutral.LevelMax.ToString(), GUILayout.Width(50));
            selectedNeutral.LevelMax = (int)GUILayout.HorizontalSlider(selectedNeutral.LevelMax, selectedNeutral.MinAccessLevels, selectedNeutral.MaxAccessLevels);
            GUILayout.EndVertical();
        }
        else
        {
            // Other neutrals: level readout and slider only.
            GUILayout.TextField(selectedNeutral.Level.ToString(), GUILayout.Width(50));
            selectedNeutral.Level = (int)GUILayout.HorizontalSlider(selectedNeutral.Level, selectedNeutral.MinAccessLevels, selectedNeutral.MaxAccessLevels);
        }
        GUILayout.EndHorizontal();

        // Same 3D or mirroring choice as the resource and blocker window.
        if (selectedNeutral.Model3d)
        {
            GUILayout.Label("Направление 3D модели");
            selectedNeutral.Angle3d = GUILayout.HorizontalSlider(selectedNeutral.Angle3d, 0, 360);
            GUILayout.Label("отдаленность 3D модели");
            selectedNeutral.Distance3d = (int)GUILayout.HorizontalSlider(selectedNeutral.Distance3d, 0, 300);
        }
        else
            selectedNeutral.Inverted = GUILayout.Toggle(selectedNeutral.Inverted, "Отразить");

        // The lamp number is parsed with int.Parse on every pass; non-numeric text throws
        // FormatException.
        NeutralLamp lamp = selectedNeutral as NeutralLamp;
        if (lamp)
        {
            GUILayout.Label("Туман №:");
            lamp.LampNum = int.Parse(GUILayout.TextField(lamp.LampNum.ToString(), GUILayout.Width(50)));
        }
		
		// Snow objects get two extra flags, both written back from toggles.
		NeutralSnow snow = selectedNeutral as NeutralSnow;
        if (snow)
        {
            snow.stoneblocker = GUILayout.Toggle(snow.stoneblocker, "Камень под снегом");
            snow.lavina = GUILayout.Toggle(snow.lavina, "Лавина");
        }
		
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedNeutral, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Item window: level slider within the allowed range, mirroring and deletion.
    /// </summary>
    public void windowParamItemEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.TextField(selectedItem.Level.ToString(), GUILayout.Width(50));
        selectedItem.Level = (int)GUILayout.HorizontalSlider(selectedItem.Level, selectedItem.MinAccessLevels, selectedItem.MaxAccessLevels);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedItem.Inverted = GUILayout.Toggle(selectedItem.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedItem, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Druids altar window, same layout as the item window.
    /// </summary>
    public void windowParamDruidsAltarEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.TextField(selectedDruidsAltar.Level.ToString(), GUILayout.Width(50));
        selectedDruidsAltar.Level = (int)GUILayout.HorizontalSlider(selectedDruidsAltar.Level, selectedDruidsAltar.MinAccessLevels, selectedDruidsAltar.MaxAccessLevels);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedDruidsAltar.Inverted = GUILayout.Toggle(selectedDruidsAltar.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedDruidsAltar, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Lighthouse window, same layout as the item window.
    /// </summary>
    public void windowParamLighthouseEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.TextField(selectedLighthouse.Level.ToString(), GUILayout.Width(50));
        selectedLighthouse.Level = (int)GUILayout.HorizontalSlider(selectedLighthouse.Level, selectedLighthouse.MinAccessLevels, selectedLighthouse.MaxAccessLevels);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedLighthouse.Inverted = GUILayout.Toggle(selectedLighthouse.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedLighthouse, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Stone giant window, same layout as the item window.
    /// </summary>
    public void windowParamStoneGiantEditor()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Уровень здания:");
        GUILayout.TextField(selectedStoneGiant.Level.ToString(), GUILayout.Width(50));
        selectedStoneGiant.Level = (int)GUILayout.HorizontalSlider(selectedStoneGiant.Level, selectedStoneGiant.MinAccessLevels, selectedStoneGiant.MaxAccessLevels);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        selectedStoneGiant.Inverted = GUILayout.Toggle(selectedStoneGiant.Inverted, "Отразить");
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Удалить")) BuildingsController.instance.Delete(selectedStoneGiant, true);
        GUI.DragWindow();
    }

    /// <summary>
    /// Selects an object for the parameter window. Every field is assigned, so slots that do not
    /// match the new object become null and the old selection disappears; one object can fill
    /// several slots, and OnGUI's chain picks which window to show.
    /// </summary>
    public void OpenParamWindow(object b)
    {
        selectedObject = b;
        selectedWayPoint = b as WayPoint;
        selectedMainBuilding = b as MainBuilding;
        selectedSawmill = b as Sawmill;
        selectedFarm = b as Farm;
        selectedMine = b as Mine;
        selectedWell = b as Well;
        selectedGriffin = b as Griffin;
        selectedHP = b as HealerPlace;
        selectedTreeOfLife = b as TreeOfLife;
        selectedTreeOfLife_p = b as TreeOfLife_place;
        selectedDecor = b as Decor;
        // An object implementing IResource wins over IBlocker through ??; the result is then cast
        // to Building, giving null if it is not one.
        selectedResOrBlock = ((b as IResource) ?? (object)(b as IBlocker)) as Building;
        selectedResStore = (b as IResourceStorage) as Building;
        selectedRenewable = (b as IResourcePostament) as Building;
        selectedMarket = b as Market;
        selectedNeutralAnimal = b as NeutralAnimal;
        selectedNeutralHuman = b as NeutralHuman;
        // Interface-based slots are cast on to Building, so only building objects fill them.
        selectedNeutral = (b as INeutral) as Building;
        selectedItem = (b as IItem) as Building;
        selectedDruidsAltar = b as NeutralDruidsAltar;
        selectedLighthouse = b as NeutralLighthouse;
        selectedStoneGiant = b as NeutralStoneGiant;
    }

    /// <summary>
    /// Last object passed to OpenParamWindow; the goals window uses its runtime type name.
    /// </summary>
    public object selectedObject;
    /// <summary>
    /// Public; backgroundClick does not reset it.
    /// </summary>
    public WayPoint selectedWayPoint;
    MainBuilding selectedMainBuilding;
    Sawmill selectedSawmill;
    Farm selectedFarm;
    Mine selectedMine;
    Well selectedWell;
    Griffin selectedGriffin;
    HealerPlace selectedHP;
    TreeOfLife selectedTreeOfLife;
    TreeOfLife_place selectedTreeOfLife_p;
    Decor selectedDecor;
    Building selectedResOrBlock;
    Building selectedResStore;
    Building selectedRenewable;
    Building selectedNeutral;
    Building selectedItem;
    Building selectedDruidsAltar;
    Building selectedLighthouse;
    Building selectedStoneGiant;
    Building selectedMarket;
    Building selectedNeutralAnimal;
    Building selectedNeutralHuman;
	
    #endregion window

    /// <summary>
    /// Setting a new active way point turns off the old one's circle and turns on the new one's;
    /// the circle helpers ignore null, so clearing to null works.
    /// </summary>
    public WayPoint ActiveWayPoint
    {
        get { return activeWayPoint; }
        set
        {
            // Runs even when the value is unchanged, so reassigning the same point deactivates and
            // then reactivates its circle.
            CircleDeactivate(activeWayPoint);
            activeWayPoint = value;
            CircleActivate(activeWayPoint);
        }
    }
    /// <summary>
    /// Same pattern for the building being moved; Update attaches it to nearby way points while it
    /// is set.
    /// </summary>
    public Building ActiveBuilding
    {
        get { return activeBuilding; }
        set
        {
            CircleDeactivate(activeBuilding);
            activeBuilding = value;
            CircleActivate(activeBuilding);
        }
    }

    /// <summary>
    /// The circle helpers find a child named circle and call its circle component; each returns
    /// early for a null or destroyed object through Unity's bool conversion.
    /// </summary>
    public void CircleSetColor(WayPoint wp, Color color)
    {
        if (!wp) return;
        ((circle)wp.transform.FindChild("circle").GetComponent(typeof(circle))).SetColor(color);
    }
    public void CircleActivate(WayPoint wp)
    {
        if (!wp) return;
        ((circle)wp.transform.FindChild("circle").GetComponent(typeof(circle))).Activate();
    }
    public void CircleDeactivate(WayPoint wp)
    {
        if (!wp) return;
        ((circle)wp.transform.FindChild("circle").GetComponent(typeof(circle))).Deactivate();
    }
    public void CircleSetColor(Building building, Color color)
    {
        if (!building) return;
        ((circle)building.transform.FindChild("circle").GetComponent(typeof(circle))).SetColor(color);
    }
    public void CircleActivate(Building building)
    {
        if (!building) return;
        ((circle)building.transform.FindChild("circle").GetComponent(typeof(circle))).Activate();
    }
    public void CircleDeactivate(Building building)
    {
        if (!building) return;
        ((circle)building.transform.FindChild("circle").GetComponent(typeof(circle))).Deactivate();
    }
    /// <summary>
    /// Highlights the way point the building is attached to, not the building; Update sets
    /// ConnectedPoint just before calling this.
    /// </summary>
    public void CircleConnected(Building building)
    {
        if (!building) return;
        ((circle)building.ConnectedPoint.transform.FindChild("circle").GetComponent(typeof(circle))).Connected();
    }
    /// <summary>
    /// Also returns when the building has no connected point, so it can run before ConnectedPoint
    /// is cleared.
    /// </summary>
    public void CircleDisconnected(Building building)
    {
        if (!building) return;
        if (!building.ConnectedPoint) return;
        ((circle)building.ConnectedPoint.transform.FindChild("circle").GetComponent(typeof(circle))).Disconnected();
    }

    /// <summary>
    /// Per-frame handling of dwell-based way point linking, building attachment and the editor
    /// keys.
    /// </summary>
    public void Update()
    {
        WayPoint currConnection = null;
        if (ActiveWayPoint)
        {
            // Candidate is the nearest way point within range 50 of the active one, or null.
            currConnection = WayPointsController.instance.GetNearestInRange(ActiveWayPoint, 50);
            // When the nearest point changes or leaves range, the stale candidate's circle is
            // switched off and the timer reset, while activeWayPointState is left as it was.
            if (tryConnectToWayPoint && tryConnectToWayPoint != currConnection)
            { CircleDeactivate(tryConnectToWayPoint); tryConnectToWayPoint = null; tryConnectToTmr = 0; }

            // Unlinked candidate: start, continue or abandon an attempt to link.
            if (currConnection)
                if (!WayPointsController.instance.Connected(ActiveWayPoint, currConnection))
                {
                    // Starts a new attempt: the candidate turns blue and the timer restarts.
                    if (activeWayPointState != AttachingState.TryToAttach && tryConnectToWayPoint != currConnection)
                    {
                        tryConnectToWayPoint = currConnection;
                        CircleSetColor(tryConnectToWayPoint, Color.blue);
                        activeWayPointState = AttachingState.TryToAttach;
                        tryConnectToTmr = 0;
                    }
                    else
                        if (activeWayPointState == AttachingState.TryToAttach && tryConnectToWayPoint == currConnection)
                        {
                            // Same candidate still in range: accumulate time; at 60 frames per
                            // second about 60 frames reach the one-second mark.
                            tryConnectToTmr += Time.deltaTime;
                            if (tryConnectToTmr >= 1)
                            {
                                activeWayPointState = AttachingState.undefined;
                                // Links the two points and returns to idle. If Connected reports
                                // the pair as linked on the next frame and the point stays put,
                                // the linked branch below starts an unlink attempt.
                                WayPointsController.instance.Connect(ActiveWayPoint, tryConnectToWayPoint);
                                CircleDeactivate(tryConnectToWayPoint);
                                tryConnectToWayPoint = null;
                                tryConnectToTmr = 0;
                            }
                        }
                        else
                        {
                            // Any other mix of state and candidate, such as state still
                            // TryToAttach after the candidate was dropped above, resets to idle; a
                            // fresh attempt then starts on the next frame.
                            CircleDeactivate(tryConnectToWayPoint);
                            tryConnectToWayPoint = null;
                            activeWayPointState = AttachingState.undefined;
                            tryConnectToTmr = 0;
                        }
                }
                else
                {
                    // Linked candidate: same timing as above, but the circle turns yellow and the
                    // attempt ends in Disconnect.
                    if (activeWayPointState != AttachingState.TryToDeattach && tryConnectToWayPoint != currConnection)
                    {
                        tryConnectToWayPoint = currConnection;
                        CircleSetColor(tryConnectToWayPoint, Color.yellow);
                        activeWayPointState = AttachingState.TryToDeattach;
                        tryConnectToTmr = 0;
                    }
                    else
                        if (activeWayPointState == AttachingState.TryToDeattach && tryConnectToWayPoint == currConnection)
                        {
                            tryConnectToTmr += Time.deltaTime;
                            if (tryConnectToTmr >= 1)
                            {
                                activeWayPointState = AttachingState.undefined;
                                WayPointsController.instance.Disconnect(ActiveWayPoint, tryConnectToWayPoint);
                                CircleDeactivate(tryConnectToWayPoint);
                                tryConnectToWayPoint = null;
                                tryConnectToTmr = 0;
                            }
                        }
                        else
                        {
                            CircleDeactivate(tryConnectToWayPoint);
                            tryConnectToWayPoint = null;
                            activeWayPointState = AttachingState.undefined;
                            tryConnectToTmr = 0;
                        }
                }
        }
        else if (ActiveBuilding)
        {
            // With no active way point, a moved building attaches to the nearest way point within
            // 50 of the mouse's world position.
            currConnection = WayPointsController.instance.GetNearestInRange(Camera.main.ScreenToWorldPoint(Input.mousePosition), 50);
            if (currConnection) 
			{ 
				// Reassigned every frame while the building is active, so the attachment follows
				// the mouse.
				ActiveBuilding.ConnectedPoint = currConnection; 
				CircleConnected(ActiveBuilding); 
			}
            else
            { CircleDisconnected(ActiveBuilding); ActiveBuilding.ConnectedPoint = null; }
        }

        // Delete removes whichever of the active building and way point are set; both can be
        // removed in the same frame.
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            if (activeBuilding) BuildingsController.instance.Delete(activeBuilding, true);
            if (activeWayPoint) WayPointsController.instance.Delete(activeWayPoint);		
        }
        else
            if (Input.GetKeyDown(KeyCode.F) && EditWayPoints)
            {
                // F adds a way point only while way point editing is on, placed at the position
                // from cursor.pos_main().
                WayPoint newPoint = WayPointsController.instance.Add();
                newPoint.transform.position = (Vector3)(cursor.pos_main());
                // Local z is forced to 0 after placing, keeping the new point in its parent's
                // plane.
                newPoint.transform.localPosition = new Vector3(newPoint.transform.localPosition.x, newPoint.transform.localPosition.y, 0);
            }
    }
}
