using UnityEngine;


/// <summary>
/// Small helper-class to pickup a random sound-clip to play from a sound-effect.
/// </summary>
[System.Serializable]
public class SoundEffect
{
    public string name;
    public float volume = 1.0f;
    public AudioClip[] audioClip;
    public PlayTarget target;
    public bool canBeStopped;
    public bool playGlobal;

    [HideInInspector]
    public bool wasChecked;

    /// <summary>
    /// Picks one clip uniformly; int Range excludes the upper bound, so index stays within the
    /// array. Empty array gives null.
    /// </summary>
    public AudioClip GetRandomClip()
    {
        if (audioClip.Length == 0)
        {
            return null;
        }
        return audioClip[UnityEngine.Random.Range(0, audioClip.Length)];
    }
}
