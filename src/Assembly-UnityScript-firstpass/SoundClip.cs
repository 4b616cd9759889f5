/*
 * Holds one sound's catalogue entry: a lookup name, a resource file name, a category and a volume,
 * plus the loaded AudioClip and a load state that SoundManager fills in when it loads the file.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SoundClip
{
    private AudioClip _clip;
    /// <summary>
    /// Treated as a percentage: SoundManager divides it by 100 before scaling by the matching
    /// config volume.
    /// </summary>
    private int _volume;
    private string _name;
    private string _filename;
    private SoundType _type;
    /// <summary>
    /// 0 until a load starts, 1 while getSoundFromDisk waits on the clip, 2 once it is ready to
    /// play.
    /// </summary>
    private int _state;
    public SoundClip(string name, string filename, SoundType type, int volume)
    {
        this._name = name;
        this._filename = filename;
        this._type = type;
        this._volume = volume;
        this._clip = null;
        this._state = 0;
    }

    public virtual AudioClip clip
    {
        get
        {
            return this._clip;
        }


        set
        {
            this._clip = value;
        }

    }

    public virtual string filename
    {
        get
        {
            return this._filename;
        }

    }

    public virtual string name
    {
        get
        {
            return this._name;
        }

    }

    public virtual SoundType type
    {
        get
        {
            return this._type;
        }

    }

    public virtual int volume
    {
        get
        {
            return this._volume;
        }


        set
        {
            this._volume = value;
        }

    }

    public virtual int state
    {
        get
        {
            return this._state;
        }


        set
        {
            this._state = value;
        }

    }
}
