/*
 * Drives a player level bar on a canvas. Awake caches child UI elements by path and moves the two
 * particle systems under the particle camera. Init caches the bar's rectangle, and SetScore maps a
 * total score to a level and fill fraction through ScoreTable. FillTo animates the score over
 * several frames and pauses through PlayLevelUp when a level is crossed, while SetScoreInstant
 * jumps straight to a score and fires one level-up event per level gained. OnEnable switches the
 * canvas to the particle camera and OnDisable restores the previous one; Init must run before any
 * score call.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelBar : MonoBehaviour
{
    /// <summary>
    /// Raised with the new level number and a completion callback, which is always null here.
    /// </summary>
    public static event Action<int, Action> OnVisualLevelUp;

    private void Awake()
    {
        this.canvas = base.transform.GetComponentInParent<Canvas>();
        this.currentLevelText = base.transform.Find("Bar/Current_Level/Text").GetComponent<Text>();
        this.scaler = base.transform.Find("Bar/Next_Level").GetComponent<TransformBouncer>();
        this.nextLevelText = base.transform.Find("Bar/Next_Level/Text").GetComponent<Text>();
        this.subTitleText = base.transform.Find("Bar/BarAndSubtitle/SubTitle").GetComponent<Text>();
        this.scoreBar = base.transform.Find("Bar/BarAndSubtitle/StatusBar/Score").gameObject;
        this.explosionTransform = base.transform.Find("Bar/BarAndSubtitle/StatusBar/levelbar_explosion_particle");
        this.explosion = this.explosionTransform.GetComponent<ParticleSystem>();
        this.statusIncreaseTransform = base.transform.Find("Bar/BarAndSubtitle/StatusBar/Menu_Particle_green");
        this.statusIncrease = this.statusIncreaseTransform.GetComponent<ParticleSystem>();
        // Re-parented without keeping the world position, so the particles sit under the particle
        // camera rather than under this canvas.
        GameObject particleCamera = ParticleCamera.gameObj;
        this.explosion.transform.SetParent(particleCamera.transform, false);
        this.statusIncrease.transform.SetParent(particleCamera.transform, false);
        this.particleCam = ParticleCamera.camera;
    }

    /// <summary>
    /// Caches the score sprite and its rect once; the rect width is the full-bar width that SetBar
    /// scales against.
    /// </summary>
    public void Init()
    {
        if (this.scoreSprite == null)
        {
            this.scoreSprite = this.scoreBar.GetComponent<RectTransform>();
            this.rect = this.scoreSprite.rect;
        }
    }

    /// <summary>
    /// Animates from the stored score to the given one. Progress advances by deltaTime divided by
    /// |difference|/speed, so a fill from 100 to 400 at speed 150 takes 2 seconds, eased by
    /// SmoothStep. SmoothStep clamps at t=1 and returns endScore exactly, which ends the loop;
    /// equal scores skip the loop entirely.
    /// </summary>
    public IEnumerator FillTo(AudioSource source, float score, int speed, bool playParticle = true)
    {
        float startScore = this.score;
        float currentScore = startScore;
        float endScore = score;
        float scoreDifference = endScore - currentScore;
        float time = 0f;
        Debug.Log("UPDATING FROM: " + startScore + " TO: " + endScore);
        float scoreOverFlow = 0f;
        float lastScoreOverflow = 0f;
        this.statusIncrease.Play();
        SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.barCount, source);
        while (currentScore != endScore)
        {
            if (playParticle)
            {
                this.SetParticle();
            }
            time += Time.deltaTime / (Mathf.Abs(scoreDifference) / speed);
            currentScore = Mathf.SmoothStep(startScore, endScore, time);
            scoreOverFlow = this.SetScore(currentScore);
            // lastScoreOverflow starts at 0, so the first frame cannot trigger a level-up. After
            // that, a rise in the value returned by SetScore starts PlayLevelUp, and FillTo waits
            // for it to finish.
            if(lastScoreOverflow != 0)
            {
                if (scoreOverFlow > lastScoreOverflow)
                {
                    yield return StartCoroutine(PlayLevelUp(source));
                }
            }
            lastScoreOverflow = scoreOverFlow;
            
            yield return null;
        }
        this.statusIncrease.Stop();
        this.SetSubTitle(this.restPoints);
        this.score = currentScore;
        yield break;
    }

    /// <summary>
    /// Pauses the count sound and plays the bar-full sound at the same volume. It swaps the rising
    /// particles for the explosion for one second, then resumes and raises the event for the
    /// current level.
    /// </summary>
    private IEnumerator PlayLevelUp(AudioSource source)
    {
        source.Pause();
        SoundManager.instance.PlayGlobalOneshot(SoundManager.instance.GetHighScoreSound(Sounds.HighscoreSounds.barFull), source.volume);
        this.statusIncrease.Stop();
        this.explosion.Play();
        yield return new WaitForSeconds(1f);
        this.statusIncrease.Play();
        source.Play();
        this.LevelUp(-1);
        yield break;
    }

    /// <summary>
    /// lastLevel is taken before the new level is computed, so it holds the level from the previous
    /// call, and a change starts the bounce. Returns the rest points reported by ScoreTable.
    /// </summary>
    public float SetScore(float score)
    {
        this.score = score;
        float percentageUntilNextlevel;
        this.lastLevel = this.currentLevel;
        this.currentLevel = ScoreTable.GetCurrentLevel(score, out percentageUntilNextlevel, out this.restPoints);
        this.SetBar(percentageUntilNextlevel, (int)this.currentLevel, this.lastLevel != this.currentLevel);
        return this.restPoints;
    }

    /// <summary>
    /// A level of -1 means the current level.
    /// </summary>
    private void LevelUp(int level = -1)
    {
        if (OnVisualLevelUp != null)
        {
            Action done = null;
            int levelUp = level == -1 ? (int)this.currentLevel : level;
            Debug.Log("LevelUP to " + levelUp);
            OnVisualLevelUp(levelUp, done);
        }
    }

    /// <summary>
    /// Stops every running coroutine, including any FillTo or PlayLevelUp, then sets the score
    /// directly. Example: lastLevel 3 and a new level of 6 raise events for 4, 5 and 6; a drop
    /// raises none. The bounce that SetScore started is then stopped.
    /// </summary>
    public void SetScoreInstant(float score)
    {
        base.StopAllCoroutines();
        this.SetScore(score);
        this.SetSubTitle(this.restPoints);
        for (int i = (int)this.lastLevel; i < this.currentLevel; i++)
        {
            this.LevelUp(i + 1); // LEVEL UP ALL THE LEVELS IN BETWEEN
        }
        if(this.bounceCoroutine != null)
        {
            base.StopCoroutine(bounceCoroutine);
            this.bounceCoroutine = null;
        }
    }

    private void SetBar(float nextLevelPercentage, int currentLevel, bool bounce)
    {
        Vector2 offsetMax = Vector2.zero;
        // The right edge is pulled in by the unfilled share of the width: at 0.25 on a 400-wide
        // bar, offsetMax.x is -300, leaving a quarter shown.
        offsetMax.x = -this.rect.width * (1f - nextLevelPercentage);
        this.scoreSprite.offsetMax = offsetMax;
        this.currentLevelText.text = currentLevel.ToString();
        this.nextLevelText.text = (currentLevel + 1).ToString();
        if (bounce)
        {
            this.bounceCoroutine = StartCoroutine(this.scaler.Bounce());
        }
    }

    /// <summary>
    /// Places the rising particles at the filled end of the bar. The sprite's right-edge midpoint
    /// is taken to screen space, given depth 60 and projected back to world space with the canvas
    /// camera.
    /// </summary>
    private void SetParticle()
    {
        Rect rect = this.scoreSprite.rect;
        Vector2 v = rect.center + Vector2.right * rect.width / 2f;
        Vector3 position = this.canvas.worldCamera.WorldToScreenPoint(this.scoreSprite.TransformPoint(v));
        position.z = 60f;
        position = this.canvas.worldCamera.ScreenToWorldPoint(position);
        this.statusIncreaseTransform.position = position;
    }

    /// <summary>
    /// The localized suffix is loaded and upper-cased on first use, and the points are truncated to
    /// an int.
    /// </summary>
    public void SetSubTitle(float points)
    {
        if (this.postText == null)
        {
            this.postText = TextLocalization.GetText("score_menu.levelBar.postPoints").ToUpper();
        }
        this.subTitleText.text = (int)points + " " + this.postText;
    }

    /// <summary>
    /// Relies on Awake having cached the canvas; the old camera is kept so OnDisable can restore
    /// it.
    /// </summary>
    private void OnEnable()
    {
        this.lastCam = this.canvas.worldCamera;
        this.canvas.renderMode = RenderMode.ScreenSpaceCamera;
        this.canvas.worldCamera = this.particleCam;
    }

    /// <summary>
    /// Returns early when there is no canvas; otherwise it restores the camera and forces the
    /// canvases to rebuild.
    /// </summary>
    private void OnDisable()
    {
        if(this.canvas == null)
        {
            return;
        }
        this.canvas.renderMode = RenderMode.ScreenSpaceCamera;
        this.canvas.worldCamera = this.lastCam;
        Canvas.ForceUpdateCanvases();
    }

    private const string POSTTEXT = "score_menu.levelBar.postPoints";

    private string priorText;

    private string postText;

    private Text currentLevelText;

    private Text nextLevelText;

    private Text subTitleText;

    private GameObject scoreBar;

    private RectTransform scoreSprite;

    private Rect rect;

    private Canvas canvas;

    private Camera particleCam;

    private Camera lastCam;

    private Transform explosionTransform;

    private Transform statusIncreaseTransform;

    private ParticleSystem explosion;

    private ParticleSystem statusIncrease;

    private TransformBouncer scaler;

    private float unitLength;

    /// <summary>
    /// The score that FillTo animates from, until SetScore or FillTo changes it.
    /// </summary>
    private float score = 100f;

    private float restPoints;

    private float lastLevel;

    private float currentLevel;

    private Coroutine bounceCoroutine;

    private Rect cameraRect;
}
