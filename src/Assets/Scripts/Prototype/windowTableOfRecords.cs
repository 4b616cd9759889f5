/*
 * Keeps a high-score table as "name:score" strings and shows it as a sorted list window. The table
 * and each player's achievement levels and scores are loaded from and saved to records.xml in a
 * folder under the user's application data. LoadXml runs _LoadXml as a coroutine to fill records
 * and Achievements.instance.Scores. SetCurrentRecord and AddScore then update the active player's
 * row, and SaveScore writes everything back through SaveXml. Show locks clicks to this window and
 * calls CreateList, which sorts a copy of the table through Sort and rebuilds one row for each
 * nonzero score.
 */
using System;
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using System.Xml;
using System.IO;


 [Serializable] public class windowTableOfRecords : ui_window 
{
/// <summary>
/// Set in Awake so other code can reach the window without a scene lookup; a later Awake replaces
/// it.
/// </summary>
[NonSerialized] public static windowTableOfRecords instance;
/// <summary>
/// Row template, instantiated once per listed record; CreateList expects children named "text",
/// "count" and "punktir".
/// </summary>
public GameObject RecPrefab;
/// <summary>
/// Each entry is "name:score". The name ends at the first colon and the score is parsed from the
/// rest, so every lookup here relies on that layout.
/// </summary>
public string[] records;
/// <summary>
/// Rebuilt from scratch by Sort on every call, ordered by score from highest to lowest; records
/// itself keeps load and insertion order.
/// </summary>
public string[] records_sorted;
/// <summary>
/// Index into records of the active player's row, or -1 until SetCurrentRecord has run.
/// </summary>
public int current;

public override void Awake() {
    instance = this;
    // Starting empty lets _LoadXml merge into the table and lets SetCurrentRecord append without
    // null checks.
    records = new string[0];
    current = -1;
}

public override void Start() {
    // Application.isPlaying is false in edit mode, so the OK button is wired only during play.
    if(!Application.isPlaying) return;
    ((clickable)base.transform.FindChild("window/footer/button_ok").GetComponent(typeof(clickable))).OnClick = delegate { Close(); };
}

public virtual void LoadXml() {
    // The loader is a coroutine because it may yield on a WWW request, so records may not be
    // filled when this call returns.
    StartCoroutine_Auto(_LoadXml());
}

public virtual System.Collections.IEnumerator _LoadXml() {
    // Builds the data folder path from the application data folder, company name and product name,
    // each followed by LevelSerializer.slash.
    string appdata = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), LevelSerializer.slash), LevelSerializer.companyName), LevelSerializer.slash), LevelSerializer.productName), LevelSerializer.slash);
    appdata.Replace("/", "\\");
    XmlNode root, player, achievements, ach;
    XmlDocument xml = new XmlDocument();
    // With no resolver set, the document does not fetch external resources while loading.
    xml.XmlResolver = null;
    string filePath = RuntimeServices.op_Addition(appdata, "records.xml");
    // A path containing a URL scheme is fetched through WWW, and the coroutine waits for the
    // download before reading its text.
    if (filePath.Contains("://"))
    {
        WWW www = new WWW(filePath);
        yield return www;
        xml.LoadXml(www.text);
    }
    else if (File.Exists(filePath))
    {
        try{
            // Counts the player elements read, so a file that parses but holds no players still
            // falls back to the default list.
            var count = 0;
            xml.Load(filePath);
            root = xml.SelectSingleNode("Players");
            foreach(XmlNode player_collection in root.SelectNodes("player"))
            {
                player = player_collection;
                count++;
                // Rebuilds the table entry for this player, for example name "X" and score "120"
                // give "X:120".
                string s = RuntimeServices.op_Addition(RuntimeServices.op_Addition(player.Attributes.GetNamedItem("name").Value, ":"), player.Attributes.GetNamedItem("score").Value);
                bool find = false;
                // If a row with the same name is already in the table, it is overwritten rather
                // than duplicated, so a repeated load keeps one row per name.
                for(var n =0;n<records.Length;n++)
                    if(records[n].Substring(0, records[n].IndexOf(":")) == player.Attributes.GetNamedItem("name").Value)
                    {
                        find = true;
                        records[n]=s;
                        break;
                    }
                // No row matched, so the entry is appended and the array grows by one.
                if(!find) records = (string[])RuntimeServices.AddArrays(typeof(string), records, new string[]{s});

                //load achievements
                if(!Achievements.instance.Scores.ContainsKey(player.Attributes.GetNamedItem("name").Value)) { Achievements.instance.Scores.Add(player.Attributes.GetNamedItem("name").Value, new AchievementScores()); }
                AchievementScores score = Achievements.instance.Scores[player.Attributes.GetNamedItem("name").Value];
                achievements = player.SelectSingleNode("achievements");
                ach = null;
                ach = achievements.SelectSingleNode("Winner");
                // Each achievement element holds a "level" attribute and, for some, a "score"
                // attribute. The order of reading does not matter, but the element names must
                // match those SaveXml writes.
                score.Winner = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                ach = achievements.SelectSingleNode("Excellence");
                score.Excellence = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                ach = achievements.SelectSingleNode("Collector");
                score.Collector = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                // The resources slots map to elements as Woodcutter 0, Collector 1, Richman 2 and
                // Waterboy 3, the same mapping SaveXml writes back.
                score.resources[1] = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                ach = achievements.SelectSingleNode("Richman");
                score.Richman = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                score.resources[2] = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                ach = achievements.SelectSingleNode("Waterboy");
                score.Waterboy = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                score.resources[3] = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                ach = achievements.SelectSingleNode("Woodcutter");
                score.Woodcutter = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                score.resources[0] = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                ach = achievements.SelectSingleNode("Wizard");
                score.Wizard = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                score.wizard = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                ach = achievements.SelectSingleNode("Repairman");
                score.Repairman = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                score.repairman = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                ach = achievements.SelectSingleNode("Originator");
                score.Originator = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                ach = achievements.SelectSingleNode("Modernizer");
                score.Modernizer = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                score.modernizer = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                ach = achievements.SelectSingleNode("ForestSavior");
                score.ForestSavior = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                score.forest = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                ach = achievements.SelectSingleNode("Traveler");
                score.Traveler = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                ach = achievements.SelectSingleNode("Hero");
                score.Hero = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("level").Value);
                score.hero = UnityBuiltins.parseInt(ach.Attributes.GetNamedItem("score").Value);
                // Writes the entry back under the same name, so the dictionary ends up holding the
                // filled object.
                Achievements.instance.Scores[player.Attributes.GetNamedItem("name").Value] = score;
            }
            // No player elements in the file means an empty table, which is replaced by the
            // default list.
            if(count==0) CreateFirstList();
        } catch(XmlException)
        {
            // A malformed file also gives the default list. Because CreateFirstList replaces
            // records outright, any rows merged before the error are dropped.
            CreateFirstList();
        }
    }
    else CreateFirstList();
}

