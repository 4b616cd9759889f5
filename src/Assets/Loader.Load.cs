/*
 * Loads a level from an XML file in streaming assets and rebuilds the scene from it as a
 * coroutine, yielding between elements so the work is spread over frames. The config root is read
 * in a fixed order: background image, resources, waypoints, buildings, decorations, settings,
 * tasks and cinematics, with most sections first clearing their controller and then adding entries
 * from the XML. Waypoints are built before buildings because buildings link to waypoints by index.
 * Once every section is applied, it sets the editor state and the level title, waits for
 * background images to finish loading, and then marks the UI as loaded and starts rainfall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Xml;
using System.Xml.Serialization;


public partial class Loader : MonoBehaviour
{
	/// <summary>
	/// Runs as a coroutine, so the caller must start it with StartCoroutine; calling it directly
	/// only creates the enumerator. An empty name or an XML parse error ends it before anything in
	/// the scene is touched. Past the parse, the UI and the controllers are cleared section by
	/// section, so an exception thrown later leaves a partly built level. The level name serves as
	/// the file stem and is also stored in LevelName, which later supplies the title number and the
	/// L14 special case.
	/// </summary>
	public virtual IEnumerator Load( string levelName)
	{
		// An empty name stops the coroutine here, before any file access or reset.
		if(levelName == string.Empty) yield break;
		
		XmlDocument xml = new XmlDocument();
		// With the resolver cleared, the parser does not fetch external DTDs or entities that the
		// level file refers to, so only the file's own content is loaded.
		xml.XmlResolver = null;
		// For the level name L14 this builds Levels/L14.xml under the streaming assets folder. The
		// name is concatenated as is, so it must not carry its own folder or extension.
		string filePath = Path.Combine(Application.streamingAssetsPath, "Levels/"+levelName+".xml" );

		string result = string.Empty;
		// On some platforms, such as Android, streaming assets are reached through a URL rather
		// than a file path, and plain file IO cannot read them. A path containing a scheme
		// separator is therefore downloaded with WWW instead of being loaded from disk.
		if(filePath.Contains("://")){
			WWW www = new WWW(filePath);
			yield return www;
			try{
				// If the download fails, the text is empty, and parsing empty text raises
				// XmlException, so that case ends here too.
				xml.LoadXml(www.text);
			}catch(XmlException ex){
				// Only XmlException is handled here. It is logged and the load stops with the
				// current scene unchanged.
				Debug.LogError(ex);
				yield break;
			}
		} else {
			try {
				// On the file-path branch, a missing or unreadable file raises an IO exception,
				// not XmlException, so this handler does not catch it.
				xml.Load(filePath);
			}catch(XmlException ex){
				Debug.LogError(ex);
				yield break;
			}
		}
		
		// reset UI
		iUI.instance.Reset();
		
		// start load
		LevelController.instance.LevelName = levelName;
		// Every later lookup is relative to the config element. Its child sections are optional,
		// except backgroundimage, which is read unconditionally below.
		XmlNode root =  xml.SelectSingleNode("config");
		
		// Both the backgroundimage element and its filename attribute are required, because a
		// missing one makes Value throw. The filename is handed to LevelController unchanged.
		LevelController.instance.BackgroundImage = ((XmlNode)root.SelectSingleNode("backgroundimage")).Attributes.GetNamedItem("filename").Value;
		
		// buildings
		BuildingsController.instance.Clear();

		// init resource values - need for buildings calculation
        LevelController.instance.treeResource = 0;
		// The current amounts are zeroed before any building is created, so buildings from this
		// level start from empty stock rather than the previous level's.
		LevelController.instance.foodResource = 0;
		LevelController.instance.crystallResource = 0;
		LevelController.instance.waterResource = 0;
		
		// Maxima are reset here and are overwritten only by a max entry below that parses, so a
		// missing or malformed max stays at 0.
		LevelController.instance.treeResourceMax = 0;
		LevelController.instance.foodResourceMax = 0;
		LevelController.instance.crystallResourceMax = 0;
		LevelController.instance.waterResourceMax = 0;
		
		// start init values
		if(((XmlNode)root.SelectSingleNode("resources"))!=null){
			int val;
			// Each resource element carries a name and an amount. Entries with the same name are
			// applied in document order, so the last one wins, and names other than the eight
			// handled below are ignored.
			foreach(XmlNode resNode in root.SelectSingleNode("resources").SelectNodes("resource"))
            {	
				// The name attribute is required; without it GetNamedItem returns null and reading
				// Value throws outside any try.
				switch(resNode.Attributes.GetNamedItem("name").Value){
					case "tree":
						try{
                            // The bare catch takes every failure: FormatException for non-numeric
                            // text, OverflowException beyond Int32, and a null reference when
                            // amount is missing. For example, amount="12" gives 12, while
                            // amount="12.5" or no amount gives 0.
                            val = System.Convert.ToInt32(resNode.Attributes.GetNamedItem("amount").Value);
							LevelController.instance.initTreeResource = val;
						}catch{
							// On any failure the initial amount is set explicitly to 0.
							LevelController.instance.initTreeResource = 0;
						}
                        break;
                    case "food":
						try{
							val = System.Convert.ToInt32(resNode.Attributes.GetNamedItem("amount").Value);
							LevelController.instance.initFoodResource = val;
						}catch{
							LevelController.instance.initFoodResource = 0;
						}
						break;
                    case "crystall":
						try{
							val = System.Convert.ToInt32(resNode.Attributes.GetNamedItem("amount").Value);
							LevelController.instance.initCrystallResource = val;
						}catch{
							LevelController.instance.initCrystallResource = 0;
						}
						break;
					case "water":
						try{
							val = System.Convert.ToInt32(resNode.Attributes.GetNamedItem("amount").Value);
							LevelController.instance.initWaterResource = val;
						}catch{
							LevelController.instance.initWaterResource = 0;
						}
						break; 
					// The max entries differ from the initial amounts: their catch is empty, so a
					// bad value simply leaves the max at the 0 set above.
					case "treemax":
						try{
							val = System.Convert.ToInt32(resNode.Attributes.GetNamedItem("amount").Value);
							LevelController.instance.treeResourceMax = val;
						}catch{
						}
                        break;
                    case "foodmax":
						try{
							val = System.Convert.ToInt32(resNode.Attributes.GetNamedItem("amount").Value);
							LevelController.instance.foodResourceMax = val;
						}catch{
						}
						break;
                    case "crystallmax":
						try{
							val = System.Convert.ToInt32(resNode.Attributes.GetNamedItem("amount").Value);
							LevelController.instance.crystallResourceMax = val;
						}catch{
						}
						break;
					case "watermax":
						try{
							val = System.Convert.ToInt32(resNode.Attributes.GetNamedItem("amount").Value);
							LevelController.instance.waterResourceMax = val;
						}catch{
						}
						break; 
				}

			}//for
			
			// Waits one frame after all resource entries are read and before SetInitResourceValues
			// applies them.
			yield return null;
			// start set init values
			LevelController.instance.SetInitResourceValues();
		}
		
		bool withexit = false;
		// Waypoints are cleared even when the level has no waypoints section, so points from a
		// previous level never remain.
		WayPointsController.instance.Clear();
		if(((XmlNode)root.SelectSingleNode("waypoints"))!=null){
		
			// dict maps each waypoint's Index to the raw indexes of its connected children. Links
			// are resolved in a second pass because a waypoint may refer to one that appears later
			// in the file.
			Dictionary<int, int[]> dict = new Dictionary<int, int[]>();
			
			WayPoint wp = null;
			// wps is sized to the number of waypoint elements and filled in document order, so it
			// holds exactly the waypoints created by this load.
			WayPoint[] wps = new WayPoint[root.SelectSingleNode("waypoints").SelectNodes("waypoint").Count];
			int pos = 0;
			int[] connected = null;
			foreach(XmlNode wpNode in root.SelectSingleNode("waypoints").SelectNodes("waypoint")){
				wp = WayPointsController.instance.Add();
				// Index comes from the XML attribute, not from the element's position. int.Parse
				// throws on a missing or non-integer value.
				wp.Index = int.Parse(wpNode.Attributes.GetNamedItem("index").Value);
				
				// XML coordinates are halved and rounded to whole units. For example, x="210.6"
				// gives 105.3, which rounds to 105, and x="301" gives 150.5, which Mathf.Round
				// takes to the even 150. InvariantCulture keeps the dot as the decimal separator
				// on any device locale.
				float x = Mathf.Round( (System.Single.Parse((wpNode.Attributes.GetNamedItem("x").Value), System.Globalization.CultureInfo.InvariantCulture)) / 2);
				
				// Only x is replaced here; y and z keep the local values the waypoint had after
				// Add until y is assigned next.
				wp.transform.localPosition = new Vector3( x, wp.transform.localPosition.y, wp.transform.localPosition.z);
				float y = Mathf.Round( (System.Single.Parse((wpNode.Attributes.GetNamedItem("y").Value), System.Globalization.CultureInfo.InvariantCulture)) / 2);
				
				// z is never taken from the XML, so it stays at the value the waypoint had when
				// created.
				wp.transform.localPosition = new Vector3( wp.transform.localPosition.x, y, wp.transform.localPosition.z);
				
				// There is one slot per connected child element, and this count also fixes the
				// length of ConnectedWayPoints.
				connected = new int[wpNode.SelectNodes("connected").Count];
				// An exit attribute with any value marks this waypoint as the way out. If several
				// waypoints carry it, the last one in document order ends up as WayOut.
				if(((XmlNode)wpNode).Attributes.GetNamedItem("exit")!=null){
					LevelController.instance.WayOut = wp;
					withexit = true;
				}
				int cpos = 0;
				// The array is allocated now but filled only in the second pass; until then every
				// slot is null.
				wp.ConnectedWayPoints = new WayPoint[connected.Length];
				// pos here counts waypoints, so after this loop wps holds every created waypoint
				// in file order.
				wps[pos++]=wp;
				foreach(XmlNode connectedNode in wpNode.SelectNodes("connected")){
					// Collects the index attribute of each connected child in document order; a
					// missing or non-integer index makes int.Parse throw.
					connected[cpos++] = int.Parse(connectedNode.Attributes.GetNamedItem("index").Value);
				}
				
				// A waypoint index repeated in the file makes Dictionary.Add throw, which ends the
				// coroutine partway through the waypoint section.
				dict.Add(wp.Index,connected );
				
				// One frame per waypoint element.
				yield return null;
			}//for
			
			// Second pass: turns the stored indexes of each waypoint into references to the
			// waypoint objects.
			foreach(WayPoint wp_1 in wps){
				
				// pos is reused as the write cursor into this waypoint's ConnectedWayPoints.
				pos = 0;
				
				// Fetches the index list recorded for this waypoint in the first pass.
				connected = dict[wp_1.index];
				
				// All waypoints are scanned in document order rather than in the order of the
				// connected list, so ConnectedWayPoints ends up ordered by file position. Example:
				// connected [5,2], with waypoint 2 before waypoint 5 in the file, gives [wp2,
				// wp5].
				foreach(WayPoint wp_2 in wps){
					// Each candidate matches at most once. An index that names no waypoint, or an
					// index repeated in the list, such as [2,2], leaves trailing slots null. Links
					// are one-way unless both elements list each other.
					if (System.Array.IndexOf(connected, wp_2.Index) > -1)
					{
						wp_1.ConnectedWayPoints[pos++] = wp_2;
					}
				}
				
				// One frame per resolved waypoint.
				yield return null;
			}
			
		}//root.SelectSingleNode("waypoints")!=null
		
		// building holds the object created for the current element, or null when its type string
		// matched none of the checks below.
		Building building = null;
		if(((XmlNode)root.SelectSingleNode("buildings"))!=null){
			// Buildings are created in document order, after the waypoints, so that their
			// connectedTo links can be resolved immediately.
			foreach(XmlNode buildingNode in root.SelectSingleNode("buildings").SelectNodes("building")){
				
				// Each type string is tested with its own if rather than else-if. Because the
				// strings are all distinct, at most one test matches, and a type that matches none
				// creates nothing.
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "main")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.main);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "sawmill")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.sawmill);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "farm")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.farm);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "well")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.well);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "lifetree"){
					building = BuildingsController.instance.Add(BuildingsController.buildingType.lifetree);
					// A lifetree element with a lenta attribute of any value gets Lenta set. The
					// cast requires Add to return a TreeOfLife for this type.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("lenta") != null){
						((TreeOfLife)building).Lenta = true;
					}
				}
				
				// lifetree_place is matched separately from lifetree and gets no lenta handling.
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "lifetree_place")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.lifetree_place);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "mine")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.mine);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "griffin")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.griffin);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "fishingplace")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.fishingplace);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "warehouse")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.warehouse);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "minelarge")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.minelarge);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "watertower")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.watertower);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "renewable")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.renewable);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "item")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.item);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "tree")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.tree);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "food")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.food);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "crystall")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.crystall);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "water")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.water);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerpit")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerpit);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerbrokenbridge")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbrokenbridge);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerstone")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerstone);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerbigstone")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigstone);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerbigstone2")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigstone2);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerfire")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerfire);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerfire2")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerfire2);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerbulkstone")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbulkstone);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerbulksticks")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbulksticks);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerbigcrystall")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigcrystall);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockeranimal")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockeranimal);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerant")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerant);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerghostking")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerghostking);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockermonster")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockermonster);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockermarsh")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockermarsh);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralpit")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralpit);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralznahar")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralznahar);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutrallighthouse")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutrallighthouse);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralstickkeeper")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstickkeeper);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraldruidsaltar1")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar1);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraldruidsaltar2")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar2);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraldruidsaltar3")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldruidsaltar3);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralstonegiant")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstonegiant);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralicecube")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralicecube);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralhangrywolf")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralhangrywolf);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralnest")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralnest);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralsnowball")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnowball);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralmill")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralmill);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralairballoon")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralairballoon);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraldam")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldam);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraldam2")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldam2);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralgeyser")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralgeyser);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralicewaterfall")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralicewaterfall);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralpond")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralpond);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralroots")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralroots);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralship")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralship);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralcitizen")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralcitizen);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralogr")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralogr);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralyeti")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralyeti);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraldarkcrystall")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldarkcrystall);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralparents")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralparents);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralwelllava")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralwelllava);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralchains")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralchains);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralreddragon")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralreddragon);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralmortess")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralmortess);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemegg")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemegg);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemhandle")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemhandle);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemkey")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemkey);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itempotion")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itempotion);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemcrystall")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemcrystall);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemposoh2")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemposoh2);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemposoh3")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemposoh3);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemposoh4")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemposoh4);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemposoh5")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemposoh5);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemseed")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemseed);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemlava")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemlava);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerroots")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerroots);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemscarecrowpumpkin")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowpumpkin);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemscarecrowrag")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowrag);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemscarecrowrake")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemscarecrowrake);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralscarecrow")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralscarecrow);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "healerplace")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.healerplace);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemgrass")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemgrass);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemgoldleaf")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemgoldleaf);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "market")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.market);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralanimal")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralanimal);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralhuman")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralhuman);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockereviltreant")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockereviltreant);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralstalagmit")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstalagmit);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockergnom")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockergnom);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockergnomking")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockergnomking);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemluten")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemluten);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockertroll")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockertroll);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemhorn")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemhorn);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockermole")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockermole);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemglasses_g1")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_g1);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemglasses_g2")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_g2);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemglasses_op")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemglasses_op);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutrallamp")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutrallamp);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralwagon")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagon);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralwagonplace")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagonplace);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralwagonempty")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralwagonempty);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralcatapult")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralcatapult);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralstone")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstone);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralsnow")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnow);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraljarovnya")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraljarovnya);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralkotelok")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralkotelok);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralsnop")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnop);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralyetihouse")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralyetihouse);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraltavern")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraltavern);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralhangryogr")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralhangryogr);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralstatue")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralstatue);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "blockerbigmonster")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.blockerbigmonster);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralyeti2")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralyeti2);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralgate")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralgate);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemgatekey")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemgatekey);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraliceplato")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraliceplato);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "icegiant")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.icegiant);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralbigweed")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralbigweed);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralloza")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralloza);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralliana")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralliana);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraljunglealtar")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraljunglealtar);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralcleanaltar")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralcleanaltar);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralpromenad")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralpromenad);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralsnail")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnail);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralsnailplace")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsnailplace);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "itemleaf")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.itemleaf);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraltotem")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraltotem);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraldoor")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraldoor);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralmushrooms")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralmushrooms);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralflower")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralflower);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralgate2")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralgate2);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralsmalltreeant")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralsmalltreeant);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutrallianacage")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutrallianacage);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralleaf")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralleaf);
				
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutraltreeanthand")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutraltreeanthand);
				
				// Last check in the chain. A new building type needs a test here and a matching
				// buildingType member; otherwise elements of that type are skipped without any
				// message.
				if(((XmlNode)buildingNode).Attributes.GetNamedItem("type").Value == "neutralpylon")
					building = BuildingsController.instance.Add(BuildingsController.buildingType.neutralpylon);

				// Unity's object truth test: it skips elements whose type matched nothing and any
				// result Add returned as null or destroyed.
				if(building){
					// Same halving and rounding as for waypoints, so x="640" places the building
					// at 320. The x and y attributes are required.
					float x = Mathf.Round( (System.Single.Parse((buildingNode.Attributes.GetNamedItem("x").Value), System.Globalization.CultureInfo.InvariantCulture)) / 2);
					building.transform.localPosition = new Vector3( x, building.transform.localPosition.y, building.transform.localPosition.z);
					float y = Mathf.Round( (System.Single.Parse((buildingNode.Attributes.GetNamedItem("y").Value), System.Globalization.CultureInfo.InvariantCulture)) / 2);
					building.transform.localPosition = new Vector3( building.transform.localPosition.x, y, building.transform.localPosition.z);
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("connectedTo") != null){
						// connectedTo names a waypoint by its Index. It is looked up through
						// WayPointsController, which already holds this level's waypoints.
						building.ConnectedPoint = WayPointsController.instance.GetByIndex( int.Parse ( buildingNode.Attributes.GetNamedItem("connectedTo").Value ) );
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("level") != null){
						// Level is assigned first and UpdateLevelState runs at once, before
						// levelmax is read below, so it sees whatever LevelMax the building had
						// before this element's levelmax was applied.
						building.Level = int.Parse(((XmlNode)buildingNode).Attributes.GetNamedItem("level").Value);
						building.UpdateLevelState();
					}
					
					// levelmax is optional and is applied only after any level update above.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("levelmax") != null){
						building.LevelMax = int.Parse(((XmlNode)buildingNode).Attributes.GetNamedItem("levelmax").Value);
					}
					
					// The cast requires the created building to implement IResourceStorage.
					// Placing resourceamount on another type throws InvalidCastException and stops
					// the load.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("resourceamount") != null){
						((IResourceStorage)building).SetAmount( int.Parse(((XmlNode)buildingNode).Attributes.GetNamedItem("resourceamount").Value) );
					}
					
					// As with resourceamount, resourcetype may only appear on buildings that
					// implement IResourcePostament, and its value must be an integer.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("resourcetype") != null){
						((IResourcePostament)building).SetResourceType( int.Parse(((XmlNode)buildingNode).Attributes.GetNamedItem("resourcetype").Value) );
					}
					
					// markettype requires the building to be a Market; the cast fails for any
					// other type.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("markettype") != null){
                        ((Market)building).SetResourceType( int.Parse(((XmlNode)buildingNode).Attributes.GetNamedItem("markettype").Value) ); 
					}
					
					// Flag attributes such as inverted only need to be present; their value is
					// never read.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("inverted") != null){
						building.Inverted = true;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("angle3d") != null){
						// Parsed with InvariantCulture, so angle3d="12.5" reads the same on every
						// locale.
						building.Angle3d = float.Parse(buildingNode.Attributes["angle3d"].Value, System.Globalization.CultureInfo.InvariantCulture);
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("distance3d") != null){
						// Parsed as a float and then truncated toward zero, so distance3d="12.7"
						// gives 12 and "-3.9" gives -3.
						building.Distance3d = (int)float.Parse(buildingNode.Attributes["distance3d"].Value, System.Globalization.CultureInfo.InvariantCulture);
					}
					
					// lampnum requires the building to be a NeutralLamp; the cast throws for any
					// other type.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("lampnum") != null){
						((NeutralLamp)building).LampNum = int.Parse(buildingNode.Attributes["lampnum"].Value);
					}
					
					// stoneblocker and lavina are presence flags that require the building to be a
					// NeutralSnow.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("stoneblocker") != null){
						((NeutralSnow)building).stoneblocker = true;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("lavina") != null){
						((NeutralSnow)building).lavina = true;
					}
					
					// message is a presence flag available on every building type.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("message") != null){
						building.Message = true;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("monstertype") != null){
						// The cast requires the building to be a BlockerMonster.
						BlockerMonster m = (BlockerMonster)building;
						string mTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("monstertype").Value;
						
						// Names must match exactly, case included. An unrecognized monstertype
						// sets nothing, so CurrentMonsterType keeps the value the building already
						// had.
						if (mTypeName == "Ghost") m.CurrentMonsterType = BlockerMonster.MonsterType.Ghost;
						if (mTypeName == "Troll") m.CurrentMonsterType = BlockerMonster.MonsterType.Troll;
						if (mTypeName == "Yeti") m.CurrentMonsterType = BlockerMonster.MonsterType.Yeti;
						if (mTypeName == "Ogr") m.CurrentMonsterType = BlockerMonster.MonsterType.Ogr;
						if (mTypeName == "CaveTroll") m.CurrentMonsterType = BlockerMonster.MonsterType.CaveTroll;
						if (mTypeName == "Venus") m.CurrentMonsterType = BlockerMonster.MonsterType.Venus;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("bigmonstertype") != null){
						// Requires a BlockerBigMonster. Only Yeti and WinterBeast are recognized;
						// other text leaves the type unchanged.
						BlockerBigMonster bm = (BlockerBigMonster)building;
						string mTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("bigmonstertype").Value;
						
						if (mTypeName == "Yeti") bm.CurrentMonsterType = BlockerBigMonster.MonsterType.Yeti;
						if (mTypeName == "WinterBeast") bm.CurrentMonsterType = BlockerBigMonster.MonsterType.WinterBeast;
						
					}
					
					// treetype and bridgetype are mutually exclusive here: bridgetype is read only
					// when treetype is absent. Only "0" and "1" change TreeType.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("treetype") != null){
						BlockerBulkSticks tt = (BlockerBulkSticks)building;
						string tTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("treetype").Value;
						
						if (tTypeName == "0") tt.TreeType = 0;
						if (tTypeName == "1") tt.TreeType = 1;
					}else if(((XmlNode)buildingNode).Attributes.GetNamedItem("bridgetype") != null){
						// Requires a BlockerBridge.
						BlockerBridge bt = (BlockerBridge)building;
						string bTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("bridgetype").Value;
						
						// Only the exact strings "0" through "5" are accepted. For example, "7" or
						// " 3" leaves BridgeType unchanged.
						if (bTypeName == "0") bt.BridgeType = 0;
						if (bTypeName == "1") bt.BridgeType = 1;  
						if (bTypeName == "2") bt.BridgeType = 2;  
						if (bTypeName == "3") bt.BridgeType = 3;  
						if (bTypeName == "4") bt.BridgeType = 4;  
						if (bTypeName == "5") bt.BridgeType = 5;  
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("animaltype") != null){
						// Requires a NeutralAnimal; only the three listed names set
						// CurrentAnimalType.
						NeutralAnimal an = (NeutralAnimal)building;
						string aTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("animaltype").Value;
						
						if (aTypeName == "RabbitWhite") an.CurrentAnimalType = NeutralAnimal.AnimalType.RabbitWhite;
						if (aTypeName == "RabbitGray") an.CurrentAnimalType = NeutralAnimal.AnimalType.RabbitGray;
						if (aTypeName == "Duck") an.CurrentAnimalType = NeutralAnimal.AnimalType.Duck;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("humantype") != null){
						// Requires a NeutralHuman; names are compared exactly, and anything else
						// leaves CurrentHumanType as it was.
						NeutralHuman hu = (NeutralHuman)building;
						string hTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("humantype").Value;
						
						if (hTypeName == "Man") hu.CurrentHumanType = NeutralHuman.HumanType.Man;
						if (hTypeName == "Woman") hu.CurrentHumanType = NeutralHuman.HumanType.Woman;
						if (hTypeName == "Gnom") hu.CurrentHumanType = NeutralHuman.HumanType.Gnom;
						if (hTypeName == "Winter") hu.CurrentHumanType = NeutralHuman.HumanType.Winter;
						if (hTypeName == "Jungle") hu.CurrentHumanType = NeutralHuman.HumanType.Jungle;
						if (hTypeName == "Shaman") hu.CurrentHumanType = NeutralHuman.HumanType.Shaman;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("altartype") != null){
						// Requires a NeutralJungleAltar; t1 to t4 are the accepted values.
						NeutralJungleAltar at = (NeutralJungleAltar)building;
						string atTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("altartype").Value;
						
						if (atTypeName == "t1") at.altarType = NeutralJungleAltar.AltarType.t1;
						if (atTypeName == "t2") at.altarType = NeutralJungleAltar.AltarType.t2;
						if (atTypeName == "t3") at.altarType = NeutralJungleAltar.AltarType.t3;
						if (atTypeName == "t4") at.altarType = NeutralJungleAltar.AltarType.t4;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("totemtype") != null){
						// Requires a NeutralTotem; unrecognized names leave totemType unchanged.
						NeutralTotem to = (NeutralTotem)building;
						string toTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("totemtype").Value;
						
						if (toTypeName == "Aerin") to.totemType = NeutralTotem.TotemType.Aerin;
						if (toTypeName == "Griffin") to.totemType = NeutralTotem.TotemType.Griffin;
						if (toTypeName == "Healer") to.totemType = NeutralTotem.TotemType.Healer;
						if (toTypeName == "Worker") to.totemType = NeutralTotem.TotemType.Worker;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("lozatype") != null){
						// Requires a NeutralLoza; only t1 and t2 are recognized.
						NeutralLoza lo = (NeutralLoza)building;
						string loTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("lozatype").Value;
						
						if (loTypeName == "t1") lo.lozaType = NeutralLoza.LozaType.t1;
						if (loTypeName == "t2") lo.lozaType = NeutralLoza.LozaType.t2;
					}
					
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("stonetype") != null){
						// Requires a NeutralStone; only L17, L28 and L32 are recognized.
						NeutralStone st = (NeutralStone)building;
						string stTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("stonetype").Value;
						
						if (stTypeName == "L17") st.stoneType = NeutralStone.StoneType.L17;
						if (stTypeName == "L28") st.stoneType = NeutralStone.StoneType.L28;
						if (stTypeName == "L32") st.stoneType = NeutralStone.StoneType.L32;
					}
					
					// When handtype is present, hand is set from "0", "1" or "2" and UpdateIcon is
					// skipped for this building; every building without handtype gets UpdateIcon.
					if(((XmlNode)buildingNode).Attributes.GetNamedItem("handtype") != null){
						NeutralTreeAntHand ht = (NeutralTreeAntHand)building;
						string htTypeName = ((XmlNode)buildingNode).Attributes.GetNamedItem("handtype").Value;
						
						if (htTypeName == "0") ht.hand = 0;
						if (htTypeName == "1") ht.hand = 1;
						if (htTypeName == "2") ht.hand = 2;
					} else
						building.UpdateIcon();
					
					// LateInitialize runs last, after every attribute has been applied, for every
					// building that was created.
					building.LateInitialize();
				}
				// Reset so that an unknown type on the next element cannot reuse this building and
				// overwrite its position.
				building=null;
				
				// One frame per building element, including elements that created nothing.
				yield return null;
			}
		}
		
		// init decorations
		DecorsController.instance.Clear();
		// Decorations are cleared even when the section is missing.
		if(((XmlNode)root.SelectSingleNode("decorations"))!=null){
			Decor decor=null;
			foreach(XmlNode decorNode in root.SelectSingleNode("decorations").SelectNodes("decoration")){
				// name and collection are both required and are passed to Add. When Add returns no
				// object, the element is skipped but still costs a frame.
				decor = DecorsController.instance.Add(((XmlNode)decorNode).Attributes.GetNamedItem("name").Value ,((XmlNode)decorNode).Attributes.GetNamedItem("collection").Value );
				
				if(decor)
				{
					// The same name and collection are also stored on the decor object.
					decor.Name = ((XmlNode)decorNode).Attributes.GetNamedItem("name").Value;
					decor.CollectionName = ((XmlNode)decorNode).Attributes.GetNamedItem("collection").Value;

					// Halved and rounded as for buildings; x and y are required.
					float x = Mathf.Round( (System.Single.Parse((decorNode.Attributes.GetNamedItem("x").Value), System.Globalization.CultureInfo.InvariantCulture)) / 2);
					decor.transform.localPosition = new Vector3( x, decor.transform.localPosition.y, decor.transform.localPosition.z);
					
					float y = Mathf.Round((System.Single.Parse(decorNode.Attributes.GetNamedItem("y").Value, System.Globalization.CultureInfo.InvariantCulture)) / 2);
					decor.transform.localPosition = new Vector3( decor.transform.localPosition.x, y, decor.transform.localPosition.z);
					
					if(((XmlNode)decorNode).Attributes.GetNamedItem("order") != null){
						// order is optional; without it the decor keeps whatever Order it had
						// after Add.
						decor.Order = int.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("order").Value);
					}
					
					if(((XmlNode)decorNode).Attributes.GetNamedItem("scale") != null){
						// scale, scalex and scaley are independent optional setters applied in
						// that sequence; how they combine is left to Decor.
						decor.Scale = float.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("scale").Value, System.Globalization.CultureInfo.InvariantCulture);
					}
					if(((XmlNode)decorNode).Attributes.GetNamedItem("scalex") != null){
						decor.ScaleX = float.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("scalex").Value, System.Globalization.CultureInfo.InvariantCulture);
					}
					if(((XmlNode)decorNode).Attributes.GetNamedItem("scaley") != null){
						decor.ScaleY = float.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("scaley").Value, System.Globalization.CultureInfo.InvariantCulture);
					}

					if(((XmlNode)decorNode).Attributes.GetNamedItem("light") != null){
						// light is optional and is read as an integer.
						decor.DecorLight = int.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("light").Value);
					}
					
					// The color starts as opaque white, so any channel missing from the element
					// stays at 255. For example, only color_a="128" gives half-transparent white.
					Color32 color = new Color32(255, 255, 255, 255);
                    if (((XmlNode)decorNode).Attributes.GetNamedItem("color_r") != null)
                    {
                        // Each channel is parsed as an int and cast to byte, so values are
                        // expected in the range 0 to 255.
                        color.r = (byte)(int.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("color_r").Value));
                    }
					if(((XmlNode)decorNode).Attributes.GetNamedItem("color_g") != null){
						color.g = (byte)(int.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("color_g").Value));
                    }
					if(((XmlNode)decorNode).Attributes.GetNamedItem("color_b") != null){
						color.b = (byte)(int.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("color_b").Value));
                    }
					if(((XmlNode)decorNode).Attributes.GetNamedItem("color_a") != null){
						color.a = (byte)(int.Parse(((XmlNode)decorNode).Attributes.GetNamedItem("color_a").Value));
                    }
					// Assigned even when no color attribute exists, so every decor gets an
					// explicit color.
					decor.DecorColor = color;
				}
				
				// Reset before the next element, together with one frame per decoration.
				decor=null;
				yield return null;
			}
		}
		
		// start settings
		BonusController.instance.Clear();
		// BonusController is cleared even when the settings section is missing, so a level without
		// settings starts with no bonuses.
		if(((XmlNode)root.SelectSingleNode("settings"))!=null){
			// timers
			XmlNode timers = ((XmlNode)root.SelectSingleNode("settings")).SelectSingleNode("timers");
			// timers is optional. Without it, none of the time limits or star thresholds below is
			// touched.
			if(timers!=null){
				// LevelTime is set to -1 before the limits are assigned and to 0 after them;
				// BonusTime follows the same -1, limit, 0 sequence.
				LevelController.instance.LevelTime = -1;
				// limit is required, and limitpro falls back to it. For example, limit="300" with
				// no limitpro gives 300 for both.
				LevelController.instance.LevelTimeLimit = System.Convert.ToInt32(((XmlNode)timers).Attributes.GetNamedItem("limit").Value);
				if(((XmlNode)timers).Attributes.GetNamedItem("limitpro")!=null){
					LevelController.instance.LevelTimeLimitPro = System.Convert.ToInt32(((XmlNode)timers).Attributes.GetNamedItem("limitpro").Value);
				} else {
					LevelController.instance.LevelTimeLimitPro = System.Convert.ToInt32(((XmlNode)timers).Attributes.GetNamedItem("limit").Value);
				}
				LevelController.instance.LevelTime = 0;
				BonusController.instance.BonusTime = -1;
				// bonuslimit is required as well; Convert.ToInt32 throws on non-numeric text.
				BonusController.instance.BonusTimeLimit = System.Convert.ToInt32(((XmlNode)timers).Attributes.GetNamedItem("bonuslimit").Value);
				BonusController.instance.BonusTime = 0;

				// Star thresholds default to 50 for three stars and 25 for two when their
				// attributes are missing.
				if(((XmlNode)timers).Attributes.GetNamedItem("stars3")!=null){
					LevelController.instance.Stars3 = System.Convert.ToInt32(((XmlNode)timers).Attributes.GetNamedItem("stars3").Value);
				} else {
					LevelController.instance.Stars3 = 50;
				}
				
				if(((XmlNode)timers).Attributes.GetNamedItem("stars2")!=null){
					LevelController.instance.Stars2 = System.Convert.ToInt32(((XmlNode)timers).Attributes.GetNamedItem("stars2").Value);
				} else {
					LevelController.instance.Stars2 = 25;
				}
			}
			
			// bonuses
			if(((XmlNode)root.SelectSingleNode("settings")).SelectSingleNode("bonuses")!=null)
			foreach(XmlNode bonusNode in ((XmlNode)root.SelectSingleNode("settings")).SelectSingleNode("bonuses").SelectNodes("bonus"))
			{
				// new BonusType() is the enum's zero value. An unrecognized type string keeps that
				// value, so the bonus is still added with it.
				BonusController.BonusType bonusType = new BonusController.BonusType();
				// The type attribute is required, and the match is exact and case-sensitive.
				switch(((XmlNode)bonusNode).Attributes["type"].Value){
					case "speed":
				 		bonusType = BonusController.BonusType.speed;
				 		break;
					case "freeze":
				 		bonusType = BonusController.BonusType.freeze;
				 		break;
					case "worker":
				 		bonusType = BonusController.BonusType.worker;
				 		break;
					case "incpickup":
				 		bonusType = BonusController.BonusType.incpickup;
				 		break;
					case "renew":
				 		bonusType = BonusController.BonusType.renew;
				 		break;
					case "incgenerate":
				 		bonusType = BonusController.BonusType.incgenerate;
				 		break;
				}
				// pos is required and parsed with Convert.ToInt32. Each bonus element adds one
				// entry, so repeated elements add duplicates.
				BonusController.instance.Add(bonusType, System.Convert.ToInt32(((XmlNode)bonusNode).Attributes.GetNamedItem("pos").Value));
			}
			
		}
		
		// init tasks
		Tasks.instance.Clear();
		int taskcount=0;
		if(((XmlNode)root.SelectSingleNode("tasks"))!=null){
            foreach (XmlNode t in root.SelectSingleNode("tasks").SelectNodes("task"))
            {
				// Each task requires building, condition and text attributes, which are passed in
				// that order; tasks are added in document order.
				Tasks.instance.Add(((XmlNode)t).Attributes.GetNamedItem("building").Value,((XmlNode)t).Attributes.GetNamedItem("condition").Value,((XmlNode)t).Attributes.GetNamedItem("text").Value);
				taskcount++;
			}
		}
		
		// init cinemations
		CinemaController.instance.Clear();
		// Cinematics are cleared first, then each cinemation element is built with its events.
		if(((XmlNode)root.SelectSingleNode("cinemations"))!=null){
			foreach(XmlNode t in root.SelectSingleNode("cinemations").SelectNodes("cinemation")){
				// Each cinemation is created from its name and integer length before its events
				// are added.
				Cinemation cinemation = CinemaController.instance.AddCinema(((XmlNode)t).Attributes.GetNamedItem("name").Value,System.Convert.ToInt32(((XmlNode)t).Attributes.GetNamedItem("length").Value));
				
				foreach(XmlNode @event in t.SelectNodes("event")){
					// CinemaEvent derives its type from the type string, and the switch reads only
					// the attributes that type uses.
					CinemaEvent cinemaEvent = new CinemaEvent(((XmlNode)@event).Attributes.GetNamedItem("type").Value);
					switch(cinemaEvent.type){
						case cinemaTypes.cameraMove:
							// start and length are integers and both are required for a camera
							// move.
							cinemaEvent.start = System.Convert.ToInt32(((XmlNode)@event).Attributes.GetNamedItem("start").Value);
							cinemaEvent.length = System.Convert.ToInt32(((XmlNode)@event).Attributes.GetNamedItem("length").Value);
							string arv = null;
							string[] arr = null;
							
							arv = ((XmlNode)@event).Attributes.GetNamedItem("startP").Value;
							// Splits on the comma character. startP="12.5,30" gives the point
							// (12.5, 30); at least two parts are needed, or arr[1] throws.
							arr = arv.Split(","[0]);
							cinemaEvent.camStartPos = new Vector2((float)System.Single.Parse((arr[0]), System.Globalization.CultureInfo.InvariantCulture),(float)System.Single.Parse((arr[1]), System.Globalization.CultureInfo.InvariantCulture));
							
							arv = ((XmlNode)@event).Attributes.GetNamedItem("endP").Value;
							arr = arv.Split(","[0]);
							cinemaEvent.camEndPos = new Vector2((float)System.Single.Parse((arr[0]), System.Globalization.CultureInfo.InvariantCulture),(float)System.Single.Parse((arr[1]), System.Globalization.CultureInfo.InvariantCulture));
							
							// scale holds the start and end zoom as "a,b". For example, "1,2" sets
							// camStartScale to 1 and camEndScale to 2.
							arv = ((XmlNode)@event).Attributes.GetNamedItem("scale").Value;
							arr = arv.Split(","[0]);
							cinemaEvent.camStartScale = (float)System.Single.Parse((arr[0]), System.Globalization.CultureInfo.InvariantCulture);
							cinemaEvent.camEndScale = (float)System.Single.Parse((arr[1]), System.Globalization.CultureInfo.InvariantCulture);
							break;
						case cinemaTypes.dialogue:
							cinemaEvent.start = System.Convert.ToInt32(((XmlNode)@event).Attributes.GetNamedItem("start").Value);
							cinemaEvent.dialogueText = ((XmlNode)@event).Attributes.GetNamedItem("text").Value;
							// autoSwitch is required. Exactly "1" gives true, and any other text,
							// such as "true", gives false.
							cinemaEvent.dialogueAutoSwitch = (((XmlNode)@event).Attributes.GetNamedItem("autoSwitch").Value=="1")?true:false;
							break;
						case cinemaTypes.unitMove:
							cinemaEvent.start = System.Convert.ToInt32(((XmlNode)@event).Attributes.GetNamedItem("start").Value);
							
							// unitType is required. An unrecognized name is logged and leaves the
							// event's unit type at its default.
							string unitType = ((XmlNode)@event).Attributes.GetNamedItem("unitType").Value;
							if(unitType=="aerin") cinemaEvent.unitType = unitTypes.aerin;
							else if(unitType=="worker") cinemaEvent.unitType = unitTypes.worker;
							else if(unitType=="healer") cinemaEvent.unitType = unitTypes.healer;
							else if(unitType=="gryphon") cinemaEvent.unitType = unitTypes.gryphon;
							else if(unitType=="mortess") cinemaEvent.unitType = unitTypes.mortess;
							else if(unitType=="ship") cinemaEvent.unitType = unitTypes.ship;
							else if(unitType=="troll") cinemaEvent.unitType = unitTypes.troll;
							else if(unitType=="ork") cinemaEvent.unitType = unitTypes.ork;
							else if(unitType=="ant") cinemaEvent.unitType = unitTypes.ant;
							else if(unitType=="citizen") cinemaEvent.unitType = unitTypes.citizen;
							else if(unitType=="yeti") cinemaEvent.unitType = unitTypes.yeti;
							else Debug.Log("unknown unit");
							
							string animType = ((XmlNode)@event).Attributes.GetNamedItem("animType").Value;
							// stay needs startWP, go needs startWP and endWP, and anim needs an
							// integer animation. Any other animType sets nothing and leaves the
							// event with default animation data.
							if(animType=="stay"){
								cinemaEvent.unitAnimType = unitAnimTypes.stay;
								cinemaEvent.unitStartWP = System.Convert.ToInt32(((XmlNode)@event).Attributes.GetNamedItem("startWP").Value);
							}else if(animType=="go"){
								cinemaEvent.unitAnimType = unitAnimTypes.go;
								cinemaEvent.unitStartWP = System.Convert.ToInt32(((XmlNode)@event).Attributes.GetNamedItem("startWP").Value);
								cinemaEvent.unitEndWP = System.Convert.ToInt32(((XmlNode)@event).Attributes.GetNamedItem("endWP").Value);
							}else if(animType=="anim"){
								cinemaEvent.unitAnimType = unitAnimTypes.anim;
								cinemaEvent.unitAnimation = System.Convert.ToInt32(((XmlNode)@event).Attributes.GetNamedItem("animation").Value);
							}
							break;
						// A fade event reads no attributes besides its type.
						case cinemaTypes.fade:
							break;
					}
					
					// The event is appended for every type, including types the switch does not
					// handle, in document order.
					cinemation.cinema.Add(cinemaEvent);
				}
				
			}
		}
		
		// update data 
		if(EditorController.instance)
			EditorController.instance.UpdateData();

		// Decor colliders and the waypoint editor follow the static EditMode flag, whether or not
		// an EditorController instance exists.
		DecorsController.instance.EnableColliders(EditorController.EditMode);
		WayPointsController.instance.EnableEditor(EditorController.EditMode);

		//set title
		int lev=0;
		// The title number is taken from the two characters after the first: L14 gives 14 and L07
		// gives 7.
		try{
			// A shorter name such as L5 makes Substring throw. The exception is printed and the
			// title shows 0.
			lev = int.Parse(LevelController.instance.LevelName.Substring(1,2));
		}catch(System.Exception ex){
			print(ex);
		}
        // Finds the level label by its hierarchy path under the UI root, so every object on that
        // path must exist with exactly these names.
        tk2dTextMesh txt_level = (tk2dTextMesh)iUI.instance.transform.FindChild("root/resources_panel/level").GetComponent(typeof(tk2dTextMesh));
		// The label is the localized UI.level text followed by the number, and Commit applies the
		// new text to the mesh.
		txt_level.text = LanguageManager_js.GetText("UI.level") + lev.ToString();
		txt_level.Commit();
		
		// dynamic images
		// wait for loading images
		while(LevelController.instance.loadingBackgroundImages){
			yield return null;
		}
		
		
		// Only level L14 gets the hummer item, added after images have loaded.
		if(LevelController.instance.LevelName == "L14"){
			Inventory.instance.Add("hummer");
		}

		// LevelLoaded is set only here, at the very end, so it stays false after any early exit or
		// exception. Rainfall starts after it is set.
		iUI.instance.LevelLoaded = true;
		Rainfall.instance.Begin();
	}

}
