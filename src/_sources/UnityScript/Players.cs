/*
 * Keeps the player profiles and shared sound and cursor settings in users.xml, in a folder built
 * from ApplicationData, company name and product name. LoadXml fills List from that file, picks
 * ActiveUser by its 1-based "active" index, and builds one clickable row per profile under the
 * profiles window with CreateList. Clicking a row changes only SelectedUser and moves the select
 * marker. SetSelectedAsActive, AddNew and Delete then rebuild the rows and SaveXml rewrites the
 * whole file. Start must have found the marker before CreateList runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class Players : MonoBehaviour
{
	[NonSerialized]
	public static Players instance;
	private Transform select;

	/// <summary>
	/// SelectedUser is the row the marker points at; ActiveUser is the profile in use and the one
	/// saved as active.
	/// </summary>
	private UserInfoClass _selectedUser;

	/// <summary>
	/// List order gives both the row order and the 1-based index written to the "active" attribute.
	/// </summary>
	private List<UserInfoClass> List = new List<UserInfoClass>();

	[DoNotSerialize]
	public UserInfoClass ActiveUser;
	public GameObject UserInfo;
	/// <summary>
	/// Set by CreateList to the number of rows and raised by AddNew; Delete refuses to run below 2.
	/// </summary>
	public int UserCount;
	/// <summary>
	/// Set when Add is called while the main menu is inactive, so that showing the new-player
	/// window can happen later.
	/// </summary>
	public bool lateAdd;

	public void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		select = windowProfiles.instance.transform.FindChild("window/content/select");
	}

	public String slash
	{
		get
		{
			return "\\";
		}
	}

	public IEnumerator LoadXml()
	{
		String appdata = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), slash), LevelSerializer.companyName), slash), LevelSerializer.productName), slash);
		appdata.Replace("/", "\\");
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		String filePath = RuntimeServices.op_Addition(appdata, "users.xml");
		// A path with a URL scheme is fetched through WWW, and the coroutine waits for the
		// download before parsing it.
		if (filePath.Contains("://"))
		{
			WWW www = new WWW(filePath);
			yield return www;
			xml.LoadXml(www.text);
		}
		else if (File.Exists(filePath))
		{
			try
			{
				xml.Load(filePath);
				XmlNode _users = xml.SelectSingleNode("UserList");
				// Matched against a counter that starts at 1; a missing vS, vM, vV or CustomCursor
				// attribute leaves the current config value unchanged.
				short act = XmlConvert.ToInt16(_users.Attributes.GetNamedItem("active").Value);
				if (_users.Attributes.GetNamedItem("vS") != null)
					config.volSnd = XmlConvert.ToInt16(_users.Attributes.GetNamedItem("vS").Value);
				if (_users.Attributes.GetNamedItem("vM") != null)
					config.volMuz = XmlConvert.ToInt16(_users.Attributes.GetNamedItem("vM").Value);
				if (_users.Attributes.GetNamedItem("vV") != null)
					config.volVoi = XmlConvert.ToInt16(_users.Attributes.GetNamedItem("vV").Value);
				if (_users.Attributes.GetNamedItem("CustomCursor") != null)
					config.CustomCursor = _users.Attributes.GetNamedItem("CustomCursor").Value == "1";
				int counter = 1;
				IEnumerator userInfoEnumerator = _users.SelectNodes("user").GetEnumerator();
				while (userInfoEnumerator.MoveNext())
				{
					XmlNode _userInfo = (XmlNode)userInfoEnumerator.Current;
					UserInfoClass user = new UserInfoClass(_userInfo.InnerText, _userInfo.Attributes.GetNamedItem("filename").Value);
					UnityRuntimeServices.Update(userInfoEnumerator, _userInfo);
					List.Add(user);
					if (act == counter)
						ActiveUser = user;
					counter++;
				}
				CreateList();
			}
			catch (XmlException ex)
			{
				// Only XmlException is caught here; a file that will not parse leads to the same
				// new-player prompt as a missing file.
				UserCount = 0;
				Add();
			}
		}
		else
		{
			UserCount = 0;
			Add();
		}
		// Runs after every branch, so the selection, the main-menu name and the user settings
		// always follow ActiveUser.
		SelectedUser = ActiveUser;
		SetMainMenuUserName();
		UserSettings.instance.Load();
	}

	public void SaveXml()
	{
		String appdata = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), slash), LevelSerializer.companyName), slash), LevelSerializer.productName), slash);
		appdata.Replace("/", "\\");
		String filePath = RuntimeServices.op_Addition(appdata, "users.xml");
		XmlDocument xml = new XmlDocument();
		// The document is rebuilt from List on each save rather than edited in place.
		xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", String.Empty));
		XmlNode users = xml.CreateElement("UserList");
		xml.AppendChild(users);
		XmlAttribute active = xml.CreateAttribute("active");
		// Stays -1 if ActiveUser is not found in List.
		active.Value = "-1";
		XmlAttribute vM = xml.CreateAttribute("vM");
		vM.Value = config.volMuz.ToString();
		XmlAttribute vS = xml.CreateAttribute("vS");
		vS.Value = config.volSnd.ToString();
		XmlAttribute vV = xml.CreateAttribute("vV");
		vV.Value = config.volVoi.ToString();
		XmlAttribute cu = xml.CreateAttribute("CustomCursor");
		cu.Value = !config.CustomCursor ? "0" : "1";
		// Numbering matches LoadXml: when the second user is active, the file gets active="2".
		int counter = 1;
		IEnumerator userEnumerator = List.GetEnumerator();
		while (userEnumerator.MoveNext())
		{
			UserInfoClass user = (UserInfoClass)userEnumerator.Current;
			XmlNode userInfo = xml.CreateElement("user");
			userInfo.InnerText = user.name;
			UnityRuntimeServices.Update(userEnumerator, user);
			XmlAttribute filename = xml.CreateAttribute("filename");
			filename.Value = user.filename;
			UnityRuntimeServices.Update(userEnumerator, user);
			userInfo.Attributes.Append(filename);
			users.AppendChild(userInfo);
			if (RuntimeServices.EqualityOperator(ActiveUser, user))
				active.Value = counter.ToString();
			counter++;
		}
		users.Attributes.Append(active);
		users.Attributes.Append(vS);
		users.Attributes.Append(vM);
		users.Attributes.Append(vV);
		users.Attributes.Append(cu);
		// The parent folder is created only when the file is absent, which covers the first save.
		if (!File.Exists(filePath))
			Directory.GetParent(filePath).Create();
		xml.Save(filePath);
	}

	public UserInfoClass SelectedUser
	{
		get
		{
			return _selectedUser;
		}
		set
		{
			_selectedUser = value;
		}
	}

	public void CreateList()
	{
		// Old rows are destroyed before new ones are made, so calling this repeatedly does not
		// pile up rows.
		Transform profiles = windowProfiles.instance.transform.FindChild("window/content/List");
		IEnumerator childenumerator = profiles.transform.GetEnumerator();
		while (childenumerator.MoveNext())
		{
			Transform child = (Transform)childenumerator.Current;
			GameObject.Destroy(child.gameObject);
			UnityRuntimeServices.Update(childenumerator, child);
		}
		int counter = 0;
		IEnumerator userEnumerator = List.GetEnumerator();
		while (userEnumerator.MoveNext())
		{
			UserInfoClass user = (UserInfoClass)userEnumerator.Current;
			GameObject ob = (GameObject)GameObject.Instantiate(UserInfo);
			user.ob = ob;
			UnityRuntimeServices.Update(userEnumerator, user);
			ob.transform.parent = profiles;
			// Rows are spaced 40 units apart, so the third user (counter 2) sits at y = -80.
			ob.transform.localPosition = new Vector3(0, -counter * 40, 0);
			ob.transform.localScale = new Vector3(1f, 1f, 1f);
			tk2dTextMesh label = (tk2dTextMesh)ob.transform.FindChild("t").GetComponent(typeof(tk2dTextMesh));
			label.text = user.name;
			UnityRuntimeServices.Update(userEnumerator, user);
			// Compares the objects just assigned in this pass, so ActiveUser must be an entry of
			// List; that row gets the highlight colour, the marker moves to its height and the
			// record table is refreshed.
			if (ActiveUser.ob == user.ob)
			{
				float v = ob.transform.position.y;
				Vector3 pos = select.position;
				pos.y = v;
				select.position = pos;
				label.color = default(Color);
				label.color = new Color(1f, 0.2f, 0, 1);
				float vy = user.ob.transform.position.y;
				Vector3 pos2 = select.position;
				pos2.y = vy;
				select.position = pos2;
				UnityRuntimeServices.Update(userEnumerator, user);
				windowTableOfRecords.instance.SetCurrentRecord();
			}
			else
			{
				label.color = new Color(0.3f, 0, 0, 1);
			}
			label.Commit();
			((clickable)ob.transform.FindChild("box").GetComponent(typeof(clickable))).OnClick = UserClick;
			counter++;
		}
		UserCount = counter;
		// The cheat flags are on only when the active user's name equals this exact string, and
		// off otherwise.
		SetCheater(ActiveUser.name == "ELcht");
	}

	public void UpdateSelect()
	{
		SelectedUser = ActiveUser;
		float v = SelectedUser.ob.transform.position.y;
		Vector3 pos = select.position;
		pos.y = v;
		select.position = pos;
	}

	public void UserClick(GameObject ob)
	{
		// The user is found by the text of the row's "t" label, so names act as keys; the loop
		// does not stop early, so with duplicate names the last match wins.
		String n = ((tk2dTextMesh)ob.transform.parent.FindChild("t").GetComponent(typeof(tk2dTextMesh))).text;
		IEnumerator userInfoEnumerator = List.GetEnumerator();
		while (userInfoEnumerator.MoveNext())
		{
			UserInfoClass user = (UserInfoClass)userInfoEnumerator.Current;
			if (user.name == n)
			{
				SelectedUser = user;
				UnityRuntimeServices.Update(userInfoEnumerator, user);
				float v = user.ob.transform.position.y;
				Vector3 pos = select.position;
				pos.y = v;
				select.position = pos;
				UnityRuntimeServices.Update(userInfoEnumerator, user);
			}
		}
	}

	public void Add()
	{
		// Defers the prompt while the main menu object is inactive.
		if (!MenuController.instance.gameObject.activeSelf)
		{
			lateAdd = true;
			return;
		}
		lateAdd = false;
		windowNewPlayer.instance.Show();
	}

	public void AddNew(String name)
	{
		UserCount++;
		// The one-argument constructor generates a new save file name.
		UserInfoClass userInfo = new UserInfoClass(name);
		List.Add(userInfo);
		// The new profile becomes both active and selected, and the rows are rebuilt before the
		// file is saved.
		SetActive(name);
		SaveXml();
	}

	public void SetCheater(bool on)
	{
		config.cheater = on;
		config.cheatmode = on;
	}

	public void Delete()
	{
		// The last remaining profile cannot be deleted.
		if (UserCount < 2)
		{
			MonoBehaviour.print("Нельзя удалить последнего");
			return;
		}
		String appdata = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), slash), LevelSerializer.companyName), slash), LevelSerializer.productName), slash);
		appdata.Replace("/", "\\");
		// Removes the selected user's own save file, then its entry; the first remaining user
		// becomes active.
		String path = RuntimeServices.op_Addition(appdata, SelectedUser.filename);
		if (File.Exists(path))
			File.Delete(path);
		List.Remove(SelectedUser);
		ActiveUser = List[0];
		SelectedUser = ActiveUser;
		CreateList();
		SaveXml();
	}

	public bool AlreadyExist(String s)
	{
		IEnumerator userInfoEnumerator = List.GetEnumerator();
		while (userInfoEnumerator.MoveNext())
		{
			UserInfoClass info = (UserInfoClass)userInfoEnumerator.Current;
			// An exact, case-sensitive comparison with the stored names.
			if (info.name == s)
			{
				MonoBehaviour.print("Такой игрок уже существует");
				return true;
			}
		}
		return false;
	}

	public void SetSelectedAsActive()
	{
		ActiveUser = SelectedUser;
		CreateList();
		SaveXml();
	}

	public void SetMainMenuUserName()
	{
		MenuController.instance.SetUserName(ActiveUser.name);
	}

	/// <summary>
	/// Takes the first name that matches; the rows are rebuilt even if no name matches.
	/// </summary>
	public void SetActive(String s)
	{
		IEnumerator userInfoEnumerator = List.GetEnumerator();
		while (userInfoEnumerator.MoveNext())
		{
			UserInfoClass info = (UserInfoClass)userInfoEnumerator.Current;
			if (info.name == s)
			{
				SelectedUser = info;
				UnityRuntimeServices.Update(userInfoEnumerator, info);
				ActiveUser = info;
				UnityRuntimeServices.Update(userInfoEnumerator, info);
				break;
			}
		}
		CreateList();
	}
}

[System.Serializable]
public class UserInfoClass
{
	public string name;
	public string filename;
	public GameObject ob;

	public UserInfoClass(String userName)
	{
		name = userName;
		// Produces names such as "savegame_" followed by the generated digit string.
		filename = RuntimeServices.op_Addition("savegame_", guid());
	}

	public UserInfoClass(String userName, String fileName)
	{
		name = userName;
		filename = fileName;
	}

	private String s4()
	{
		// Range with int arguments returns an int from 10000 to 99998, so each block has five
		// digits and Floor leaves it unchanged.
		return Mathf.Floor(UnityEngine.Random.Range(10000, 99999)).ToString();
	}

	private String guid()
	{
		// Eight five-digit blocks grouped 2-1-1-1-3 with four dashes: 10 digits, then three groups
		// of 5, then 15 digits.
		return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(s4(), s4()), "-"), s4()), "-"), s4()), "-"), s4()), "-"), s4()), s4()), s4());
	}
}