public virtual void CreateFirstList() {
    // Default table, used when there is no file, it is empty or it fails to parse. It holds seven
    // fixed "name:score" entries in no score order.
    records = new string[]{"KIRKLAND:9483004", "ANDREW:84534444", "MARK:7983735", "BELLA:989431", "FREDDY:97735", "JESSICA:66346", "MARY:71369"};
}

public virtual void SaveXml() {
    string appdata = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), LevelSerializer.slash), LevelSerializer.companyName), LevelSerializer.slash), LevelSerializer.productName), LevelSerializer.slash);
    appdata.Replace("/", "\\");
    // Uses the same folder and file name as _LoadXml, so a save is read back by the next load.
    string filePath = RuntimeServices.op_Addition(appdata, "records.xml");
    XmlDocument xml = new XmlDocument();
    xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", string.Empty));
    XmlNode root = xml.CreateElement("Players");
    xml.AppendChild(root);
    // Writes rows in records order, not sorted order. Sorting happens only when the list is
    // displayed.
    for(var n=0;n<records.Length;n++)
    {
        string s = records[n];
        XmlNode player = xml.CreateElement("player");
        
        XmlAttribute at_name = xml.CreateAttribute("name");
        // Everything before the first colon becomes the name attribute and everything after it
        // becomes the score attribute, so "X:120" is written as name="X" score="120".
        at_name.Value = s.Substring(0, s.IndexOf(":"));
        
        XmlAttribute at_score = xml.CreateAttribute("score");
        at_score.Value = s.Substring(s.IndexOf(":")+1);
        
        //create achievements
        if(!Achievements.instance.Scores.ContainsKey(at_name.Value)) Achievements.instance.Scores.Add(at_name.Value, new AchievementScores());
        AchievementScores score = Achievements.instance.Scores[at_name.Value];
        
        XmlNode achievements = xml.CreateElement("achievements");
        
        XmlNode Winner = xml.CreateElement("Winner");
        XmlAttribute win_lvl = xml.CreateAttribute("level");
        win_lvl.Value = score.Winner.ToString();
        Winner.Attributes.Append(win_lvl);
        
        XmlNode Excellence = xml.CreateElement("Excellence");
        XmlAttribute exc_lvl = xml.CreateAttribute("level");
        exc_lvl.Value = score.Excellence.ToString();
        Excellence.Attributes.Append(exc_lvl);
        
        XmlNode Collector = xml.CreateElement("Collector");
        XmlAttribute col_lvl = xml.CreateAttribute("level");
        XmlAttribute col_score = xml.CreateAttribute("score");
        col_lvl.Value = score.Collector.ToString();
        col_score.Value = score.resources[1].ToString();
        Collector.Attributes.Append(col_lvl);
        Collector.Attributes.Append(col_score);
        
        XmlNode Richman = xml.CreateElement("Richman");
        XmlAttribute rch_lvl = xml.CreateAttribute("level");
        XmlAttribute rch_score = xml.CreateAttribute("score");
        rch_lvl.Value = score.Richman.ToString();
        rch_score.Value = score.resources[2].ToString();
        Richman.Attributes.Append(rch_lvl);
        Richman.Attributes.Append(rch_score);
        
        XmlNode Waterboy = xml.CreateElement("Waterboy");
        XmlAttribute wat_lvl = xml.CreateAttribute("level");
        XmlAttribute wat_score = xml.CreateAttribute("score");
        wat_lvl.Value = score.Waterboy.ToString();
        wat_score.Value = score.resources[3].ToString();
        Waterboy.Attributes.Append(wat_lvl);
        Waterboy.Attributes.Append(wat_score);
        
        XmlNode Woodcutter = xml.CreateElement("Woodcutter");
        XmlAttribute wood_lvl = xml.CreateAttribute("level");
        XmlAttribute wood_score = xml.CreateAttribute("score");
        wood_lvl.Value = score.Woodcutter.ToString();
        wood_score.Value = score.resources[0].ToString();
        Woodcutter.Attributes.Append(wood_lvl);
        Woodcutter.Attributes.Append(wood_score);
        
        XmlNode Wizard = xml.CreateElement("Wizard");
        XmlAttribute wiz_lvl = xml.CreateAttribute("level");
        XmlAttribute wiz_score = xml.CreateAttribute("score");
        wiz_lvl.Value = score.Wizard.ToString();
        wiz_score.Value = score.wizard.ToString();
        Wizard.Attributes.Append(wiz_lvl);
        Wizard.Attributes.Append(wiz_score);
        
        XmlNode Repairman = xml.CreateElement("Repairman");
        XmlAttribute rep_lvl = xml.CreateAttribute("level");
        XmlAttribute rep_score = xml.CreateAttribute("score");
        rep_lvl.Value = score.Repairman.ToString();
        rep_score.Value = score.repairman.ToString();
        Repairman.Attributes.Append(rep_lvl);
        Repairman.Attributes.Append(rep_score);
        
        XmlNode Originator = xml.CreateElement("Originator");
        XmlAttribute ori_lvl = xml.CreateAttribute("level");
        ori_lvl.Value = score.Originator.ToString();
        Originator.Attributes.Append(ori_lvl);
        
        XmlNode Modernizer = xml.CreateElement("Modernizer");
        XmlAttribute mod_lvl = xml.CreateAttribute("level");
        XmlAttribute mod_score = xml.CreateAttribute("score");
        mod_lvl.Value = score.Modernizer.ToString();
        mod_score.Value = score.modernizer.ToString();
        Modernizer.Attributes.Append(mod_lvl);
        Modernizer.Attributes.Append(mod_score);
        
        XmlNode ForestSavior = xml.CreateElement("ForestSavior");
        XmlAttribute for_lvl = xml.CreateAttribute("level");
        XmlAttribute for_score = xml.CreateAttribute("score");
        for_lvl.Value = score.ForestSavior.ToString();
        for_score.Value = score.forest.ToString();
        ForestSavior.Attributes.Append(for_lvl);
        ForestSavior.Attributes.Append(for_score);
        
        XmlNode Traveler = xml.CreateElement("Traveler");
        XmlAttribute tra_lvl = xml.CreateAttribute("level");
        tra_lvl.Value = score.Traveler.ToString();
        Traveler.Attributes.Append(tra_lvl);
        
        XmlNode Hero = xml.CreateElement("Hero");
        XmlAttribute her_lvl = xml.CreateAttribute("level");
        XmlAttribute her_score = xml.CreateAttribute("score");
        her_lvl.Value = score.Hero.ToString();
        her_score.Value = score.hero.ToString();
        Hero.Attributes.Append(her_lvl);
        Hero.Attributes.Append(her_score);
        
        // The child order here sets the file layout. _LoadXml looks each element up by name, so
        // the order does not affect loading.
        achievements.AppendChild(Winner);
        achievements.AppendChild(Excellence);
        achievements.AppendChild(Collector);
        achievements.AppendChild(Richman);
        achievements.AppendChild(Waterboy);
        achievements.AppendChild(Woodcutter);
        achievements.AppendChild(Wizard);
        achievements.AppendChild(Repairman);
        achievements.AppendChild(Originator);
        achievements.AppendChild(Modernizer);
        achievements.AppendChild(ForestSavior);
        achievements.AppendChild(Traveler);
        achievements.AppendChild(Hero);
        
        player.AppendChild(achievements);
        player.Attributes.Append(at_name);
        player.Attributes.Append(at_score);
        root.AppendChild(player);
    }
    // Replaces any existing file at this path with the full table.
    xml.Save(filePath);
}

