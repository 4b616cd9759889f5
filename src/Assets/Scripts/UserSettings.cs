/*
 * Loads, saves and resets one player's progress and hands each outcome on to the game's other
 * singletons. Awake publishes the component as the static instance, which the others reach
 * through. Save first stores the map and capital object trees as byte arrays in this component's
 * own fields and then writes this component's object to the active user's file, so both arrays
 * travel inside that one file. Load either restores that file and runs AfterLoad, which rebuilds
 * the two trees from the arrays, or starts a new game when the file is absent.
 */
using Boo.Lang.Runtime;
using System;
using System.IO;
using UnityEngine;
using Path = System.IO.Path;
using String = System.String;

[Serializable]
public class UserSettings : MonoBehaviour
{
	[NonSerialized]
	public static UserSettings instance;
	public byte[] MapProgress;
	public byte[] CapitalProgress;
	
	public UserSettings()
	{
	}
	
	public virtual void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Used as the separator when Load builds the save folder path, so that path always uses
	/// backslashes.
	/// </summary>
	public virtual string slash
	{
		get
		{
			return "\\";
		}
	}
	
	/// <summary>
	/// Resets every dependent system for a fresh game; Load calls it when the active user has no
	/// save file.
	/// </summary>
	public virtual void NewGame()
	{
		Time.timeScale = 1f;
		LevelController.instance.Mode = ExtramodesLevel.Normal;
		MapController.instance._Start();
		Achievements.instance.Reset();
		Tutorial.instance.Reset();
		Capital.instance.Reset();
	}
	
	public virtual void Load()
	{
		// Builds the folder as application data, company name and product name, each followed by
		// the separator; the user's file name is appended only in the existence check below.
		string text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), slash), LevelSerializer.companyName), slash), LevelSerializer.productName), slash);
		text.Replace("/", "\\");
		if (File.Exists(RuntimeServices.op_Addition(text, Players.instance.ActiveUser.filename)))
		{
			LevelSerializer.LoadObjectTreeFromFile(Players.instance.ActiveUser.filename, delegate { AfterLoad(); });
			return;
		}
		NewGame();
	}
	
	public virtual void Save()
	{
		// Both trees must be captured before the file write below, which serializes these fields
		// along with this object.
		MapProgress = LevelSerializer.SaveObjectTree(MapController.instance.gameObject);
		CapitalProgress = LevelSerializer.SaveObjectTree(Capital.instance.gameObject);
		LevelSerializer.SaveObjectTreeToFile(Players.instance.ActiveUser.filename, gameObject);
	}
	
	public virtual void AfterLoad()
	{
		Time.timeScale = 1f;
		// A null array, as left when the capital was never saved, skips the restore.
		if (CapitalProgress != null && !RuntimeServices.EqualityOperator(CapitalProgress, new object[0]))
		{
			LevelSerializer.LoadObjectTree(CapitalProgress, delegate { OnDeserializedCapital(); });
		}
		if (MapProgress != null && !RuntimeServices.EqualityOperator(MapProgress, new object[0]))
		{
			LevelSerializer.LoadObjectTree(MapProgress, delegate { OnDeserializedMap(); });
		}
		iUI.instance.Enable();
		LevelController.instance.ResetMode();
	}
	
	public virtual void OnDeserializedMap()
	{
		iUI.instance.Enable();
	}
	
	public virtual void OnDeserializedCapital()
	{
	}
	
	/// <summary>
	/// When the survey flag is set, the first line of survey.txt in streaming assets is opened as a
	/// URL on quit.
	/// </summary>
	public virtual void OnApplicationQuit()
	{
		if (GameController.instance.Survey)
		{
			StreamReader streamReader = new StreamReader(RuntimeServices.op_Addition(Application.streamingAssetsPath, "/survey.txt"));
			string url = streamReader.ReadLine();
			streamReader.Close();
			Application.OpenURL(url);
		}
	}
}
