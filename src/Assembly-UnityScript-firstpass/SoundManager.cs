/*
 * Keeps a catalogue of SoundClip entries read from an XML file and plays them through a fixed pool
 * of AudioSources on its own GameObject. A play request looks up a clip by name, loads it from
 * Resources on first use through a coroutine that calls PlaySound back when ready, then takes a
 * free pooled source and sets its volume from the clip and config percentages. Stopping either
 * cuts a source at once or fades it out over fadeTime, listing the clip in isFadingOut meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.IO;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Callback that getSoundFromDisk invokes once a clip has loaded, carrying the force and loop flags
/// of the original request; PlaySound matches it so a deferred play resumes as asked.
/// </summary>
public delegate void SoundLoadedHandler(SoundClip sc, bool force, bool loop);

[Serializable]
public class SoundManager : MonoBehaviour
{
    [NonSerialized]
    public static SoundManager instance;

    /// <summary>
    /// Folder suffix put after "Sounds" in both the XML path and the Resources path.
    /// </summary>
    private string PlatformPath;

    private List<SourcePool> audioSourcePool;

    /// <summary>
    /// Number of AudioSources Awake creates; changing it after Awake does not resize the pool.
    /// </summary>
    public int audioPoolSize;

    /// <summary>
    /// Seconds for both fade-in and fade-out, measured with Time2.deltaTime.
    /// </summary>
    public float fadeTime;

    public SoundClip[] sounds;

    /// <summary>
    /// Clips whose StopFade coroutine is running; IsPlaying treats them as not playing and
    /// getSourceFromPool skips their sources.
    /// </summary>
    private Array isFadingOut;

    public SoundManager()
    {
        this.audioSourcePool = new List<SourcePool>();

        this.isFadingOut = new Array();

        this.audioPoolSize = 8;

        this.fadeTime = 2f;
    }

    public virtual void Awake()
    {
        instance = this;

        for (int i = 0; i < this.audioPoolSize; i++)
        {
            this.audioSourcePool.Add(new SourcePool(((AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource)))));
        }

        // Set before LoadXml starts, because the coroutine builds its file path from this value on
        // its first step.
        this.PlatformPath = "OGG";

        this.StartCoroutine_Auto(this.LoadXml());
    }

    public virtual IEnumerator LoadXml()
    {
        XmlDocument xml = new XmlDocument();
        xml.XmlResolver = null;
        string filePath = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.streamingAssetsPath, "/Sounds"), this.PlatformPath), "/Sounds.xml");
        string result = string.Empty;

        // A path with a URL scheme cannot be read with File, so it is fetched through WWW and
        // parsed from the downloaded text, and the Load below is skipped.
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            xml.LoadXml(www.text);
        }

        if (filePath.Contains("://") || File.Exists(filePath))
        {
            try
            {
                if (!filePath.Contains("://"))
                {
                    xml.Load(filePath);
                }
                SoundType soundType = default(SoundType);
                // Expects a root element named Sounds whose sound children each carry type, name,
                // filename and volume attributes; volume is parsed as an integer.
                XmlNode sounds = ((XmlNode)xml).SelectSingleNode("Sounds");
                IEnumerator enumerator = sounds.SelectNodes("sound").GetEnumerator();

                try
                {
                    IEnumerator enumerator2 = enumerator;

                    while (enumerator2.MoveNext())
                    {
                        object current = enumerator2.Current;

                        if (!(current is XmlNode))
                        {
                            current = RuntimeServices.Coerce(current, typeof(XmlNode));
                        }

                        XmlNode node = (XmlNode)current;
                        string nodeType = ((XmlNamedNodeMap)node.Attributes).GetNamedItem("type").Value;
                        UnityRuntimeServices.Update(enumerator, node);

                        // A type other than Music, SFX or Voice keeps the soundType of the
                        // previous node, or the enum default for the first node.
                        if (nodeType == "Music")
                        {
                            soundType = SoundType.Music;
                        }
                        else if (nodeType == "SFX")
                        {
                            soundType = SoundType.SFX;
                        }
                        else if (nodeType == "Voice")
                        {
                            soundType = SoundType.Voice;
                        }

                        SoundClip soundClip = new SoundClip(((XmlNamedNodeMap)node.Attributes).GetNamedItem("name").Value, ((XmlNamedNodeMap)node.Attributes).GetNamedItem("filename").Value, soundType, UnityBuiltins.parseInt(((XmlNamedNodeMap)node.Attributes).GetNamedItem("volume").Value));
                        UnityRuntimeServices.Update(enumerator, node);
                        this.Add(soundClip);
                    }
                }
                finally
                {
                    {
                        IDisposable disposable = enumerator as IDisposable;

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }
            catch (XmlException exception)
            {
                // Only XML parse errors are caught; other failures, such as a missing attribute,
                // end the coroutine with an exception.
                Debug.LogError(exception);
            }
        }
        else
        {
            Debug.Log(RuntimeServices.op_Addition("file not exist: ", filePath));
        }
    }

    public virtual void Start()
    {
    }

    public virtual void Add(SoundClip soundClip)
    {
        // Rebuilds sounds through a UnityScript Array so the new clip ends up last in the
        // SoundClip[] field.
        Array _array = ((Array)((Array)this.sounds));
        _array.Add(soundClip);
        this.sounds = (SoundClip[])_array.ToBuiltin(typeof(SoundClip));
    }

    /// <summary>
    /// Starts loading each listed clip that has no AudioClip yet, without a callback, and returns
    /// true only when all were already loaded; an unknown name returns false at once, leaving loads
    /// begun for earlier names running.
    /// </summary>
    public virtual bool PreloadAudio(string[] sfx)
    {
        bool flag = true;
        string up;
        int num = 0;

        foreach (string item in sfx)
        {
            up = item;
            SoundClip soundClip = this.getSound(up);

            if (soundClip == null)
            {
                bool result = false;

                return(bool)result;
            }

            if (!(bool)soundClip.clip)
            {
                this.StartCoroutine_Auto(this.getSoundFromDisk(soundClip, false, false, null));
                flag = false;
            }
        }

        bool flag2 = flag;

        return(bool)flag2;
    }

    /// <summary>
    /// Loads a clip at most once: state 1 or 2 makes the call return without invoking func, so a
    /// request made while another is loading gets no callback. For filename "hit.ogg" the path
    /// becomes "SoundsOGG/hit", since the last four characters are dropped and Resources paths omit
    /// the extension. It then polls each frame until the clip is ready before setting state 2 and
    /// calling func.
    /// </summary>
    public virtual IEnumerator getSoundFromDisk(SoundClip sc, bool force, bool loop, SoundLoadedHandler func)
    {
        if (sc.state != 1)
        {
            if (sc.state != 2)
            {
                sc.state = 1;
                string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Sounds", this.PlatformPath), "/"), sc.filename);
                url = url.Substring(0, url.Length - 4);
                sc.clip = (AudioClip)Resources.Load(url, typeof(AudioClip));

                while (!sc.clip.isReadyToPlay)
                {
                    yield return null;
                }

                sc.state = 2;

                if (func != null)
                {
                    func(sc, force, loop);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first pooled source that is not playing and is not held by a clip in
    /// isFadingOut; when none qualifies it logs a warning and returns null, and PlaySound then
    /// plays nothing.
    /// </summary>
    public virtual SourcePool getSourceFromPool()
    {
        SourcePool p;

        bool flag;

        IEnumerator enumerator = this.audioSourcePool.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;

                if (!(current is SourcePool))
                {
                    current = RuntimeServices.Coerce(current, typeof(SourcePool));
                }

                p = ((SourcePool)current);

                if (!p.audioSource.isPlaying)
                {
                    flag = false;

                    IEnumerator enumerator2 = this.isFadingOut.GetEnumerator();

                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            object current2 = enumerator2.Current;

                            if (!(current2 is SoundClip))
                            {
                                current2 = RuntimeServices.Coerce(current2, typeof(SoundClip));
                            }

                            SoundClip sound = (SoundClip)current2;

                            // A source can stop playing before its fade ends, such as when a
                            // non-looping clip runs out; this check keeps it reserved until
                            // StopFade frees it.
                            if (RuntimeServices.EqualityOperator(this.getPlayingSourcePool(sound), p))
                            {
                                flag = true;

                                break;
                            }
                        }
                    }
                    finally
                    {
                        {
                            IDisposable disposable = enumerator2 as IDisposable;

                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                    }

                    if (flag)
                    {
                        continue;
                    }

                    SourcePool result = p;

                    return((SourcePool)result);
                }
            }
        }
        finally
        {
            {
                IDisposable disposable2 = enumerator as IDisposable;

                if (disposable2 != null)
                {
                    disposable2.Dispose();
                }
            }
        }

        Debug.LogWarning(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Audio Source Pool passed limit of ", this.audioPoolSize), ", stealing sound from first source"));

        SourcePool result2 = null;

        return(SourcePool)result2;
    }

    /// <summary>
    /// True only when some pooled source is assigned this clip, is playing, and the clip is not
    /// fading out, so a fading sound counts as stopped and can start again on another source.
    /// </summary>
    public virtual bool IsPlaying(SoundClip soundClip)
    {
        if (RuntimeServices.EqualityOperator(soundClip, null))
        {
            return false;
        }

        if (soundClip.clip == (UnityEngine.Object)null)
        {
            return false;
        }

        IEnumerator enumerator = this.audioSourcePool.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;

                if (!(current is SourcePool))
                {
                    current = RuntimeServices.Coerce(current, typeof(SourcePool));
                }

                SourcePool p = (SourcePool)current;

                if (RuntimeServices.EqualityOperator(p.soundClip, soundClip) && p.audioSource.isPlaying && !peltaviaTools.Contains(this.isFadingOut, soundClip))
                {
                    return true;
                }
            }
        }
        finally
        {
            {
                IDisposable disposable = enumerator as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first source whose assigned clip matches, playing or not, or null; Stop and
    /// StopAll check IsPlaying first, so the result is not null there.
    /// </summary>
    public virtual SourcePool getPlayingSourcePool(SoundClip soundClip)
    {
        IEnumerator enumerator = this.audioSourcePool.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;

                if (!(current is SourcePool))
                {
                    current = RuntimeServices.Coerce(current, typeof(SourcePool));
                }

                SourcePool p = (SourcePool)current;

                if (RuntimeServices.EqualityOperator(p.soundClip, soundClip))
                {
                    SourcePool result = p;

                    return(SourcePool)result;
                }
            }
        }
        finally
        {
            {
                IDisposable disposable = enumerator as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        SourcePool result2 = null;

        return(SourcePool)result2;
    }

    /// <summary>
    /// Linear search returning the first entry with the name; an unknown name logs a warning and
    /// returns null. sounds must not be null, as its Length is read.
    /// </summary>
    public virtual SoundClip getSound(string soundname)
    {
        SoundClip snd;
        int num = 0;
        int num2 = this.sounds.Length;

        while (num < num2)
        {
            snd = this.sounds[num];

            if (snd.name == soundname)
            {
                SoundClip result = snd;

                return(SoundClip)result;
            }

            num++;
        }

        Debug.LogWarning(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Sound with name : < ", soundname), "> not found"));

        SoundClip result2 = null;

        return(SoundClip)result2;
    }

    public virtual void Play(string soundname)
    {
        this.Play(soundname, false);
    }
    /// <summary>
    /// Writes mess followed by the name to the log, only for one fixed voice-over name.
    /// </summary>
    public virtual void Log(object mess, string soundname)
    {
        if (soundname == "Voiceover.Outro.1")
            Debug.Log(mess+soundname);
    }
    public virtual void Play(string soundname, bool loop)
    {
        SoundClip soundClip = this.getSound(soundname);
        if(soundClip != null)
            this.PlaySound(soundClip, false, loop);
    }

    /// <summary>
    /// Like Play without looping, but force lets the clip start again on another source while it is
    /// already playing.
    /// </summary>
    public virtual void PlayForce(string soundname)
    {
        SoundClip sound = this.getSound(soundname);
        if (sound != null)
            this.PlaySound(sound, true, false);
    }

    /// <summary>
    /// Does nothing when the clip is already playing and force is false. A clip not yet loaded goes
    /// to getSoundFromDisk with PlaySound as the callback, so the same request runs again once
    /// loading finishes.
    /// </summary>
    public virtual void PlaySound(SoundClip sc, bool force, bool loop)
    {
        if (!(this.IsPlaying(sc) && !force))
        {
            if ((bool)sc.clip)
            {
                SourcePool sourcePool = this.getSourceFromPool();

                if (sourcePool == null)
                {
                    return;
                }

                sourcePool.audioSource.clip = sc.clip;
                sourcePool.audioSource.loop = loop;
                // Assigned before the volume step because FadeIn reads the clip's type and volume
                // through the pool entry.
                sourcePool.soundClip = sc;

                if (sc.type == SoundType.SFX)
                {
                    // Both values are percentages: volume 80 with volSnd 50 gives 0.8 * 0.5 = 0.4.
                    sourcePool.audioSource.volume = sc.volume / 100f * config.volSnd / 100f;
                }

                else if (sc.type == SoundType.Voice)
                {
                    sourcePool.audioSource.volume = sc.volume / 100f * config.volVoi / 100f;
                }
                else
                {
                    // Music, and any other type, fades in from zero; StartCoroutine runs FadeIn up
                    // to its first yield, so the volume is already at the first fade step when
                    // Play is called below.
                    this.StartCoroutine_Auto(this.FadeIn(sourcePool));
                }

                sourcePool.audioSource.Play();
            }
            else
            {
                this.StartCoroutine_Auto(this.getSoundFromDisk(sc, force, loop, new SoundLoadedHandler(this.PlaySound)));
            }
        }
    }

    /// <summary>
    /// Starts a StopFade for each catalogue clip IsPlaying reports; clips already fading are
    /// skipped because IsPlaying reports them as stopped.
    /// </summary>
    public virtual void StopAll()
    {
        SoundClip soundClip;
        int num = 0;
        int num2 = this.sounds.Length;

        while (num < num2)
        {
            soundClip = this.sounds[num];
            if (soundClip!=null && this.IsPlaying(soundClip))
            {
                this.StartCoroutine_Auto(this.StopFade(soundClip));
            }
            num++;
        }
    }

    public virtual void Stop(string soundname)
    {
        this.Stop(soundname, true);
    }

    public virtual void Stop(string soundname, bool fade)
    {
        SoundClip sound = this.getSound(soundname);
        if (sound != null && this.IsPlaying(sound))
        {
            if (fade)
            {
                this.StartCoroutine_Auto(this.StopFade(sound));
            }
            else
            {
                this.StopImmediate(sound);
            }
        }
    }

    /// <summary>
    /// Stops the first source assigned to the clip at once and frees it by clearing its clip and
    /// pool assignment; Stop calls it only after IsPlaying succeeds.
    /// </summary>
    public virtual void StopImmediate(SoundClip sc)
    {
        SourcePool sourcePool = this.getPlayingSourcePool(sc);
        float src = sourcePool.audioSource.volume;

        sourcePool.audioSource.Stop();
        sourcePool.audioSource.clip = null;
        sourcePool.soundClip = null;
    }

    /// <summary>
    /// Marks the clip as fading first so IsPlaying and getSourceFromPool see it during the fade.
    /// Volume falls linearly to 0 over fadeTime real seconds: with fadeTime 2 and 0.5 s frames it
    /// goes to 75%, 50%, 25% and 0% of the start. Then the source is stopped, freed and the mark
    /// removed.
    /// </summary>
    public virtual IEnumerator StopFade(SoundClip sc)
    {
        this.isFadingOut.Add(sc);
        SourcePool sourcePool = this.getPlayingSourcePool(sc);
        float from = sourcePool.audioSource.volume;
        float tmr = 0;

        while (tmr < this.fadeTime)
        {
            tmr += Time2.deltaTime;
            sourcePool.audioSource.volume = Mathf.Lerp(from, (float)0, tmr / this.fadeTime);

            yield return null;
        }

        sourcePool.audioSource.Stop();
        sourcePool.audioSource.clip = null;
        sourcePool.soundClip = null;
        this.isFadingOut.Remove(sc);
    }

    /// <summary>
    /// Raises the volume linearly from 0 to the clip volume times the category setting, both as
    /// percentages, over fadeTime; an unrecognised type leaves the target at 0.
    /// </summary>
    public virtual IEnumerator FadeIn(SourcePool sourcePool)
    {
        float to;

        to = default(float);

        if (sourcePool.soundClip.type == SoundType.Music)
        {
            to = sourcePool.soundClip.volume / 100f * config.volMuz / 100f;
        }
        else if (sourcePool.soundClip.type == SoundType.SFX)
        {
            to = sourcePool.soundClip.volume / 100f * config.volSnd / 100f;
        }
        else if (sourcePool.soundClip.type == SoundType.Voice)
        {
            to = sourcePool.soundClip.volume / 100f * config.volVoi / 100f;
        }

        float tmr = 0;

        while (tmr < this.fadeTime)
        {
            tmr += Time2.deltaTime;
            sourcePool.audioSource.volume = Mathf.Lerp((float)0, to, tmr / this.fadeTime);

            yield return null;
        }
    }

    /// <summary>
    /// Called by bgMusic.setVolMus; re-applies category volumes to every playing source with an
    /// assigned clip. A source mid-fade is set to its full level here, and the running fade
    /// overwrites it on its next frame.
    /// </summary>
    public virtual void ResetVolume()
    {
        SourcePool sourcePool;
        float vol;

        IEnumerator enumerator = this.audioSourcePool.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;

                if (!(current is SourcePool))
                {
                    current = RuntimeServices.Coerce(current, typeof(SourcePool));
                }

                sourcePool = (SourcePool)current;

                if (sourcePool.soundClip != null)
                {
                    if (sourcePool.audioSource.isPlaying)
                    {
                        if (sourcePool.soundClip.type == SoundType.Music)
                        {
                            vol = sourcePool.soundClip.volume / 100f * config.volMuz / 100f;

                            sourcePool.audioSource.volume = vol;
                            UnityRuntimeServices.Update(enumerator, sourcePool);
                        }
                        else if (sourcePool.soundClip.type == SoundType.SFX)
                        {
                            vol = sourcePool.soundClip.volume / 100f * config.volSnd / 100f;

                            sourcePool.audioSource.volume = vol;
                            UnityRuntimeServices.Update(enumerator, sourcePool);
                        }
                        else if (sourcePool.soundClip.type == SoundType.Voice)
                        {
                            vol = sourcePool.soundClip.volume / 100f * config.volVoi / 100f;

                            sourcePool.audioSource.volume = vol;
                            UnityRuntimeServices.Update(enumerator, sourcePool);
                        }
                    }
                }
            }
        }
        finally
        {
            {
                IDisposable disposable = enumerator as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Stores the new percentage on the clip, which later plays also use, and updates the live
    /// source when the clip is playing.
    /// </summary>
    public virtual void SetVolume(string soundname, int volume)
    {
        SoundClip sound = this.getSound(soundname);

        if (sound != null)
        {
            sound.volume = volume;

            if (this.IsPlaying(sound))
            {
                SourcePool pool = this.getPlayingSourcePool(sound);

                if (sound.type == SoundType.Music)
                {
                    pool.audioSource.volume = sound.volume / 100f * config.volMuz / 100f;
                }
                else if (sound.type == SoundType.SFX)
                {
                    pool.audioSource.volume = sound.volume / 100f * config.volSnd / 100f;
                }

                else if (sound.type == SoundType.Voice)
                {
                    pool.audioSource.volume = sound.volume / 100f * config.volVoi / 100f;
                }
            }
        }
    }

    /// <summary>
    /// Returns -1 for an unknown name, otherwise the clip's stored percentage.
    /// </summary>
    public virtual int GetVolume(string soundname)
    {
        SoundClip sound = this.getSound(soundname);

        object result;

        if (sound == null)
        {
            result = (int)-1;
        }

        else
        {
            result = (int)sound.volume;
        }

        return(int)result;
    }
}
