/*
 * Serializable named cinematic with an untyped UnityScript Array, a view flag and a length
 * defaulting to 60.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[System.Serializable]
public class Cinemation
{
    public String name;
    public int timeLength;
    public UnityScript.Lang.Array cinema;
    public bool view;

    public Cinemation()
    {
        timeLength = 60;
    }    
}
