/*
 * Plays all game audio from one persistent object, which the instance getter creates on demand
 * from a Resources prefab. Clips are looked up by enum through the SoundManager_SfxMapper
 * component. One-shots go through a single AudioSource and are scaled by the profile's effect
 * volume. Loops use a fixed set of loopSources, and a dictionary records which loop type plays on
 * which source. Music uses its own source, and FadeOutMusicCo watches the stopFade flag so that a
 * ChangeMusic call can cancel a running fade.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    #region variables


    const string RESOURCESPATH = "Management";
    const string PREFABNAME = "SoundManager";


    static SoundManager _i;
    AudioSource audioSource;
    [SerializeField]
    [Range(0, 1)]
    float menuSoundVolume = 0;
    [SerializeField]
    GameObject audiosourceAtPointPrefab;
    Pool pool;
    [SerializeField]
    AudioSource musicSource;
    [SerializeField]
    AudioSource[] loopSources;

    SoundManager_SfxMapper _mpr;
    float musicFade;
    bool stopFade;

    #endregion


    public static SoundManager instance
    {
        get
        {

            if (_i == null)
            {

                // Loads "Management/SoundManager" and instantiates it. That prefab's Awake already
                // sets _i during Instantiate, and the getter then assigns the same component.
                _i = ((GameObject)Instantiate(Resources.Load<GameObject>(RESOURCESPATH + "/" + PREFABNAME))).GetComponent<SoundManager>();
                Debug.LogWarning("INSTANTIATING SOUNDMANAGER".Green(), _i.gameObject);
            }

            return _i;
        }
    }

    public AudioClip FxRaceEnded
    {
        get
        {
            return mapper.GetClip(Sounds.RaceSounds.raceEnded);
        }
    }

    /// <summary>
    /// Caches the mapper component on first use.
    /// </summary>
    public SoundManager_SfxMapper mapper
    {
        get
        {
            if (_mpr == null)
            {
                _mpr = GetComponent<SoundManager_SfxMapper>();
            }
            return _mpr;
        }
    }

    void Awake()
    {

        // Only the first instance registers itself and persists across scene loads.
        if (_i == null)
        {
            _i = this;
            DontDestroyOnLoad(gameObject);
        }

        audioSource = GetComponent<AudioSource>();

        if (pool == null)
        {
            pool = new Pool(audiosourceAtPointPrefab, 3);
        }
    }

    void OnDestroy()
    {
        if (_i == this)
        {
            _i = null;
        }
    }

    #region race sounds

    /// <summary>
    /// Plays on the shared source when playGlobal is set or no source is given. A missing clip is
    /// logged and nothing plays.
    /// </summary>
    public void PlayRaceSound(Sounds.RaceSounds sound, AudioSource source = null, bool playGlobal = false)
    {
        AudioClip clip = mapper.GetClip(sound);
        if (clip == null)
        {
            Debug.LogError("Cant play sound because clip is null");
            return;
        }
        if (playGlobal || source == null)
        {
            PlayGlobalOneshot(clip, 1);
        }
        else
        {
            PlayOneshotWithSource(clip, source, 1);
        }
    }



    #endregion


    #region menu sounds
    public void PlayMenuSound(Sounds.MenuSounds sound, AudioSource source = null)
    {
        AudioClip clip = mapper.GetClip(sound);
        if (clip == null)
        {
            return;
        }

        // The clip is renamed to the enum name and kept on audioSource.clip, so that
        // IsMenuSoundPlaying can match it by name.
        clip.name = sound.ToString();
        if (source == null)
        {
            if (audioSource != null)
            {
                audioSource.clip = clip;
            }
            PlayGlobalOneshot(clip, menuSoundVolume);
        }
        else
        {
            PlayOneshotWithSource(clip, source, menuSoundVolume);
        }
    }

    /// <summary>
    /// Falls back to 1 when no profile is loaded.
    /// </summary>
    float volumeSoundEffects { get { return Profile.IsProfileLoaded ? Profile.LoadedProfile.volumeSoundEffects : 1;  } }

    public void PlayHighScoreSound(Sounds.HighscoreSounds sound, AudioSource source = null)
    {
        AudioClip clip = mapper.GetClip(sound);

        if (clip == null)
        {
            return;
        }

        if (source == null)
        {
            // The effect volume is applied twice on the global path, because PlayOneshotWithSource
            // multiplies by it again. With effect volume 0.5 and menu volume 0.8, 0.4 is passed in
            // and 0.2 is played. The source path sets 0.4 directly.
            PlayGlobalOneshot(clip, volumeSoundEffects * menuSoundVolume);
        }
        else
        {

            PlaySoundOnSource(clip, source, volumeSoundEffects * menuSoundVolume);
        }
    }

    public AudioClip GetHighScoreSound(Sounds.HighscoreSounds sound)
    {
        return mapper.GetClip(sound);
    }

    /// <summary>
    /// Returns 1 in place of a length when the clip is missing.
    /// </summary>
    public float GetHighscoreSoundLength(Sounds.HighscoreSounds sound)
    {
        var clip = mapper.GetClip(sound);
        if (clip == null)
        {
            return 1;
        }
        else
        {
            return clip.length;
        }
    }

    #endregion


    public void PlayGlobalOneshot(SoundEffect effect)
    {
        PlayGlobalOneshot(effect.GetRandomClip(), effect.volume);
    }
    public void PlayGlobalOneshot(AudioClip clip, float volume = 1)
    {
        PlayOneshotWithSource(clip, audioSource, volume);
    }

    public void PlayOneshotWithSource(AudioClip clip, AudioSource source, float volume = 1)
    {
        if (clip == null)
        {
            return;
        }
        else if (source == null)
        {
            return;
        }

        // PlayOneShot overlaps with whatever the source is already playing, and the final volume
        // is the given volume times the profile effect volume.
        source.PlayOneShot(clip, volume * volumeSoundEffects);
    }

    /// <summary>
    /// Unlike a one-shot, this replaces the source's clip and volume and restarts playback.
    /// </summary>
    void PlaySoundOnSource(AudioClip clip, AudioSource source, float volume)
    {
        if (source == null)
        {
            return;
        }
        source.volume = volume;
        source.clip = clip;
        source.Play();
    }

    public bool IsMenuSoundPlaying(Sounds.MenuSounds _sound = Sounds.MenuSounds.NoSound)
    {
        if (audioSource == null || audioSource.clip == null)
        {
            return false;
        }

        if (_sound != Sounds.MenuSounds.NoSound)
        {
            // Matches the enum name that PlayMenuSound wrote into the clip, and also needs the
            // source to be playing.
            return audioSource.clip.name == _sound.ToString() && audioSource.isPlaying;
        }
        else
        {
            return audioSource.isPlaying;
        }
    }


    public void PlayAudioAtPoint(AudioSource _source, Vector3 pos, AudioClip clip, float volume)
    {
        pool.PoolObject.GetComponent<AudiosourceAtPoint>().Play(_source, pos, clip, volume);
    }

    public void StopAllGlobalOneshots()
    {
        if (audioSource == null)
        {
            return;
        }
        audioSource.Stop();
    }


    #region looping sounds

    Dictionary<Sounds.LoopSounds, AudioSource> sourceByLooptype = new Dictionary<Sounds.LoopSounds, AudioSource>();

    /// <summary>
    /// Each loop type plays at most once; a second request is ignored. The loop takes the first
    /// loopSource that is not playing. For example, with two sources that are both busy, nothing
    /// plays and the shortage is logged.
    /// </summary>
    public void PlayLoop(Sounds.LoopSounds loop, float volume = 1)
    {
        if (sourceByLooptype.ContainsKey(loop))
        {
            return;
        }

        if (loopSources.Length == 0)
        {
            return;
        }

        AudioClip clip = mapper.GetClip(loop);
        if (clip == null)
        {
            return;
        }

        for (int i = 0; i < loopSources.Length; i++)
        {
            if (loopSources[i].isPlaying)
            {
                continue;
            }

            loopSources[i].clip = clip;
            loopSources[i].loop = true;
            loopSources[i].volume = volume * (Profile.IsProfileLoaded ? Profile.LoadedProfile.volumeSoundEffects : 1);
            loopSources[i].Play();

            sourceByLooptype.Add(loop, loopSources[i]);
            return;
        }
        Debug.Log("Not enough loop-Sources available");
    }

    public void StopLoop(Sounds.LoopSounds loop)
    {
        if (!(sourceByLooptype.ContainsKey(loop)))
        {
            return;
        }
        sourceByLooptype[loop].Stop();
        // Removing the entry frees that loop type to be started again.
        sourceByLooptype.Remove(loop);
    }

    /// <summary>
    /// Stops every loop source and forgets which loop type played where.
    /// </summary>
    public void StopAllLoops()
    {
        if (loopSources == null)
        {
            return;
        }

        foreach (AudioSource source in loopSources)
        {
            source.Stop();
        }
        // Clearing the map lets PlayLoop assign every loop type again.
        sourceByLooptype.Clear();
    }
    #endregion


    #region music

    /// <summary>
    /// Setting stopFade makes a running FadeOutMusicCo quit on its next frame and reset musicFade
    /// to 1. The new track plays at the profile music volume without the fade factor. A missing
    /// clip leaves the music stopped and returns false.
    /// </summary>
    public bool ChangeMusic(Sounds.Music music)
    {
        if (musicSource == null)
        {
            Debug.Log("MUSIC SOURCE IS NULL");
            return false;
        }

        stopFade = true;
        musicSource.Stop();
        musicSource.time = 0.0f;
        AudioClip clip = mapper.GetClip(music);

        if (clip == null)
        {
            Debug.LogError("Clip is null!");
            return false;
        }


        musicSource.clip = clip;

        float volume = 1.0f;
        if (Profile.IsProfileLoaded)
        {
            volume = Profile.LoadedProfile.volumeMusic;
        }
        musicSource.volume = volume;
        musicSource.Play();

        return true;
    }
    public void ChangeMusicVolume(float volume)
    {
        if (musicSource == null)
        {
            return;
        }
        // A running fade overwrites this value on every frame.
        musicSource.volume = volume;
    }

    public void MuteMusic(bool mute)
    {
        if (musicSource == null)
        {
            return;
        }

        musicSource.mute = mute;
    }

    public void StopMusic()
    {
        if (musicSource == null)
        {
            return;
        }
        musicSource.Stop();
        musicSource.time = 0.0f;
    }



    public void FadeOutMusic(float fadeTime)
    {
        StartCoroutine(FadeOutMusicCo(fadeTime));
    }

    /// <summary>
    /// Each frame sets the volume to the profile music volume times a factor that falls from 1 to
    /// 0. Halfway through a 1 s fade, at profile volume 0.8, the music plays at 0.4. On the last
    /// pass t reaches fadeTime, the factor is 0, and the music is stopped.
    /// </summary>
    IEnumerator FadeOutMusicCo(float fadeTime)
    {
        stopFade = false;
        float t = 0.0f;
        while (t < fadeTime)
        {
            yield return null;
            t += Time.deltaTime;

            if (stopFade)
            {
                musicFade = 1;
                stopFade = false;
                yield break;
            }
            musicFade = Mathf.Lerp(1, 0, (float)(t / fadeTime));
            musicSource.volume = (Profile.IsProfileLoaded ? Profile.LoadedProfile.volumeMusic : 1) * musicFade;
        }

        if (musicFade == 0)
        {
            StopMusic();
        }

    }

    #endregion
}
