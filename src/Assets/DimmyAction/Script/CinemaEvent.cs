/*
 * Describes one serializable cinematic event: its kind, the frame it starts on and its length in
 * frames. It also carries fields for dialogue, for a camera move between two positions and scales,
 * and for a unit moving between waypoints. Both constructors clear every field through this(),
 * then set start 0, length 1 and empty text, and give camera moves a scale of 1 at both ends.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

public enum cinemaTypes {fade, cameraMove, unitMove, dialogue};
public enum unitTypes {aerin, worker, healer, gryphon, mortess, ship, troll, ork, ant, citizen, yeti};
public enum unitAnimTypes {stay, go, anim};

[System.Serializable]
public struct CinemaEvent
{
    public bool view;

    public cinemaTypes type;

    public int start; // кадр начала события
    public int length; // кол-во кадров события

    public string dialogueText;
    public bool dialogueAutoSwitch;

    public Vector2 camStartPos;
    public Vector2 camEndPos;
    public float camStartScale;
    public float camEndScale;

    public unitTypes unitType;
    public unitAnimTypes unitAnimType;
    public int unitStartWP;
    public int unitEndWP;
    public int unitAnimation;

    public CinemaEvent(cinemaTypes t) : this()
    {
        type = t;
        start = 0;
        length = 1;
        dialogueText = string.Empty;

        if (type == cinemaTypes.cameraMove)
        {
            camStartScale = 1f;
            camEndScale = 1f;
        }
    }

    public CinemaEvent(string s) : this()
    {
        // An unmatched string logs and leaves ct at the enum's zero value, so the event becomes a
        // fade.
        cinemaTypes ct = new cinemaTypes();
        switch (s)
        {
            case "fade": ct = cinemaTypes.fade; break;
            case "cameraMove": ct = cinemaTypes.cameraMove; break;
            case "unitMove": ct = cinemaTypes.unitMove; break;
            case "dialogue": ct = cinemaTypes.dialogue; break;
            default: Debug.Log("unknown Type"); break;
        }
        
        type = ct;        
        start = 0;
        length = 1;
        dialogueText = string.Empty;

        if (type == cinemaTypes.cameraMove)
        {
            camStartScale = 1f;
            camEndScale = 1f;
        }
    }
    
    /// <summary>
    /// Short label for lists: the unit type's name for unit moves, otherwise a fixed word; "?"
    /// appears only for a value outside the four cases.
    /// </summary>
    public string text()
    {
        string t = "?";
        switch(type)
        {
            case cinemaTypes.cameraMove: t = "camera"; break;
            case cinemaTypes.unitMove: t = unitType.ToString(); break;
            case cinemaTypes.dialogue: t = "dialogue"; break;
            case cinemaTypes.fade: t = "fade"; break;
        }
        return t;
    }
}
