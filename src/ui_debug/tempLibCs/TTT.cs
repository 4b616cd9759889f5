/*
 * Serializable holder for a string and a UnityScript array.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class TTT
{
	public string param1;

	public UnityScript.Lang.Array param2;

	public TTT()
	{
	}
}