/// <summary>
/// Resolves current to the active user's row by exact name match on the part before the colon, and
/// stops at the first hit.
/// </summary>
public virtual void SetCurrentRecord() {
    for(var n=0;n<records.Length;n++)
        if(records[n].Substring(0, records[n].IndexOf(":")) == Players.instance.ActiveUser.name)
        {
            current = n;
            return;
        }
    // With no row for this name, one is appended with score 0, for example "X:0", and current
    // points at the new last index.
    records = (string[])RuntimeServices.AddArrays(typeof(string), records, new string[]{RuntimeServices.op_Addition(RuntimeServices.op_Addition(Players.instance.ActiveUser.name, ":"), (object)0)});
    current = records.Length-1;
}

/// <summary>
/// The first call resolves current. Later calls reuse the stored index, so the row is found once
/// per window instance.
/// </summary>
public virtual void AddScore(int inc) {
    if(current==-1) SetCurrentRecord();
    string st = records[current];
    // Parses the old score after the colon, adds inc and rewrites the row under the active user's
    // name, so "X:120" with inc 30 becomes "X:150".
    records[current] = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Players.instance.ActiveUser.name, ":"), (UnityBuiltins.parseInt(st.Substring(st.IndexOf(":")+1)) + inc).ToString());
}

/// <summary>
/// Changes to the score are written to disk only through this call, which writes the whole table.
/// </summary>
public virtual void SaveScore() { SaveXml(); }

