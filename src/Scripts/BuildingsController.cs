/*
 * Keeps the level's buildings, blockers, neutral objects and items in one array and is the one
 * place that creates and removes them. Add turns a buildingType into a prefab name, loads the
 * prefab and parents it under this object, appends it to Buildings, registers an inventory icon
 * and initializes it. Delete reverses this: it closes UI that points at the building, then
 * destroys it at once or through the AnimDestroy fade. GetBuildingCost feeds the resource check,
 * deduction and Diff, while the For* predicates decide from a building's exact type and Level
 * which kind of unit may act on it. The remaining methods search the array for waypoints, the main
 * building and healer or gryphon targets, pulse resource highlights, toggle editor circles and
 * reassign z by height, all reached through the static instance set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingsController : MonoBehaviour
{
    /// <summary>
    /// Each name has an explicit integer value, running 0 to 134 in steps of one; Add maps names to
    /// prefab names, so a new value needs its own case there or Add returns null for it.
    /// </summary>
    public enum buildingType
    {
		main = 0,
		sawmill = 1,
		farm = 2,
		mine = 3,
		well = 4,
		griffin = 5,
		fishingplace = 6,
		warehouse = 7,
		minelarge = 8,
		watertower = 9,
		lifetree = 10,
		lifetree_place = 11,
		renewable = 12,
		item = 13,
		tree = 14,
		food = 15,
		crystall = 16,
		water = 17,
		blockerpit = 18,
		blockerbrokenbridge = 19,
		blockerstone = 20,
		blockerbigstone = 21,
		blockerbigstone2 = 22,
		blockerfire = 23,
		blockerfire2 = 24,
		blockerbulkstone = 25,
		blockerbulksticks = 26,
		blockerbigcrystall = 27,
		blockeranimal = 28,
		blockerant = 29,
		blockerghostking = 30,
		blockermonster = 31,
		blockermarsh = 32,
		neutralpit = 33,
		neutralznahar = 34,
		neutrallighthouse = 35,
		neutralstickkeeper = 36,
		neutraldruidsaltar1 = 37,
		neutraldruidsaltar2 = 38,
		neutraldruidsaltar3 = 39,
		neutralstonegiant = 40,
		neutralicecube = 41,
		neutralhangrywolf = 42,
		neutralnest = 43,
		itemegg = 44,
		neutralsnowball = 45,
		neutralmill = 46,
		neutralairballoon = 47,
		neutraldam = 48,
		neutraldam2 = 49,
		neutralgeyser = 50,
		neutralicewaterfall = 51,
		neutralpond = 52,
		neutralroots = 53,
		neutralship = 54,
		neutralcitizen = 55,
		neutralogr = 56,
		neutralyeti = 57,
		neutraldarkcrystall = 58,
		neutralwelllava = 59,
		neutralchains = 60,
		neutralreddragon = 61,
		neutralparents = 62,
		neutralmortess = 63,
		itemcrystall = 64,
		itemkey = 65,
		itempotion = 66,
		itemhandle = 67,
		itemposoh2 = 68,
		itemposoh3 = 69,
		itemposoh4 = 70,
		itemposoh5 = 71,
		itemseed = 72,
		itemlava = 73,
		blockerroots = 74,
		neutralscarecrow = 75,
		itemscarecrowpumpkin = 76,
		itemscarecrowrag = 77,
		itemscarecrowrake = 78,
		healerplace = 79,
		itemgrass = 80,
		market = 81,
		itemgoldleaf = 82,
		itemluten = 83,
		neutralanimal = 84,
		neutralhuman = 85,
		blockereviltreant = 86,
		neutralstalagmit = 87,
		blockergnom = 88,
		blockergnomking = 89,
		blockertroll = 90,
		itemhorn = 91,
		blockermole = 92,
		itemglasses_g1 = 93,
		itemglasses_g2 = 94,
		itemglasses_op = 95,
		neutrallamp = 96,
		neutralwagonempty = 97,
		neutralwagon = 98,
		neutralwagonplace = 99,
		neutralcatapult = 100,
		neutralstone = 101,
		neutralsnow = 102,
		neutralkotelok = 103,
		neutraljarovnya = 104,
		neutralsnop = 105,
		neutralyetihouse = 106,
		neutraltavern = 107,
		neutralhangryogr = 108,
		neutralstatue = 109,
		blockerbigmonster = 110,
		neutralyeti2 = 111,
		neutralgate = 112,
		itemgatekey = 113,
		neutraliceplato = 114,
		icegiant = 115,
        neutralbigweed = 116,
        neutralloza = 117,
        neutralliana = 118,
        neutraljunglealtar = 119,
        neutralcleanaltar = 120,
        neutralpromenad = 121,
        neutralsnail = 122,
        neutralsnailplace = 123,
        itemleaf = 124,
        neutraltotem = 125,
        neutraldoor = 126,
        neutralmushrooms = 127,
        neutralflower = 128,
        neutralgate2 = 129,
        neutralsmalltreeant = 130,
        neutrallianacage = 131,
        neutralleaf = 132,
        neutraltreeanthand = 133,
        neutralpylon = 134,
	}
	
	/// <summary>
	/// Assigned in Awake, so it stays null until this component has woken; if a second controller
	/// wakes later, it replaces the first.
	/// </summary>
	static public BuildingsController instance;
	/// <summary>
	/// Add and Delete each build a new array instead of editing this one in place, so a foreach
	/// already running over the old array is not disturbed. Order is creation order, and every
	/// search below returns its first or last match in that order.
	/// </summary>
	public Building[] Buildings;
	
	/// <summary>
	/// Set by GetGryphonPlace, which makes it true only when both a Griffin and a NeutralPit exist
	/// and the Griffin is the one chosen; GetHealerPlace also resets it to false.
	/// </summary>
	public bool gryphon_must_fly;
	/// <summary>
	/// The NeutralPit that goes with gryphon_must_fly; GetGryphonPlace sets it to null whenever
	/// that flag is false.
	/// </summary>
	public Building gryphon_pit;
	
	/// <summary>
	/// Particle prefab that AnimDestroy spawns at the connected waypoint when a removed blocker
	/// implements IResource; each spawned copy is destroyed two seconds later.
	/// </summary>
	public GameObject fx_resource_pickup;
	public GameObject fx_repair_particle;
	public GameObject fx_delete_block_particle;
	
	public virtual void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Passes the icon refresh to each building in array order; an empty array does nothing.
	/// </summary>
	public virtual void UpdateIcons()
	{
		foreach(Building building in Buildings) building.UpdateIcon();
	}
	
	public virtual void UpdateBuildings()
	{
		foreach(Building building in Buildings) building.UpdateState();
	}
	
	public virtual void UpdateSelect()
	{
		foreach(Building building in Buildings) building.UpdateSelect();
	}
	
	/// <summary>
	/// Removes everything without animation, and also calls DelGryphon for any Griffin or
	/// NeutralPit. The foreach keeps walking the array it started with even though each Delete
	/// replaces Buildings, so every entry is reached. The final assignment leaves an empty,
	/// non-null array, so later loops over Buildings run zero times instead of throwing.
	/// </summary>
	public virtual void Clear()
	{
		foreach(Building building in Buildings)
		{
			Delete(building, true);
		}
		Buildings = new Building[]{};
	}
	
	/// <summary>
	/// Creates a building of the given type at this controller's origin and registers it; returns
	/// null and adds nothing when the type has no case below or no prefab exists at the resolved
	/// path.
	/// </summary>
	public virtual Building Add(buildingType type)
	{
		// Тип объекта в название префаба
		string path = string.Empty;
		// Prefab names do not always match the enum names: main loads mainbuilding, fishingplace
		// loads fishing_place, item loads itemTest and blockerbigcrystall loads blockercrystall,
		// so read the case rather than the enum when locating an asset.
		switch(type)
		{
			case buildingType.main: 			path = "mainbuilding"; break;
			case buildingType.sawmill: 			path = "sawmill"; break;
			case buildingType.farm: 			path = "farm"; break;
			case buildingType.mine: 			path = "mine"; break;
			case buildingType.well: 			path = "well"; break;
			case buildingType.griffin: 			path = "griffin"; break;
			case buildingType.fishingplace: 	path = "fishing_place"; break;
			case buildingType.warehouse: 		path = "warehouse"; break;
			case buildingType.minelarge: 		path = "mine_large"; break;
			case buildingType.watertower: 		path = "water_tower"; break;
			case buildingType.lifetree:  		path = "tree_of_life"; break;
			case buildingType.lifetree_place:  	path = "tree_of_life_place"; break;
			case buildingType.renewable:  		path = "renewable"; break;
			case buildingType.item:				path = "itemTest"; break;
			
			case buildingType.tree:				path = "tree"; break;
			case buildingType.food:				path = "food"; break;
			case buildingType.crystall:			path = "crystall"; break;
			case buildingType.water:			path = "water"; break;
			
			case buildingType.blockerpit:			path = "blockerpit"; break;
			case buildingType.blockerbrokenbridge:	path = "blockerbrokenbridge"; break;
			case buildingType.blockerstone:			path = "blockerstone"; break;
			case buildingType.blockerbigstone:		path = "blockerbigstone"; break;
			case buildingType.blockerbigstone2:		path = "blockerbigstone2"; break;
			case buildingType.blockerfire:			path = "blockerfire"; break;
			case buildingType.blockerfire2:			path = "blockerfire2"; break;
			case buildingType.blockerbulkstone:		path = "blockerbulkstone"; break;
			case buildingType.blockerbulksticks:	path = "blockerbulksticks"; break;
			case buildingType.blockerbigcrystall:	path = "blockercrystall"; break;
			
			case buildingType.blockeranimal:		path = "blockeranimal"; break;
			case buildingType.blockerant:			path = "blockerant"; break;
			case buildingType.blockerghostking:		path = "blockerghostking"; break;
			case buildingType.blockermonster:		path = "blockermonster"; break;
			case buildingType.blockermarsh:			path = "blockermarsh"; break;
			
			// Нейтральные здания (отдельный список)
			case buildingType.neutralpit: 				path = "neutralpit"; break;
			case buildingType.neutralznahar:			path = "neutralznahar"; break;
			case buildingType.neutrallighthouse:		path = "neutrallighthouse"; break;
			case buildingType.neutralstickkeeper:		path = "neutralstickkeeper"; break;
			case buildingType.neutraldruidsaltar1:		path = "neutraldruidsaltar1"; break;
			case buildingType.neutraldruidsaltar2:		path = "neutraldruidsaltar2"; break;
			case buildingType.neutraldruidsaltar3:		path = "neutraldruidsaltar3"; break;
			case buildingType.neutralstonegiant:		path = "neutralstonegiant"; break;
			case buildingType.neutralicecube:			path = "neutralicecube"; break;
			case buildingType.neutralhangrywolf:		path = "neutralhangrywolf"; break;
			case buildingType.neutralnest:				path = "neutralnest"; break;
			case buildingType.neutralsnowball:			path = "neutralsnowball"; break;
			case buildingType.neutralmill:				path = "neutralmill"; break;
			case buildingType.neutralairballoon:		path = "neutralairballoon"; break;
			case buildingType.neutraldam:				path = "neutraldam"; break;
			case buildingType.neutraldam2:				path = "neutraldam2"; break;
			case buildingType.neutralgeyser:			path = "neutralgeyser"; break;
			case buildingType.neutralicewaterfall:		path = "neutralicewaterfall"; break;
			case buildingType.neutralpond:				path = "neutralpond"; break;
			case buildingType.neutralroots:				path = "neutralroots"; break;
			case buildingType.neutralship:				path = "neutralship"; break;
			case buildingType.neutralcitizen:			path = "neutralcitizen"; break;
			case buildingType.neutralogr:				path = "neutralogr"; break;
			case buildingType.neutralyeti:				path = "neutralyeti"; break;
			case buildingType.neutraldarkcrystall:		path = "neutraldarkcrystall"; break;
			case buildingType.neutralwelllava:			path = "neutralwelllava"; break;
			case buildingType.neutralchains:			path = "neutralchains"; break;
			case buildingType.neutralreddragon:			path = "neutralreddragon"; break;
			case buildingType.neutralparents:			path = "neutralparents"; break;
			case buildingType.neutralmortess:			path = "neutralmortess"; break;
			case buildingType.neutralwagon:			path = "neutralwagon"; break;
			case buildingType.neutralwagonplace:			path = "neutralwagonplace"; break;
			case buildingType.neutralwagonempty:			path = "neutralwagonempty"; break;
				
			// Предметы (отдельный список)
			case buildingType.itemegg:					path = "itemegg"; break;
			case buildingType.itemhandle:				path = "itemhandle"; break;
			case buildingType.itemcrystall:				path = "itemcrystall"; break;
			case buildingType.itemposoh2:				path = "itemposoh2"; break;
			case buildingType.itemposoh3:				path = "itemposoh3"; break;
			case buildingType.itemposoh4:				path = "itemposoh4"; break;
			case buildingType.itemposoh5:				path = "itemposoh5"; break;
			case buildingType.blockerroots:				path = "blockerroots"; break;
			case buildingType.itemseed: 				path = "itemseed"; break;
			case buildingType.itemlava: 				path = "itemlava"; break;
			case buildingType.itempotion: 				path = "itempotion"; break;
			case buildingType.itemkey: 					path = "itemkey"; break;
			
			// Пугала
			case buildingType.neutralscarecrow: 		path = "neutralscarecrow"; break;
			case buildingType.itemscarecrowpumpkin: 	path = "itemscarecrowpumpkin"; break;
			case buildingType.itemscarecrowrag: 		path = "itemscarecrowrag"; break;
			case buildingType.itemscarecrowrake: 		path = "itemscarecrowrake"; break;
			
			// Разные фомы
			case buildingType.itemgrass:			path = "itemgrass"; break;	// трава волшебника	
			case buildingType.market:				path = "market"; break;	// рынок
			case buildingType.healerplace:			path = "healerplace"; break;	// место лекаря
			
			// Часть 2
			case buildingType.itemgoldleaf:			path = "itemgoldleaf"; break;
			case buildingType.itemluten:			path = "itemluten"; break;
			
			// Часть 3
			case buildingType.neutralanimal:		path = "neutralanimal"; break;
			case buildingType.neutralhuman:			path = "neutralhuman"; break;
			case buildingType.blockereviltreant:	path = "blockereviltreant"; break;
			
			// Часть 4
			case buildingType.neutralstalagmit:		path = "neutralstalagmit"; break;
			case buildingType.blockergnom:			path = "blockergnom"; break;
			case buildingType.blockergnomking:		path = "blockergnomking"; break;
			
			// Часть 5
			case buildingType.blockertroll:			path = "blockertroll"; break;
			case buildingType.itemhorn:				path = "itemhorn"; break;
			case buildingType.blockermole:			path = "blockermole"; break;
			case buildingType.itemglasses_g1:		path = "itemglasses_g1"; break;
			case buildingType.itemglasses_g2:		path = "itemglasses_g2"; break;
			case buildingType.itemglasses_op:		path = "itemglasses_op"; break;
			case buildingType.neutrallamp:			path = "neutrallamp"; break;
			
			// Часть 6
			case buildingType.neutralcatapult:		path = "neutralcatapult"; break;
			case buildingType.neutralstone:			path = "neutralstone"; break;
			case buildingType.neutralsnow:			path = "neutralsnow"; break;
			case buildingType.neutraljarovnya:		path = "neutraljarovnya"; break;
			case buildingType.neutralkotelok:		path = "neutralkotelok"; break;
			case buildingType.neutralyetihouse:		path = "neutralyetihouse"; break;
			case buildingType.neutralsnop:			path = "neutralsnop"; break;
			case buildingType.neutraltavern:		path = "neutraltavern"; break;
			case buildingType.neutralhangryogr:		path = "neutralhangryogr"; break;
			case buildingType.neutralstatue:		path = "neutralstatue"; break;
		
			// Часть 7
			case buildingType.blockerbigmonster:	path = "blockerbigmonster"; break;
			case buildingType.neutralyeti2:			path = "neutralyeti2"; break;
			case buildingType.neutralgate:			path = "neutralgate"; break;
			case buildingType.itemgatekey:			path = "itemgatekey"; break;
			
			// Часть 8
			case buildingType.neutraliceplato:		path = "neutraliceplato"; break;
			case buildingType.icegiant:		path = "icegiant"; break;
			
			// Сложенные в папку debug
			// Сс 1 по 3
			case buildingType.neutralbigweed:		path = "neutralbigweed"; break;
			case buildingType.neutralloza:		    path = "neutralloza"; break;
			case buildingType.neutralliana:		    path = "neutralliana"; break;
			
			
			// Сы 8 по 10
            case buildingType.neutraljunglealtar:	path = "neutraljunglealtar"; break;
			case buildingType.neutralcleanaltar:	path = "neutralcleanaltar"; break;
			case buildingType.neutralpromenad:		path = "neutralpromenad"; break;

			// Сы 11 по 13
            case buildingType.neutralsnail:	path = "neutralsnail"; break;
            case buildingType.neutralsnailplace:	path = "neutralsnailplace"; break;
			case buildingType.itemleaf:		path = "itemleaf"; break;

			//  Но 14    		
            case buildingType.neutraltotem:		path = "neutraltotem"; break;

			//  Но 15    		
            case buildingType.neutraldoor:		path = "neutraldoor"; break;

			//  Но 17    		
            case buildingType.neutralmushrooms:		path = "neutralmushrooms"; break;
            case buildingType.neutralflower:		path = "neutralflower"; break;

			//  Но 18    		
            case buildingType.neutralgate2:		path = "neutralgate2"; break;

			//  Но 26    		
            case buildingType.neutralsmalltreeant:		path = "neutralsmalltreeant"; break;

			//  Но 27    		
            case buildingType.neutrallianacage:		path = "neutrallianacage"; break;

            case buildingType.neutralleaf:		path = "neutralleaf"; break;

			//  Но 28    		
            case buildingType.neutraltreeanthand:		path = "neutraltreeanthand"; break;

			//  Но 30    		
            case buildingType.neutralpylon:		path = "neutralpylon"; break;
		}
		
		// Если не определен тип, то вернём пустой объект
		if(path == string.Empty) return null;
		
		// Загружаем префаб
		GameObject prefab = Resources.Load("Prefabs/Buildings/" + path, typeof(GameObject)) as GameObject;
		// Resources.Load returns null when nothing is stored under that path; for example
		// minelarge looks for Prefabs/Buildings/mine_large. In that case the method logs and
		// returns null before anything is instantiated, so the array is unchanged.
		if(!prefab)
		{
			Debug.Log("Этот объект еще не создан");
			return null;
		}
		
		// Инстанцируем
		Building building = (Instantiate(prefab) as GameObject).GetComponent<Building>();
		// Parenting to this controller puts the building in the controller's local space. Position
		// is zeroed and scale reset to one, so the caller has to move the returned building into
		// place itself.
		building.transform.parent =transform;
		building.transform.localPosition = new Vector3(0,0,0);
		building.transform.localScale = new Vector3(1, 1, 1);
		
		// Заносим в массив
		
		List<Building> A = new List<Building>(Buildings);
		A.Add(building);
		Buildings = A.ToArray();
		
		// Создаём для него иконку инвентаря
		iUI.instance.AddIcon(building);
		
		
		// Инициализируем экземпляр
		building.Initialize();
		
		// Добавление кружка если был запущен редактор
		if(EditorController.EditMode) AddCircle(building);
		
		// Возвращаем
		return building;
	}
	
	/// <summary>
	/// The one-argument overload always takes the animated path through AnimDestroy.
	/// </summary>
	public virtual void Delete(Building building)
	{
		Delete(building, false);
	}
	
	/// <summary>
	/// A null or already destroyed building returns at once; Unity's bool conversion treats a
	/// destroyed object as false. A building that is not in the array is still removed from the UI
	/// and destroyed, because List.Remove simply does nothing when it finds no match.
	/// </summary>
	public virtual void Delete(Building building, bool fast)
	{
		// Если building не определена, выходим
		if(!building) return;
		
		// Если это грифоново строение, то удаляем грифона
		if(building as Griffin || building as NeutralPit) UnitsController.instance.DelGryphon();
		
		// Удаляем из массива
		List<Building> A = new List<Building>(Buildings);
		// Only the first matching entry is removed. This happens before the UI and destroy steps,
		// so the final UpdateSelect walks only the remaining buildings, and the animated object is
		// already out of every search while it fades.
		A.Remove(building);
		Buildings = A.ToArray();
		
		// Если для удаляемого объекта открыта инфо панель, то закрываем её
		if( iUI.instance.IsInfoFor(building) ) iUI.instance.HideInfo();
		
		// Если выбранный объект удаляется, то снимаем выделение
		iUI.instance.DeselectIf(building);
		
		// Быстро удаляем, или анимировано
		if (fast) DestroyImmediate(building.gameObject); else StartCoroutine(AnimDestroy(building));
		
		// Обновляем выделение для оставшихся объектов
		UpdateSelect();
	}
	
	/// <summary>
	/// Coroutine started from Delete on this controller, so it stops if the controller is disabled
	/// or destroyed. The exact runtime type picks one of three paths: fire, level-1 gold chest, or
	/// everything else. Subclasses do not match the first two checks.
	/// </summary>
	public virtual IEnumerator AnimDestroy(Building b)
	{
		float tmr = 0;
		
		Building b2 = null;
		Building[] bb = null;
		
		// Это огонь. Тушим его
		if(typeof(BlockerFire) == b.GetType())
		{
			// Fire path: it puts out this fire and every BlockerFire2 whose ConnectedPoint is one
			// of the waypoints linked to this fire's point. This branch does not call Destroy on
			// the building itself.
			StartCoroutine( (b as BlockerFire).FireDown() );
			foreach(WayPoint wp in b.ConnectedPoint.ConnectedWayPoints)
			{
				bb = BuildingsController.instance.GetConnected(wp);
				foreach(Building temp in bb)
				{
					b2 = temp as Building;
					if(typeof(BlockerFire2) == b2.GetType()) StartCoroutine( (b2 as BlockerFire2).FireDown() );
				}
			}
		}
		// Спецэффект на сундук с золотой каплей. Пропадает через секунду
		else if(typeof(ItemGoldLeaf) == b.GetType() && b.Level == 1)
		{
			// Only an ItemGoldLeaf at Level 1 takes this path. The chest box and lid materials
			// fade together, and any other level of ItemGoldLeaf falls through to the generic fade
			// below. Reading .material gives each renderer its own material instance, so other
			// chests are unaffected.
			Material mat1 = b.transform.FindChild("Level1/golden_chest/golden_chest_box").GetComponent<MeshRenderer>().material;
			Material mat2 = b.transform.FindChild("Level1/golden_chest/golden_chest_cap").GetComponent<MeshRenderer>().material;
			
			// Alpha equals one minus the elapsed seconds. At 60 frames per second tmr is about 0.5
			// after 30 frames, giving alpha 0.5, and the loop ends on the first frame where tmr
			// reaches 1.
			while(tmr < 1)
			{
				tmr += Time.deltaTime;
				
				Color c1 = mat1.color;
				c1.a = 1 - tmr;
				mat1.color = c1;
				Color c2 = mat2.color;
				c2.a = 1 - tmr;
				mat2.color = c2;
				
				yield return null;
			}
						
			Destroy(b.gameObject);
		}
		// Обычные блокеры. Выкидывают энергию и проваливаются вниз
		else
		{
			// Само провалилось, значит и снег от этого сошёл с горы LoL
			Component[] nsnows = instance.GetComponentsInChildren(typeof(NeutralSnow));
			// Before fading, every NeutralSnow that shares one of the waypoints linked to this
			// building's point, has lavina set and has its Broken/snow child inactive starts its
			// avalanche animation. A snow object whose broken child is already active is skipped,
			// so it does not trigger twice.
			if(nsnows != null)
			{
				foreach(WayPoint wp in b.ConnectedPoint.ConnectedWayPoints)
				{
					bb = BuildingsController.instance.GetConnected(wp);
					foreach(Building temp in bb)
					{
						b2 = temp as Building;
						
						NeutralSnow nsnow = b2 as NeutralSnow;
						if(nsnow && nsnow.lavina && !nsnow.transform.FindChild("Broken/snow").active) StartCoroutine( nsnow.AnimLavina() );
					}
				}
			}
			
			// Деактивируем
			b.Deactivate();
			
			// Испускание энергии если удаляемый блокер был ресурсом
			if(b is IResource)
			{
				// Buildings that implement IResource spawn a burst at their waypoint, which gives
				// the pickup effect; the destroy call with a two-second delay removes it without a
				// coroutine.
				GameObject fx = Instantiate(fx_resource_pickup) as GameObject;
				fx.transform.position = b.ConnectedPoint.transform.position;
				(fx.GetComponent(typeof(ParticleSystem)) as ParticleSystem).Play();
				
				// Удаляем эффект спустя 2 секунды
				Destroy(fx, 2);
			}
			
			// Анимация уменьшения прозрачности до нуля
			
			//Теперь мы ищем скинмеш
			Component[] skms = b.transform.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
			// и пытаемся найти тексты tk2d
			Component[] sprites1 = b.transform.GetComponentsInChildren(typeof(tk2dSprite));
			// и пытаемся найти тексты standart
			Component[] sprites2 = b.transform.GetComponentsInChildren(typeof(SpriteRenderer));
			
			while(tmr < 1)
			{
				tmr += Time.deltaTime;
				
				// Only the first non-empty group is faded: skinned meshes first, then tk2d
				// sprites, then Unity SpriteRenderers. A building with both a skinned mesh and
				// sprites fades only the mesh, and its sprites vanish only when the object is
				// destroyed.
				if(skms.Length > 0)
				{
					foreach(SkinnedMeshRenderer skm in skms)
					{
						float alpha = (1 - tmr);
						Color c = skm.material.color;
						c.a = alpha;
						skm.material.color = c;
					}
				}
				else if(sprites1.Length > 0)
				{
					foreach(tk2dSprite skm in sprites1)
					{
						float alpha = (1 - tmr);
						Color c = skm.color;
						c.a = alpha;
						skm.color = c;
					}
				}
				else if(sprites2.Length > 0)
				{
					foreach(SpriteRenderer skm in sprites2)
					{
						float alpha = (1 - tmr);
						Color c = skm.color;
						c.a = alpha;
						skm.color = c;
					}
				}
				
				// Yields once per frame, so the fade follows Time.deltaTime; with timeScale at 0
				// tmr never grows and the loop never ends.
				yield return null;
			}
						
			Destroy(b.gameObject);	
		}
	}
	
	/// <summary>
	/// Returns the four-entry cost, indexed tree, food, crystall, water, for the building's next
	/// step, or null. Null comes back when Level is 3 or more, or when no branch below matches. For
	/// the core buildings the Economics table is indexed by Level + 1, so a Level 0 farm reads
	/// farm_cost[1].
	/// </summary>
	public virtual int[] GetBuildingCost(Building b)
	{
		// Возможно, здание уже максимально улучшено
		if(b.Level + 1 > 3)
		{
			Debug.Log("Вроде уже апнуто");
			return null;
		}
		
		// The chain is tested top to bottom, and the first match wins. Because as also matches
		// subclasses, and IBlocker is tested before every neutral and item type, any type that
		// implements IBlocker gets NeedToRemove even when a later branch names it. A TreeOfLife
		// with Lenta set costs nothing, {0,0,0,0}, and NeutralNest matches only as that exact type
		// at Level 0.
		int[] res = null;
		
		// Универсальное определение стоимости апгрейда
		if(b as MainBuilding) 			res = Economics.basebuilding_cost[b.Level + 1]; 					// Ратуша
		else if(b as Sawmill) 			res = Economics.sawmill_cost[b.Level + 1]; 							// Лесопилка
		else if(b as Farm) 				res = Economics.farm_cost[b.Level + 1]; 							// Ферма
		else if(b as Mine) 				res = Economics.mine_cost[b.Level + 1];  							// Шахтерия
		else if(b as Well) 				res = Economics.well_cost[b.Level + 1];  							// Колодец
		else if(b as TreeOfLife) 		res = ((b as TreeOfLife).Lenta ? new int[]{0,0,0,0} : Economics.treeoflife_cost);  // Дерево жизни или Лента
		else if(b as TreeOfLife_place) 	res = Economics.treeoflife_cost;  // Место для дерева жизни
		else if(b as Griffin) 			res = Economics.griffin_cost; 										// Грифон
		else if(b is IBlocker) 			res = (b as IBlocker).NeedToRemove(); 								// Блоки
		else if(b as NeutralPit) 		res = (b as NeutralPit).NeedToUpgrade(); 							// Проруха
		else if(b as NeutralZnahar) 	res = (b as NeutralZnahar).NeedToUpgrade();		 					// Дед знахарь
		else if(b as NeutralLighthouse) res = (b as NeutralLighthouse).NeedToUpgrade();		 				// Маяк
		else if(b as NeutralStickKeeper) res = (b as NeutralStickKeeper).NeedToPickup();		 			// Волхв с посохом
		else if(b as NeutralDruidsAltar1) res = (b as NeutralDruidsAltar).NeedToUpgrade();		 			// Алтарь первый
		else if(b as NeutralDruidsAltar2) res = (b as NeutralDruidsAltar).NeedToUpgrade();		 			// Алтарь второй
		else if(b as NeutralDruidsAltar3) res = (b as NeutralDruidsAltar).NeedToUpgrade();		 			// Алтарь третий
		else if(b as NeutralStoneGiant) res = (b as NeutralStoneGiant).NeedToUpgrade();		 				// Каменный великан
		else if(b as NeutralIceCube) res = (b as NeutralIceCube).NeedToUpgrade();		 					// Ледяной куб
		else if(b as NeutralHangryWolf) res = (b as NeutralHangryWolf).NeedToUpgrade();		 				// Волк
		else if(typeof(NeutralNest) == b.GetType() && b.Level == 0) 
			res = (b as NeutralNest).NeedToUpgrade();		 		// Гнездо
		else if(b as NeutralSnowball) res = (b as NeutralSnowball).NeedToUpgrade();		 					// Снегоград
		else if(b as NeutralMill) res = (b as NeutralMill).NeedToUpgrade();		 							// Мельница
		else if(b as NeutralAirBalloon) res = (b as NeutralAirBalloon).NeedToUpgrade();		 				// Аэростат
		else if(b as NeutralDam) res = (b as NeutralDam).NeedToUpgrade();		 							// Плотина
		else if(b as NeutralDam2) res = (b as NeutralDam2).NeedToUpgrade();		 							// Плотина
		else if(b as NeutralGeyser) res = (b as NeutralGeyser).NeedToUpgrade();		 						// Гейзер
		else if(b as NeutralIceWaterfall) res = (b as NeutralIceWaterfall).NeedToUpgrade();		 			// Ледяной водопад
		else if(b as NeutralPond) res = (b as NeutralPond).NeedToUpgrade();		 							// Пруд
		else if(b as NeutralRoots) res = (b as NeutralRoots).NeedToUpgrade();		 						// Корни
		else if(b as NeutralShip) res = (b as NeutralShip).NeedToUpgrade();		 							// Корабль
		else if(b as NeutralCitizen) res = (b as NeutralCitizen).NeedToUpgrade();		 					// Чудо девочка
		else if(b as NeutralOgr) res = (b as NeutralOgr).NeedToRemove();		 							// Огр
		else if(b as NeutralDarkCrystall) res = (b as NeutralDarkCrystall).NeedToUpgrade();		 			// Темный кристал
		else if(b as NeutralWellLava) res = (b as NeutralWellLava).NeedToUpgrade();		 					// Колодец лавы
		else if(b as NeutralChains) res = (b as NeutralChains).NeedToUpgrade();		 						// Цепи
		else if(b as NeutralRedDragon) res = (b as NeutralRedDragon).NeedToUpgrade();		 				// Красный дракон	
		else if(b as NeutralParents) res = (b as NeutralParents).NeedToUpgrade();		 					// Родители	
		else if(b as NeutralMortess) res = (b as NeutralMortess).NeedToUpgrade();		 					// Мортесс	
		else if(b as ItemEgg) res = (b as ItemEgg).NeedToUpgrade();		 									// Яйцо драконье
		else if(b as ItemHandle) res = (b as ItemHandle).NeedToUpgrade();		 							// Ручка от калитки	
		else if(b as ItemCrystall) res = (b as ItemCrystall).NeedToUpgrade();		 						// Лунный кристалл	
		else if(b as ItemPosoh2) res = (b as ItemPosoh2).NeedToUpgrade();		 							// Части посоха 2 уровня
		else if(b as ItemPosoh3) res = (b as ItemPosoh3).NeedToUpgrade();		 							// Части посоха 3 уровня
		else if(b as ItemPosoh4) res = (b as ItemPosoh4).NeedToUpgrade();		 							// Части посоха 4 уровня
		else if(b as ItemPosoh5) res = (b as ItemPosoh5).NeedToUpgrade();		 							// Части посоха 5 уровня
		else if(b as ItemSeed) res = (b as ItemSeed).NeedToUpgrade();		 								// Семя
		else if(b as ItemLava) res = (b as ItemLava).NeedToUpgrade();		 								// Лава
		else if(b as ItemPotion) res = (b as ItemPotion).NeedToUpgrade();		 							// Любовное зелье	
		else if(b as ItemKey) res = (b as ItemKey).NeedToUpgrade();			 								// Ключик	
		else if(b as Item_Scarecrow_Pumpkin) res = (b as Item_Scarecrow_Pumpkin).NeedToUpgrade();		    // Пугало тыква
		else if(b as Item_Scarecrow_Rag) res = (b as Item_Scarecrow_Rag).NeedToUpgrade();		    		// Пугало большая тряпка
		else if(b as Item_Scarecrow_Rake) res = (b as Item_Scarecrow_Rake).NeedToUpgrade();		    		// Пугало граблей
		else if(b as NeutralScarecrow) res = (b as NeutralScarecrow).NeedToUpgrade();		    			// Пугало
		else if(b as ItemGoldLeaf) res = (b as ItemGoldLeaf).NeedToUpgrade();		    					// Сундук с золотой каплей
		else if(b as ItemGrass) res = (b as ItemGrass).NeedToUpgrade();		    							// Трава
		else if(b as Market) res = (b as Market).NeedToExchange();		    							    // Рынок
		else if(b as HealerPlace) res = (b as HealerPlace).NeedToRemove();		    							// Место лекаря
		else if(b as NeutralStalagmit) res = (b as NeutralStalagmit).NeedToUpgrade();		    				// Сталагмит
		else if(b as ItemLuten) res = (b as ItemLuten).NeedToUpgrade();		    							// Лютен
		else if(b as ItemHorn) res = (b as ItemHorn).NeedToUpgrade();		    							// Рог гоблина
		else if(b as BlockerMole) res = (b as BlockerMole).NeedToUpgrade();		    						// Шахта кротов
		else if(b as ItemGlasses_g1) res = (b as ItemGlasses_g1).NeedToUpgrade();		    				// Очки гномов сатира
		else if(b as ItemGlasses_g2) res = (b as ItemGlasses_g2).NeedToUpgrade();		    				// Очки гномов мима
		else if(b as ItemGlasses_op) res = (b as ItemGlasses_op).NeedToUpgrade();		    				// Очки гномов акробата
		else if(b as NeutralLamp) res = (b as NeutralLamp).NeedToUpgrade();		    						// Фонарь лампа
		else if(b as NeutralWagon) res = (b as NeutralWagon).NeedToUpgrade();	    	// Вагонетка
		else if(b as NeutralWagonPlace) res = (b as NeutralWagonPlace).NeedToUpgrade();	    				// Вагонетка место
		else if(b as NeutralWagonEmpty) res = (b as NeutralWagonEmpty).NeedToUpgrade();	    				// Вагонетка свалка
		else if(b as NeutralCatapult) res = (b as NeutralCatapult).NeedToUpgrade();		    				// Катапульта
		else if(b as NeutralStone) res = (b as NeutralStone).NeedToUpgrade();		    					// Камень для грифона
		else if(b as NeutralSnow) res = (b as NeutralSnow).NeedToUpgrade();		    						// Снежное скопление
		else if(b as NeutralJarovnya) res = (b as NeutralJarovnya).NeedToUpgrade();		    				// Ярование
		else if(b as NeutralKotelok) res = (b as NeutralKotelok).NeedToUpgrade();		    				// Котелок с супом для огра
		else if(b as NeutralSnop) res = (b as NeutralSnop).NeedToUpgrade();		    						// Сноп
		else if(b as NeutralTavern) res = (b as NeutralTavern).NeedToUpgrade();		    					// Таверна
		else if(b as NeutralYetiHouse) res = (b as NeutralYetiHouse).NeedToUpgrade();		    			// Дом йети
		else if(b as NeutralHangryOgr) res = (b as NeutralHangryOgr).NeedToUpgrade();		    			// Голодный огр
		else if(b as NeutralStatue) res = (b as NeutralStatue).NeedToUpgrade();		    					// Статуя
		else if(b as BlockerBigMonster) res = (b as BlockerBigMonster).NeedToRemove();		    			// Прохождение через болото
		else if(b as NeutralYeti2) res = (b as NeutralYeti2).NeedToUpgrade();		    					// Йети 2 ступени
		else if(b as NeutralGate) res = (b as NeutralGate).NeedToUpgrade();		    						// Ворота
		else if(b as ItemGateKey) res = (b as ItemGateKey).NeedToUpgrade();		    						// Ключ от ворот
		else if(b as NeutralIcePlato) res = (b as NeutralIcePlato).NeedToUpgrade();		    				// Ледяное плато
		else if(b as NeutralBigWeed) res = (b as NeutralBigWeed).NeedToUpgrade();		    				// Трава до самого горизонта
		else if(b as NeutralLoza) res = (b as NeutralLoza).NeedToUpgrade();		    						// Троповая лоза
		else if(b as NeutralLiana) res = (b as NeutralLiana).NeedToUpgrade();		    					// Лиана
		else if(b as NeutralJungleAltar) res = (b as NeutralJungleAltar).NeedToUpgrade();		    		// Алтарь джунгли
		else if(b as NeutralCleanAltar) res = (b as NeutralCleanAltar).NeedToUpgrade();		    			// Алтарь очищения
		else if(b as NeutralPromenad) res = (b as NeutralPromenad).NeedToUpgrade();		    				// Променад
		else if(b as NeutralSnail) res = (b as NeutralSnail).NeedToUpgrade();		    					// Улитка
		else if(b as NeutralSnailPlace) res = (b as NeutralSnailPlace).NeedToUpgrade();		    			// Место улитки
		else if(b as Item_Leaf) res = (b as Item_Leaf).NeedToUpgrade();		    							// Драконий лист
		else if(b as NeutralTotem) res = (b as NeutralTotem).NeedToUpgrade();		    					// Тотем
		else if(b as NeutralDoor) res = (b as NeutralDoor).NeedToUpgrade();		    						// Дверь
		else if(b as NeutralMushrooms) res = (b as NeutralMushrooms).NeedToUpgrade();		    			// Грибная поляна
		else if(b as NeutralFlower) res = (b as NeutralFlower).NeedToUpgrade();		    			        // Зацветшие
		else if(b as NeutralGate2) res = (b as NeutralGate2).NeedToUpgrade();		    			        // Замок
		else if(b as NeutralSmallTreeAnt) res = (b as NeutralSmallTreeAnt).NeedToUpgrade();		        // Муравейник
		else if(b as NeutralLianaCage) res = (b as NeutralLianaCage).NeedToUpgrade();		                // Лиана с бомбочкой
		else if(b as NeutralLeaf) res = (b as NeutralLeaf).NeedToUpgrade();		                            // Драконий листок
		else if(b as NeutralTreeAntHand) res = (b as NeutralTreeAntHand).NeedToUpgrade();		            // Путь муравья
		else if(b as NeutralPylon) res = (b as NeutralPylon).NeedToUpgrade();		                        // Волчий пилон
		
		// Если ничего не подошло, то вернётся null
		return res;
	}
	
	/// <summary>
	/// Checks all four resources against the cost. The level test comes before GetBuildingCost, so
	/// a maxed building returns false without that method's log line. A null cost, which means the
	/// type is not described, also gives false.
	/// </summary>
	public virtual bool IsEnoughResourcesForUpgrade(Building b)
	{
		LevelController L = LevelController.instance;
		
		// Если нельзя апнуть, то false
		if(b.Level + 1 > 3) return false;

		// Получаем стоимость апгрейда или разрушения			
		int[] cost = GetBuildingCost(b);
		if(cost == null) 
		{
			Debug.Log("Здание не описано");
			return false;
		}
		
		// Проверяемся
		bool result =		L.treeResource >= cost[0];
		// Each comparison runs only while every earlier one has passed. With cost {10,5,0,0}, 12
		// tree and 3 food, the tree test passes, the food test fails, and crystall and water are
		// never read. The cost array must have at least four entries.
		if(result) {result =L.foodResource >= cost[1];}
		if(result) {result =L.crystallResource >= cost[2];}
		if(result) {result =L.waterResource >= cost[3];}
		
		// Вернем результат
		return result;
	}
	
	/// <summary>
	/// Returns the surplus of each resource after paying r, in the order tree, food, crystall,
	/// water, with negative entries marking a shortfall. For example, 8 tree against r[0] = 10
	/// gives -2. The caller's array is not modified, and r must hold at least four entries.
	/// </summary>
	public virtual int[] Diff(int[] r)
	{
		LevelController L = LevelController.instance;
		
		int[] res = new int[]{0,0,0,0};
		res[0] = L.treeResource - r[0];
		res[1] = L.foodResource - r[1];
		res[2] = L.crystallResource - r[2];
		res[3] = L.waterResource - r[3];
		
		return res;
	}
	
	/// <summary>
	/// Silently does nothing when resources are short. Otherwise the cost is looked up a second
	/// time and passed to LevelController.DelResources, so the deducted amounts are whatever
	/// GetBuildingCost returns at that moment.
	/// </summary>
	public virtual void TakeResourcesForUpgrade(Building b)
	{
		// Проверяем есть ли достаточно ресурсов
		if(!IsEnoughResourcesForUpgrade(b)) return;
		
		// Отнимаем
		LevelController.instance.DelResources( GetBuildingCost(b) );
	}
	
	/// <summary>
	/// Decides whether the healer unit acts on this building. All tests compare exact runtime
	/// types, unlike GetBuildingCost's as casts, so a subclass never matches, and each test runs
	/// only while every earlier one has failed.
	/// </summary>
	public virtual bool ForHealer(Building building)
	{
		// Used as a bool: NeutralLoza and NeutralLiana belong to the healer only while a healer
		// unit exists, and ForAerin checks the same condition negated. NeutralBigWeed, by
		// contrast, returns true here whether or not a healer exists.
		Healer H = UnitsController.instance.MyHealer;
		
		// Роща монстров, атакующая венера
		bool res = (typeof(BlockerMonster) == building.GetType() && (building as BlockerMonster).CurrentMonsterType == BlockerMonster.MonsterType.Venus);
		// Трава лекаря
		if(!res) res = (typeof(ItemGrass) == building.GetType());
		// Уровень первый надо убирать
		if(!res) {res = (typeof(BlockerAnimal) == building.GetType() && building.Level == 0);}
		// рост цветка
		if(!res) res = (typeof(NeutralBigWeed) == building.GetType());	
		// loza
		if(!res) {res = (typeof(NeutralLoza) == building.GetType()) && H; if(res) {res = building.Level < 3;}}
		// liana
		if(!res) {res = (typeof(NeutralLiana) == building.GetType()) && H;}
		// Тотем лекаря
		if(!res)
		{
			// Totems are split by totemType: Healer here, Griffin in ForGryphon, Worker in
			// ForWorker and Aerin in ForAerin.
			res = (typeof(NeutralTotem) == building.GetType()) && (building as NeutralTotem).totemType == NeutralTotem.TotemType.Healer;
		}
		
		return res;
	}
	
	/// <summary>
	/// BlockerMonster splits with ForHealer: the Venus monster type goes to the healer and every
	/// other monster type comes here. NeutralOgr, NeutralRedDragon, BlockerBigMonster and griffin
	/// totems also return true.
	/// </summary>
	public virtual bool ForGryphon(Building building)
	{
		// Роща монстров, атакующая венера
		bool res = (typeof(BlockerMonster) == building.GetType() && !((building as BlockerMonster).CurrentMonsterType == BlockerMonster.MonsterType.Venus));
		// Туча
		if(!res) res = (typeof(NeutralOgr) == building.GetType());
		// Дракончик
		if(!res) res = (typeof(NeutralRedDragon) == building.GetType());
		// Блокер большого монстра
		if(!res) res = (typeof(BlockerBigMonster) == building.GetType());
		// Тотем ирбиса
		if(!res)
		{
			res = (typeof(NeutralTotem) == building.GetType()) && (building as NeutralTotem).totemType == NeutralTotem.TotemType.Griffin;
		}
		
		return res;
	}
	
	/// <summary>
	/// Workers take core buildings only below LevelMax, every plain resource and blocker type
	/// listed, and several neutral objects only at particular levels. NeutralLighthouse below 2,
	/// NeutralParents at 0, NeutralPit at 0, TreeOfLife at 0 without Lenta, NeutralSnop at 0 and
	/// NeutralCitizen at 1 belong to workers. Their other levels are handled in ForAerin.
	/// </summary>
	public virtual bool ForWorker(Building building)
	{
		// Ратуша
		bool res = (typeof(MainBuilding) == building.GetType()) && (building.Level < building.LevelMax);
		// Лесопилка
		if(!res) {res = (typeof(Sawmill) == building.GetType()) && (building.Level < building.LevelMax);}
		// Ферма
		if(!res) {res = (typeof(Farm) == building.GetType()) && (building.Level < building.LevelMax);}
		// Шахта
		if(!res) {res = (typeof(Mine) == building.GetType()) && (building.Level < building.LevelMax);}
		// Колодец
		if(!res) {res = (typeof(Well) == building.GetType()) && (building.Level < building.LevelMax);}
		// Склад
		if(!res) res = (typeof(Warehouse) == building.GetType());
		// Места для грифона
		if(!res) res = (typeof(FishingPlace) == building.GetType());
		// Большая Шахта
		if(!res) res = (typeof(MineLarge) == building.GetType());
		// Водонапорная башня
		if(!res) res = (typeof(WaterTower) == building.GetType());
		// Дерево жизни
		if(!res) {res = (typeof(TreeOfLife) == building.GetType()) && building.Level == 0; if(res) {res = !(building as TreeOfLife).Lenta;}}
		// Вода
		if(!res) {res = (typeof(RWater) == building.GetType());}
		// Еда
		if(!res) {res = (typeof(RFood) == building.GetType());}
		// Кристалл
		if(!res) {res = (typeof(RCrystall) == building.GetType());}
		// Дерево
		if(!res) {res = (typeof(RTree) == building.GetType());}
		// Восполняемый ресурс
		if(!res) {res = (typeof(Renewable) == building.GetType());}
		// Грифон
		if(!res) {res = (typeof(Griffin) == building.GetType()) && building.Level == 0;}
		// Камни
		if(!res) res = (typeof(BlockerStone) == building.GetType());
		// Ямы
		if(!res) res = (typeof(BlockerPit) == building.GetType());
		// Болота
		if(!res) res = (typeof(BlockerMarsh) == building.GetType());
		// Огонь
		if(!res) res = (typeof(BlockerFire) == building.GetType());
		// Сухостой
		if(!res) res = (typeof(BlockerBulkStone) == building.GetType());
		// Сухие палки
		if(!res) res = (typeof(BlockerBulkSticks) == building.GetType());
		// Глыба
		if(!res) res = (typeof(BlockerBigStone) == building.GetType());
		// Валун
		if(!res) res = (typeof(BlockerBigStone2) == building.GetType());
		// Кристалл
		if(!res) res = (typeof(BlockerBigCrystall) == building.GetType());
		// Плотины
		if(!res) {res = (typeof(NeutralDam) == building.GetType() && building.Level < 3);}
		// Both dam types stay worker jobs only while Level is below 3.
		if(!res) {res = (typeof(NeutralDam2) == building.GetType() && building.Level < 3);}
		// Алтарь друида
		if(!res) 
			{res = (typeof(NeutralDruidsAltar) == building.GetType() && building.Level == 0);}
		// The base NeutralDruidsAltar counts only at Level 0, while the three numbered altar types
		// count at any level.
		if(!res) {res = (typeof(NeutralDruidsAltar1) == building.GetType());}
		if(!res) {res = (typeof(NeutralDruidsAltar2) == building.GetType());}
		if(!res) {res = (typeof(NeutralDruidsAltar3) == building.GetType());}
		// Маяк
		if(!res) {res = (typeof(NeutralLighthouse) == building.GetType()) && building.Level < 2;}
		// Мост
		if(!res) {res = (typeof(BlockerBridge) == building.GetType()) && building.Level == 0;}	
		// Старые родители (знахарь3)
		if(!res) {res = (typeof(NeutralParents) == building.GetType()) && building.Level == 0;}
		// Древний портал
		if(!res) {res = (typeof(NeutralPit) == building.GetType()) && building.Level == 0;}
		// Рынок
		if(!res) res = (typeof(Market) == building.GetType());
		// Место лекаря
		if(!res) {res = (typeof(HealerPlace) == building.GetType()) && building.Level == 0;}	
		// Девушка
		if(!res) {res = (typeof(NeutralCitizen) == building.GetType()) && building.Level == 1;}
		// Только пустой вагон
		if(!res) {res = (typeof(NeutralWagonEmpty) == building.GetType()) && building.Level < 3;}
		// Только снег с дерева
		if(!res) {res = (typeof(NeutralSnow) == building.GetType()) && building.Level == 0;}
		// Сноп
		if(!res) {res = (typeof(NeutralSnop) == building.GetType()) && building.Level == 0;}
		// Дом йети
		if(!res) {res = (typeof(NeutralYetiHouse) == building.GetType()) && building.Level == 0;}	
		// Статуя
		if(!res) {res = (typeof(NeutralStatue) == building.GetType()) && building.Level == 0;}	
		// Променад
		if(!res) {res = (typeof(NeutralPromenad) == building.GetType()) && building.Level == 0;}
		// Тотем
		if(!res)
		{
			res = (typeof(NeutralTotem) == building.GetType()) && (building as NeutralTotem).totemType == NeutralTotem.TotemType.Worker;
		}
		
		return res;
	}
	
	/// <summary>
	/// Covers the Aerin unit's jobs, often the level a worker does not take: NeutralPit at Level 1,
	/// Lighthouse at 2, Parents at 1 or 2, and Lenta trees. ItemLava counts while its picked count
	/// is under 3. NeutralJarovnya counts only while Inventory.instance.Get for the fakel entry is
	/// false.
	/// </summary>
	public virtual bool ForAerin(Building building)
	{
		// Without a healer unit, NeutralBigWeed, NeutralLoza below Level 3 and NeutralLiana fall
		// to Aerin; with a healer, ForHealer takes them instead.
		Healer H = UnitsController.instance.MyHealer;
		
		// Место иссохшего дерева
		bool res = (typeof(TreeOfLife_place) == building.GetType()) && building.Level == 0;
		// Иссохшее дерево
		if(!res) {res = (typeof(TreeOfLife) == building.GetType()) && building.Level == 0;if(res) {res = (building as TreeOfLife).Lenta;}}
		// Пещера
		if(!res) {res = (typeof(NeutralPit) == building.GetType()) && building.Level == 1;}
		// Знахарь
		if(!res) {res = (typeof(NeutralZnahar) == building.GetType()) && building.Level == 0;}

		// гнездо
		if(!res) {res = (typeof(NeutralNest) == building.GetType()) && building.Level < 4;}
		// Каменный великан		
		if(!res) {res = (typeof(NeutralStoneGiant) == building.GetType()) && building.Level == 0;}
		// Блок муравья
		if(!res) {res = (typeof(BlockerAnt) == building.GetType());}
		// Блок короля призраков
		if(!res) {res = (typeof(BlockerGhostKing) == building.GetType());}
		// Аэростат
		if(!res) {res = (typeof(NeutralAirBalloon) == building.GetType()) && building.Level == 0;}
		// Корабль
		if(!res) {res = (typeof(NeutralShip) == building.GetType()) && building.Level == 0;}
		// Посох
		if(!res) {res = (typeof(NeutralStickKeeper) == building.GetType()) && building.Level == 0;}
		// Пруд
		if(!res) {res = (typeof(NeutralPond) == building.GetType()) && building.Level < 3;}
		// Лед
		if(!res) {res = (typeof(NeutralIceCube) == building.GetType());}
		// Волк
		if(!res) {res = (typeof(NeutralHangryWolf) == building.GetType()) && building.Level == 0;}
		// Снегоград
		if(!res) {res = (typeof(NeutralSnowball) == building.GetType());}
		// Мельница
		if(!res) {res = (typeof(NeutralMill) == building.GetType());}
		// Ледяной водопад
		if(!res) {res = (typeof(NeutralIceWaterfall) == building.GetType());}
		// Гейзер
		if(!res) {res = (typeof(NeutralGeyser) == building.GetType()) && building.Level == 0;}
		// Корни
		if(!res) {res = (typeof(NeutralRoots) == building.GetType());}
		// Темный кристалл
		if(!res) {res = (typeof(NeutralDarkCrystall) == building.GetType());}
		// Колодец лавы
		if(!res) {res = (typeof(NeutralWellLava) == building.GetType()) && building.Level < 3;}
		// Цепи
		if(!res) {res = (typeof(NeutralChains) == building.GetType()) && building.Level == 0;}
		// Родители старые
		if(!res) {res = (typeof(NeutralParents) == building.GetType()) && building.Level > 0 && building.Level < 3;}
		// mortess
		if(!res) {res = (typeof(NeutralMortess) == building.GetType()) && building.Level == 1;}
		// Яйцо
		if(!res) {res = (typeof(ItemEgg) == building.GetType());}	
		// Ручка от калитки
		if(!res) {res = (typeof(ItemHandle) == building.GetType());}	
		// Лунный кристалл
		if(!res) {res = (typeof(ItemCrystall) == building.GetType()) && building.Level == 0;}	
		// Части посоха
		if(!res) {res = (typeof(ItemPosoh2) == building.GetType());}	
		// The four staff part types count at any level.
		if(!res) {res = (typeof(ItemPosoh3) == building.GetType());}	
		if(!res) {res = (typeof(ItemPosoh4) == building.GetType());}	
		if(!res) {res = (typeof(ItemPosoh5) == building.GetType());}	
		// Семя
		if(!res) {res = (typeof(ItemSeed) == building.GetType());}	
		// Лава
		if(!res) {res = (typeof(ItemLava) == building.GetType()) && ((building as ItemLava).picked < 3);}	
		// Порошок	
		if(!res) {res = (typeof(ItemPotion) == building.GetType());}	
		// Маяк
		if(!res) {res = (typeof(NeutralLighthouse) == building.GetType()) && building.Level == 2;}	
		// Ключик
		if(!res) {res = (typeof(ItemKey) == building.GetType());}	
		// Эвил дрэвниш
		if(!res) {res = (typeof(BlockerEvilTreant) == building.GetType());}	
		// Пугало тыква
		if(!res) {res = (typeof(Item_Scarecrow_Pumpkin) == building.GetType());}	
		// Пугало большая тряпка
		if(!res) {res = (typeof(Item_Scarecrow_Rag) == building.GetType());}	
		// Пугало граблей
		if(!res) {res = (typeof(Item_Scarecrow_Rake) == building.GetType());}	
		// Сундук с золотой каплей
		if(!res) {res = (typeof(ItemGoldLeaf) == building.GetType());}	
		// Сундук с лютеном
		if(!res) {res = (typeof(ItemLuten) == building.GetType());}	
		// Чудо девочка
		if(!res) {res = (typeof(NeutralCitizen) == building.GetType()) && (building.Level == 0);}	
		// Корни
		if(!res) {res = (typeof(BlockerRoots) == building.GetType()) && building.Level == 0;}	
		// Пугало
		if(!res) {res = (typeof(NeutralScarecrow) == building.GetType()) && building.Level == 0;}	
		// Сталагмит
		if(!res) {res = (typeof(NeutralStalagmit) == building.GetType());}	
		// гном
		if(!res) {res = (typeof(BlockerGnom) == building.GetType());}	
		// Гном-король
		if(!res) {res = (typeof(BlockerGnomKing) == building.GetType());}	
		// Рог гоблина
		if(!res) {res = (typeof(ItemHorn) == building.GetType()) && building.Level == 0;}	
		// Шахта кротов
		if(!res) {res = (typeof(BlockerMole) == building.GetType());}	
		// Очки гномов
		if(!res) {res = (typeof(ItemGlasses_g1) == building.GetType());}	
		if(!res) {res = (typeof(ItemGlasses_g2) == building.GetType());}	
		if(!res) {res = (typeof(ItemGlasses_op) == building.GetType());}	
		// NeutralLamp counts only at Level 0, unlike the three glasses types above it, which count
		// at any level.
		if(!res) {res = (typeof(NeutralLamp) == building.GetType()) && building.Level == 0;}	
		// Катапульта
		if(!res) {res = (typeof(NeutralCatapult) == building.GetType()) && (building.Level == 0);}	
		// Камень для грифона
		if(!res) {res = (typeof(NeutralStone) == building.GetType()) && building.Level == 0;}	
		// Яровня
		if(!res) {res = (typeof(NeutralJarovnya) == building.GetType()) && (!Inventory.instance.Get("fakel"));}	
		// Котелок для ога
		if(!res) {res = (typeof(NeutralKotelok) == building.GetType()) && (building.Level == 0);}	
		// Таверна 
		if(!res) {res = (typeof(NeutralTavern) == building.GetType());}	
		// Сноп соломы
		if(!res) {res = (typeof(NeutralSnop) == building.GetType()) && (building.Level == 1);}	
		// Голодный огр
		if(!res) {res = (typeof(NeutralHangryOgr) == building.GetType()) && (building.Level == 0);}	
		// Йети
		if(!res) {res = (typeof(NeutralYeti) == building.GetType());}
		// Йети
		if(!res) {res = (typeof(NeutralYeti2) == building.GetType()) && (building.Level < 2);}
		// Ворота
		if(!res) {res = (typeof(NeutralGate) == building.GetType()) && (building.Level == 0);}
		// Ключ от ворот
		if(!res) {res = (typeof(ItemGateKey) == building.GetType());}
		// Ледяное плато
		if(!res) {res = (typeof(NeutralIcePlato) == building.GetType()) && (building.Level == 0);}
		// Волшебная трава
		if(!res) {res = (typeof(NeutralBigWeed) == building.GetType()) && !H;}
		// Лоза
		if(!res) {res = (typeof(NeutralLoza) == building.GetType()) && !H && (building.Level < 3);}
		// Лиана
		if(!res) {res = (typeof(NeutralLiana) == building.GetType()) && !H;}
		// Алтарь джунгли
		if(!res) {res = (typeof(NeutralJungleAltar) == building.GetType()) && building.Level == 0;}
		// Алтарь очищения
		if(!res) {res = (typeof(NeutralCleanAltar) == building.GetType()) && building.Level == 0;}
		// Драконье листо для улитки
		if(!res) {res = (typeof(Item_Leaf) == building.GetType());}
		// Место улитки
		if(!res) {res = (typeof(NeutralSnailPlace) == building.GetType()) && building.Level == 0;}
		// Улитка
		if(!res) {res = (typeof(NeutralSnail) == building.GetType()) && building.Level == 0;}
		// Тотем ирбиса
		if(!res)
		{
			// Aerin takes totems whose totemType is Aerin; other totem types fail here and fall
			// through to the door, mushroom and later checks.
			res = (typeof(NeutralTotem) == building.GetType()) && (building as NeutralTotem).totemType == NeutralTotem.TotemType.Aerin;
		}
		// Дверь
		if(!res) {res = (typeof(NeutralDoor) == building.GetType()) && (building.Level == 0);}	
		// Грибная поляна
		if(!res) {res = (typeof(NeutralMushrooms) == building.GetType());}
		// Зацветший
		if(!res) {res = (typeof(NeutralFlower) == building.GetType()) && (building.Level == 0);}	
		// Замок
		if(!res) {res = (typeof(NeutralGate2) == building.GetType()) && (building.Level < 3);}
		// Муравейник
		if(!res) {res = (typeof(NeutralSmallTreeAnt) == building.GetType());}	
		// Лиана с бомбочкой
		if(!res) {res = (typeof(NeutralLianaCage) == building.GetType()) && building.Level < 3;}	
		// Драконий листок
		if(!res) {res = (typeof(NeutralLeaf) == building.GetType()) && building.Level < 3;}	
		// Пусть муравья
		if(!res) {res = (typeof(NeutralTreeAntHand) == building.GetType());} 
		// Волчий пилон
		if(!res) {res = (typeof(NeutralPylon) == building.GetType()) && building.Level < 2;} 

		// Результат
		return res;
	}
	
	/// <summary>
	/// Linear scan returning every building whose ConnectedPoint is exactly wp, in array order. A
	/// null or destroyed waypoint gives an empty array rather than null, so callers can foreach
	/// over the result without checking.
	/// </summary>
	public virtual Building[] GetConnected(WayPoint wp)
	{
		// Защита от критических ошибок
		if(!wp) return new Building[]{};
		
		List<Building> res = new List<Building>();
		
		foreach(Building building in Buildings)
		{
			// Если точка одна и та же, то...
			if(building.ConnectedPoint == wp) res.Add(building);
		}
		
		// Возвращаем результат
		return res.ToArray();
	}
	
	/// <summary>
	/// Pulses the highlight sprites of every source of resource n and flashes the matching panel
	/// icon for one second. n must be 0 to 3 for tree, food, crystall and water; any other value
	/// throws on the arrays.
	/// </summary>
	public virtual IEnumerator HighlightResource(int n)
	{
		// The two arrays share an index, and n is also compared directly with
		// Renewable.GetResourceType, so all three orderings must agree.
		Type[] res = new Type[]{typeof(RTree), typeof(RFood), typeof(RCrystall), typeof(RWater)};
		string[] strres = new string[]{"tree", "food", "crystall", "water"};
		
		List<tk2dSprite> L = new List<tk2dSprite>();
		foreach(Building building in Buildings)
		{
			// Matches the exact resource type and expects an img_level0/hl child with a
			// tk2dSprite; a prefab without that child makes FindChild return null and this line
			// throws.
			if(building.GetType() == res[n]) L.Add( building.transform.FindChild("img_level0/hl").GetComponent(typeof(tk2dSprite)) as tk2dSprite );
			else
			{
				Renewable R = building as Renewable;
				
				// A Renewable is included only when it yields resource n and ResourceAvailable is
				// true at the start; buildings added during the pulse are not picked up.
				if(R && R.GetResourceType() == n && R.ResourceAvailable()) L.Add( R.transform.FindChild("Worked/hl").GetComponent(typeof(tk2dSprite)) as tk2dSprite );
			}
		}
		
		// The resource counter text turns red for the duration of the pulse and is set back to
		// white at the end.
		tk2dSprite res_img = iUI.instance.transform.FindChild("root/resources_panel/back/" + strres[n]).GetComponent(typeof(tk2dSprite)) as tk2dSprite;
		(res_img.transform.GetChild(0).GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).color = Color.red;
		
		
		float tmr = 0;
		// tmr grows three times faster than real time, so reaching 3 takes about one second.
		while(tmr < 3)
		{
			tmr += Time.deltaTime * 3;
			foreach(tk2dSprite spr in L)
			{
				// Because the argument is π times tmr, alpha completes three full pulses over the
				// second. For example, tmr 0.5 gives alpha 1, tmr 1 gives 0 and tmr 1.5 gives 1
				// again.
				float alpha = Mathf.Abs(Mathf.Sin(tmr * 3.1415927f));
				Color c = spr.color;
				c.a = alpha;	
				spr.color = c;
			}
			
			// Scale swings between 0.8 and 1.2: tmr 0.5 gives 1.2 and tmr 1.5 gives 0.8, so the
			// icon grows and shrinks in turn.
			float scale = 1 +  Mathf.Sin(tmr * 3.1415927f) * 0.2f;
			res_img.scale = new Vector3(scale, scale, 1);
			
			yield return null;
		}
		// After the loop, the icon scale returns to exactly 1 and every collected highlight
		// becomes fully transparent, because the last frame's tmr overshoots 3 and would otherwise
		// leave a small leftover value.
		res_img.scale = new Vector3(1, 1, 1);
		
		foreach(tk2dSprite spr in L)
		{
			int alpha = 0;
			Color c = spr.color;
			c.a = alpha;	
			spr.color = c;
		}
		
		(res_img.transform.GetChild(0).GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh).color = Color.white;
	}
	
	
	/// <summary>
	/// Adds or removes the editor circle on every building. While the editor is on, a killed
	/// NeutralRedDragon shows its ModelHolder and an ItemLava shows its Worked/img child, so these
	/// stay visible for placing; switching the editor off hides them again.
	/// </summary>
	public virtual void EnableEditor(bool enable)
	{
		foreach(Building building in Buildings)
		{
			if(enable) AddCircle(building); else DeleteCircle(building);
			if(typeof(NeutralRedDragon) == building.GetType())
			{
				NeutralRedDragon res = building as NeutralRedDragon;
				if( enable && res.IsKilled) res.transform.FindChild("ModelHolder").active = true;
				else if(!enable && res.IsKilled) res.transform.FindChild("ModelHolder").active = false;
			}
			else if(typeof(ItemLava) == building.GetType()) building.transform.FindChild("Worked/img").active = enable;
		}
	}
	
	/// <summary>
	/// Each call creates at most one circle per building: a child already named circle stops it.
	/// The circle sits two units toward negative z from the building's Anchor, so it draws in front
	/// of the building.
	/// </summary>
	public virtual void AddCircle(Building building)
	{
		if(!building) return;
		
		if(building.transform.FindChild("circle")) return;
		
		GameObject prf= Resources.Load("Prefabs/Editor/circle", typeof(GameObject)) as GameObject;
		
		GameObject obj = Instantiate(prf) as GameObject;
		
		obj.name = "circle";
		obj.transform.parent = building.transform;
		obj.transform.localPosition = new Vector3(0, 0, -2) + building.Anchor;
	}
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so an AddCircle later in the same frame still
	/// finds the old child and adds nothing.
	/// </summary>
	public virtual void DeleteCircle(Building building)
	{
		if(!building) return;
		
		if(!building.transform.FindChild("circle")) return;
		
		Destroy(building.transform.FindChild("circle").gameObject);
	}
	
	/// <summary>
	/// Returns the first entry that is a MainBuilding or a subclass of it, in array order, or null
	/// when there is none.
	/// </summary>
	public virtual MainBuilding GetMainBuilding()
	{
		foreach(Building building in Buildings)
		{
			if(building as MainBuilding) return building as MainBuilding;
		}
		
		return null;
	}
	
	/// <summary>
	/// Picks the healer target. Among Level-1 HealerPlaces it keeps an on-screen one when it can,
	/// and logs when two are on screen. Any NeutralZnahar in the array overrides that choice, and
	/// the last one found wins. It also clears gryphon_must_fly. b2 records the off-screen place
	/// but is not returned.
	/// </summary>
	public virtual Building GetHealerPlace()
	{
		gryphon_must_fly = false;
		
		Building b1 = null,
				 b2 = null;
		
		foreach(Building building in Buildings)
		{
			if( (building as HealerPlace) && building.Level == 1)
			{
				// The first match is taken as is. A later off-screen one goes to b2, and a later
				// on-screen one swaps in when the current choice is off-screen, so b1 ends up
				// on-screen whenever one exists.
				if(!b1) b1 = building;
				else if( OutOfScreen(building) ) b2 = building;
				else if( OutOfScreen(b1) )
				{
					b2 = b1;
					b1 = building;
				}
				
				else {Debug.Log("Два здания грифона в пределах экрана! Вытяните одно из них за пределы видимости.");}
			}
			if( (building as NeutralZnahar)) b1 = building;
		}
		
		return b1;
	}
	
	/// <summary>
	/// Tests the building's Anchor plus world position against the fixed rectangle 0..1366 by
	/// 0..768; for example x = 1400 or y = -5 counts as off-screen.
	/// </summary>
	public virtual bool OutOfScreen(Building b)
	{
		Vector3 pos = b.Anchor + b.transform.position;
		return pos.x < 0 || pos.x > 1366 || pos.y < 0 || pos.y > 768;
	}
	
	/// <summary>
	/// Returns the place the gryphon should use and sets gryphon_must_fly and gryphon_pit. It
	/// returns null, with the flag false, when there is neither a Griffin nor a NeutralPit.
	/// </summary>
	public virtual Building GetGryphonPlace()
	{
		gryphon_must_fly = false;
		
		Building b1 = null,
				 b2 = null,
				 b3 = null,
				 b4 = null;
		
		foreach(Building building in Buildings)
		{
			if( (building as Griffin) )
			{
				// The Griffin is chosen the same way as in GetHealerPlace, with on-screen
				// preferred; b3 holds the last NeutralPit in array order.
				if(!b1) b1 = building;
				else if( OutOfScreen(building) ) b2 = building;
				else if( OutOfScreen(b1) )
				{
					b2 = b1;
					b1 = building;
				}
				
				else {Debug.Log("Два здания грифона в пределах экрана! Вытяните одно из них за пределы видимости.");}
			}
			if( (building as NeutralPit)) b3 = building;
		}
		
		if(b3 || b1)
		{
			// If only one of the two exists, it is chosen. With both, a pit below Level 2 wins;
			// otherwise a Level-1 Griffin wins; otherwise the pit. For example, a pit at Level 2
			// and a Griffin at Level 1 choose the Griffin and set gryphon_must_fly.
			if(b3 && !b1) b4 = b3;
			else if(!b3 && b1) b4 = b1;
			else if(b3.Level < 2) b4 = b3;
			else if(b1.Level == 1) b4 = b1;
			else b4 = b3;
		}
		
		// Указываем грифона что надо лететь
		gryphon_must_fly = ((b3 != null) && (b1 != null) && (b4 == b1));
		// gryphon_pit is set only when the gryphon must fly, which leaves the pit it starts from
		// for other code to read.
		if(gryphon_must_fly) gryphon_pit = b3;
		else gryphon_pit = null;
		
		return b4;
	}
	
	/// <summary>
	/// Reassigns z for every building and every decor together so that higher objects sit at less
	/// negative z. The argument is not read: the whole set is always re-sorted.
	/// </summary>
	public virtual void SortZ(Building b)
	{
		List<Transform> tlist = new List<Transform>();
		
		for(int i = 0; i < Buildings.Length; i++)
			tlist.Add(Buildings[i].transform);
		for(int i = 0; i < DecorsController.instance.Decors.Length; i++)
			tlist.Add(DecorsController.instance.Decors[i].transform);
		
		Transform[] tdecors = tlist.ToArray();
		
		int intd = 0,
			min = 0;
		
		// Selection sort by descending local y. Each pass finds the largest y from i onward and
		// swaps it to i; on equal y, the earlier index stays chosen because <= skips.
		for(int i = 0; i < tdecors.Length - 1; i++)
		{
			min = i;

			intd = i+1;
			for(; intd < tdecors.Length; intd++)
			{
				if( tdecors[intd].localPosition.y <= tdecors[min].localPosition.y ) continue;
				else
					min = intd;
			}
			
			Transform temp = tdecors[i];
			tdecors[i] = tdecors[min];
			tdecors[min] = temp;
		}

		// z values step by -10 in sorted order. Objects at y 5, 3 and 1 get z -10, -20 and -30, so
		// the lowest object on screen ends up with the most negative z.
		int zpos = 0;
			
		for(int i = 0; i < tdecors.Length; i++)
		{
			zpos = zpos - 10;
			Vector3 vp = tdecors[i].localPosition;
			vp.z = zpos;
			tdecors[i].localPosition = vp;
		}	
	}
}
