/*
 * Reads the optional Localization/config.xml from streaming assets when the component wakes. Only
 * the logoDelta element's x and y attributes are taken, and they are stored into logoDelta with y
 * negated. URL-style asset paths are fetched through WWW; plain file paths are loaded from disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;

[Serializable]
public class Localization : MonoBehaviour
{
    [NonSerialized]
    public static Localization instance;
    public Vector2 logoDelta;

    public virtual void Awake()
    {
        instance = this;
        StartCoroutine_Auto(LoadXml());
    }

    public virtual void Start()
    {
    }

    public virtual string slash
    {
        get
        {
            // A backslash joins the folder and file name inside the combined path.
            return "\\";
        }
    }

    public virtual IEnumerator LoadXml()
    {
        XmlDocument xml = new XmlDocument();
        // With no resolver, the parser fetches no external DTDs or entities.
        xml.XmlResolver = null;
        string filePath = Path.Combine(Application.streamingAssetsPath, "Localization" + slash + "config.xml");
        string result = string.Empty;
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            xml.LoadXml(www.text);
        }
            // A missing local file only logs a message, and logoDelta keeps its inspector value.
            if (!filePath.Contains("://") && !File.Exists(filePath))
                Debug.Log("Нет файла конфигурации с дополнительными параметрами");
            else
            {
                try
                {
                    Boo.Lang.List<string> list = new Boo.Lang.List<string>();
                    if (!filePath.Contains("://")) xml.Load(filePath);
                    XmlNode _globalNode = xml.SelectSingleNode("config");
                    XmlNode logo = _globalNode.SelectSingleNode("logoDelta");
                    if (logo != null)
                    {
                        string x = logo.Attributes.GetNamedItem("x").Value;
                        string y = logo.Attributes.GetNamedItem("y").Value;
                        logoDelta.x = int.Parse(x);
                        // Y is negated, so an attribute of 12 stores -12. Only XmlException is
                        // caught here, so a non-integer attribute raises FormatException past this
                        // handler.
                        logoDelta.y = -int.Parse(y);
                    }
                }
                catch (XmlException exception)
                {
                    Debug.Log(exception);
                }
            }
    }
}
