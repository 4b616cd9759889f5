/*
 * Keeps a player score table as a list of "name:score" strings. Awake loads it from records.xml in
 * the user's application data folder. AddScore changes the active user's entry in memory,
 * SaveScore writes the whole list back to the file, and Show builds one prefab row per entry. The
 * records array and the current index are shared by every method; current stays -1 until
 * SetCurrentRecord finds or appends the active user's row.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class TableOfRecords : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the component that awoke most recently is the one other scripts reach.
    /// </summary>
    [NonSerialized]
    public static TableOfRecords instance;
    public GameObject RecPrefab;
    /// <summary>
    /// Each entry is "name:score"; every reader splits it at the first colon.
    /// </summary>
    public string[] records;
    /// <summary>
    /// Index into records of the active user's row, or -1 before SetCurrentRecord has run.
    /// </summary>
    public int current;
    public virtual void Awake()
    {
        instance = this;
        records = new String[0];
        current = -1;
        // Unity runs a coroutine up to its first yield inside StartCoroutine, and the local-file
        // branch never yields, so a local file is parsed before Awake returns.
        StartCoroutine_Auto(LoadXml());
    }
    
    public virtual void Start()
    {
        ((clickable)transform.FindChild("table/footer/button_close").GetComponent(typeof(clickable))).OnClick = delegate { Close(); };
    }
    
    public virtual string slash
    {
        get
        {
            return "\\";
        }
    }
    
    public virtual System.Collections.IEnumerator LoadXml()
    {
        // Builds ApplicationData, then the company folder, then the product folder, ending with a
        // separator so the file name can be appended.
        string appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + slash + LevelSerializer.companyName + slash + LevelSerializer.productName + slash;
        appdata.Replace("/", "\\");
        XmlDocument xml = new XmlDocument();
        xml.XmlResolver = null;
        string filePath = appdata + "records.xml";
        // Paths that look like URLs are fetched with WWW, and the coroutine waits for the download
        // before parsing.
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            xml.LoadXml(www.text);
        }
        else
        {
            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    xml.Load(filePath);
                    XmlNode root = xml.SelectSingleNode("Players");
                    // Each player element is appended as "name:score", growing the array by one,
                    // so the order follows the file.
                    foreach (XmlNode player in root.SelectNodes("player"))
                    {
                        String val = player.Attributes.GetNamedItem("name").Value + ":" + player.Attributes.GetNamedItem("score").Value;
                        System.Array.Resize(ref records, records.Length + 1);
                        records[records.Length - 1] = val;
                    }
                }
                catch (XmlException)
                {
                }
            }
        }
    }
    
    public virtual void SaveXml()
    {
        Debug.Log("save table of records");
        string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + slash + LevelSerializer.companyName + slash + LevelSerializer.productName + slash;
        path.Replace("/", "\\");
        string saveFile = path + "records.xml";
        XmlDocument xmlDoc = new XmlDocument();
        // Writes the same Players and player(name, score) shape that LoadXml reads.
        xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", String.Empty));
        XmlNode node = xmlDoc.CreateElement("Players");
        xmlDoc.AppendChild(node);
        for (int i = 0; (i < records.Length); i++)
        {
            String row = records[i];
            XmlNode child = xmlDoc.CreateElement("player");
            XmlAttribute nm = xmlDoc.CreateAttribute("name");
            // For "Ann:120" the name is "Ann" and the score is "120".
            nm.Value = row.Substring(0, row.IndexOf(":"));
            XmlAttribute scr = xmlDoc.CreateAttribute("score");
            scr.Value = row.Substring(row.IndexOf(":") + 1);
            child.Attributes.Append(nm);
            child.Attributes.Append(scr);
            node.AppendChild(child);
        }
    
        // Replaces any existing records.xml.
        xmlDoc.Save(saveFile);
    }
    
    /// <summary>
    /// Finds the first row whose name matches the active user, or appends "name:0" for a new user;
    /// either way current points at it.
    /// </summary>
    public virtual void SetCurrentRecord()
    {
        for (int i = 0; (i < records.Length); i++)
        {
            if ((records[i].Substring(0, records[i].IndexOf(":")) == Players.instance.ActiveUser.name))
            {
                current = i;
                return ;
            }
        }
    
        System.Array.Resize(ref records, records.Length + 1);
        records[records.Length - 1] = Players.instance.ActiveUser.name + ":" + 0;
        current = records.Length - 1;
    }
    
    public virtual void AddScore(int inc)
    {
        // The index is resolved only on the first call, and later calls reuse it.
        if ((current == -1))
        {
            SetCurrentRecord();
        }
    
        String user = records[current];
        // The row is rebuilt from the name plus the old score plus inc, e.g. "Ann:120" with inc 5
        // becomes "Ann:125". Nothing is saved until SaveScore runs.
        records[current] = Players.instance.ActiveUser.name + ":" + (UnityBuiltins.parseInt(user.Substring(user.IndexOf(":")+1)) + inc);
    }
    
    public virtual void SaveScore()
    {
        SaveXml();
    }
    
    public virtual void CreateList()
    {
        Transform usersListParent = transform.FindChild("table/content/UserList");
        // Destroys old rows from the last child to the first, so the remaining child indices stay
        // valid during the loop.
        for (int i = usersListParent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(usersListParent.GetChild(i).gameObject);
        }
    
        for (int i = 0; (i < records.Length); i++)
        {
            Transform user = ((GameObject)Instantiate(RecPrefab)).transform;
            user.parent = usersListParent;
            // Rows stack downward 65 units apart, so row 2 sits at y = -130.
            user.localPosition = new Vector3(0, (-i * 65), 0);
            String rec = records[i];
            tk2dTextMesh itxt = ((tk2dTextMesh)user.FindChild("text").GetComponent(typeof(tk2dTextMesh)));
            itxt.text = rec.Substring(0, rec.IndexOf(":"));
            itxt.Commit();
            itxt = ((tk2dTextMesh)user.FindChild("count").GetComponent(typeof(tk2dTextMesh)));
            itxt.text = rec.Substring(rec.IndexOf(":") + 1);
            itxt.Commit();
        }
    }
    
    public virtual void Show()
    {
        // Input is locked to this table until Hide unlocks it.
        clickManager.instance.Lock(transform);
        CreateList();
        active = true;
    }
    
    public virtual void Hide()
    {
        clickManager.instance.Unlock();
        active = false;
    }
    
    public virtual void Close()
    {
        // Hide is handed to fade.instance.In, so unlocking and hiding happen through that
        // coroutine.
        StartCoroutine_Auto(fade.instance.In(Hide));
    }
}
