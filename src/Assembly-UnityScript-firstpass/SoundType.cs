/// <summary>
/// Names three kinds of sound: Music, SFX and Voice.
/// </summary>
public enum SoundType { Music, SFX, Voice }
