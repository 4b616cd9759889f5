/*
 * Component that creates a TTT on Start and sets its string empty.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ttt : MonoBehaviour
{
	public virtual void Start()
	{
		TTT test = new TTT();
		test.param1 = string.Empty;
	}

	public virtual void Main()
	{
	}
}
