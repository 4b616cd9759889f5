/*
 * Pairs one pooled AudioSource with the SoundClip SoundManager last gave it. SoundManager's stop
 * methods clear the clip reference, but playback ending by itself does not, so it may name a clip
 * that has finished.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SourcePool
{
    private AudioSource _audioSource;
    private SoundClip _soundClip;
    public SourcePool(AudioSource audioSource)
    {
        this._audioSource = audioSource;
        this._soundClip = null;
    }

    public virtual SoundClip soundClip
    {
        get
        {
            return this._soundClip;
        }

        set
        {
            this._soundClip = value;
        }
    }

    public virtual AudioSource audioSource
    {
        get
        {
            return this._audioSource;
        }

        set
        {
            this._audioSource = value;
        }
    }
}
