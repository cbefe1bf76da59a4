/*
 * Runs a post-race score screen as a chain of coroutines. Category bars appear one after another,
 * the track total counts up, experience fills the level bar, and any award is shown with its
 * points added. Start calls GenerateScore, which builds a ScoreVO and runs StartSetScore: setup
 * and profile saving, then RunCategoryScore, then RunLevelBarAndAwards, then FinishSetScore.
 * FinishSetScore fades in the continue button and calls the finished callback. Click_Next reads
 * skipPhase to snap the running stage to its end state or move to the next screen.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class WK_ScoreMenu : WK_BasicHUDMenu
{

  #region " Fields & Properties "

  /// <summary>
  /// When true, Awake leaves the continue button visible and interactable from the start. When
  /// false, it stays hidden until FinishSetScore fades it in.
  /// </summary>
  private bool DEBUGBUTTONINSTANT = true;
  [SerializeField]
  private float globalFadeTime = 0.15f;
  [SerializeField]
  private int levelBarPointsPerSecond = 10;
  [SerializeField]
  private float globalSpeed = 2.0f;
  /// <summary>
  /// Added to the length of the numberEnd sound to get the wait before the level bar starts
  /// filling. With a 2.5 s sound and -1, the wait is 1.5 s.
  /// </summary>
  [SerializeField]
  private float levelBarOffset1 = -1;
  /// <summary>
  /// Added to the award sound length to decide when the award points start filling the level bar.
  /// The time is measured from when the award sound started.
  /// </summary>
  [SerializeField]
  private float levelBarOffset2 = -1;
  /// <summary>
  /// 0 while category bars animate, 1 while the level bar and award run, 2 once everything is done.
  /// The coroutines set it on natural completion, and Click_Next increments it after each click.
  /// </summary>
  private int skipPhase = 0;
  [SerializeField]
  private GameObject gamecenterIcon;
  [SerializeField]
  private GameObject googlePlayIcon;
  [SerializeField]
  private GameObject continueButton;
  [SerializeField]
  private GameObject restartMatchButton;
  private ScoreBar place;
  private ScoreBar difficulty;
  private ScoreBar drift;
  private ScoreBar colEnergy;
  private ScoreBar restEnergy;
  private ScoreBar hitEnemies;
  private UGUIFader continueButtonFader;
  private CanvasGroup continueButtonGroup;
  private UGUIFader medal;
  private TransformBouncer medalbouncer;
  private GameObject medalTextGO;
  private AudioSource source;
  private LevelBar levelBar;
  private TrackScore trackScore;
  private AwardLayer awardLayer;
  private SoundManager soundManager;
  private ScoreVO scoreVO;
  /// <summary>
  /// Holds whichever stage is running so the skip paths can stop it.
  /// </summary>
  private Coroutine currentScoreCoroutine;
  private Action finished;
  private int currentPlayerScore;
  private GameObject textCopy;
  /// <summary>
  /// Holds the Show or Extend coroutine running inside ShowCategories. Stopping ShowCategories by
  /// name does not stop this inner coroutine, so StopCategories stops it separately.
  /// </summary>
  private Coroutine showCategoriesSubroutine;
  private Coroutine currentClickNextCoroutine;
  private const string TIMETRIALTIMEBEATEN = "score_menu.category.place.timetrial.label";
  private const string SCOREBARS = "Rows/ScoreRow/ScoreColumn/";
  private const string LEVELBAR = "Rows/LowerRow/";

  /// <summary>
  /// Always reports true, whatever stage the animation is in.
  /// </summary>
  public bool Finished { get { return true; } }

  #endregion

  #region " Init "

  protected override void Awake()
  {

    base.Awake();
    source = GetComponent<AudioSource>();
    source.loop = false;
    source.spatialize = false;

    CollectCategoryLabels();

    medalTextGO = transform.Find("Medal/BG/Points").gameObject;

    trackScore = transform.Find("Rows/TrackScore").GetComponent<TrackScore>();
    levelBar = transform.Find("Rows/LowerRow/LevelBar").GetComponent<LevelBar>();

    Transform medalTransform = transform.Find("Medal");

    awardLayer = medalTransform.GetComponent<AwardLayer>();
    medal = medalTransform.GetComponent<UGUIFader>();
    medalbouncer = medalTransform.GetComponent<TransformBouncer>();

    continueButtonFader = transform.Find("Continue").GetComponent<UGUIFader>();
    continueButtonGroup = transform.Find("Continue").GetComponent<CanvasGroup>();

    if (!DEBUGBUTTONINSTANT)
    {
      continueButtonGroup.interactable = false;
      continueButtonGroup.alpha = 0;
    }

    // This static event subscription is removed in OnDestroy under the same Android TV check, so
    // the add and remove stay paired.
    if (!Ralrenix.CommonUtils.isAndroidTv ())
    {
      LevelBar.OnVisualLevelUp += WK_GameCenter.LevelAchievement;
    }

    // Time trials show the restart button instead of the continue button.
    ActivateButton( RaceManager.IsTimeTrial );

    // The hitEnemies row exists only outside time trials. Every later method skips it and never
    // reads index 5 of the score arrays when the race is a time trial.
    hitEnemies.gameObject.SetActive(!RaceManager.IsTimeTrial);
  }

  private void ActivateButton( bool restartButton )
  {
    restartMatchButton.SetActive( restartButton );
    continueButton.SetActive( !restartButton );
  }

  /// <summary>
  /// Must run before anything touches the bars, which is why Awake calls it before hiding
  /// hitEnemies.
  /// </summary>
  private void CollectCategoryLabels()
  {
    place = transform.Find("Rows/ScoreRow/ScoreColumn/Place").GetComponent<ScoreBar>();
    difficulty = transform.Find("Rows/ScoreRow/ScoreColumn/Difficulty").GetComponent<ScoreBar>();
    drift = transform.Find("Rows/ScoreRow/ScoreColumn/Drift").GetComponent<ScoreBar>();
    colEnergy = transform.Find("Rows/ScoreRow/ScoreColumn/ColEnergy").GetComponent<ScoreBar>();
    restEnergy = transform.Find("Rows/ScoreRow/ScoreColumn/RestEnergy").GetComponent<ScoreBar>();
    hitEnemies = transform.Find("Rows/ScoreRow/ScoreColumn/HitEnemies").GetComponent<ScoreBar>();
  }

  private void OnEnable()
  {
    soundManager = SoundManager.instance;
    // Halves music volume while this menu is enabled, for example 0.8 becomes 0.4. OnDisable
    // restores the full profile volume.
    soundManager.ChangeMusicVolume(Profile.LoadedProfile.volumeMusic * 0.5f);

    HighlightFirstFoundButton(1);
    gamecenterIcon.SetActive (false);
    googlePlayIcon.SetActive (false);
    // Ends with the Game Center icon hidden and the Google Play icon shown.
    googlePlayIcon.SetActive (true);
  }

  private void OnDisable()
  {
    if (!Ralrenix.CommonUtils.isAndroidTv ())
    {
      // Reports a level achievement for every level from 1 up to the current level. At level 3 it
      // calls with 1, 2 and 3.
      for (int i = 0; i < Profile.GetCurrentLevel(); i++ )
      {
        WK_GameCenter.LevelAchievement(i + 1, null);
      }
    }
    if (soundManager != null)
    {
      soundManager.ChangeMusicVolume(Profile.LoadedProfile.volumeMusic);
    }
    soundManager = null;
  }

  private void OnDestroy()
  {
    if (!Ralrenix.CommonUtils.isAndroidTv ())
    {
      LevelBar.OnVisualLevelUp -= WK_GameCenter.LevelAchievement;
    }
  }

  #endregion

  #region " Set Score Menu "

  private void Start()
  {
    // Forces the canvas layout to update, so positions such as the level bar's Bar are current
    // before the animations read them.
    Canvas.ForceUpdateCanvases();
    SetFadeTime();
    GenerateScore( RaceManager.IsTimeTrial );
  }

  private void SetFadeTime()
  {
    place.FadeTime = globalFadeTime;
    if (!RaceManager.IsTimeTrial)
    {
      hitEnemies.FadeTime = globalFadeTime;
    }
    difficulty.FadeTime = globalFadeTime;
    drift.FadeTime = globalFadeTime;
    colEnergy.FadeTime = globalFadeTime;
    restEnergy.FadeTime = globalFadeTime;
  }

  public void GenerateScore(bool timeTrial)
  {
    // With no RaceManager, no animation runs and the button stays as Awake left it.
    if (RaceManager.instance == null) { Debug.LogWarning("The RaceManager is missing!!!"); return; }

    CategoryData categoryData = RaceManager.instance.CategoriesData;
    AwardLayer.AwardCheckValues awardValues = RaceManager.instance.awardValues;

    // This callback runs through FinishSetScore, either at the end of the full animation or at the
    // end of a skip path.
    StartCoroutine(StartSetScore(timeTrial, categoryData, awardValues, delegate
    {
      Debug.Log("Finished");
      WK_AchievementManager.Instance().updateAchievements(RaceManager.instance.raceSetupVO.lastRaceInCup);
    }
    ));
  }

  /// <summary>
  /// Starts the process.
  /// </summary>
  /// <param name="timeTrial">Whether the race was a time trial.</param>
  /// <param name="scoreData">Score data.</param>
  /// <param name="awardValues">Award values.</param>
  /// <param name="finished">Finished.</param>
  public IEnumerator StartSetScore(bool timeTrial, CategoryData scoreData, AwardLayer.AwardCheckValues awardValues, Action finished)
  {
    this.finished = finished;
    scoreVO = new ScoreVO(timeTrial, scoreData, awardValues, awardLayer);

    SetupScoreMenu(timeTrial, scoreVO);
    SetupCategoryLabels(scoreVO.categoryScores, timeTrial);
	  // Yielding on the Coroutine waits for it to complete. Storing it in currentScoreCoroutine
	  // lets the skip paths stop it mid-way.
	  yield return currentScoreCoroutine = StartCoroutine(RunCategoryScore(timeTrial, scoreVO));
    yield return currentScoreCoroutine = StartCoroutine(RunLevelBarAndAwards());
    FinishSetScore();
  }

  /// <summary>
  /// Score indices map to rows: 0 place, 1 difficulty, 2 drift, 3 collected energy, 4 rest energy,
  /// 5 hit enemies. Index 5 is read only outside time trials.
  /// </summary>
  private void SetupCategoryLabels(int[] scores, bool timeTrial)
  {
    place.Points = scores[0].ToString();
    difficulty.Points = scores[1].ToString();
    drift.Points = scores[2].ToString();
    colEnergy.Points = scores[3].ToString();
    restEnergy.Points = scores[4].ToString();
    if (!timeTrial)
    {
      hitEnemies.Points = scores[5].ToString();
    }
  }

  /// <summary>
  /// Reached from three paths: the normal chain, FinishCategoryScore, and FinishLevelBarAndAwards.
  /// </summary>
  private void FinishSetScore()
  {
    continueButtonFader.FadeIn();
    continueButtonGroup.interactable = true;
    if (finished != null)
    {
      finished();
    }
    currentScoreCoroutine = null;
  }


  private IEnumerator RunCategoryScore(bool timeTrial, ScoreVO scoreVO)
  {
	  // Started by name so StopCategories can stop it with StopCoroutine("ShowCategories"), which
	  // only works for coroutines started from a string.
	  yield return StartCoroutine("ShowCategories", timeTrial);
    
    yield return StartCoroutine(trackScore.FadeIn(globalFadeTime));
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.numberCount, source);
    yield return StartCoroutine(trackScore.CountUpTo(scoreVO.categoryTotalScore, globalFadeTime, 0, true));
    // The count sound loops on this source until the count-up ends. The end sound then plays as a
    // global one-shot at the same volume.
    source.Stop();
    SoundManager.instance.PlayGlobalOneshot(SoundManager.instance.GetHighScoreSound(Sounds.HighscoreSounds.numberEnd), source.volume);
    // Natural completion moves to phase 1, so the next click snaps the level bar and award stage.
    skipPhase = 1;
  }

  /// <summary>
  /// This is the phase 0 skip path. It stops the running stage, snaps every bar to its extension
  /// value and the total to its final value, then plays the level bar stage normally.
  /// </summary>
  private IEnumerator FinishCategoryScore(bool timeTrial)
  {
    StopCoroutine(currentScoreCoroutine);
    currentScoreCoroutine = null;
    StopCategories();
    FinishUpCategories(timeTrial);
    trackScore.FinishUp(scoreVO.categoryTotalScore);
    yield return currentScoreCoroutine = StartCoroutine(RunLevelBarAndAwards());

    FinishSetScore();
  }

  private IEnumerator RunLevelBarAndAwards()
  {
    // Sends the track score toward the level bar while the wait below runs.
    trackScore.MoveZoomAndFade(levelBar.transform.FindChild("Bar").position);
    yield return StartCoroutine(WaitForSecondsCo(SoundManager.instance.GetHighscoreSoundLength(Sounds.HighscoreSounds.numberEnd) + levelBarOffset1));

    // Category points are added first and award points later. With initial 1200 and category 350
    // the bar fills to 1550, and an award of 100 then takes it to 1650.
    scoreVO.currentExperience = scoreVO.initialExperience + scoreVO.categoryTotalScore;
    Debug.Log("Newest Player Experience: " + scoreVO.currentExperience);
    yield return StartCoroutine(levelBar.FillTo(source, scoreVO.currentExperience, levelBarPointsPerSecond));
    source.Stop();

    float awardStartTime = Time.time;
    float awardSoundLength = SoundManager.instance.GetHighscoreSoundLength(Sounds.HighscoreSounds.award);
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.award, source);

    // Without a best award, the stage ends once the award sound has been started.
    if (scoreVO.bestAward != null)
    {
      yield return StartCoroutine(AwardAchievement_CO(awardStartTime, awardSoundLength));
    }

    skipPhase = 2;
  }

  private IEnumerator AwardAchievement_CO(float awardStartTime, float awardSoundLength)
  {
    AchieveAward();
    yield return StartCoroutine(medal.FadeInCoroutine(globalFadeTime));

    StartCoroutine(medalbouncer.Bounce());
    yield return StartCoroutine(awardLayer.ShowAward(scoreVO.bestAward));

    StartCoroutine(MoveZoomAndFade(levelBar.transform.FindChild("Bar").position));
    yield return StartCoroutine(WaitForSecondsCo(0.8f));
    // Waits until the award sound length plus levelBarOffset2 has passed since the sound started.
    // If the medal animation already took longer, this loop exits at once.
    while(Time.time < awardStartTime + awardSoundLength + levelBarOffset2)
    {
      yield return null;
    }
    scoreVO.currentExperience = scoreVO.currentExperience + scoreVO.awardScore;
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.barCount, source);
    yield return StartCoroutine(levelBar.FillTo(source, scoreVO.currentExperience, levelBarPointsPerSecond));
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.barFinished, source);
  }

  /// <summary>
  /// This is the phase 1 skip path. It sets the bar straight to totalScore and snaps the medal.
  /// AchieveAward's awardCollected guard keeps the award from being reported twice if the animation
  /// already reported it.
  /// </summary>
  private void FinishLevelBarAndAwards()
  {
    StopCoroutine(currentScoreCoroutine);
    trackScore.FinishUp(scoreVO.categoryTotalScore);
    levelBar.SetScoreInstant(scoreVO.totalScore);
    if (scoreVO != null && scoreVO.bestAward != null)
    {
      AchieveAward();
      FinishMedal();
    }
    if (textCopy != null)
    {
      textCopy.GetComponent<FloatingText>().FinishUp();
    }
    // Plays barFinished unless that clip is already playing on the source, so it is not restarted.
    if (!source.isPlaying || source.clip != SoundManager.instance.GetHighScoreSound(Sounds.HighscoreSounds.barFinished))
    {
      SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.barFinished, source);
    }
    FinishSetScore();
  }

  /// <summary>
  /// Sets up the menu, stores the score on the loaded profile, sets the proper labels and the start value for the level progress bar.
  /// </summary>
  /// <param name="timeTrial">Whether the race was a time trial.</param>
  /// <param name="scoreVO">Score.</param>
  private void SetupScoreMenu(bool timeTrial, ScoreVO scoreVO)
  {
    levelBar.Init();
    levelBar.SetSubTitle(levelBar.SetScore(scoreVO.initialExperience));
    Debug.Log("Score from award: " + scoreVO.awardScore);

    if (RaceManager.instance != null)
    {
      // Saves category plus award points to the profile before any animation, so skipping never
      // changes what is stored.
      SetProfileData(RaceManager.instance.raceSetupVO, scoreVO.awardScore + scoreVO.categoryTotalScore);
    }
    SetCategoryLabels(timeTrial, scoreVO.data);
  }

  /// <summary>
  /// Achieves the award on GameCenter.
  /// </summary>
  private void AchieveAward()
  {
    // AchieveAward can be reached from both the award animation and the skip path. This flag makes
    // only the first call report the award.
    if (scoreVO.awardCollected)
    {
      Debug.Log("Award " + scoreVO.bestAward.Text + " already collected during animation");
      return;
    }

    scoreVO.awardCollected = true;

    // Offline games report a player count of 1.
    var playerCount =  WK_NetworkInfo.isNetworkGame ? WK_NetworkInfo.connectedPlayerCount : 1;
    WK_GameCenter.AwardAchievement(scoreVO.bestAward.Text, playerCount);
  }

  #endregion

  #region " Coroutines "

  private IEnumerator WaitForSecondsCo(float waitTime)
  {
    yield return new WaitForSeconds(waitTime);
  }

  private IEnumerator MoveZoomAndFade(Vector3 targetPosition)
  {
    textCopy = Instantiate(medalTextGO) as GameObject;
    textCopy.transform.SetParent(medalTextGO.transform, false);
    yield return StartCoroutine(textCopy.GetComponent<FloatingText>().Animate(0, targetPosition, 0.5f, 0.5f));
    Destroy(textCopy);
  }

  #endregion

  #region " Category Score Display "

  /// <summary>
  /// Sets the category labels and the rank label.
  /// </summary>
  /// <param name="timeTrial">Whether the race was a time trial.</param>
  /// <param name="firstScore">Category data.</param>
  private void SetCategoryLabels(bool timeTrial, CategoryData firstScore)
  {
    // Truncates the fraction to a whole percent: 0.456 becomes 45.
    int restEnergyInPercent = (int)(firstScore.restEnergy * 100);

    difficulty.Value = RacerVSetup.raceSpeedName(firstScore.speed);
    drift.Value = firstScore.longestDrift + " m";
    colEnergy.Value = firstScore.collectedEnergy.ToString();
    restEnergy.Value = restEnergyInPercent + " %";
	
    if (timeTrial)
    {
      place.LocalizedTextString = TIMETRIALTIMEBEATEN;
      // -1 is the CategoryData default and is shown as "0".
      place.Value = firstScore.toppedTimePlace == -1 ? "0" : firstScore.toppedTimePlace.ToString();
    }
    else
    {
      // Shows the racer's position with a trailing dot, for example "2.".
      place.Value = TrackManager.instance.GetRacerPos(firstScore.racer) + ".";
      hitEnemies.Value = firstScore.hitEnemies.ToString();
    }
  }
  
  /// <summary>
  /// Shows all category scores, one after the other
  /// </summary>
  private IEnumerator ShowCategories(bool timeTrial)
  {
    // For each row, Show runs, the count sound starts, and Extend runs at globalSpeed. Each step
    // waits for the previous one.
    int[] scoreArray = scoreVO.categoryScores;
    float[] extensionValues = scoreVO.extensionValues;

	yield return showCategoriesSubroutine = StartCoroutine(place.Show(scoreArray[0]));
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.categoryBarCount, source);
    yield return showCategoriesSubroutine = StartCoroutine(place.Extend(extensionValues[0], globalSpeed));

    yield return showCategoriesSubroutine = StartCoroutine(difficulty.Show(scoreArray[1]));
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.categoryBarCount, source);
    yield return showCategoriesSubroutine = StartCoroutine(difficulty.Extend(extensionValues[1], globalSpeed));

    yield return showCategoriesSubroutine = StartCoroutine(drift.Show(scoreArray[2]));
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.categoryBarCount, source);
    yield return showCategoriesSubroutine = StartCoroutine(drift.Extend(extensionValues[2], globalSpeed));

    yield return showCategoriesSubroutine = StartCoroutine(colEnergy.Show(scoreArray[3]));
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.categoryBarCount, source);
    yield return showCategoriesSubroutine = StartCoroutine(colEnergy.Extend(extensionValues[3], globalSpeed));

    yield return showCategoriesSubroutine = StartCoroutine(restEnergy.Show(scoreArray[4]));
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.categoryBarCount, source);
    yield return showCategoriesSubroutine = StartCoroutine(restEnergy.Extend(extensionValues[4], globalSpeed));

    // Time trials stop after the five shared rows.
    if (timeTrial)
    {
      showCategoriesSubroutine = null;
      yield break;
    }

    yield return showCategoriesSubroutine = StartCoroutine(hitEnemies.Show(scoreArray[5]));
    SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.categoryBarCount, source);
    yield return showCategoriesSubroutine = StartCoroutine(hitEnemies.Extend(extensionValues[5], globalSpeed));
    showCategoriesSubroutine = null;
  }

  private void StopCategories()
  {
    // Stops the outer sequence first so it cannot start another row after the inner coroutine is
    // stopped.
    StopCoroutine("ShowCategories");
    if (showCategoriesSubroutine != null)
    {
      StopCoroutine(showCategoriesSubroutine);
    }
    showCategoriesSubroutine = null;
  }

  private void FinishUpCategories(bool timeTrial)
  {
    place.FinishUp(scoreVO.extensionValues[0]);
    difficulty.FinishUp(scoreVO.extensionValues[1]);
    drift.FinishUp(scoreVO.extensionValues[2]);
    colEnergy.FinishUp(scoreVO.extensionValues[3]);
    restEnergy.FinishUp(scoreVO.extensionValues[4]);
    if (timeTrial)
    {
      return;
    }
    else
    {
      hitEnemies.FinishUp(scoreVO.extensionValues[5]);
    }
  }

  #endregion

  #region " Medal "

  private void FinishMedal()
  {
    medal.FinishIn();
    medalbouncer.FinishUp();
    awardLayer.FinishUp(scoreVO.bestAward);
  }

  #endregion

  #region " Profile Handling "

  /// <summary>
  /// Sets the given score on the active profile.
  /// </summary>
  /// <param name="_vo">Race setup.</param>
  /// <param name="additionalScore">Score.</param>
  private void SetProfileData(RaceSetupVO _vo, int additionalScore)
  {
    // With no profile loaded, neither the track score nor experience is stored.
    if (!Profile.IsProfileLoaded)
    {
      return;
    }

		// SetNewScore returning true marks a beaten high score.
		if (Profile.LoadedProfile.GetGlobalRaceData.CupBySpeedAndID(_vo.raceSpeed, _vo.cupID)
			.TrackByID(_vo.raceTrackID).SetNewScore(additionalScore))
		{
			Profile.HighScoreBeaten();
		}

    // Experience is increased and the level recomputed from the new total before saving. At 900 XP
    // plus 350 points, the level is looked up for 1250.
    int newXP = Profile.LoadedProfile.experiencePoints;
    newXP += additionalScore;
    Profile.LoadedProfile.experiencePoints = newXP;
    Profile.LoadedProfile.playerLevel = ScoreTable.GetCurrentLevel((float)newXP);
    Profile.Save();
  }
  #endregion

  /// <summary>
  /// Each click handles the current phase and then increments skipPhase. Phase 0 starts the
  /// category skip, phase 1 snaps the level bar and award, and phase 2 opens the next screen.
  /// </summary>
  public void Click_Next()
  {
    switch (skipPhase)
    {
      case 0:
        currentClickNextCoroutine = StartCoroutine(FinishCategoryScore(RaceManager.IsTimeTrial));
        break;
      case 1:
        if (currentClickNextCoroutine != null)
        {
          // Stops a category skip that is still playing its level bar stage, so it cannot keep
          // animating after the snap.
          StopCoroutine(currentClickNextCoroutine);
        }
        FinishLevelBarAndAwards();
        break;
      case 2:
        WK_HUDScreenManager.instance.Click_NextScreen(this);
        break;
    }
    skipPhase++;
  }

  public class CategoryData
  {
    public Racer racer;
    public RaceSpeed speed;
    public int longestDrift;
    public int collectedEnergy;
    public float restEnergy;
    public int hitEnemies;
    public int itemUsageCount;
    public int rekuperationBoostCount;
    public List<float> fillLevelAfterRekuperationBoost;
    /// <summary>
    /// -1 means no topped time place. SetCategoryLabels displays it as "0".
    /// </summary>
    public int toppedTimePlace = -1;
  }

  public struct ScoreRanking
  {
    public RacerPlayer racerPlayer;
    public int[] rankValues;
  }

}