public virtual void Sort() {
    records_sorted = new string[0];
    int n;
    var change = false;
    // Parallel to records_sorted: each swap below moves an entry and its parsed score together, so
    // their indexes stay aligned.
    int[] recs_count = new int[0];
    for(n=0;n<records.Length;n++)
    {
        string rec = records[n].Substring(records[n].IndexOf(":")+1);
        recs_count = (int[])RuntimeServices.AddArrays(typeof(int), recs_count, new int[]{UnityBuiltins.parseInt(rec)});
        records_sorted = (string[])RuntimeServices.AddArrays(typeof(string), records_sorted, new string[]{records[n]});
    }
    // Bubble sort from highest to lowest score, repeating passes until one makes no swap. Scores
    // 5, 9, 9 become 9, 5, 9 after the first swap and 9, 9, 5 after the second. The next pass
    // makes no swap, so the loop ends. Equal scores are never swapped, so ties keep their table
    // order.
    do {
        change = false;
        for(n=0;n<records_sorted.Length-1;n++)
            if(recs_count[n] < recs_count[n+1])
            {
                var n_c = recs_count[n+1];
                recs_count[n+1] = recs_count[n];
                recs_count[n] = n_c;
                var n_rec = records_sorted[n+1];
                records_sorted[n+1] = records_sorted[n];
                records_sorted[n] = n_rec;
                change = true;
            }

    }while(change);
}

