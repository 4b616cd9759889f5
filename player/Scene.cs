// The first scene as Unity would load it: the objects that carry the game's scripts, in the order and with the
// active flags that the code expects (notes: "Boot sequence", "Ordering hazards"), and the prefab references that
// the scene sets on them. Everything else the scripts look up under these objects is a blank placeholder that the
// engine stand-in makes on demand.
using System;
using UnityEngine;
using UnityEngine.Host;

public partial class GamePlayer
{
	static readonly string[] Windows = {
		"windowNewPlayer", "windowProfiles", "windowTableOfRecords", "windowBriffing", "windowWinner",
		"windowItem", "windowItem2", "windowLooser", "windowInGameMenu", "windowOptions", "windowMode", "windowAchivments",
		"windowAreYou", "windowHelp", "windowReplay", "windowCredits", "windowCrystall", "windowTutorialBrif" };

	static readonly string[] Actors = { "worker", "healer", "aerin", "gryphon", "mortess", "troll", "ship", "evilant" };
	static readonly Type[] ActorTypes = { typeof(Worker), typeof(Healer), typeof(Aerin), typeof(Gryphon), typeof(Mortessa), typeof(Troll), typeof(Ship), typeof(EvilAnt) };

	public void Boot()
	{
		Engine.Reset();
		Engine.BeginScene();
		BuildScene();
		Engine.EndScene();
		Engine.Frame();
	}

