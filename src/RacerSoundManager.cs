/*
 * Drives a kart's engine, ground, drift and brake audio from calls made by other racer code.
 * PlayEngineSound feeds a five-sample speed window plus the latest max speed and steering input,
 * and PitchingCo turns these each frame into one pitch shared by the engine base and ground
 * overlay sources. ChangeGround swaps the clip sets that UpdateGroundSounds, run only for the
 * player, draws random clips from whenever a source goes quiet. Every volume setter multiplies by
 * a fade factor that starts at 0, so the sources stay silent until FadeInMotorsound raises it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RacerSoundManager : MonoBehaviour
{
    private bool isPlayer;
    private bool isDebugging;

    [SerializeField]
    private AudioSource engineBase;
    [SerializeField]
    private AudioSource engineOverlay;
    [SerializeField]
    private AudioSource specialBase;
    [SerializeField]
    private AudioSource brakeOverlay;

    [SerializeField]
    private AudioClip[] baseMotorLoop;
    [SerializeField]
    private AudioClip baseSlideLoop;
    [SerializeField]
    private AudioClip[] brakeLoops;



    //Motor-Loops on ground
    [SerializeField]
    private AudioClip[] dirt_base;
    [SerializeField]
    private AudioClip[] dirt_slide;
    [SerializeField]
    private AudioClip[] gras_base;
    [SerializeField]
    private AudioClip[] gras_slide;
    [SerializeField]
    private AudioClip[] ice_base;
    [SerializeField]
    private AudioClip[] ice_slide;
    [SerializeField]
    private AudioClip[] sand_base;
    [SerializeField]
    private AudioClip[] sand_slide;
    [SerializeField]
    private AudioClip[] snow_base;
    [SerializeField]
    private AudioClip[] snow_slide;
    [SerializeField]
    private AudioClip[] wood_base;
    [SerializeField]
    private AudioClip[] wood_slide;
    [SerializeField]
    private AudioClip[] asphalt_base;
    [SerializeField]
    private AudioClip[] asphalt_slide;


    /// <summary>
    /// Start empty, and UpdateGroundSounds skips empty arrays, so ground clips play only after
    /// ChangeGround assigns a set.
    /// </summary>
    private AudioClip[] current_base = new AudioClip[0];
    private AudioClip[] current_slide = new AudioClip[0];


    [SerializeField]
    private float maxPitchMotor = 4;
    [SerializeField]
    private float motorPitchOverdrive = 3;
    [SerializeField]
    private float timeUntilMaxPitch = 3;
    [SerializeField]
    private float minPitch = .5f;
    [SerializeField]
    private float aiSoundModifyer = .35f;
    /// <summary>
    /// Set in Start to 1 for the player and to aiSoundModifyer for everyone else; it scales every
    /// volume in UpdateAllVolumes.
    /// </summary>
    private float soundModifyer = 1;
    [SerializeField]
    private float engineBaseVolume = 1;
    [SerializeField]
    private float engineOverlayVolume = 1;
    [SerializeField]
    private float specialBaseVolume = .4f;
    [SerializeField]
    private float pitchReductionWhileDrifting = .7f;
    [SerializeField]
    private float brakelOverlayVolume = .4f;

    /// <summary>
    /// Fade factor from 0 to 1 raised by FadeInMotorsoundCo; at its starting value of 0 the Start
    /// call to UpdateAllVolumes leaves all four sources silent.
    /// </summary>
    private float currentFadeVolume;

    private float oldMusicVolume;
    private float oldEnemyVolume;

    /// <summary>
    /// Last ground given to ChangeGround; it starts at the enum's default value, so a first call
    /// with that same value returns early.
    /// </summary>
    private OffroadTypes oldOffroad;

    private bool sliding = false;
    private bool brakeSoundWasPlayed = false;
    /// <summary>
    /// Last steering input from PlayEngineSound; any nonzero value makes PitchingCo drain the
    /// overdrive timer.
    /// </summary>
    private float directions = 0;

    private float maxSpeed = 0;

    /// <summary>
    /// Average of the stored speeds, e.g. 10, 20, 30 gives 20. An empty list would give 0/0, but
    /// PitchingCo reads this only once maxSpeed is nonzero, and only PlayEngineSound sets maxSpeed,
    /// right after adding a sample.
    /// </summary>
    private float speed
    { 
        get
        {
            float result = 0;
            foreach (var item in lastSpeeds)
            {
                result += item;
            }
            return result / lastSpeeds.Count;
        }
    }
    List<float> lastSpeeds = new List<float>();

    // Use this for initialization
    void Awake()
    {
        // Index 0 of baseMotorLoop and brakeLoops must exist here; these clips are the defaults
        // until others are assigned.
        engineBase.clip = baseMotorLoop[0];
        specialBase.clip = baseSlideLoop;
        brakeOverlay.clip = brakeLoops[0];
        RefreshNameList();
    }

    public void FadeInMotorsound ()
    {
        StartCoroutine(FadeInMotorsoundCo());
    }

    /// <summary>
    /// Raises currentFadeVolume linearly over half a second and reapplies volumes each frame; at
    /// 0.25 s the factor is 0.5. The last assignment pins it to exactly 1, because t usually
    /// overshoots dur.
    /// </summary>
    private IEnumerator FadeInMotorsoundCo()
    {
        float t = 0;
        float dur = .5f;
        while (t < dur)
        {
            yield return null;
            t += Time.deltaTime;
            currentFadeVolume = t / dur;
            UpdateAllVolumes();
        }
        currentFadeVolume = 1;
        UpdateAllVolumes();
    }

    /// <summary>
    /// Appends clips after the existing engine loops, e.g. 2 existing and 3 new give 5, with the
    /// new ones at indices 2 to 4, then rebuilds the name list to match.
    /// </summary>
    private void LoadAudioClips(AudioClip[] clips)
    {
        AudioClip[] newClips = new AudioClip[clips.Length + baseMotorLoop.Length];
        for (int i = 0; i < baseMotorLoop.Length; i++)
        {
            newClips[i] = baseMotorLoop[i];
        }
        for (int i = 0; i < clips.Length; i++)
        {
            newClips[i + baseMotorLoop.Length] = clips[i];
        }
        baseMotorLoop = newClips;
        RefreshNameList();
    }

    private void RefreshNameList()
    {
        motorSoundNames = new string[baseMotorLoop.Length];
        for (int i = 0; i < baseMotorLoop.Length; i++)
        {
            // Null entries get a placeholder, so the names stay index-aligned with baseMotorLoop.
            motorSoundNames[i] = baseMotorLoop[i] != null ? baseMotorLoop[i].name : "none";
        }
    }

    void Start ()
    {
        // Player status comes from the Racer on the animation manager's parentTr; with no parentTr
        // the kart counts as AI and ground sounds never start.
        if (GetComponent<RacerAnimationManager_Kart>().parentTr != null)
        {
            if (GetComponent<RacerAnimationManager_Kart>().parentTr.GetComponent<Racer>() != null)
            {
                isPlayer = GetComponent<RacerAnimationManager_Kart>().parentTr.GetComponent<Racer>().isPlayer;
            }

            if (isPlayer)
            {
                StartCoroutine(UpdateGroundSounds());
            }
        }
        // Pitch updates run for every kart, player or AI.
        StartCoroutine(PitchingCo());

        if (isPlayer)
        {
            soundModifyer = 1;
        }
        else
        {
            soundModifyer = aiSoundModifyer;
        }

        UpdateAllVolumes();


        // For the player, every source on this object and its children becomes fully 2D, so its
        // loudness does not depend on distance to the listener.
        if (isPlayer)
        {
            foreach (var item in GetComponents<AudioSource>())
            {
                item.spatialBlend = 0;
            }
            foreach (var item in GetComponentsInChildren<AudioSource>())
            {
                item.spatialBlend = 0;
            }
        }
    }

    public void ChangeGround(OffroadTypes offroadType)
    {
        if (oldOffroad == offroadType)
        {
            return;
        }
        oldOffroad = offroadType;

        // Stopping both sources lets UpdateGroundSounds pick from the new set on its next frame
        // instead of finishing the old ground's clip.
        specialBase.Stop();
        engineOverlay.Stop();
        switch (offroadType)
        {
            case OffroadTypes.dirt:
                current_base = dirt_base;
                current_slide = dirt_slide;
                break;

            case OffroadTypes.gras:
                current_base = gras_base;
                current_slide = gras_slide;
                break;

            case OffroadTypes.ice:
                current_base = ice_base;
                current_slide = ice_slide;
                break;

            case OffroadTypes.sand:
                current_base = sand_base;
                current_slide = sand_slide;
                break;

            case OffroadTypes.snow:
                current_base = snow_base;
                current_slide = snow_slide;
                break;

            case OffroadTypes.wood:
                current_base = wood_base;
                current_slide = wood_slide;
                break;

            // Types without a case of their own, such as water, use the asphalt sets.
            default:
                current_base = asphalt_base;
                current_slide = asphalt_slide;
                break;
        }

        if (current_base == null || current_slide == null)
        {
            Debug.Log(this.GetType().ToString() + " is missing current_base or current_slide");
            return;
        }

        // A ground with an empty set falls back to the asphalt set.
        if (current_base.Length == 0)
        {
            current_base = asphalt_base;
        }
        if (current_slide.Length == 0)
        {
            current_slide = asphalt_slide;
        }
    }

    /// <summary>
    /// Runs for the player only. Whenever a source has stopped, whether its clip ended or
    /// ChangeGround stopped it, it plays a random clip from the current set; slide clips play only
    /// while sliding. Random.Range with int bounds excludes the upper bound, so every index is
    /// valid.
    /// </summary>
    private IEnumerator UpdateGroundSounds()
    {
        while (true)
        {
            yield return null;

            if (!engineOverlay.isPlaying)
            {
                if (current_base.Length != 0)
                {
                    engineOverlay.clip = current_base[UnityEngine.Random.Range(0, current_base.Length)];
                    engineOverlay.Play();
                }
            }

            if (sliding && !specialBase.isPlaying)
            {
                if (current_slide.Length != 0)
                {
                    specialBase.clip = current_slide[UnityEngine.Random.Range(0, current_slide.Length)];
                    specialBase.Play();
                }
            }
        }
    }

    public void PlayDriftSound ()
    {
        // sliding is set even when the source is disabled, so PitchingCo still lowers the pitch.
        sliding = true;
        if (!specialBase.enabled)
        {
            return;
        }

        if (!specialBase.isPlaying)
        {
            specialBase.Play();
        }
    }

    public void StopDriftSound ()
    {
        if (!sliding)
        {
            return;
        }
        sliding = false;
        if (!specialBase.enabled)
        {
            return;
        }

        StartCoroutine(StopDriftsoundCo());
    }

    /// <summary>
    /// Waits two frames and stops only if no PlayDriftSound arrived in between, so a quick release
    /// and resume of a drift does not cut the sound.
    /// </summary>
    private IEnumerator StopDriftsoundCo()
    {
        yield return null;
        if (sliding)
        {
            yield break;
        }
        yield return null;

        if (!sliding && specialBase.isPlaying)
        {
            specialBase.Stop();
        }
    }

    public void PlayBrakeSound()
    {
        // The flag keeps one random clip per braking until StopBrakeSound resets it, rather than
        // restarting on each call.
        if (brakeSoundWasPlayed)
        {
            return;
        }
        brakeSoundWasPlayed = true;
        
        brakeOverlay.clip = brakeLoops[UnityEngine.Random.Range(0, brakeLoops.Length)];
        brakeOverlay.Play();
    }

    public void StopBrakeSound ()
    {
        brakeSoundWasPlayed = false;
        brakeOverlay.Stop();
    }

    public void PlayEngineSound (float speed, float maxSpeed, float directions)
    {
        if (engineBase == null || !engineBase.enabled || !gameObject.activeSelf)
        {
            return;
        }
        if (!engineBase.isPlaying)
        {
            engineBase.Play();
        }
        // Rolling window that keeps the five newest speeds for the speed average.
        lastSpeeds.Add(speed);
        if (lastSpeeds.Count > 5)
        {
            lastSpeeds.RemoveAt(0);
        }
        this.maxSpeed = maxSpeed;
        this.directions = directions;
    }

    float motorPitch;
    string[] motorSoundNames;
    int soundSelect;
    int oldSoundSelect;

    /// <summary>
    /// Overdrive timer in seconds, held between 0 and timeUntilMaxPitch.
    /// </summary>
    float t;
    IEnumerator PitchingCo()
    {
        while (true)
        {
            yield return null;
            // These checks keep the divisions below from running with a zero divisor.
            if (maxSpeed == 0)
            {
                continue;
            }
            if (timeUntilMaxPitch == 0)
            {
                continue;
            }
            // Base pitch follows the speed ratio. At half of maxSpeed with maxPitchMotor 4 it is
            // 2, and it is held between minPitch and maxPitchMotor.
            motorPitch = Mathf.Clamp(Mathf.Abs(speed / maxSpeed) * maxPitchMotor, minPitch, maxPitchMotor);
            // Overdrive builds at 1 per second only at 70% of maxSpeed or more, while not sliding
            // and not steering; otherwise it drains six times faster. Reverse gives a negative
            // ratio and also drains it.
            if (speed / maxSpeed < .7f || sliding || directions != 0)
            {
                t -= Time.deltaTime * 6;
            }
            else
            {
                t += Time.deltaTime;
            }
            t = Mathf.Clamp(t, 0, timeUntilMaxPitch);
            // Adds up to motorPitchOverdrive. With the defaults, t at 1.5 of 3 adds 1.5, and a
            // full timer takes the pitch to 4 + 3 = 7.
            motorPitch += motorPitchOverdrive * Mathf.Clamp01(t / timeUntilMaxPitch);
            // This is applied only while drifting. With 0.7 the pitch becomes
            // 30%, so 7 turns into 2.1.
            if (sliding)
            {
                motorPitch *= 1 - pitchReductionWhileDrifting;
            }
            engineBase.pitch = motorPitch;
            engineOverlay.pitch = motorPitch;
        }
    }

    /// <summary>
    /// Each volume is source level × profile effect volume × player/AI modifier × fade; e.g. 1 ×
    /// 0.8 × 0.35 × 1 gives 0.28 for an AI engine.
    /// </summary>
    public void UpdateAllVolumes()
    {
        float newVol = 1;
        newVol = Profile.LoadedProfile.volumeSoundEffects;
        engineBase.volume = engineBaseVolume * newVol * soundModifyer * currentFadeVolume;
        engineOverlay.volume = engineOverlayVolume * newVol * soundModifyer * currentFadeVolume;
        specialBase.volume = specialBaseVolume * newVol * soundModifyer * currentFadeVolume;
        brakeOverlay.volume = brakelOverlayVolume * newVol * soundModifyer * currentFadeVolume ;
    }

    /// <summary>
    /// Unmuting recomputes the volumes from settings rather than restoring earlier values, so it
    /// also picks up any change to the profile volume.
    /// </summary>
    public void MuteAudio (bool mute)
    {
        if (mute)
        {
            engineBase.volume = 0;
            engineOverlay.volume = 0;
            specialBase.volume = 0;
            brakeOverlay.volume = 0;
        }
        else
        {
            UpdateAllVolumes();
        }
    }
}
