/*
 * Gives other scripts a static entry point, inst, for playing, stopping and adjusting sounds by
 * name, forwarding each call to the SoundManager instance taken in Start. Start runs after the
 * scene's Awake calls, so SoundManager.instance is set by then when a SoundManager is active. Only
 * play, playforce and stop check that the reference exists.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using System;

[Serializable]
public class bgMusic : MonoBehaviour
{
    [NonSerialized]
    public static bgMusic inst;

    public LevSound[] bgAudio;

    public SoundManager soundManager;

    public bgMusic()
    {
    }

    public virtual void Awake()
    {
        inst = this;
    }

    public virtual void Start()
    {
        this.soundManager = SoundManager.instance;
    }

    /// <summary>
    /// Searches bgAudio for the first entry with a matching SoundName; a miss logs an error and
    /// returns null.
    /// </summary>
    public virtual LevSound getSndByName(string sndName)
    {
        print("get mus");
        LevSound src;
        int num = 0;
        int num2 = this.bgAudio.Length;

        while (num < num2)
        {
            src = this.bgAudio[num];

            if (src.SoundName == sndName)
            {
                LevSound result = src;

                return(LevSound)result;
            }

            num++;
        }

        Debug.LogError(RuntimeServices.op_Addition("*** Звук не найден: ", sndName));

        LevSound result2 = null;

        return(LevSound)result2;
    }

    public virtual void play(string sndName)
    {
        if ((bool)this.soundManager)
        {
            this.soundManager.Play(sndName);
        }
    }

    public virtual void playforce(string sndName)
    {
        if ((bool)this.soundManager)
        {
            this.soundManager.PlayForce(sndName);
        }
    }

    public virtual void play(string sndName, bool loop)
    {
        if ((bool)this.soundManager)
        {
            this.soundManager.Play(sndName, loop);
        }

    }

    public virtual void stop(string sndName)
    {
        if ((bool)this.soundManager)
        {
            this.soundManager.Stop(sndName);
        }
    }

    public virtual void stopImmediate(string sndName)
    {
        this.soundManager.Stop(sndName, false);
    }

    public virtual void setvolume(string sndName, int volume)
    {
        this.soundManager.SetVolume(sndName, volume);
    }

    /// <summary>
    /// Accepts any object and coerces it to a string before asking SoundManager; an unknown name
    /// gives -1.
    /// </summary>
    public virtual int getvolume(object sndName)
    {
        object name = sndName;

        if (!(name is string))
        {
            name = RuntimeServices.Coerce(name, typeof(string));
        }

        return(int)this.soundManager.GetVolume((string)name);
    }

    public virtual void stopAll()
    {
        this.soundManager.StopAll();
    }

    public virtual void setVol(string sndName, float vol)
    {
    }

    public virtual void setVolMus()
    {
        this.soundManager.ResetVolume();
    }

    /// <summary>
    /// True once the clip has finished loading (state 2); sndName must name a known sound, since
    /// the lookup result is used without a null check.
    /// </summary>
    public virtual bool isLoaded(string sndName)
    {
        bool result = this.soundManager.getSound(sndName).state == 2;

        return(bool)result;
    }
}