public virtual void CreateList() {
    Transform list = base.transform.FindChild("window/content/UserList");
    Transform child;
    IEnumerator children;
    tk2dTextMesh text;
    // Clears the previous rows before rebuilding. Unity's Destroy takes effect at the end of the
    // frame, so the walk over the children is not disturbed.
    children = UnityRuntimeServices.GetEnumerator(list);
    while (children.MoveNext()) {
        child = (Transform )children.Current;
            Destroy(child.gameObject);
        UnityRuntimeServices.Update(children, (object)child);
    }
    Sort();

    // The vertical position uses the index in the sorted array, so each row sits 50 units below
    // the one before it.
    for(int n=0;n<records_sorted.Length;n++) {
        text = null;
        string recv = records_sorted[n];
        string name_v = recv.Substring(0, recv.IndexOf(":"));
        string count = recv.Substring(recv.IndexOf(":")+1);
        // Rows with a zero score, such as one just added by SetCurrentRecord, are not shown. Their
        // index is still used, so a gap is left in their place.
        if(count=="0") continue;
        Transform rec = ((GameObject)Instantiate(RecPrefab)).transform;
        rec.parent = list;
        // Rows sit at x -275 with unit scale, since parenting to the list does not reset the
        // prefab's local transform.
        rec.localPosition = new Vector3(-275, -n*50, 0);
        rec.localScale = new Vector3(1, 1, 1);
        
        text = (tk2dTextMesh)rec.FindChild("text").GetComponent(typeof(tk2dTextMesh));
        text.text = name_v;
        text.Commit();
        // The name's width (twice its bounds extent) plus a 10-unit gap gives the x where the
        // dotted filler starts. Commit is called first so the bounds reflect the new text.
        float xpos1 = text.renderer.bounds.extents.x * 2 + 10;
        text = (tk2dTextMesh)rec.FindChild("count").GetComponent(typeof(tk2dTextMesh));
        text.text = count;
        text.Commit();
        // The filler width is the count's local x minus the count's width, minus the filler start.
        // For a name 120 wide, xpos1 is 130, and a count 80 wide at x 500 gives 290.
        float xsize = (text.transform.localPosition.x - text.renderer.bounds.extents.x * 2) - xpos1;
        
        tk2dTiledSprite punctir = (tk2dTiledSprite)rec.FindChild("punktir").GetComponent(typeof(tk2dTiledSprite));
        Vector3 punctir_pos = punctir.transform.localPosition;
        punctir_pos.x = xpos1;
        punctir.transform.localPosition = punctir_pos;
        Vector2 punctir_dim = punctir.dimensions;
        // The filler's dimensions take twice the computed width, so 290 becomes 580.
        punctir_dim.x = (xsize * 2);
        punctir.dimensions = punctir_dim;
    }
}

public override void Show() {
    // Clicks are locked to this window before the list is built, and Hide releases the lock.
    clickManager.instance.Lock(transform);
    // The list is rebuilt on every Show, so it reflects scores added since the window was last
    // open.
    CreateList();
    base.Show();
}

public override void Hide() {
    clickManager.instance.Unlock();
    base.Hide();
}

/// <summary>
/// Closing only hides the window. The table stays in memory and nothing is saved here.
/// </summary>
public override void Close() { Hide(); }
}
