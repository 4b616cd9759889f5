/*
 * Writes the level currently set up in the scene to an XML file under the streaming-assets Levels
 * folder. All data comes from scene-wide singleton controllers: the level settings, waypoints,
 * buildings, decorations, timers, bonuses, tasks and cut-scenes. The whole document is built in
 * memory under one root element, with its children in a fixed order, and is written to disk only
 * as the last step. If an exception is thrown while the tree is being built, any existing file is
 * left as it was. Most optional attributes are written only when their value differs from a
 * default, so a missing attribute means the default held at save time.
 */
using UnityEngine;

public partial class Loader : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// The caller passes a bare level name without extension; the method adds the folder and ".xml"
    /// itself. The method is virtual, so a subclass can replace the whole save routine.
    /// </summary>
    public virtual void Save( string levelName )
    {
        // Example: levelName "forest_01" gives "<streamingAssetsPath>/Levels/forest_01.xml". The
        // final xml.Save call overwrites an existing file at that path. If the Levels folder is
        // missing, that Save call throws.
        string path = System.IO.Path.Combine( Application.streamingAssetsPath, "Levels/" + levelName + ".xml" );
        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
        // Declares XML version 1.0 with utf-8 encoding. The empty standalone argument leaves the
        // standalone flag out of the declaration.
        xml.AppendChild( xml.CreateXmlDeclaration( "1.0", "utf-8", "" ) );

        // A single loop counter is shared by the resource, bonus, task and cut-scene loops, and
        // each loop resets it to zero.
        int i;

        // These two variables are reused for every x and y attribute in the file. Each use assigns
        // a freshly created attribute, because an XmlAttribute node can belong to only one element
        // at a time.
        System.Xml.XmlAttribute xmlAttr1;
        System.Xml.XmlAttribute xmlAttr2;

        // Every section below hangs off this single "config" root, in this order: backgroundimage,
        // resources, waypoints, buildings, decorations, settings, tasks and, when any exist,
        // cinemations.
        System.Xml.XmlNode xmlMain = xml.CreateElement( "config" );
        xml.AppendChild( xmlMain );

        // background
        System.Xml.XmlNode xmlBg = xml.CreateElement( "backgroundimage" );
        System.Xml.XmlAttribute xmlBgAttrFilename = xml.CreateAttribute( "filename" );
        // The background is stored only as the filename string held by LevelController, not as
        // image data.
        xmlBgAttrFilename.Value = LevelController.instance.BackgroundImage;
        xmlBg.Attributes.Append( xmlBgAttrFilename );
        xmlMain.AppendChild( xmlBg );

        // resources
        System.Xml.XmlNode xmlRes = xml.CreateElement( "resources" );
        xmlMain.AppendChild( xmlRes );
        // Each inner array is a name/amount pair. The first four are starting amounts and the last
        // four are the per-resource caps, all turned into text with the default ToString.
        string[][] resources = new string[][]
        { new string[] { "tree", LevelController.instance.initTreeResource.ToString() },
          new string[] { "food", LevelController.instance.initFoodResource.ToString() },
          new string[] { "crystall", LevelController.instance.initCrystallResource.ToString() },
          new string[] { "water", LevelController.instance.initWaterResource.ToString() },

          new string[] { "treemax", LevelController.instance.treeResourceMax.ToString() },
          new string[] { "foodmax", LevelController.instance.foodResourceMax.ToString() },
          new string[] { "crystallmax", LevelController.instance.crystallResourceMax.ToString() },
          new string[] { "watermax", LevelController.instance.waterResourceMax.ToString() } };
        // The bound of 8 matches the eight pairs above exactly. Adding or removing a pair means
        // changing this bound too, or the loop will either skip entries or index past the end of
        // the array.
        for ( i = 0; i < 8; i++ )
        {
            System.Xml.XmlNode xmlResItem = xml.CreateElement( "resource" );
            System.Xml.XmlAttribute xmlResItemAttrName = xml.CreateAttribute( "name" );
            System.Xml.XmlAttribute xmlResItemAttrAmount = xml.CreateAttribute( "amount" );
            // Each pair becomes one element, for example resource name="treemax" amount="500" when
            // treeResourceMax is 500.
            xmlResItemAttrName.Value = resources[i][0];
            xmlResItemAttrAmount.Value = resources[i][1];
            xmlResItem.Attributes.Append( xmlResItemAttrName );
            xmlResItem.Attributes.Append( xmlResItemAttrAmount );
            xmlRes.AppendChild( xmlResItem );
        }

        // waypoints
        System.Xml.XmlNode xmlWps = xml.CreateElement( "waypoints" );
        xmlMain.AppendChild( xmlWps );

        // Set to true when a saved waypoint is the level's WayOut. If no waypoint matches, an
        // error is logged after the loop, but saving carries on and the file is still written,
        // just without any exit marker.
        bool wayOutOk = false;
        foreach ( WayPoint wp in WayPointsController.instance.WayPoints )
        {
            System.Xml.XmlNode xmlWp = xml.CreateElement( "waypoint" );

            xmlAttr1 = xml.CreateAttribute( "x" );
            // Positions are stored in half units, rounded to whole numbers. For example, a local x
            // of 3.26 becomes 6.52 and is saved as "7". The same doubling and rounding is used for
            // buildings and decorations below.
            xmlAttr1.Value = Mathf.Round( wp.transform.localPosition.x * 2 ).ToString();
            xmlWp.Attributes.Append( xmlAttr1 );

            xmlAttr2 = xml.CreateAttribute( "y" );
            xmlAttr2.Value = Mathf.Round( wp.transform.localPosition.y * 2 ).ToString();
            xmlWp.Attributes.Append( xmlAttr2 );

            // This index is the key that connected entries and building connectedTo attributes use
            // to refer to a waypoint. It comes from wp.Index, not from the waypoint's position in
            // the list.
            System.Xml.XmlAttribute xmlAttr3 = xml.CreateAttribute( "index" );
            xmlAttr3.Value = wp.Index.ToString();
            xmlWp.Attributes.Append( xmlAttr3 );

            // Exit
            if ( LevelController.instance.WayOut == wp )
            {
                // The exit attribute gets no value, so it is written as exit="". Its mere presence
                // marks this waypoint as the way out.
                System.Xml.XmlAttribute xmlAttr4 = xml.CreateAttribute( "exit" );
                xmlWp.Attributes.Append( xmlAttr4 );
                wayOutOk = true;
            }
            xmlWps.AppendChild( xmlWp );

            // Connections
            foreach ( WayPoint wp2 in wp.ConnectedWayPoints )
            {
                // Each link in this waypoint's own ConnectedWayPoints list becomes a child element
                // that holds only the index of the other waypoint.
                System.Xml.XmlNode xmlCon = xml.CreateElement( "connected" );
                xmlWp.AppendChild( xmlCon );
                System.Xml.XmlAttribute xmlConAttr1 = xml.CreateAttribute( "index" );
                xmlConAttr1.Value = wp2.Index.ToString();
                xmlCon.Attributes.Append( xmlConAttr1 );
            }
        }

        // WayOut error
        if ( !wayOutOk ) Debug.LogError( "Точка выхода не установлена" );

        // buildings
        System.Xml.XmlNode xmlBuis = xml.CreateElement( "buildings" );
        // Buildings is taken to include resource sources, blockers, neutrals and items, and each
        // of them gets one building element.
        xmlMain.AppendChild( xmlBuis );

        foreach ( Building bui in BuildingsController.instance.Buildings )
        {
            System.Xml.XmlNode xmlBui = xml.CreateElement( "building" );
            System.Xml.XmlAttribute xmlBuiAttr1 = xml.CreateAttribute( "type" );
            // The string "unknown" stays as the type only if none of the checks below matches.
            xmlBuiAttr1.Value = "unknown";
            // Every check runs, and a later match overwrites an earlier one, so the last matching
            // line decides the saved type. The `as` cast gives null when the type does not match,
            // and that null counts as false in the condition. When one class derives from another
            // in this list, the derived class has to be checked further down, or the base class's
            // string will win.
            if ( bui as MainBuilding ) xmlBuiAttr1.Value = "main";
            if ( bui as Sawmill ) xmlBuiAttr1.Value = "sawmill";
            if ( bui as Farm ) xmlBuiAttr1.Value = "farm";
            if ( bui as Well ) xmlBuiAttr1.Value = "well";
            if ( bui as TreeOfLife ) xmlBuiAttr1.Value = "lifetree";
            if ( bui as TreeOfLife_place ) xmlBuiAttr1.Value = "lifetree_place";
            if ( bui as Mine ) xmlBuiAttr1.Value = "mine";
            if ( bui as Griffin ) xmlBuiAttr1.Value = "griffin";
            if ( bui as FishingPlace ) xmlBuiAttr1.Value = "fishingplace";
            if ( bui as Warehouse ) xmlBuiAttr1.Value = "warehouse";
            if ( bui as MineLarge ) xmlBuiAttr1.Value = "minelarge";
            if ( bui as WaterTower ) xmlBuiAttr1.Value = "watertower";
            if ( bui as Renewable ) xmlBuiAttr1.Value = "renewable";

            // This is an interface test, so it uses `is` rather than a cast-to-bool. Any object
            // that implements IItem and also matches a later class check ends up with that later
            // class's string instead of "item".
            if ( bui is IItem ) xmlBuiAttr1.Value = "item";
            if ( bui as RTree ) xmlBuiAttr1.Value = "tree";
            if ( bui as RFood ) xmlBuiAttr1.Value = "food";
            if ( bui as RCrystall ) xmlBuiAttr1.Value = "crystall";
            if ( bui as RWater ) xmlBuiAttr1.Value = "water";
            if ( bui as BlockerPit ) xmlBuiAttr1.Value = "blockerpit";
            if ( bui as BlockerBridge ) xmlBuiAttr1.Value = "blockerbrokenbridge";
            if ( bui as BlockerStone ) xmlBuiAttr1.Value = "blockerstone";
            if ( bui as BlockerBigStone ) xmlBuiAttr1.Value = "blockerbigstone";
            if ( bui as BlockerBigStone2 ) xmlBuiAttr1.Value = "blockerbigstone2";
            if ( bui as BlockerFire ) xmlBuiAttr1.Value = "blockerfire";
            if ( bui as BlockerFire2 ) xmlBuiAttr1.Value = "blockerfire2";

            if ( bui as BlockerBulkStone ) xmlBuiAttr1.Value = "blockerbulkstone";
            if ( bui as BlockerBulkSticks ) xmlBuiAttr1.Value = "blockerbulksticks";
            if ( bui as BlockerBigCrystall ) xmlBuiAttr1.Value = "blockerbigcrystall";
            if ( bui as BlockerAnimal ) xmlBuiAttr1.Value = "blockeranimal";
            if ( bui as BlockerAnt ) xmlBuiAttr1.Value = "blockerant";
            if ( bui as BlockerGhostKing ) xmlBuiAttr1.Value = "blockerghostking";
            if ( bui as BlockerMonster ) xmlBuiAttr1.Value = "blockermonster";
            if ( bui as BlockerMarsh ) xmlBuiAttr1.Value = "blockermarsh";

            if ( bui as NeutralPit ) xmlBuiAttr1.Value = "neutralpit";
            if ( bui as NeutralZnahar ) xmlBuiAttr1.Value = "neutralznahar";
            if ( bui as NeutralLighthouse ) xmlBuiAttr1.Value = "neutrallighthouse";
            if ( bui as NeutralStickKeeper ) xmlBuiAttr1.Value = "neutralstickkeeper";
            if ( bui as NeutralDruidsAltar1 ) xmlBuiAttr1.Value = "neutraldruidsaltar1";
            if ( bui as NeutralDruidsAltar2 ) xmlBuiAttr1.Value = "neutraldruidsaltar2";
            if ( bui as NeutralDruidsAltar3 ) xmlBuiAttr1.Value = "neutraldruidsaltar3";
            if ( bui as NeutralStoneGiant ) xmlBuiAttr1.Value = "neutralstonegiant";

            if ( bui as NeutralIceCube ) xmlBuiAttr1.Value = "neutralicecube";
            if ( bui as NeutralHangryWolf ) xmlBuiAttr1.Value = "neutralhangrywolf";
            if ( bui as NeutralNest ) xmlBuiAttr1.Value = "neutralnest";
            if ( bui as NeutralSnowball ) xmlBuiAttr1.Value = "neutralsnowball";
            if ( bui as NeutralMill ) xmlBuiAttr1.Value = "neutralmill";
            if ( bui as NeutralAirBalloon ) xmlBuiAttr1.Value = "neutralairballoon";
            if ( bui as NeutralDam ) xmlBuiAttr1.Value = "neutraldam";
            if ( bui as NeutralDam2 ) xmlBuiAttr1.Value = "neutraldam2";

            if ( bui as NeutralGeyser ) xmlBuiAttr1.Value = "neutralgeyser";
            if ( bui as NeutralIceWaterfall ) xmlBuiAttr1.Value = "neutralicewaterfall";
            if ( bui as NeutralPond ) xmlBuiAttr1.Value = "neutralpond";
            if ( bui as NeutralRoots ) xmlBuiAttr1.Value = "neutralroots";

            if ( bui as NeutralShip ) xmlBuiAttr1.Value = "neutralship";
            if ( bui as NeutralCitizen ) xmlBuiAttr1.Value = "neutralcitizen";
            if ( bui as NeutralOgr ) xmlBuiAttr1.Value = "neutralogr";
            if ( bui as NeutralYeti ) xmlBuiAttr1.Value = "neutralyeti";
            if ( bui as NeutralDarkCrystall ) xmlBuiAttr1.Value = "neutraldarkcrystall";
            if ( bui as NeutralWellLava ) xmlBuiAttr1.Value = "neutralwelllava";
            if ( bui as NeutralChains ) xmlBuiAttr1.Value = "neutralchains";
            if ( bui as NeutralRedDragon ) xmlBuiAttr1.Value = "neutralreddragon";
            if ( bui as NeutralParents ) xmlBuiAttr1.Value = "neutralparents";
            if ( bui as NeutralMortess ) xmlBuiAttr1.Value = "neutralmortess";

            if ( bui as ItemEgg ) xmlBuiAttr1.Value = "itemegg";
            if ( bui as ItemHandle ) xmlBuiAttr1.Value = "itemhandle";
            if ( bui as ItemPotion ) xmlBuiAttr1.Value = "itempotion";
            if ( bui as ItemCrystall ) xmlBuiAttr1.Value = "itemcrystall";

            if ( bui as ItemPosoh2 ) xmlBuiAttr1.Value = "itemposoh2";
            if ( bui as ItemPosoh3 ) xmlBuiAttr1.Value = "itemposoh3";
            if ( bui as ItemPosoh4 ) xmlBuiAttr1.Value = "itemposoh4";
            if ( bui as ItemPosoh5 ) xmlBuiAttr1.Value = "itemposoh5";
            if ( bui as ItemSeed ) xmlBuiAttr1.Value = "itemseed";
            if ( bui as ItemLava ) xmlBuiAttr1.Value = "itemlava";
            if ( bui as ItemKey ) xmlBuiAttr1.Value = "itemkey";

            if ( bui as BlockerRoots ) xmlBuiAttr1.Value = "blockerroots";

            if ( bui as Item_Scarecrow_Pumpkin ) xmlBuiAttr1.Value = "itemscarecrowpumpkin";
            if ( bui as Item_Scarecrow_Rag ) xmlBuiAttr1.Value = "itemscarecrowrag";
            if ( bui as Item_Scarecrow_Rake ) xmlBuiAttr1.Value = "itemscarecrowrake";
            if ( bui as NeutralScarecrow ) xmlBuiAttr1.Value = "neutralscarecrow";

            if ( bui as HealerPlace ) xmlBuiAttr1.Value = "healerplace";
            if ( bui as ItemGrass ) xmlBuiAttr1.Value = "itemgrass";
            if ( bui as ItemGoldLeaf ) xmlBuiAttr1.Value = "itemgoldleaf";
            if ( bui as Market ) xmlBuiAttr1.Value = "market";

            if ( bui as NeutralAnimal ) xmlBuiAttr1.Value = "neutralanimal";
            if ( bui as NeutralHuman ) xmlBuiAttr1.Value = "neutralhuman";
            if ( bui as BlockerEvilTreant ) xmlBuiAttr1.Value = "blockereviltreant";
            if ( bui as NeutralStalagmit ) xmlBuiAttr1.Value = "neutralstalagmit";
            if ( bui as BlockerGnom ) xmlBuiAttr1.Value = "blockergnom";
            if ( bui as BlockerGnomKing ) xmlBuiAttr1.Value = "blockergnomking";
            if ( bui as ItemLuten ) xmlBuiAttr1.Value = "itemluten";

            if ( bui as BlockerTroll ) xmlBuiAttr1.Value = "blockertroll";
            if ( bui as ItemHorn ) xmlBuiAttr1.Value = "itemhorn";
            if ( bui as BlockerMole ) xmlBuiAttr1.Value = "blockermole";
            if ( bui as ItemGlasses_g1 ) xmlBuiAttr1.Value = "itemglasses_g1";
            if ( bui as ItemGlasses_g2 ) xmlBuiAttr1.Value = "itemglasses_g2";
            if ( bui as ItemGlasses_op ) xmlBuiAttr1.Value = "itemglasses_op";
            if ( bui as NeutralLamp ) xmlBuiAttr1.Value = "neutrallamp";

            if ( bui as NeutralWagon ) xmlBuiAttr1.Value = "neutralwagon";
            if ( bui as NeutralWagonPlace ) xmlBuiAttr1.Value = "neutralwagonplace";
            if ( bui as NeutralWagonEmpty ) xmlBuiAttr1.Value = "neutralwagonempty";
            if ( bui as NeutralCatapult ) xmlBuiAttr1.Value = "neutralcatapult";
            if ( bui as NeutralStone ) xmlBuiAttr1.Value = "neutralstone";
            if ( bui as NeutralSnow ) xmlBuiAttr1.Value = "neutralsnow";
            if ( bui as NeutralJarovnya ) xmlBuiAttr1.Value = "neutraljarovnya";
            if ( bui as NeutralKotelok ) xmlBuiAttr1.Value = "neutralkotelok";
            if ( bui as NeutralSnop ) xmlBuiAttr1.Value = "neutralsnop";

            if ( bui as NeutralYetiHouse ) xmlBuiAttr1.Value = "neutralyetihouse";
            if ( bui as NeutralTavern ) xmlBuiAttr1.Value = "neutraltavern";
            if ( bui as NeutralHangryOgr ) xmlBuiAttr1.Value = "neutralhangryogr";
            if ( bui as NeutralStatue ) xmlBuiAttr1.Value = "neutralstatue";
            if ( bui as BlockerBigMonster ) xmlBuiAttr1.Value = "blockerbigmonster";
            if ( bui as NeutralYeti2 ) xmlBuiAttr1.Value = "neutralyeti2";
            if ( bui as NeutralGate ) xmlBuiAttr1.Value = "neutralgate";
            if ( bui as ItemGateKey ) xmlBuiAttr1.Value = "itemgatekey";
            if ( bui as NeutralIcePlato ) xmlBuiAttr1.Value = "neutraliceplato";
            if ( bui as IceGiant ) xmlBuiAttr1.Value = "icegiant";

            if ( bui as NeutralBigWeed ) xmlBuiAttr1.Value = "neutralbigweed";
            if ( bui as NeutralLoza ) xmlBuiAttr1.Value = "neutralloza";
            if ( bui as NeutralLiana ) xmlBuiAttr1.Value = "neutralliana";
            if ( bui as NeutralJungleAltar ) xmlBuiAttr1.Value = "neutraljunglealtar";
            if ( bui as NeutralCleanAltar ) xmlBuiAttr1.Value = "neutralcleanaltar";
            if ( bui as NeutralPromenad ) xmlBuiAttr1.Value = "neutralpromenad";
            if ( bui as NeutralSnail ) xmlBuiAttr1.Value = "neutralsnail";
            if ( bui as NeutralSnailPlace ) xmlBuiAttr1.Value = "neutralsnailplace";

            if ( bui as Item_Leaf ) xmlBuiAttr1.Value = "itemleaf";
            if ( bui as NeutralTotem ) xmlBuiAttr1.Value = "neutraltotem";
            if ( bui as NeutralDoor ) xmlBuiAttr1.Value = "neutraldoor";
            if ( bui as NeutralMushrooms ) xmlBuiAttr1.Value = "neutralmushrooms";
            if ( bui as NeutralFlower ) xmlBuiAttr1.Value = "neutralflower";
            if ( bui as NeutralGate2 ) xmlBuiAttr1.Value = "neutralgate2";
            if ( bui as NeutralSmallTreeAnt ) xmlBuiAttr1.Value = "neutralsmalltreeant";
            if ( bui as NeutralLianaCage ) xmlBuiAttr1.Value = "neutrallianacage";
            if ( bui as NeutralLeaf ) xmlBuiAttr1.Value = "neutralleaf";
            if ( bui as NeutralTreeAntHand ) xmlBuiAttr1.Value = "neutraltreeanthand";
            if ( bui as NeutralPylon ) xmlBuiAttr1.Value = "neutralpylon";
            // The type attribute is appended only after the whole chain has run, so it carries the
            // final, last-written value.
            xmlBui.Attributes.Append( xmlBuiAttr1 );

            System.Xml.XmlAttribute xmlBuiAttr2 = xml.CreateAttribute( "level" );
            xmlBuiAttr2.Value = bui.Level.ToString();
            xmlBui.Attributes.Append( xmlBuiAttr2 );

            // levelmax is written only when it differs from MaxAccessLevels. A building without
            // this attribute had its LevelMax equal to MaxAccessLevels at save time.
            if ( bui.LevelMax != bui.MaxAccessLevels )
            {
                System.Xml.XmlAttribute xmlBuiAttr3 = xml.CreateAttribute( "levelmax" );
                xmlBuiAttr3.Value = bui.LevelMax.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr3 );
            }

            xmlAttr1 = xml.CreateAttribute( "x" );
            xmlAttr1.Value = Mathf.Round( bui.transform.localPosition.x * 2 ).ToString();
            xmlBui.Attributes.Append( xmlAttr1 );

            xmlAttr2 = xml.CreateAttribute( "y" );
            xmlAttr2.Value = Mathf.Round( bui.transform.localPosition.y * 2 ).ToString();
            xmlBui.Attributes.Append( xmlAttr2 );

            // The link to a waypoint is written as that waypoint's Index, the same number written
            // in the waypoint's index attribute above. A building with no ConnectedPoint gets no
            // connectedTo attribute.
            if ( bui.ConnectedPoint )
            {
                System.Xml.XmlAttribute xmlBuiAttr5 = xml.CreateAttribute( "connectedTo" );
                xmlBuiAttr5.Value = bui.ConnectedPoint.Index.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr5 );
            }

            // Buildings that implement IResourceStorage also save their current stored amount,
            // read from GetAmount.
            if ( bui is IResourceStorage )
            {
                System.Xml.XmlAttribute xmlBuiAttr6 = xml.CreateAttribute( "resourceamount" );
                xmlBuiAttr6.Value = ( bui as IResourceStorage ).GetAmount().ToString();
                xmlBui.Attributes.Append( xmlBuiAttr6 );
            }

            // Buildings that implement IResourcePostament save their resource type as its ToString
            // text.
            if ( bui is IResourcePostament )
            {
                System.Xml.XmlAttribute xmlBuiAttr7 = xml.CreateAttribute( "resourcetype" );
                xmlBuiAttr7.Value = ( bui as IResourcePostament ).GetResourceType().ToString();
                xmlBui.Attributes.Append( xmlBuiAttr7 );
            }

            // A Market saves its resource type under a separate attribute name, markettype,
            // alongside the "market" type string set in the chain above.
            if ( bui as Market )
            {
                System.Xml.XmlAttribute xmlBuiAttr8 = xml.CreateAttribute( "markettype" );
                xmlBuiAttr8.Value = ( bui as Market ).GetResourceType().ToString();
                xmlBui.Attributes.Append( xmlBuiAttr8 );
            }

            // inverted is written only when Inverted tests true, and then holds its ToString text.
            if ( bui.Inverted )
            {
                System.Xml.XmlAttribute xmlBuiAttr9 = xml.CreateAttribute( "inverted" );
                xmlBuiAttr9.Value = bui.Inverted.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr9 );
            }

            // message follows the same rule as inverted: it is present only when Message tests
            // true.
            if ( bui.Message )
            {
                System.Xml.XmlAttribute xmlBuiAttr10 = xml.CreateAttribute( "message" );
                xmlBuiAttr10.Value = bui.Message.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr10 );
            }

            var xmlBuiTree = bui as TreeOfLife;
            // For a TreeOfLife, lenta is written as the literal "True" only when Lenta is set.
            // Every other building never gets this attribute.
            if ( xmlBuiTree != null && xmlBuiTree.Lenta )
            {
                System.Xml.XmlAttribute xmlBuiAttr11 = xml.CreateAttribute( "lenta" );
                xmlBuiAttr11.Value = "True";
                xmlBui.Attributes.Append( xmlBuiAttr11 );
            }

            // 3D part
            if ( bui.Angle3d != 0 )
            {
                // Zero is the default and is omitted. The angle is formatted with the invariant
                // culture, so it always uses a dot as the decimal separator, for example "12.5".
                System.Xml.XmlAttribute xmlBuiAttr12 = xml.CreateAttribute( "angle3d" );
                xmlBuiAttr12.Value = bui.Angle3d.ToString( System.Globalization.CultureInfo.InvariantCulture );
                xmlBui.Attributes.Append( xmlBuiAttr12 );
            }
            if ( bui.Distance3d != 0 )
            {
                System.Xml.XmlAttribute xmlBuiAttr13 = xml.CreateAttribute( "distance3d" );
                // Zero is the default and is omitted. Unlike the angle, the distance uses the
                // default ToString.
                xmlBuiAttr13.Value = bui.Distance3d.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr13 );
            }

            // monster
            var xmlBuiMonster = bui as BlockerMonster;
            // BlockerMonster and BlockerBigMonster store their variant under two different
            // attribute names, monstertype and bigmonstertype. Each is checked on its own, so a
            // building that matches both types gets both attributes.
            if ( xmlBuiMonster != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr14 = xml.CreateAttribute( "monstertype" );
                xmlBuiAttr14.Value = xmlBuiMonster.CurrentMonsterType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr14 );
            }
            var xmlBuiMonsterBig = bui as BlockerBigMonster;
            if ( xmlBuiMonsterBig != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr15 = xml.CreateAttribute( "bigmonstertype" );
                xmlBuiAttr15.Value = xmlBuiMonsterBig.CurrentMonsterType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr15 );
            }

            // animal
            var xmlBuiNeutralAnimal = bui as NeutralAnimal;
            if ( xmlBuiNeutralAnimal != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr16 = xml.CreateAttribute( "animaltype" );
                // The animal variant is saved as the ToString text of CurrentAnimalType.
                xmlBuiAttr16.Value = xmlBuiNeutralAnimal.CurrentAnimalType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr16 );
            }

            // trees
            var xmlBuiBlockerBulkSticks = bui as BlockerBulkSticks;
            var xmlBuiBlockerBridge = bui as BlockerBridge;
            // Because these are joined by else-if, at most one of treetype and bridgetype is
            // written. If a building matches both casts, only treetype is saved.
            if ( xmlBuiBlockerBulkSticks != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr17 = xml.CreateAttribute( "treetype" );
                xmlBuiAttr17.Value = xmlBuiBlockerBulkSticks.TreeType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr17 );
            }
            else if ( xmlBuiBlockerBridge != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr17 = xml.CreateAttribute( "bridgetype" );
                xmlBuiAttr17.Value = xmlBuiBlockerBridge.BridgeType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr17 );
            }

            // human
            var xmlBuiNeutralHuman = bui as NeutralHuman;
            if ( xmlBuiNeutralHuman != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr18 = xml.CreateAttribute( "humantype" );
                // The human variant is saved as the ToString text of CurrentHumanType.
                xmlBuiAttr18.Value = xmlBuiNeutralHuman.CurrentHumanType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr18 );
            }

            // lamp
            var xmlBuiNeutralLamp = bui as NeutralLamp;
            if ( xmlBuiNeutralLamp != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr19 = xml.CreateAttribute( "lampnum" );
                // The lamp's number is saved as the ToString text of LampNum.
                xmlBuiAttr19.Value = xmlBuiNeutralLamp.LampNum.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr19 );
            }

            // lavina
            var xmlBuiSnow = bui as NeutralSnow;
            // Because of the else-if, stoneblocker wins when both flags are set. Example:
            // stoneblocker true and lavina true gives only stoneblocker="True". A NeutralSnow with
            // neither flag set gets neither attribute.
            if ( xmlBuiSnow != null && xmlBuiSnow.stoneblocker )
            {
                System.Xml.XmlAttribute xmlBuiAttr20 = xml.CreateAttribute( "stoneblocker" );
                xmlBuiAttr20.Value = xmlBuiSnow.stoneblocker.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr20 );
            }
            else if ( xmlBuiSnow != null && xmlBuiSnow.lavina )
            {
                System.Xml.XmlAttribute xmlBuiAttr21 = xml.CreateAttribute( "lavina" );
                xmlBuiAttr21.Value = xmlBuiSnow.lavina.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr21 );
            }

            // altar type
            var xmlBuiJungleAltar = bui as NeutralJungleAltar;
            if ( xmlBuiJungleAltar != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr22 = xml.CreateAttribute( "altartype" );
                // The four blocks from here down follow one pattern: each adds a single variant
                // attribute only for its own class.
                xmlBuiAttr22.Value = xmlBuiJungleAltar.altarType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr22 );
            }

            // totem type
            var xmlBuiTotem = bui as NeutralTotem;
            if ( xmlBuiTotem != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr23 = xml.CreateAttribute( "totemtype" );
                xmlBuiAttr23.Value = xmlBuiTotem.totemType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr23 );
            }

            // loza type
            var xmlBuiLoza = bui as NeutralLoza;
            if ( xmlBuiLoza != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr24 = xml.CreateAttribute( "lozatype" );
                xmlBuiAttr24.Value = xmlBuiLoza.lozaType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr24 );
            }

            // stone
            var xmlBuiStone = bui as NeutralStone;
            if ( xmlBuiStone != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr25 = xml.CreateAttribute( "stonetype" );
                xmlBuiAttr25.Value = xmlBuiStone.stoneType.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr25 );
            }

            // tree ant hand
            var xmlBuiTreeAntHand = bui as NeutralTreeAntHand;
            if ( xmlBuiTreeAntHand != null )
            {
                System.Xml.XmlAttribute xmlBuiAttr26 = xml.CreateAttribute( "handtype" );
                xmlBuiAttr26.Value = xmlBuiTreeAntHand.hand.ToString();
                xmlBui.Attributes.Append( xmlBuiAttr26 );
            }

            xmlBuis.AppendChild( xmlBui );
        }

        // decors
        System.Xml.XmlNode xmlDecors = xml.CreateElement( "decorations" );
        xmlMain.AppendChild( xmlDecors );

        // Each decoration records its collection and name, which identify its asset, followed by
        // its half-unit position and any non-default look settings.
        foreach ( Decor dec in DecorsController.instance.Decors )
        {
            System.Xml.XmlNode xmlDec = xml.CreateElement( "decoration" );
            System.Xml.XmlAttribute xmlDecAttr1 = xml.CreateAttribute( "collection" );
            xmlDecAttr1.Value = dec.CollectionName;
            xmlDec.Attributes.Append( xmlDecAttr1 );

            System.Xml.XmlAttribute xmlDecAttr2 = xml.CreateAttribute( "name" );
            xmlDecAttr2.Value = dec.Name;
            xmlDec.Attributes.Append( xmlDecAttr2 );

            xmlAttr1 = xml.CreateAttribute( "x" );
            xmlAttr1.Value = Mathf.Round( dec.transform.localPosition.x * 2 ).ToString();
            xmlDec.Attributes.Append( xmlAttr1 );

            xmlAttr2 = xml.CreateAttribute( "y" );
            xmlAttr2.Value = Mathf.Round( dec.transform.localPosition.y * 2 ).ToString();
            xmlDec.Attributes.Append( xmlAttr2 );

            // An order of 0 is the default and is omitted.
            if ( dec.Order != 0 )
            {
                System.Xml.XmlAttribute xmlDecAttr3 = xml.CreateAttribute( "order" );
                xmlDecAttr3.Value = dec.Order.ToString();
                xmlDec.Attributes.Append( xmlDecAttr3 );
            }
            // Scale, ScaleX and ScaleY each default to 1 and are checked separately. Each is
            // formatted with the invariant culture, so 0.75 is always saved as "0.75" and never
            // with a decimal comma.
            if ( dec.Scale != 1 )
            {
                System.Xml.XmlAttribute xmlDecAttr4 = xml.CreateAttribute( "scale" );
                xmlDecAttr4.Value = dec.Scale.ToString( System.Globalization.CultureInfo.InvariantCulture );
                xmlDec.Attributes.Append( xmlDecAttr4 );
            }
            if ( dec.ScaleX != 1 )
            {
                System.Xml.XmlAttribute xmlDecAttr5 = xml.CreateAttribute( "scalex" );
                xmlDecAttr5.Value = dec.ScaleX.ToString( System.Globalization.CultureInfo.InvariantCulture );
                xmlDec.Attributes.Append( xmlDecAttr5 );
            }
            if ( dec.ScaleY != 1 )
            {
                System.Xml.XmlAttribute xmlDecAttr6 = xml.CreateAttribute( "scaley" );
                xmlDecAttr6.Value = dec.ScaleY.ToString( System.Globalization.CultureInfo.InvariantCulture );
                xmlDec.Attributes.Append( xmlDecAttr6 );
            }
            // A light value of 255 is the default and is omitted, so only dimmed values are
            // stored.
            if ( dec.DecorLight != 255 )
            {
                System.Xml.XmlAttribute xmlDecAttr7 = xml.CreateAttribute( "light" );
                xmlDecAttr7.Value = dec.DecorLight.ToString();
                xmlDec.Attributes.Append( xmlDecAttr7 );
            }
            Color32 col = dec.DecorColor;
            // Each colour channel is compared with 255 on its own and saved only when it differs.
            // Example: a colour of (255, 128, 255, 200) produces only color_g="128" and
            // color_a="200".
            if ( col.r != 255 )
            {
                System.Xml.XmlAttribute xmlDecAttr1_r = xml.CreateAttribute( "color_r" );
                xmlDecAttr1_r.Value = col.r.ToString();
                xmlDec.Attributes.Append( xmlDecAttr1_r );
            }
            if ( col.g != 255 )
            {
                System.Xml.XmlAttribute xmlDecAttr2_g = xml.CreateAttribute( "color_g" );
                xmlDecAttr2_g.Value = col.g.ToString();
                xmlDec.Attributes.Append( xmlDecAttr2_g );
            }
            if ( col.b != 255 )
            {
                System.Xml.XmlAttribute xmlDecAttr3_b = xml.CreateAttribute( "color_b" );
                xmlDecAttr3_b.Value = col.b.ToString();
                xmlDec.Attributes.Append( xmlDecAttr3_b );
            }
            if ( col.a != 255 )
            {
                System.Xml.XmlAttribute xmlDecAttr4_a = xml.CreateAttribute( "color_a" );
                xmlDecAttr4_a.Value = col.a.ToString();
                xmlDec.Attributes.Append( xmlDecAttr4_a );
            }
            xmlDecors.AppendChild( xmlDec );
        }

        // settings group
        System.Xml.XmlNode xmlSettings = xml.CreateElement( "settings" );
        // The settings element groups the timer limits and the bonus list. Tasks and cut-scenes
        // are siblings of settings under the root, not children of it.
        xmlMain.AppendChild( xmlSettings );

        // ******* timers
        System.Xml.XmlNode xmlTimers = xml.CreateElement( "timers" );
        xmlSettings.AppendChild( xmlTimers );

        System.Xml.XmlAttribute xmlTimersAttr1 = xml.CreateAttribute( "limit" );
        // All five timer values go on one element: the normal and pro limits, the bonus limit, and
        // the star thresholds.
        xmlTimersAttr1.Value = LevelController.instance.LevelTimeLimitNorm.ToString();
        xmlTimers.Attributes.Append( xmlTimersAttr1 );

        System.Xml.XmlAttribute xmlTimersAttr2 = xml.CreateAttribute( "limitpro" );
        xmlTimersAttr2.Value = LevelController.instance.LevelTimeLimitPro.ToString();
        xmlTimers.Attributes.Append( xmlTimersAttr2 );

        System.Xml.XmlAttribute xmlTimersAttr3 = xml.CreateAttribute( "bonuslimit" );
        // The bonus time limit is the one timer value read from BonusController instead of
        // LevelController.
        xmlTimersAttr3.Value = BonusController.instance.BonusTimeLimit.ToString();
        xmlTimers.Attributes.Append( xmlTimersAttr3 );

        System.Xml.XmlAttribute xmlTimersAttr4 = xml.CreateAttribute( "stars3" );
        xmlTimersAttr4.Value = LevelController.instance.Stars3.ToString();
        xmlTimers.Attributes.Append( xmlTimersAttr4 );

        System.Xml.XmlAttribute xmlTimersAttr5 = xml.CreateAttribute( "stars2" );
        xmlTimersAttr5.Value = LevelController.instance.Stars2.ToString();
        xmlTimers.Attributes.Append( xmlTimersAttr5 );
        // *******

        // ******* Bonuses
        System.Xml.XmlNode xmlBonuses = xml.CreateElement( "bonuses" );
        xmlSettings.AppendChild( xmlBonuses );

        // Each bonus becomes one element holding its type and pos as ToString text. The bonuses
        // element is still written, with no children, when the array is empty.
        for ( i = 0; i < BonusController.instance.Bonuses.Length; i++ )
        {
            System.Xml.XmlNode xmlBonus = xml.CreateElement( "bonus" );
            xmlBonuses.AppendChild( xmlBonus );

            System.Xml.XmlAttribute xmlBonusAttr1 = xml.CreateAttribute( "type" );
            System.Xml.XmlAttribute xmlBonusAttr2 = xml.CreateAttribute( "pos" );
            xmlBonusAttr1.Value = BonusController.instance.Bonuses[i].Type.ToString();
            xmlBonusAttr2.Value = BonusController.instance.Bonuses[i].Pos.ToString();

            xmlBonus.Attributes.Append( xmlBonusAttr1 );
            xmlBonus.Attributes.Append( xmlBonusAttr2 );
        }
        // *******

        // ******* Tasks
        System.Xml.XmlNode xmlTasks = xml.CreateElement( "tasks" );
        xmlMain.AppendChild( xmlTasks );

        // Tasks are read through GetTasksCount and GetTask(i), in index order, so the file keeps
        // the order that Tasks reports. An empty task list still writes an empty tasks element.
        for ( i = 0; i < Tasks.instance.GetTasksCount(); i++ )
        {
            System.Xml.XmlNode xmlTask = xml.CreateElement( "task" );

            System.Xml.XmlAttribute xmlTaskAttr1 = xml.CreateAttribute( "building" );
            System.Xml.XmlAttribute xmlTaskAttr2 = xml.CreateAttribute( "condition" );
            System.Xml.XmlAttribute xmlTaskAttr3 = xml.CreateAttribute( "text" );

            // GetTask(i) is called once for each of the three fields, and building, condition and
            // text are copied as plain strings.
            xmlTaskAttr1.Value = Tasks.instance.GetTask( i ).building;
            xmlTaskAttr2.Value = Tasks.instance.GetTask( i ).condition;
            xmlTaskAttr3.Value = Tasks.instance.GetTask( i ).text;

            xmlTask.Attributes.Append( xmlTaskAttr1 );
            xmlTask.Attributes.Append( xmlTaskAttr2 );
            xmlTask.Attributes.Append( xmlTaskAttr3 );
            xmlTasks.AppendChild( xmlTask );
        }
        // *******

        // ******* cinemations
        if ( CinemaController.instance.cinemations.Length > 0 )
        {
            // Unlike the other sections, cinemations is left out entirely when there are no
            // cut-scenes, rather than written as an empty element.
            System.Xml.XmlNode xmlCinemations = xml.CreateElement( "cinemations" );
            xmlMain.AppendChild( xmlCinemations );

            for ( i = 0; i < CinemaController.instance.cinemations.Length; i++ )
            {
                System.Xml.XmlNode xmlCinemation = xml.CreateElement( "cinemation" );
                System.Xml.XmlAttribute xmlCinemationAttrName = xml.CreateAttribute( "name" );
                System.Xml.XmlAttribute xmlCinemationAttrTime = xml.CreateAttribute( "length" );
                xmlCinemationAttrName.Value = CinemaController.instance.cinemations[i].name;
                // Each cut-scene saves its name and total length, and its events become child
                // elements in list order.
                xmlCinemationAttrTime.Value = CinemaController.instance.cinemations[i].timeLength.ToString();
                xmlCinemation.Attributes.Append( xmlCinemationAttrName );
                xmlCinemation.Attributes.Append( xmlCinemationAttrTime );

                foreach ( CinemaEvent cine in CinemaController.instance.cinemations[i].cinema )
                {
                    System.Xml.XmlNode xmlCinemationEvent = xml.CreateElement( "event" );

                    // Every possible attribute is created up front. The switch below then appends
                    // only the ones that belong to this event's type, and the rest are simply
                    // discarded.
                    System.Xml.XmlAttribute xmlCinemationEventAttrType = xml.CreateAttribute( "type" );
                    xmlCinemationEventAttrType.Value = cine.type.ToString();
                    System.Xml.XmlAttribute xmlCinemationEventAttrStart = xml.CreateAttribute( "start" );
                    xmlCinemationEventAttrStart.Value = cine.start.ToString();
                    System.Xml.XmlAttribute xmlCinemationEventAttrLength = xml.CreateAttribute( "length" );
                    xmlCinemationEventAttrLength.Value = cine.length.ToString();

                    System.Xml.XmlAttribute xmlCinemationEventAttrText = xml.CreateAttribute( "text" );
                    xmlCinemationEventAttrText.Value = cine.dialogueText;
                    System.Xml.XmlAttribute xmlCinemationEventAttrAutoSw = xml.CreateAttribute( "autoSwitch" );
                    // The autoSwitch flag is stored as "1" or "0" rather than as the text of the
                    // boolean.
                    xmlCinemationEventAttrAutoSw.Value = ( cine.dialogueAutoSwitch ) ? "1" : "0";

                    System.Xml.XmlAttribute xmlCinemationEventAttrStartP = xml.CreateAttribute( "startP" );
                    // A camera position is saved as "x,y". The invariant culture keeps the comma
                    // unambiguous; for example, (1.5, -2) becomes "1.5,-2". A culture that uses a
                    // decimal comma would instead produce "1,5,-2".
                    xmlCinemationEventAttrStartP.Value = ( cine.camStartPos.x.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "," + cine.camStartPos.y.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
                    System.Xml.XmlAttribute xmlCinemationEventAttrEndP = xml.CreateAttribute( "endP" );
                    xmlCinemationEventAttrEndP.Value = ( cine.camEndPos.x.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "," + cine.camEndPos.y.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
                    System.Xml.XmlAttribute xmlCinemationEventAttrScale = xml.CreateAttribute( "scale" );
                    // Start and end zoom share one attribute in "start,end" form. For example, 1
                    // and 0.75 become "1,0.75".
                    xmlCinemationEventAttrScale.Value = ( cine.camStartScale.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "," + cine.camEndScale.ToString( System.Globalization.CultureInfo.InvariantCulture ) );

                    System.Xml.XmlAttribute xmlCinemationEventAttrUnitType = xml.CreateAttribute( "unitType" );
                    xmlCinemationEventAttrUnitType.Value = cine.unitType.ToString();
                    System.Xml.XmlAttribute xmlCinemationEventAttrAnimType = xml.CreateAttribute( "animType" );
                    xmlCinemationEventAttrAnimType.Value = cine.unitAnimType.ToString();
                    System.Xml.XmlAttribute xmlCinemationEventAttrStartWP = xml.CreateAttribute( "startWP" );
                    xmlCinemationEventAttrStartWP.Value = cine.unitStartWP.ToString();
                    System.Xml.XmlAttribute xmlCinemationEventAttrEndWP = xml.CreateAttribute( "endWP" );
                    xmlCinemationEventAttrEndWP.Value = cine.unitEndWP.ToString();
                    System.Xml.XmlAttribute xmlCinemationEventAttrAnimation = xml.CreateAttribute( "animation" );
                    xmlCinemationEventAttrAnimation.Value = cine.unitAnimation.ToString();

                    // Only type and start are shared by the move and dialogue cases, while fade
                    // writes only type. A type value that matches none of these cases gets no
                    // attributes at all, and its event element is still added empty.
                    switch ( cine.type )
                    {
                        case cinemaTypes.cameraMove:
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrType );
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrStart );
                            // A camera move saves its length together with the start and end
                            // position and the zoom pair.
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrLength );

                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrStartP );
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrEndP );
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrScale );
                            break;
                        case cinemaTypes.unitMove:
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrType );
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrStart );

                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrUnitType );
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrAnimType );
                            // A unit move picks its waypoint or animation attributes by
                            // unitAnimType. Staying saves only startWP, going saves startWP and
                            // endWP, and an animation saves only the animation field. Any other
                            // anim type adds nothing beyond unitType and animType.
                            switch ( cine.unitAnimType )
                            {
                                case unitAnimTypes.stay:
                                    xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrStartWP );
                                    break;
                                case unitAnimTypes.go:
                                    xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrStartWP );
                                    xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrEndWP );
                                    break;
                                case unitAnimTypes.anim:
                                    xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrAnimation );
                                    break;
                            }
                            break;
                        case cinemaTypes.dialogue:
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrType );
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrStart );

                            // A dialogue event saves its text and the autoSwitch flag, but no
                            // length.
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrText );
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrAutoSw );
                            break;
                        case cinemaTypes.fade:
                            // A fade event is saved with only its type. Its start and length
                            // values are not written.
                            xmlCinemationEvent.Attributes.Append( xmlCinemationEventAttrType );
                            break;
                    }

                    // The event is attached after the switch, so every event in the cut-scene's
                    // list appears in the file, even one that ended up with no attributes.
                    xmlCinemation.AppendChild( xmlCinemationEvent );
                }
                xmlCinemations.AppendChild( xmlCinemation );
            }
        }
        // *******

        xml.Save( path );
    }
}
