/// <summary>
/// Wraps one audio clip and creates a dedicated GameObject with an AudioSource the first time it is
/// played or its volume is set. Every Play variant and setVol check that object first and call
/// makeGO when it is missing. The volume comes either from the caller or from the config volume
/// setting picked by SoundType, scaled from 0–100 to 0–1. A play call never restarts a clip that is
/// already playing, and del destroys the object only once playback has ended.
/// </summary>
[System.Serializable]
public class LevSound
{
    public bool act;
    public string SoundName;
    public UnityEngine.AudioClip SoundClip;
    public LevSound.SoundTypes SoundType;
    public UnityEngine.GameObject go;
    public UnityEngine.AudioSource src;

    public LevSound() : base()
    {
        this.act = true;
        this.SoundName = string.Empty;
        this.SoundType = LevSound.SoundTypes.snd;
    }

    public virtual void makeGO()
    {
        UnityEngine.Debug.LogWarning("************************");
        UnityEngine.Debug.LogWarning("*   play at LevSound   *");
        UnityEngine.Debug.LogWarning("************************");
        // The object is named from a fixed prefix plus SoundName and placed at the world origin.
        // The clip is assigned once here, so changing SoundClip later does not reach an existing
        // source.
        this.go = new UnityEngine.GameObject(("__$_snd_" + this.SoundName));
        this.go.transform.position = new UnityEngine.Vector3((float)0, (float)0, (float)0);
        this.src = ((UnityEngine.AudioSource)this.go.AddComponent(typeof(UnityEngine.AudioSource)));
        this.src.clip = this.SoundClip;
    }

    public virtual void Play()
    {
        // Unity's Object-to-bool conversion is false both for null and for a destroyed object, so
        // a source removed by del is rebuilt on the next play.
        if (!((bool)((UnityEngine.Object)this.go))) {
            this.makeGO();
        }

        this.src.loop = false;
        // If the clip is already playing, only the loop flag (and volume, in other overloads)
        // changes, and playback continues from where it is. This overload leaves the volume as it
        // was.
        if (!this.src.isPlaying)
        {
            this.src.Play(0ul);
        }
    }

    public virtual void Play(float volume)
    {
        if (!((bool)((UnityEngine.Object)this.go))) {
            this.makeGO();
        }

        this.src.volume = volume;
        this.src.loop = false;
        if (!this.src.isPlaying)
        {
            this.src.Play(0ul);
        }
    }

    public virtual void Play(bool loop)
    {
        if (!((bool)((UnityEngine.Object)this.go))) {
            this.makeGO();
        }

        this.setVol();
        this.src.loop = loop;
        if (!this.src.isPlaying)
        {
            this.src.Play(0ul);
        }
    }

    public virtual void PlayM()
    {
        if (!((bool)((UnityEngine.Object)this.go))) {
            this.makeGO();
        }

        this.setVol();
        this.src.loop = false;
        if (!this.src.isPlaying)
        {
            this.src.Play(0ul);
        }
    }

    public virtual void PlayM(bool loop)
    {
        if (!((bool)((UnityEngine.Object)this.go))) {
            this.makeGO();
        }

        this.setVol();
        this.src.loop = loop;
        if (!this.src.isPlaying)
        {
            this.src.Play(0ul);
        }
    }

    public virtual void stop()
    {
        // Does nothing if no source was ever created or it has been destroyed.
        if (!((bool)((UnityEngine.Object)this.src)))
        {
            return;
        }

        this.src.Stop();
    }

    public virtual void setVol()
    {
        if (!((bool)((UnityEngine.Object)this.go))) {
            this.makeGO();
        }

        // Example: config.volMuz of 80 gives a volume of 0.8. Each of the three enum values is
        // matched by exactly one branch.
        if (this.SoundType == LevSound.SoundTypes.mus)
        {
            this.src.volume = (config.volMuz / 100f);
        }

        if (this.SoundType == LevSound.SoundTypes.snd)
        {
            this.src.volume = (config.volSnd / 100f);
        }

        if (this.SoundType == LevSound.SoundTypes.voi)
        {
            this.src.volume = (config.volVoi / 100f);
        }
    }

    public virtual void del()
    {
        // Destruction is skipped while the clip plays, so the caller has to call del again later
        // to release the object.
        if (!((bool)((UnityEngine.Object)this.go)) || !((bool)((UnityEngine.Object)this.src)) || this.src.isPlaying)
        {
            return;
        }

        UnityEngine.Object.Destroy(this.go);
    }

    [System.Serializable]
    public enum SoundTypes
    {
        mus,
        voi,
        snd
    }
}
