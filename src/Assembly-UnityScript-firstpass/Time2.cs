/*
 * Publishes a frame delta and startup time in real seconds, unaffected by Time.timeScale;
 * SoundManager fades use this delta. Setting reset makes the next Update report a delta of zero
 * instead of the real gap since the previous frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Time2 : MonoBehaviour
{
    [NonSerialized]
    public static float deltaTime;

    [NonSerialized]
    public static float realtimeSinceStartup;

    [NonSerialized]
    public static bool reset;

    public float previousTime;

    public virtual void Update()
    {
        if (reset)
        {
            reset = false;
            Time2.deltaTime = 0;
        }

        else
        {
            Time2.deltaTime = Time.realtimeSinceStartup - this.previousTime;
        }

        this.previousTime = Time.realtimeSinceStartup;
        Time2.realtimeSinceStartup = Time.realtimeSinceStartup;
    }

    public virtual void Main()
    {
    }
}
