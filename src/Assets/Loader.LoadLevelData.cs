/*
 * Builds a whole level scene from an XML file in the streaming assets "Levels" folder. It runs as
 * a Unity coroutine that spreads the work over many frames. The file is read and parsed first.
 * Only after that are the UI and the singleton controllers cleared and refilled, section by
 * section: resources, waypoints, buildings, decorations, timers and bonuses, tasks, then
 * cutscenes. Waypoints are created before buildings because a building's connectedTo is resolved
 * through WayPointsController, and waypoint links are resolved in a second pass once every
 * waypoint exists. At the end the editor views are refreshed, the level number label is drawn, and
 * the coroutine waits for background images before marking the level as loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityScript.Lang;


public partial class Loader : MonoBehaviour{
	
    
    /// <summary>
    /// Calling this only builds an enumerator, so nothing runs until it is iterated, for example by
    /// StartCoroutine. It yields a frame after the resource section, after each waypoint in both
    /// waypoint passes, after each building node and after each decoration, so a level with 40
    /// buildings spends at least 40 frames on that section alone. Many attributes are read without
    /// a null check, so a missing required attribute throws and stops the coroutine partway, with
    /// the controllers only partly refilled.
    /// </summary>
    public IEnumerator LoadLevelData( string  levelname){
		// An empty name stops here before any state is touched, so the current level stays as it
		// is.
		if ( levelname == string.Empty  )
		  yield break;
		  
        // The parsed document lives only in this local; every section below queries it with
        // SelectSingleNode and SelectNodes, starting from the root "config" element.
        var doc= new XmlDocument();
        // With no resolver, external DTDs and entities named in the file are not fetched while
        // parsing.
        doc.XmlResolver = null;
        
        // For the name "L14" the path ends in "Levels/L14.xml" under
        // Application.streamingAssetsPath.
        var path = System.IO.Path.Combine(Application.streamingAssetsPath, "Levels/" + levelname + ".xml");
        // A "://" in the path means streaming assets are addressed by URL rather than as a plain
        // file, so the text is fetched with WWW instead of being opened with file I/O.
        if ( path.Contains("://") ){
            var www = new WWW(path);
            yield return www;
            // Malformed XML is logged and ends the load. Only XmlException is caught here, so any
            // other exception propagates out of the coroutine.
            try{
                doc.LoadXml(www.text);
            }
            catch( System.Xml.XmlException e){
                // The exception is logged and the coroutine ends with nothing reset.
                Debug.LogError(e);
                yield break;
            }
        }
		else{
            // On a plain file path, XmlDocument.Load reads the file directly, and parse errors are
            // handled the same way as on the URL branch.
            try{
                doc.Load(path);
            }
            catch( System.Xml.XmlException e){
                Debug.LogError(e);
                yield break;
            }
		}
        
		// Reached only after a successful parse, so a file that fails to load leaves the previous
		// UI and controllers untouched. From here on the shared singletons are reset and refilled.
		iUI.instance.Reset();
        // The stored name is read again at the end for the level number label and the "L14" check.
        LevelController.instance.LevelName = levelname;
        
        // SelectSingleNode on the document returns the root element only if it is named "config";
        // otherwise config is null and the next line throws.
        var config = doc.SelectSingleNode("config");
        // A backgroundimage element with a filename attribute is required, because no null check
        // is made on either.
        LevelController.instance.BackgroundImage = config.SelectSingleNode("backgroundimage").Attributes.GetNamedItem("filename").Value; //фоновая картинка
        
        
        // Buildings are cleared before the resource section, well ahead of the point where the new
        // buildings are created.
        BuildingsController.instance.Clear();
        // Current amounts are zeroed on every load, whether or not the file has a resources
        // section.
        LevelController.instance.treeResource = 0;
        LevelController.instance.foodResource= 0;
        LevelController.instance.crystallResource= 0;
        LevelController.instance.waterResource= 0;
        
        // Zeroing the caps first means that a "max" entry that is absent, or whose amount fails to
        // read, leaves its cap at 0.
        LevelController.instance.treeResourceMax = 0;
        LevelController.instance.foodResourceMax= 0;
        LevelController.instance.crystallResourceMax= 0;
        LevelController.instance.waterResourceMax= 0;
        
        // The resources section is optional. Without it, neither the init values nor
        // SetInitResourceValues are touched during this load.
        if ( config.SelectSingleNode("resources") != null ){
			// A shared scratch value for each parsed amount; it is assigned before each use, so
			// nothing carries over between entries.
			var tmpValue = 0;

			// Each resource element is matched on its name attribute, and names other than the
			// eight handled here are skipped. A repeated name is applied again, so the last entry
			// wins. For example, name="food" amount="30" sets initFoodResource to 30.
			foreach( XmlNode node in config.SelectSingleNode("resources").SelectNodes("resource")){
				// The name attribute is read outside any try block, so an entry without it throws
				// and ends the load.
				if ( node.Attributes.GetNamedItem("name").Value == "tree" ){
					try{
						// If reading the amount throws, for example because the attribute is
						// missing, the catch below sets the starting tree amount to 0 instead of
						// stopping the load.
						tmpValue = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("amount").Value);
						LevelController.instance.initTreeResource = tmpValue;
					}
					catch( Exception ){
						LevelController.instance.initTreeResource = 0;          
					}
				}
				else if ( node.Attributes.GetNamedItem("name").Value == "food" ){
					// Same pattern as tree: any exception while reading the amount falls back to 0
					// for food.
					try{
						tmpValue = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("amount").Value);
						LevelController.instance.initFoodResource = tmpValue;
					}
					catch( Exception ){
						LevelController.instance.initFoodResource = 0;          
					}
				}
				else if ( node.Attributes.GetNamedItem("name").Value == "crystall" ){
					// Same fallback to 0 for crystall.
					try{
						tmpValue = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("amount").Value);
						LevelController.instance.initCrystallResource = tmpValue;
					}
					catch( Exception ){
						LevelController.instance.initCrystallResource = 0;          
					}
				}
				else if ( node.Attributes.GetNamedItem("name").Value == "water" ){
					// Same fallback to 0 for water.
					try{
						tmpValue = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("amount").Value);
						LevelController.instance.initWaterResource = tmpValue;
					}
					catch( Exception ){
						LevelController.instance.initWaterResource = 0;          
					}
				}
				
				else if ( node.Attributes.GetNamedItem("name").Value == "treemax" ){
					// The cap entries swallow read errors without assigning anything, so the cap
					// keeps the 0 written before the loop.
					try{
						tmpValue = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("amount").Value);
						LevelController.instance.treeResourceMax = tmpValue;
					}
					catch( Exception ){
					}
				}
				else if ( node.Attributes.GetNamedItem("name").Value == "foodmax" ){
					// Same as treemax: a bad amount leaves foodResourceMax at 0.
					try{
						tmpValue = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("amount").Value);
						LevelController.instance.foodResourceMax = tmpValue;
					}
					catch( Exception ){
					}
				}
				else if ( node.Attributes.GetNamedItem("name").Value == "crystallmax" ){
					// Same as treemax: a bad amount leaves crystallResourceMax at 0.
					try{
						tmpValue = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("amount").Value);
						LevelController.instance.crystallResourceMax = tmpValue;
					}
					catch( Exception ){
					}
				}
				else if ( node.Attributes.GetNamedItem("name").Value == "watermax" ){
					// Same as treemax: a bad amount leaves waterResourceMax at 0.
					try{
						tmpValue = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("amount").Value);
						LevelController.instance.waterResourceMax = tmpValue;
					}
					catch( Exception ){
					}
				}
			}
			
            //чтобы они установились до его загрузки   
            yield return null;
            // Runs one frame after the loop and only when a resources section exists, by which
            // time every init and max value from the file has been assigned.
            LevelController.instance.SetInitResourceValues();
        }
        
        //############################################################################
        //вейпоинты
        var connectBack= false;
        // Waypoints from the previous level are cleared even when the new file has no waypoints
        // section.
        WayPointsController.instance.Clear();
        // The work is done in two passes. The first creates each waypoint and stores its raw list
        // of connected indices in dict. The second turns those indices into waypoint references,
        // once every waypoint exists.
        if ( config.SelectSingleNode("waypoints") != null ){
            
            //тут записываем все коннекты вейпоинтов, там если мы просто будем устанавливать их когда лоадим вейпоинт то могут быть проблемы с несуществующим вейпоинтом в коннекте
            var dict = new Dictionary<int,int[]>();
            
            //создаём объекты вейпоинтов
            WayPoint wp = null;
            // wps is sized from the same node list the loop walks, so every slot is filled, in
            // document order.
            var wps = new WayPoint[config.SelectSingleNode("waypoints").SelectNodes("waypoint").Count];
            // aa is the next free slot of wps during the first pass, and it is reused as the slot
            // counter for ConnectedWayPoints in the second pass.
            var aa= 0;
            int[] wpConnects = null;
            foreach ( XmlNode wpnode in config.SelectSingleNode("waypoints").SelectNodes("waypoint")){
                
                // The controller creates the waypoint object; its index, position and connection
                // array are then filled from the node.
                wp = WayPointsController.instance.Add();
                // The index attribute is required, and this value is the key under which the
                // waypoint's connection list is stored in dict.
                wp.Index = UnityBuiltins.parseInt(wpnode.Attributes.GetNamedItem("index").Value);
                var wpPos = wp.transform.localPosition;
                // File coordinates are halved and rounded to whole units. Mathf.Round sends halves
                // to the even neighbour, so x="301" gives 150.5 and then 150, while x="303" gives
                // 151.5 and then 152. The z of localPosition is kept.
                wpPos.x = Mathf.Round(UnityBuiltins.parseFloat(wpnode.Attributes.GetNamedItem("x").Value)/2) ;
                wpPos.y = Mathf.Round(UnityBuiltins.parseFloat(wpnode.Attributes.GetNamedItem("y").Value)/2) ;
                wp.transform.localPosition = wpPos;
                // One slot is made per connected child; only the ids are gathered here.
                wpConnects = new int[wpnode.SelectNodes("connected").Count];
                
                // Only the presence of the exit attribute matters, not its value. If several
                // waypoints carry it, the last one read becomes WayOut.
                if ( wpnode.Attributes.GetNamedItem("exit") != null ){
                    LevelController.instance.WayOut = wp;
                    connectBack = true;
                }
                
                var a2 = 0;
                
                // ConnectedWayPoints gets the same length as the id list but stays empty until the
                // second pass.
                wp.ConnectedWayPoints = new WayPoint[wpConnects.Length] ;
                // The post-increment stores the waypoint in slot aa and then advances aa.
                wps[aa++] = wp;
                
                foreach ( XmlNode wpnodeConn in wpnode.SelectNodes("connected")){
                    // Each connected child needs an index attribute, and the ids keep their
                    // document order inside wpConnects.
                    wpConnects[a2++] = UnityBuiltins.parseInt(wpnodeConn.Attributes.GetNamedItem("index").Value);
                }
                // Dictionary.Add throws ArgumentException on a repeated key, so two waypoints with
                // the same index abort the load.
                dict.Add(wp.Index, wpConnects);
                
                // Yielding once per waypoint spreads a large graph over several frames.
                yield return null;
            }
            
            //обходим
            foreach ( WayPoint point in wps){
                // Restarts the slot counter for this waypoint's ConnectedWayPoints.
                aa = 0;
                // Fetches the id list stored in the first pass, looked up with point.index.
                wpConnects=  dict[point.index];

                // Scans all waypoints, the point itself included, and writes each one whose Index
                // peltaviaTools.Contains accepts for wpConnects into the next slot. The slots
                // therefore follow the order of wps, not the order of the connected entries. If
                // fewer waypoints are accepted than there are connected entries, the trailing
                // slots stay null.
                for ( var a2 = 0; a2 < wps.Length; a2++)
                    if ( peltaviaTools.Contains(wpConnects, wps[a2].Index) )
                        point.ConnectedWayPoints[aa++] = wps[a2];                
                
                // One frame per waypoint whose links have been filled in.
                yield return null;
            }
            
        }
        
        //############################################################################
        if ( config.SelectSingleNode("buildings") != null ){
            // Holds the building created for the current node, or null when its type matched none
            // of the names below.
            Building bld = null;
            // Buildings come after waypoints so that connectedTo can refer to waypoints created
            // above.
            foreach ( XmlNode bldnode in config.SelectSingleNode("buildings").SelectNodes("building")){
                // The type string is compared against each name in turn with separate if
                // statements. Since the names are distinct, at most one Add runs. A type that is
                // not listed creates nothing, and its node is skipped. A new building type needs
                // one more line here and a matching buildingType member.
                if ( bldnode.Attributes.GetNamedItem("type").Value == "main" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.main);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "sawmill" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.sawmill);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "farm" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.farm);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "well" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.well);
                // For lifetree, a lenta attribute with any value sets Lenta on the created object,
                // through a cast to TreeOfLife.
                if ( bldnode.Attributes.GetNamedItem("type").Value == "lifetree" ) { 
                    bld = BuildingsController.instance.Add(BuildingsController.buildingType.lifetree);
                    if ( bldnode.Attributes.GetNamedItem("lenta") != null ) 
                        (bld as TreeOfLife).Lenta = true;
                }
                if ( bldnode.Attributes.GetNamedItem("type").Value == "lifetree_place" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.lifetree_place);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "mine" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.mine);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "griffin" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.griffin);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "fishingplace" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.fishingplace);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "warehouse" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.warehouse);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "minelarge" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.minelarge);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "watertower" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.watertower);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "renewable" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.renewable);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "item" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.item);
                
                // tree, food, crystall and water are also building types created here; they are
                // separate from the resource entries read earlier.
                if ( bldnode.Attributes.GetNamedItem("type").Value == "tree" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.tree);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "food" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.food);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "crystall" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.crystall);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "water" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.water);
                
                
                // Blocker types go through the same Add path as every other building type.
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerpit" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerpit);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerbrokenbridge" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbrokenbridge);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerstone" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerstone);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerbigstone" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigstone);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerbigstone2" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigstone2);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerfire" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerfire);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerfire2" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerfire2);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerbulkstone" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbulkstone);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerbulksticks" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbulksticks);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerbigcrystall" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigcrystall);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockeranimal" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockeranimal);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerant" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerant);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerghostking" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerghostking);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockermonster" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockermonster);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockermarsh" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockermarsh);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralpit" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralpit);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralznahar" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralznahar);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutrallighthouse" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutrallighthouse);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralstickkeeper" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstickkeeper);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraldruidsaltar1" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar1);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraldruidsaltar2" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar2);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraldruidsaltar3" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar3);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralstonegiant" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstonegiant);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralicecube" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralicecube);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralhangrywolf" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralhangrywolf);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralnest" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralnest);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralsnowball" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnowball);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralmill" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralmill);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralairballoon" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralairballoon);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraldam" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldam);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraldam2" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldam2);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralgeyser" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralgeyser);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralicewaterfall" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralicewaterfall);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralpond" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralpond);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralroots" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralroots);
                
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralship" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralship);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralcitizen" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralcitizen);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralogr" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralogr);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralyeti" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralyeti);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraldarkcrystall" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldarkcrystall);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralparents" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralparents);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralwelllava" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralwelllava);                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralchains" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralchains);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralreddragon" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralreddragon);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralmortess" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralmortess);
                
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemegg" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemegg);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemhandle" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemhandle);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemkey" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemkey);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itempotion" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itempotion);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemcrystall" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemcrystall);               
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemposoh2" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemposoh2); 
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemposoh3" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemposoh3); 
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemposoh4" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemposoh4);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemposoh5" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemposoh5);
                 
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemseed" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemseed);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemlava" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemlava);
                
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerroots" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerroots);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemscarecrowpumpkin" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowpumpkin);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemscarecrowrag" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowrag);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemscarecrowrake" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowrake);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralscarecrow" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralscarecrow);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "healerplace" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.healerplace);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemgrass" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemgrass);                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemgoldleaf" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemgoldleaf);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "market" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.market);

                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralanimal" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralanimal);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralhuman" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralhuman);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockereviltreant" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockereviltreant);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralstalagmit" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstalagmit);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockergnom" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockergnom);   
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockergnomking" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockergnomking);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemluten" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemluten); 
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockertroll" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockertroll);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemhorn" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemhorn);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockermole" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockermole); 
                
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemglasses_g1" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_g1);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemglasses_g2" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_g2);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemglasses_op" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_op);
                
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutrallamp" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutrallamp);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralwagon" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagon);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralwagonplace" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagonplace);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralwagonempty" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagonempty);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralcatapult" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralcatapult);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralstone" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstone);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralsnow" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnow);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraljarovnya" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraljarovnya);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralkotelok" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralkotelok);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralsnop" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnop);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralyetihouse" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralyetihouse);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraltavern" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraltavern);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralhangryogr" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralhangryogr);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralstatue" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstatue);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "blockerbigmonster" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigmonster);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralyeti2" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralyeti2);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralgate" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralgate);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemgatekey" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemgatekey);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraliceplato" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraliceplato);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "icegiant" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.icegiant);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralbigweed" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralbigweed);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralloza" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralloza);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralliana" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralliana);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraljunglealtar" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraljunglealtar);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralcleanaltar" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralcleanaltar);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralpromenad" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralpromenad);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralsnail" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnail);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralsnailplace" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnailplace);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "itemleaf" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.itemleaf);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraltotem" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraltotem);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraldoor" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldoor);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralmushrooms" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralmushrooms);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralflower" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralflower);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralgate2" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralgate2);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralsmalltreeant" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsmalltreeant);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutrallianacage" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutrallianacage);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralleaf" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralleaf);
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutraltreeanthand" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutraltreeanthand);
                
                if ( bldnode.Attributes.GetNamedItem("type").Value == "neutralpylon" ) bld = BuildingsController.instance.Add(BuildingsController.buildingType.neutralpylon);
                
                
                // Unity objects convert to bool, so this is false when no type matched and bld is
                // null.
                if ( bld){
                    
                    // Uses the same halve-and-round mapping as waypoints, so a building and a
                    // waypoint with equal file coordinates land on the same spot.
                    var bldPos = bld.transform.localPosition;
                    bldPos.x =Mathf.Round( (UnityBuiltins.parseFloat(bldnode.Attributes.GetNamedItem("x").Value)/2)) ;
                    bldPos.y = Mathf.Round ((UnityBuiltins.parseFloat(bldnode.Attributes.GetNamedItem("y").Value)/2));
                    bld.transform.localPosition = bldPos;
                    
                    
                    // connectedTo names a waypoint by its index; it is resolved through
                    // WayPointsController, which was filled in the waypoint section above.
                    if ( bldnode.Attributes.GetNamedItem("connectedTo") != null ){
                        bld.ConnectedPoint = WayPointsController.instance.GetByIndex(UnityBuiltins.parseInt(bldnode.Attributes.GetNamedItem("connectedTo").Value));
                    }
                    
                    // Level is assigned before UpdateLevelState is called, so the refresh sees the
                    // new value. The call is made only when a level attribute is present.
                    if ( bldnode.Attributes.GetNamedItem("level") != null ){
                        bld.Level = UnityBuiltins.parseInt(bldnode.Attributes.GetNamedItem("level").Value);
                        bld.UpdateLevelState();
                    }
                        
                    // levelmax is only stored; nothing here refreshes the building's state after
                    // it.
                    if ( bldnode.Attributes.GetNamedItem("levelmax") != null ){
                        bld.LevelMax = UnityBuiltins.parseInt(bldnode.Attributes.GetNamedItem("levelmax").Value);
                    }
                        
                        
                    // количество ресурса, задаётся в редакторе для ресурс-хранилищ
                    if ( bldnode.Attributes.GetNamedItem("resourceamount") != null ){
                        (bld as IResourceStorage).SetAmount(UnityBuiltins.parseInt(bldnode.Attributes.GetNamedItem("resourceamount").Value));
                    }
                    
                    // постамент для ресурсов (камень на куличке)
                    if ( bldnode.Attributes.GetNamedItem("resourcetype") != null ){
                        (bld as IResourcePostament).SetResourceType(UnityBuiltins.parseInt(bldnode.Attributes.GetNamedItem("resourcetype").Value));
                    }
                    
                    // вид товара в магазине
                    if ( bldnode.Attributes.GetNamedItem("markettype") != null ){
                        (bld as Market).SetResourceType(UnityBuiltins.parseInt(bldnode.Attributes.GetNamedItem("markettype").Value));
                    }
                    
                    // inverted is a presence flag: any value, even an empty one, sets it to true.
                    if (bldnode.Attributes.GetNamedItem("inverted") != null)
                        bld.Inverted = true;

                    // Attributes["angle3d"] returns the same attribute that GetNamedItem just
                    // checked, so the null test guards this read.
                    if (bldnode.Attributes.GetNamedItem("angle3d") != null)
                        bld.Angle3d = UnityBuiltins.parseFloat(bldnode.Attributes["angle3d"].Value);
                    
                    // distance3d is parsed as a float and cast to int, which truncates toward
                    // zero: "12.9" gives 12 and "-3.7" gives -3.
                    if (bldnode.Attributes.GetNamedItem("distance3d") != null)
                        bld.Distance3d = (int)UnityBuiltins.parseFloat(bldnode.Attributes["distance3d"].Value) ;

                    // The cast uses as, so lampnum may appear only on a NeutralLamp. On any other
                    // building the cast gives null and the assignment throws, which ends the load.
                    if (bldnode.Attributes.GetNamedItem("lampnum") != null)
                        (bld as NeutralLamp).LampNum = UnityBuiltins.parseInt(bldnode.Attributes["lampnum"].Value);  
                    
                    // Both snow flags need the building to be a NeutralSnow, for the same reason
                    // as lampnum; only the presence of the attribute is checked.
                    if (bldnode.Attributes.GetNamedItem("stoneblocker") != null)
                        (bld as NeutralSnow).stoneblocker = true;
                    
                    // lavina is a presence flag on NeutralSnow, independent of stoneblocker.
                    if (bldnode.Attributes.GetNamedItem("lavina") != null)
                        (bld as NeutralSnow).lavina = true;
                    
                    
                    // message is a presence flag, like inverted.
                    if ( bldnode.Attributes.GetNamedItem("message") != null)
                        bld.Message = true;
                        
                    // The monster name is matched exactly, case included, against six values. Any
                    // other text leaves CurrentMonsterType as the building already had it.
                    if ( bldnode.Attributes.GetNamedItem("monstertype") != null ){
                        var m = bld as BlockerMonster;
                        var mv = bldnode.Attributes.GetNamedItem("monstertype").Value;
                        if ( mv == "Ghost" ) 
                            m.CurrentMonsterType = BlockerMonster.MonsterType.Ghost;
                        else if ( mv == "Troll" ) 
                            m.CurrentMonsterType = BlockerMonster.MonsterType.Troll;
                        else if ( mv == "Yeti" ) 
                            m.CurrentMonsterType = BlockerMonster.MonsterType.Yeti;
                        else if ( mv == "Ogr" ) 
                            m.CurrentMonsterType = BlockerMonster.MonsterType.Ogr;
                        else if ( mv == "CaveTroll" ) 
                            m.CurrentMonsterType = BlockerMonster.MonsterType.CaveTroll;
                        else if ( mv == "Venus" ) 
                            m.CurrentMonsterType = BlockerMonster.MonsterType.Venus;
                    }
                    
                    // Only "Yeti" and "WinterBeast" are recognised; other values change nothing.
                    if ( bldnode.Attributes.GetNamedItem("bigmonstertype") != null ){
                        var m = bld as BlockerBigMonster;
                        var mv = bldnode.Attributes.GetNamedItem("bigmonstertype").Value;
                        if ( mv == "Yeti" ) 
                            m.CurrentMonsterType = BlockerBigMonster.MonsterType.Yeti;
                        else if ( mv == "WinterBeast" ) 
                            m.CurrentMonsterType = BlockerBigMonster.MonsterType.WinterBeast;
                    }
                    
                    // treetype and bridgetype exclude each other: because of the else, bridgetype
                    // is read only when treetype is absent. Values other than "0" and "1" leave
                    // TreeType unchanged.
                    if ( bldnode.Attributes.GetNamedItem("treetype") != null ){
                        var m = bld as BlockerBulkSticks;
                        var mvv = bldnode.Attributes.GetNamedItem("treetype").Value;
                        if ( mvv == "0" ) m.TreeType = 0;
                        else if ( mvv == "1" ) m.TreeType = 1;
                    } else
                    if ( bldnode.Attributes.GetNamedItem("bridgetype") != null ){
                        // Accepts "0" through "5" and sets the matching number; anything else
                        // leaves BridgeType unchanged.
                        var m = bld as BlockerBridge;
                        var mvv = bldnode.Attributes.GetNamedItem("bridgetype").Value;
                        if ( mvv == "0" ) m.BridgeType = 0;
                        else if ( mvv == "1" ) m.BridgeType = 1;
                        else if ( mvv == "2" ) m.BridgeType = 2;
                        else if ( mvv == "3" ) m.BridgeType = 3;
                        else if ( mvv == "4" ) m.BridgeType = 4;
                        else if ( mvv == "5" ) m.BridgeType = 5;
                    }
                    // Three animal names are recognised; the building must be a NeutralAnimal for
                    // the cast.
                    if ( bldnode.Attributes.GetNamedItem("animaltype") != null ){
                        var m = bld as NeutralAnimal;
                        var mvv = bldnode.Attributes.GetNamedItem("animaltype").Value;
                        if ( mvv == "RabbitWhite" ) m.CurrentAnimalType = NeutralAnimal.AnimalType.RabbitWhite;
                        else if ( mvv == "RabbitGray" ) m.CurrentAnimalType = NeutralAnimal.AnimalType.RabbitGray;
                        else if ( mvv == "Duck" ) m.CurrentAnimalType = NeutralAnimal.AnimalType.Duck;
                    }
                    // Six human names are recognised and matched exactly; other text changes
                    // nothing.
                    if ( bldnode.Attributes.GetNamedItem("humantype") != null ){
                        var m = bld as NeutralHuman;
                        var mvv = bldnode.Attributes.GetNamedItem("humantype").Value;
                        if ( mvv == "Man" ) m.CurrentHumanType = NeutralHuman.HumanType.Man;
                        else if ( mvv == "Woman" ) m.CurrentHumanType = NeutralHuman.HumanType.Woman;
                        else if ( mvv == "Gnom" ) m.CurrentHumanType = NeutralHuman.HumanType.Gnom;
                        else if ( mvv == "Winter" ) m.CurrentHumanType = NeutralHuman.HumanType.Winter;
                        else if ( mvv == "Jungle" ) m.CurrentHumanType = NeutralHuman.HumanType.Jungle;
                        else if ( mvv == "Shaman" ) m.CurrentHumanType = NeutralHuman.HumanType.Shaman;
                    }
                    
                    // Altar types t1 to t4 map to the enum members of the same name.
                    if ( bldnode.Attributes.GetNamedItem("altartype") != null ){
                        var m = bld as NeutralJungleAltar;
                        var mvv = bldnode.Attributes.GetNamedItem("altartype").Value;
                        if ( mvv == "t1" ) m.altarType = NeutralJungleAltar.AltarType.t1;
                        else if ( mvv == "t2" ) m.altarType = NeutralJungleAltar.AltarType.t2;
                        else if ( mvv == "t3" ) m.altarType = NeutralJungleAltar.AltarType.t3;
                        else if ( mvv == "t4" ) m.altarType = NeutralJungleAltar.AltarType.t4;
                    }
                    
                    // Four totem names are recognised; the building must be a NeutralTotem.
                    if ( bldnode.Attributes.GetNamedItem("totemtype") != null ){
                        var m = bld as NeutralTotem;
                        var mvv = bldnode.Attributes.GetNamedItem("totemtype").Value;
                        if ( mvv == "Aerin" ) m.totemType = NeutralTotem.TotemType.Aerin;
                        else if ( mvv == "Griffin" ) m.totemType = NeutralTotem.TotemType.Griffin;
                        else if ( mvv == "Healer" ) m.totemType = NeutralTotem.TotemType.Healer;
                        else if ( mvv == "Worker" ) m.totemType = NeutralTotem.TotemType.Worker;
                    }
                    // Only t1 and t2 are recognised for lozatype.
                    if ( bldnode.Attributes.GetNamedItem("lozatype") != null ){
                        var m = bld as NeutralLoza;
                        var mvv = bldnode.Attributes.GetNamedItem("lozatype").Value;
                        if ( mvv == "t1" ) m.lozaType = NeutralLoza.LozaType.t1;
                        else if ( mvv == "t2" ) m.lozaType = NeutralLoza.LozaType.t2;
                    }
                    
                    
                    // Stone types L17, L28 and L32 map to the enum members of the same name.
                    if ( bldnode.Attributes.GetNamedItem("stonetype") != null ){
                        var m = bld as NeutralStone;
                        var mvv = bldnode.Attributes.GetNamedItem("stonetype").Value;
                        if ( mvv == "L17" ) m.stoneType = NeutralStone.StoneType.L17;
                        else if ( mvv == "L28" ) m.stoneType = NeutralStone.StoneType.L28;
                        else if ( mvv == "L32" ) m.stoneType = NeutralStone.StoneType.L32;
                    }
                    // This if/else also decides the icon refresh: UpdateIcon runs for every
                    // created building without a handtype attribute and is skipped for those that
                    // have one.
                    if ( bldnode.Attributes.GetNamedItem("handtype") != null ){
                        var m = bld as NeutralTreeAntHand;
                        var mvv = bldnode.Attributes.GetNamedItem("handtype").Value;
                        if ( mvv == "0" ) m.hand = 0;
                        else if ( mvv == "1" ) m.hand = 1;
                        else if ( mvv == "2" ) m.hand = 2;
                    }else{
                        bld.UpdateIcon();
                    }
                        
                    // Runs last, after every attribute above has been applied, once for each
                    // building created.
                    bld.LateInitialize();
                }
                
                // The reset is needed because, without it, a later node with an unknown type would
                // leave bld pointing at this building and apply its attributes to it again.
                bld = null;
                
                // One frame per building node, whether or not a building was created.
                yield return null;
            }
        }
        
        //############################################################################
        //декорации
        DecorsController.instance.Clear();
        // Decorations are optional; the controller has already been cleared either way.
        if ( config.SelectSingleNode("decorations") != null ){
            Decor decor = null;
            foreach ( XmlNode decornode in config.SelectSingleNode("decorations").SelectNodes("decoration")){
				
                // name and collection are both required. Add receives both, and its result is
                // checked before any use, so a node for which it returns nothing is skipped.
                decor = DecorsController.instance.Add(decornode.Attributes.GetNamedItem("name").Value, decornode.Attributes.GetNamedItem("collection").Value);
                if ( decor){
                    // The same name and collection strings are also stored on the decor object.
                    decor.Name = decornode.Attributes.GetNamedItem("name").Value;
                    decor.CollectionName = decornode.Attributes.GetNamedItem("collection").Value;
                    var decorPos = decor.transform.localPosition;
                    // Uses the same halve-and-round mapping as buildings and waypoints.
                    decorPos.x = Mathf.Round( (UnityBuiltins.parseFloat(decornode.Attributes.GetNamedItem("x").Value)/2)) ;
                    decorPos.y = Mathf.Round ((UnityBuiltins.parseFloat(decornode.Attributes.GetNamedItem("y").Value)/2));
                    decor.transform.localPosition = decorPos;
                    
                    // order, scale, scalex, scaley and light are all optional; when one is absent,
                    // its setter is not called.
                    if ( decornode.Attributes.GetNamedItem("order") != null )
                        decor.Order = UnityBuiltins.parseInt(decornode.Attributes.GetNamedItem("order").Value);
                        
                    if ( decornode.Attributes.GetNamedItem("scale") != null )
                        decor.Scale = UnityBuiltins.parseFloat(decornode.Attributes.GetNamedItem("scale").Value) ;
                        
                    if ( decornode.Attributes.GetNamedItem("scalex") != null )
                        decor.ScaleX = UnityBuiltins.parseFloat(decornode.Attributes.GetNamedItem("scalex").Value) ;
                        
                    if ( decornode.Attributes.GetNamedItem("scaley") != null )
                        decor.ScaleY = UnityBuiltins.parseFloat(decornode.Attributes.GetNamedItem("scaley").Value) ;
                        
                    if ( decornode.Attributes.GetNamedItem("light") != null )
                        decor.DecorLight = UnityBuiltins.parseInt(decornode.Attributes.GetNamedItem("light").Value) ;        
                                                
                        
                    // The colour starts as opaque white, so a missing channel stays 255. With only
                    // color_r="128", the colour is (128, 255, 255, 255).
                    var clr = new Color32(255,255,255,255);
                    // The int is cast to byte. Under the default unchecked conversion only the low
                    // eight bits are kept, so 300 becomes 44 and -1 becomes 255.
                    if ( decornode.Attributes.GetNamedItem("color_r") != null )
                        clr.r = (byte)UnityBuiltins.parseInt(decornode.Attributes.GetNamedItem("color_r").Value) ;      
                    
                    if ( decornode.Attributes.GetNamedItem("color_g") != null )
                        clr.g = (byte)UnityBuiltins.parseInt(decornode.Attributes.GetNamedItem("color_g").Value) ;   
                        
                    if ( decornode.Attributes.GetNamedItem("color_b") != null )
                        clr.b = (byte)UnityBuiltins.parseInt(decornode.Attributes.GetNamedItem("color_b").Value) ;  
                        
                    if ( decornode.Attributes.GetNamedItem("color_a") != null )
                        clr.a = (byte)UnityBuiltins.parseInt(decornode.Attributes.GetNamedItem("color_a").Value) ;    
                    // The colour is assigned even when no colour attribute exists, which writes
                    // opaque white.
                    decor.DecorColor = clr;
                }
                // Cleared for each node, and one frame is yielded per decoration.
                decor = null;
                yield return null;
            }
        }
        //############################################################################
        //настройки + условия для пройдения уровня
        BonusController.instance.Clear();
        
        // settings may hold a timers element and a bonuses element, and each may be absent on its
        // own.
        if ( config.SelectSingleNode("settings") != null ){
            XmlNode conf = null;
            // The timers element requires limit and bonuslimit; limitpro, stars3 and stars2 have
            // defaults.
            conf = config.SelectSingleNode("settings").SelectSingleNode("timers");
            
            if ( conf != null ){ 
                // LevelTime is written as -1 before the limits are set and as 0 after them; the
                // bonus timer below follows the same sequence.
                LevelController.instance.LevelTime = -1;
                LevelController.instance.LevelTimeLimit = UnityBuiltins.parseInt(conf.Attributes.GetNamedItem("limit").Value);
                // Without limitpro the pro limit equals the normal limit, so limit="300" sets both
                // to 300.
                if ( conf.Attributes.GetNamedItem("limitpro") != null ) 
					LevelController.instance.LevelTimeLimitPro = UnityBuiltins.parseInt(conf.Attributes.GetNamedItem("limitpro").Value);
				else
					LevelController.instance.LevelTimeLimitPro = UnityBuiltins.parseInt(conf.Attributes.GetNamedItem("limit").Value);
                LevelController.instance.LevelTime = 0;
                
                // The same -1, limit, 0 sequence is used for the bonus timer, and bonuslimit has
                // no null check.
                BonusController.instance.BonusTime = -1;
                BonusController.instance.BonusTimeLimit = UnityBuiltins.parseInt(conf.Attributes.GetNamedItem("bonuslimit").Value);
                BonusController.instance.BonusTime = 0;
               
				// The star thresholds default to 50 for three stars and 25 for two.
				if ( conf.Attributes.GetNamedItem("stars3") != null ) LevelController.instance.Stars3 = UnityBuiltins.parseInt(conf.Attributes.GetNamedItem("stars3").Value);
				else LevelController.instance.Stars3 =50;
                
				if ( conf.Attributes.GetNamedItem("stars2") != null ) LevelController.instance.Stars2 = UnityBuiltins.parseInt(conf.Attributes.GetNamedItem("stars2").Value);
				else LevelController.instance.Stars2 =25;
            }
            //бонусы
            var bonusesNode = config.SelectSingleNode("settings").SelectSingleNode("bonuses");
            // Without a bonuses element no bonuses are added; the list was cleared before the
            // settings section either way.
            if ( bonusesNode != null )
            foreach ( XmlNode node in bonusesNode.SelectNodes("bonus")){
                
                // A type string that matches none of the six names keeps default(BonusType), the
                // enum's zero value, and a bonus is still added with it.
                var btype = default(BonusController.BonusType);
                // The indexer returns null for a missing type attribute, so reading .Value then
                // throws.
                var bstr = node.Attributes["type"].Value;
                if ( bstr == "speed" ) btype = BonusController.BonusType.speed;
                if ( bstr == "freeze" ) btype = BonusController.BonusType.freeze;
                if ( bstr == "worker" ) btype = BonusController.BonusType.worker;
                if ( bstr == "incpickup" ) btype = BonusController.BonusType.incpickup;
                if ( bstr == "renew" ) btype = BonusController.BonusType.renew;
                if ( bstr == "incgenerate" ) btype = BonusController.BonusType.incgenerate;
                
                // pos is required and parsed as an integer for each bonus.
                BonusController.instance.Add(btype, UnityBuiltins.parseInt(node.Attributes.GetNamedItem("pos").Value));
            }
        }
        
        //############################################################################
        //условия для уровня
        Tasks.instance.Clear();
        int totalTasks = 0;
        if ( config.SelectSingleNode("tasks") != null ){
            // Each task needs building, condition and text attributes, which are passed on as
            // strings.
            foreach ( XmlNode node in config.SelectSingleNode("tasks").SelectNodes("task")){
                Tasks.instance.Add(node.Attributes.GetNamedItem("building").Value, node.Attributes.GetNamedItem("condition").Value, node.Attributes.GetNamedItem("text").Value);
                totalTasks++;
            }
        }
        
        //############################################################################
        //заготовленные катсцены
        CinemaController.instance.Clear();
        // Each cinemation becomes one cinema with a name and a length, and its events are appended
        // in document order.
        if ( config.SelectSingleNode("cinemations") != null ){
            foreach ( XmlNode _node in config.SelectSingleNode("cinemations").SelectNodes("cinemation")){
                // AddCinema returns an object whose cinema list receives the events parsed below.
                var id = CinemaController.instance.AddCinema(_node.Attributes.GetNamedItem("name").Value, UnityBuiltins.parseInt(_node.Attributes.GetNamedItem("length").Value));
                foreach ( XmlNode node in  _node.SelectNodes("event")){                
                    // The event is built from the type string, and its resulting type field
                    // decides which attributes are read. An event of any other type is still
                    // added, holding only what the constructor set.
                    var ev = new CinemaEvent(node.Attributes.GetNamedItem("type").Value);
                    var typ = ev.type;
                    
                    if ( typ == cinemaTypes.cameraMove){
                        // cameraMove needs start, length, startP, endP and scale.
                        ev.start = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("start").Value);
                        ev.length = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("length").Value);
                        string str = null;
                        string[] cS = null;
                        
                        str = node.Attributes.GetNamedItem("startP").Value;
                        // startP and endP are "x,y" pairs split on the comma, so "120,-40" gives
                        // (120, -40). Extra parts are ignored, and fewer than two parts throw
                        // IndexOutOfRangeException.
                        cS = str.Split(new char[] { ',' });
                        ev.camStartPos = new Vector2(UnityBuiltins.parseFloat(cS[0]), UnityBuiltins.parseFloat(cS[1]));
                        str = node.Attributes.GetNamedItem("endP").Value;
                        cS = str.Split(new char[] { ',' });
                        ev.camEndPos = new Vector2(UnityBuiltins.parseFloat(cS[0]), UnityBuiltins.parseFloat(cS[1]));
                        str = node.Attributes.GetNamedItem("scale").Value;
                        cS = str.Split(new char[] { ',' });
                        // scale holds the start and end scale as one pair: "1,1.5" sets
                        // camStartScale to 1 and camEndScale to 1.5.
                        ev.camStartScale = UnityBuiltins.parseFloat(cS[0]);
                        ev.camEndScale = UnityBuiltins.parseFloat(cS[1]);
                    }
                    else
                        if ( typ == cinemaTypes.dialogue){
                            // dialogue needs start, text and autoSwitch.
                            ev.start = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("start").Value);
                            ev.dialogueText = node.Attributes.GetNamedItem("text").Value;
                            // Only the exact text "1" turns autoSwitch on; "true", "0" or anything
                            // else leaves it off.
                            ev.dialogueAutoSwitch = node.Attributes.GetNamedItem("autoSwitch").Value == "1";
                        }else
                            if ( typ == cinemaTypes.unitMove){
                                ev.start = UnityBuiltins.parseInt(node.Attributes.GetNamedItem("start").Value);
                                // Unit names are matched exactly. An unknown name is only logged,
                                // and the event keeps its previous unitType and is still added.
                                var sss = node.Attributes.GetNamedItem("unitType").Value;
                                if ( sss == "aerin") ev.unitType = unitTypes.aerin;
                                else if ( sss == "worker") ev.unitType = unitTypes.worker;
                                else if ( sss == "healer") ev.unitType = unitTypes.healer;
                                else if ( sss == "gryphon") ev.unitType = unitTypes.gryphon;
                                else if ( sss == "mortess") ev.unitType = unitTypes.mortess;
                                else if ( sss == "ship") ev.unitType = unitTypes.ship;
                                else if ( sss == "troll") ev.unitType = unitTypes.troll;
                                else if ( sss == "ork") ev.unitType = unitTypes.ork;
                                else if ( sss == "ant") ev.unitType = unitTypes.ant;
                                else if ( sss == "citizen") ev.unitType = unitTypes.citizen;
                                else if ( sss == "yeti") ev.unitType = unitTypes.yeti;
                                else Debug.Log("unknown unit");
                                
                                var sss2 = node.Attributes.GetNamedItem("animType").Value;
                                // animType decides which fields are read: stay needs startWP, go
                                // needs startWP and endWP, and anim needs animation. Any other
                                // value sets none of them.
                                if ( sss2 == "stay") {
                                        ev.unitAnimType = unitAnimTypes.stay;
                                        ev.unitStartWP =  UnityBuiltins.parseInt(node.Attributes.GetNamedItem("startWP").Value);
                                    }
                                else
                                    if ( sss2 == "go") {
                                            ev.unitAnimType = unitAnimTypes.go;
                                            ev.unitStartWP =  UnityBuiltins.parseInt(node.Attributes.GetNamedItem("startWP").Value) ;
                                            ev.unitEndWP =  UnityBuiltins.parseInt(node.Attributes.GetNamedItem("endWP").Value) ;
                                    }
                                    else
                                        if ( sss2 == "anim") {
                                            ev.unitAnimType = unitAnimTypes.anim;
                                            ev.unitAnimation =  UnityBuiltins.parseInt(node.Attributes.GetNamedItem("animation").Value);
                                        }
                                
                            }
                    
                    // The event is added to the cinema whatever its type, including types that
                    // matched no branch above.
                    id.cinema.Add(ev);
                }
                
                
            }
        }
    
        
        // The editor controller may not exist, and Unity's object check then skips the call.
        if (EditorController.instance)
            EditorController.instance.UpdateData();
            
        // Decoration colliders and waypoint editing are switched on or off together with EditMode,
        // after all objects exist.
        DecorsController.instance.EnableColliders( EditorController.EditMode);
        WayPointsController.instance.EnableEditor( EditorController.EditMode);
        
        
        // levelNum stays 0 when the level name does not fit the expected pattern.
        var levelNum = 0;
        try{
            // Takes the two characters after the first, so "L14" gives 14. "L5" is too short for
            // Substring(1,2), which throws ArgumentOutOfRangeException; the catch prints it and
            // the label shows 0.
            levelNum = UnityBuiltins.parseInt(LevelController.instance.LevelName.Substring(1,2));
        }catch ( Exception p ) {print(p);}

        // FindChild walks the path under the UI root to the level label, whose tk2dTextMesh is
        // updated in place.
        var resnum = iUI.instance.transform.FindChild("root/resources_panel/level").GetComponent<tk2dTextMesh>();
        // The label is the localized "UI.level" text followed directly by the number, with no
        // separator added here.
        resnum.text = LanguageManager_js.GetText("UI.level")+levelNum.ToString();
        // Commit applies the changed text to the tk2d mesh; without it the label would keep
        // showing its old text.
        resnum.Commit();
        
        // Waits a frame at a time until loadingBackgroundImages becomes false, so LevelLoaded is
        // not set while backgrounds are still loading.
        while ( LevelController.instance.loadingBackgroundImages)
            yield return null;
            
        // Only the level named exactly "L14" starts with "hummer" in the inventory.
        if ( LevelController.instance.LevelName == "L14" )
            Inventory.instance.Add("hummer");            
            
        // Set last, after every section and the background wait have finished.
        iUI.instance.LevelLoaded = true;
        // Rainfall starts only after the level is marked as loaded.
        Rainfall.instance.Begin();
    }
}
