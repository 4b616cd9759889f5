/*
 * Appends text to an on-screen tk2dTextMesh child named "txt", adding a newline after each entry
 * and committing the change right away; Awake sets the static instance that Add checks first.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class iLog : MonoBehaviour
{
	[NonSerialized]
	public static iLog instance;

	private tk2dTextMesh txt;

	public iLog()
	{
	}

	public virtual void Awake()
	{
		instance = this;
		txt = (tk2dTextMesh)((Component)transform.FindChild("txt")).GetComponent(typeof(tk2dTextMesh));
		Debug.Log("iLog init");
	}

	public virtual void Add(string s)
	{
		if (!instance)
		{
			return;
		}
		txt.text = RuntimeServices.op_Addition(txt.text, RuntimeServices.op_Addition(s, Environment.NewLine));
		txt.Commit();
	}
}
