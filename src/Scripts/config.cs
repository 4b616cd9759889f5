/*
 * Shared static settings: cheat flags, the sound, music and voice volumes (each 75 at start),
 * whether the custom cursor is drawn, and enums for graphics packs and platforms.
 */
using System;
using UnityEngine;

public static class config
{
	[NonSerialized]
	public static bool FullScreen;

	[NonSerialized]
	public static bool cheater;

	[NonSerialized]
	public static bool cheatmode;

	[NonSerialized]
	public static int volSnd = 75;

	[NonSerialized]
	public static int volMuz = 75;

	[NonSerialized]
	public static int volVoi = 75;

	[NonSerialized]
	public static bool CustomCursor = true;

	[Serializable]
	public enum graficPackType
	{
		lowRes,
		hiRes
	}

	[Serializable]
	public enum platformType
	{
		WindowsEditor,
		Windows,
		Mac,
		iPad,
		iPhone,
		Android
	}
}