	// The object at PATH, made (active, at its parent's origin) with any missing parents; existing ones keep their state.
	static GameObject Node(string path)
	{
		GameObject go = Engine.FindPath(path);
		if (go != null) return go;
		int cut = path.LastIndexOf('/');
		go = new GameObject(path.Substring(cut + 1));
		if (cut > 0)
		{
			go.transform.parent = Node(path.Substring(0, cut)).transform;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	static GameObject Inactive(string path)
	{
		GameObject go = Node(path);
		go.SetActive(false);
		return go;
	}

	static T Add<T>(string path) where T : Component { return (T)Node(path).AddComponent(typeof(T)); }

	static GameObject Prefab(string path) { return (GameObject)Resources.Load("Prefabs/" + path, typeof(GameObject)); }

	static void BuildScene()
	{
		// the scene's buttons are plain clickables: clickManager only asks whether one also has a ui_button
		Engine.ConcreteTypes[typeof(ui_button)] = null;
		// cameras and input
		Add<clickManager>("2D");
		foreach (var cam in new[] { "2D/cam_main", "2D/cam_ui", "2D/cam_scroll", "2D/cam_scroll_2" })
		{
			Add<Camera>(cam);
			Add<tk2dCamera>(cam);
		}
		Add<Time2>("Time2");
		Add<ui_helper>("ui_helper");
		Add<SoundManager>("SoundManager");
		Add<bgMusic>("SoundManager");
		Add<Localization>("Localization");
		Add<Players>("Players").UserInfo = Prefab("UI/UserInfo");
		Add<Loader>("Loader");
		Node("cursor/cursors");
		var pointer = Add<cursor>("cursor");
		foreach (var state in new[] { "arrow", "hammer", "hand", "aerin", "healer", "gryphon" })
			typeof(cursor).GetField("texture_" + state).SetValue(pointer, Resources.Load("cursors/" + state, typeof(Texture2D)));
		pointer.texture = pointer.texture_arrow;
		Add<MeshRenderer>("fade");
		Add<tk2dSlicedSprite>("fade");
		Add<fade>("fade");

		// the in-game interface; the savegame is the tree of UserSettings, so the mode, the gold leaves and the
		// tutorial flags of iUI go with it
		Node("UI/root");
		var ui = Add<iUI>("UI");
		foreach (var icon in new[] { "icon_repair", "icon_upgrade", "icon_time", "icon_progress", "icon_check", "icon_task", "icon_pers" })
			typeof(iUI).GetField(icon).SetValue(ui, Prefab("UI/" + icon));
		ui.ResDropped_Prefab = Prefab("UI/ResDropped");
		var bonus = Add<BonusController>("UI");
		bonus.BonusPrefab = Prefab("UI/Bonus");
		Add<UserSettings>("UI");
		var tutorial = Add<Tutorial>("UI/root/tutorial");
		tutorial.arrows = new Transform[3];
		for (int i = 0; i < 3; i++) tutorial.arrows[i] = Inactive("UI/root/tutorial/arrow" + i).transform;
		// the tutorial's window sits in the tutorial panel: ShowWithoutFade wakes its parent's parent (the HUD root)
		// and Tutorial.BuildingClick lets clicks inside the panel through
		Inactive("UI/root/tutorial/windowTutorial/window");
		Add<windowTutorial>("UI/root/tutorial/windowTutorial");
		Add<Dialogue>("UI/root/cinema_bottom/dialogue");
		Add<Tasks>("UI/root/tasks").TaskPrefab = Prefab("UI/Task");
		// the items' tooltip, hidden until an item is hovered: ShowPanel takes its back and text by index
		Add<tk2dSlicedSprite>("UI/root/inventory/itemInfo/back");
		Add<tk2dTextMesh>("UI/root/inventory/itemInfo/back/text");
		Inactive("UI/root/inventory/itemInfo");
		var inventory = Add<Inventory>("UI/root/inventory/items");
		inventory.ItemPrefab = Prefab("UI/Item");
		inventory.timerPrefab = Prefab("UI/ItemTimer");
		foreach (var item in new[] {
			"ItemPosoh1Prefab:posoh1", "ItemPosoh2Prefab:posoh2", "ItemPosoh3Prefab:posoh3", "ItemPosoh4Prefab:posoh4",
			"ItemPosoh5Prefab:posoh5", "ItemPotionPrefab:potion", "ItemPotion2Prefab:potion2", "ItemSeedPrefab:seed",
			"ItemCrystallPrefab:crystall", "ItemEggPrefab:egg", "ItemHandlePrefab:handle", "ItemLavaPrefab:lava",
			"ItemKeyPrefab:key", "Item_ScarecrowPunpkin_Prefab:scarecrow_pumpkin", "Item_ScarecrowRag_Prefab:scarecrow_rag",
			"Item_ScarecrowRake_Prefab:scarecrow_rake", "Item_Grass_Prefab:grass", "ItemGlass1:glasses_g1",
			"ItemGlass2:glasses_g2", "ItemGlassop:glasses_op", "ItemGlass:glasses", "ItemHummer:hummer", "ItemFakel:fakel",
			"ItemTea:tea", "ItemGateKey:gatekey", "ItemLeaf:leaf", "ItemLuten:luten" })
		{
			var pair = item.Split(':');
			typeof(Inventory).GetField(pair[0]).SetValue(inventory, Prefab("UI/Items/" + pair[1]));
		}
		Node("UI/root/uianim/root");
		Add<tk2dTextMesh>("UI/root/uianim/root/achievement/info/achievement_name");	// the unlock banner's name, which UIAnim enumerates
		var anim = Add<UIAnim>("UI/root/uianim");
		anim.prefabResourceInc = Prefab("UI/ResourceInc");
		anim.prefabGoldInc = Prefab("UI/GoldInc");
		anim.prefabGryphonAttackAdd = Prefab("UI/GryphonAttackAdd");
		anim.prefabMessage = Prefab("UI/Message");

		// the options' volume sliders: a drag moves the pin, not the slider
		foreach (var slider in new[] { "volume_music", "volume_sound", "volume_voice" })
			Add<dragable>("UI_windows/windowOptions/window/content/sliders/" + slider + "/back").freezed = true;

		// the windows: each keeps its `window` child closed until it is shown
		foreach (var name in Windows)
		{
			Inactive("UI_windows/" + name + "/window");
			Node("UI_windows/" + name).AddComponent(Type.GetType(name + ", Assembly-CSharp"));
		}
		((windowTableOfRecords)Node("UI_windows/windowTableOfRecords").GetComponent(typeof(windowTableOfRecords))).RecPrefab = Prefab("UI/Rec");
		// the moon crystals' ring, which windowCrystall enumerates: r (the five joined) and 1..5, a crystal each; each with a highlight
		Add<tk2dSprite>("UI_windows/windowCrystall/window/content/crystall/center/r");
		Add<tk2dSprite>("UI_windows/windowCrystall/window/content/crystall/center/r/hl");
		for (int n = 1; n <= 5; n++)
		{
			Add<tk2dSprite>("UI_windows/windowCrystall/window/content/crystall/center/" + n + "/crystal");
			Add<tk2dSprite>("UI_windows/windowCrystall/window/content/crystall/center/" + n + "/crystal/hl");
		}
		// the found items' windows: their header text and their screens, which SetScreen enumerates; each screen's Front
		// holds the item's sprite (the staff's pieces posoh1..5, of which those below the found one show)
		foreach (var item in new[] { "potion", "seed", "crystall" })
			Add<tk2dSprite>("UI_windows/windowItem/window/content/" + item + "/Front/" + item);
		foreach (var name in new[] { "windowItem", "windowItem2" })
		{
			Add<tk2dTextMesh>("UI_windows/" + name + "/window/header/text");
			for (int n = 1; n <= 5; n++) Add<tk2dSprite>("UI_windows/" + name + "/window/content/posoh/Front/posoh" + n);
		}
		Node("UI_windows").transform.localPosition = new Vector3(683, 384, 0);	// in the middle of the screen

		// the full-screen pages
		Add<AudioSource>("Intro");
		Inactive("Intro/btn");
		Inactive("Intro/bottom");
		Node("Menu/back");
		var menu = Add<MenuController>("Menu");
		menu.showLogo = true;
		menu.intro = new MovieTexture { length = 25f };	// past its last subtitle (15 s, shown 7 s)
		menu.outro = new MovieTexture();
		Inactive("Menu");
		for (int i = 1; i <= 40; i++)	// each level's three stars, which MapController enumerates: the child lights the star
			for (int k = 1; k <= 3; k++) Node("Map/Screen/back/Buttons/L" + i.ToString("00") + "/stars/" + k + "/on");
		Inactive("Map/Screen");
		Add<MapController>("Map");
		Add<MapScroll>("Map/Screen");
		Inactive("Loading/back");
		Add<Loading>("Loading");
		Inactive("Cinematic/back");
		Add<Cinematic>("Cinematic");
		// the Capital's 20 elements (the code enumerates their buttons) and the city's buildings they stand for
		var city = new GameObject[20];
		for (int i = 1; i <= 20; i++)
		{
			Add<BoxCollider>("Capital/back/ui/elements/img" + i + "/btn");
			Add<clickable>("Capital/back/ui/elements/img" + i + "/btn");
			Add<SpriteRenderer>("Capital/back/ui/elements/img" + i + "/icon");
			city[i - 1] = Add<SpriteRenderer>("Capital/back/city/b" + i).gameObject;
		}
		Inactive("Capital/back/ui/cost");
		Inactive("Capital/back");
		Add<Capital>("Capital").links = city;
		Inactive("Survey/back");
		Add<Survey>("Survey");
		var rain = Add<Rainfall>("Rainfall");	// a shower now and then, as the scene sets it
		rain.min_raining_pause = 30;
		rain.max_raining_pause = 60;
		rain.min_raining_length = 10;
		rain.max_raining_length = 20;
		Add<CutscenesEvents>("Cutscenes/L40");
		Add<Cutscenes>("Cutscenes");

		// the level: its controllers, the map's special nodes and the cinema actors
		var level = Inactive("Level");
		level.transform.localPosition = new Vector3(683, 384, 0);
		Add<LevelController>("Level");
		Add<tk2dCameraAnchor>("Level");
		var buildings = Add<BuildingsController>("Level/Buildings");
		buildings.fx_resource_pickup = Prefab("UI/fx_resource_pickup");
		buildings.fx_repair_particle = Prefab("UI/fx_repair_particle");
		buildings.fx_delete_block_particle = Prefab("UI/fx_delete_block_particle");
		var units = Add<UnitsController>("Level/Units");
		foreach (var unit in new[] { "worker", "aerin", "gryphon", "healer", "mortessa", "ship", "troll", "evilant" })
			typeof(UnitsController).GetField(unit + "Prefab").SetValue(units, Prefab("Units/" + unit));
		units.fx_aerin = Prefab("Units/fx_aerin");
		units.fx_healer = Prefab("Units/fx_healer");
		Add<WayPointsController>("Level/WayPoints").mat = (Material)Resources.Load("Materials/path", typeof(Material));
		Add<DecorsController>("Level/Decors");
		for (int i = 0; i < Actors.Length; i++) Node("Level/CinemaUnits/actor_" + Actors[i]).AddComponent(ActorTypes[i]);
		Add<ParticleSystem>("Level/CinemaUnits/actor_worker/worker_speedup_particles");
		Add<Animation>("Level/CinemaUnits/actor_worker/ModelHolder/elf_worker");
		var w = (Worker)Node("Level/CinemaUnits/actor_worker").GetComponent(typeof(Worker));
		foreach (var part in new[] { "flask", "axe", "crystals", "water", "wood", "food" })
			typeof(Worker).GetField(part).SetValue(w, Node("Level/CinemaUnits/actor_worker/ModelHolder/elf_worker/" + part).transform);
		Add<Animator>("Level/CinemaUnits/actor_troll/Worked/troll");
		Add<CinemaController>("CinemaController");

		Add<Achievements>("Achievements").fw = Prefab("UI/fw");
		Add<EditorController>("Editor");
		Inactive("Editor");
		// last: its Awake wakes the menu, the level and the editor, which need the objects above
		Add<GameController>("GameController");
	}
}
