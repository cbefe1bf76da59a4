/*
 * Runs the ranking screen shown as a race ends. Awake caches the rows, their faders, the header
 * and the Continue group, and hides the home button in KO races. Start writes the speed name,
 * records the main racer's result in the profile once, and starts filling the header. Each frame,
 * Update rebuilds the list of finished racers from TrackManager and sorts it by ranking. It fills
 * rows and fades them in or out, and it makes Continue usable once every player-controlled racer
 * has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WK_RankingMenu : WK_BasicHUDMenu
{
    /// <summary>
    /// A path relative to this transform; if it is empty, no faders are found and SetRankingAndFade
    /// does nothing.
    /// </summary>
    [SerializeField]
    private string guiFaderParent = "Rows/Grid";
    [SerializeField]
    private string textTrial = "Rows/HeaderRow/TitleRight/Title";

    [SerializeField]
    private GameObject homeButton;

    private WK_RankingDataRowVO[] valueObjects;
    private UGUIFader[] valueFader;
    private WK_RankingHeader headerVO;
    private List<RacerTrackData> racers;
    private List<Racer> finishedRacers = new List<Racer>();
    private CanvasGroup continueCanvasGroup;
    private System.Collections.IEnumerator yieldNextButton;
    private int finishedRacersCount;
    private Text titleRight;
    private RaceSetupVO _vo;

    protected override void Awake ()
    {
        base.Awake();

		_vo = RaceManager.instance.raceSetupVO;

        // Rows come in hierarchy order and are paired by index with the faders, so there must be
        // at least as many rows as faders, in the same order.
        valueObjects = gameObject.GetComponentsInChildren<WK_RankingDataRowVO> ();

        if(!string.IsNullOrEmpty(guiFaderParent))
        {
            valueFader = transform.Find(guiFaderParent).GetComponentsInChildren<UGUIFader>();
        }

        // Start writes to titleRight without checking it, so this path has to resolve.
        if(!string.IsNullOrEmpty(textTrial) && transform.Find(textTrial) != null)
        {
            titleRight = transform.Find(textTrial).GetComponent<Text>();
        }


        continueCanvasGroup = transform.Find("Continue").GetComponent<CanvasGroup> ();

        headerVO        = GetComponentInChildren<WK_RankingHeader>();

        if(_vo.gameMode == RaceSetupVO.GameMode.koRace)
        {
            homeButton.SetActive(false);
        }
    }

    protected virtual void Start()
    {
        Canvas.ForceUpdateCanvases();
        titleRight.text = RacerVSetup.raceSpeedName(_vo.raceSpeed);

        //begin profile data
        SetProfileData();

        if(TrackManager.instance != null)
        {
            // Seeds the count that Update compares against the current racer list.
            totalPlayerListLength = TrackManager.instance.GetPosAlphaAllLaps().Count;
        }
        //End profile data

        StartCoroutine (SetUpScreen());
    }

    private void OnEnable()
    {
        HighlightFirstFoundButton(1);
    }

    int totalPlayerListLength;
    void Update()
    {
        if(_vo == null)
        {
            return;
        }

        if(TrackManager.instance != null)
        {
		    // Without a TrackManager the list from the previous frame is kept.
		    racers = TrackManager.instance.GetPosAlphaAllLaps();
        }

        if (totalPlayerListLength != racers.Count)
        {
            totalPlayerListLength = racers.Count;
            finishedRacersCount = 0;
        }

        finishedRacers.Clear ();
        int racerCount = 0;
        int finishedRacerCount = 0;
		// Every racer with a Ranking above 0 counts as finished and is listed, AI included, but
		// only player-controlled racers count toward the Continue check.
		foreach (RacerTrackData rTD in racers)
        {
            if (rTD.racer.player.isPlayerControlled)
            {
                racerCount++;
            }
			if (rTD.racer.Ranking > 0)
            {
				finishedRacers.Add(rTD.racer);
                if(rTD.racer.player.isPlayerControlled)
                {
                    finishedRacerCount++;
                }
			}
		}

        // Returns before the Continue check; with no racers, 0 == 0 would otherwise enable
        // Continue.
        if(racers.Count == 0)
        {
            return;
        }

        // For example, with two human racers and one finished, Continue stays off. Once enabled it
        // is never turned off here.
        if (continueCanvasGroup != null && !continueCanvasGroup.interactable && finishedRacerCount == racerCount)
        {
            continueCanvasGroup.interactable = true;
        }

        SortRacerByRank(finishedRacers);

        // Every mode except Cup shows race times; a Cup shows points, and its race time goes to
        // the extra-time column.
        SetRankingAndFade (finishedRacers, valueObjects, _vo.gameMode != RaceSetupVO.GameMode.Cup);
    }

    IEnumerator SetUpScreen ()
    {
        while (_vo == null)
        {
            _vo = RaceManager.instance.raceSetupVO;
            yield return null;
        }
        // A Cup uses the cup name as the title; every other mode uses the course name.
        headerVO.SetLabels ((_vo.gameMode == RaceSetupVO.GameMode.Cup) ? _vo.cup.name : _vo.raceTrack.courseName,
                            _vo.raceTrack.courseName, _vo.raceSpeed, _vo.gameMode);
    }

	IEnumerator ActivateCanvasGroup ()
    {
        yield break;
	}

	void SetRankingAndFade (
			List<Racer> racers, WK_RankingDataRowVO[] dataRow, bool showTime)
	{
        if(valueFader == null)
        {
            return;
        }

		// Rows past the number of finished racers are hidden with FinishOut. FadeIn runs only when
		// the row is not already fading, so calling this every frame does not restart the fade.
		for (int i = 0; i < valueFader.Length; i++) {
			if (i < racers.Count) {
				SetRanking (racers [i], dataRow [i], showTime);
				if (!valueFader [i].IsFading) {
					valueFader [i].FadeIn ();
				}
			} else {
				valueFader [i].FinishOut ();
			}
		}
	}


    protected virtual void SetRanking (Racer racer, WK_RankingDataRowVO dataRow, bool showTime)
    {
        // The extra time is the race time only in a Cup, otherwise -1. showTime chooses between
        // the race time and the points for the position.
        dataRow.Set (racer.player.VisualSetup.racerColor, racer.Ranking,
            racer.player.PlayerName, (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.Cup) ? racer.player.RaceTime : -1, (showTime ? racer.player.RaceTime
                       : ScoreTable.PointsPerPosition (racer.Ranking)), showTime, racer.player.Health);
    }

	void SetProfileData ()
    {
        // In LAN-Games there is no Profile to save
        if (WK_NetworkInfo.isNetworkGame)
            return;

        if(!Profile.IsProfileLoaded)
        {
            return;
        }

        RaceSetupVO raceSetupVO = RaceManager.instance.raceSetupVO;
        Racer mainRacer = Racer.mainRacer;

        GlobalRaceData globalRaceData = Profile.LoadedProfile.GetGlobalRaceData;
        if (globalRaceData == null)
            return;

        // Finds the stored record for this track by speed, cup ID and track ID.
        TrackData trackData = globalRaceData
                              .CupBySpeedAndID (raceSetupVO.raceSpeed, raceSetupVO.cupID)
                              .TrackByID (raceSetupVO.raceTrackID);

        if (RaceManager.instance.raceSetupVO.gameMode != RaceSetupVO.GameMode.koRace)
        {
            // KO races skip the best-time record; when SetNewTime returns true, the profile is
            // told a time was beaten.
            if (trackData.SetNewTime(mainRacer.player.RaceTime))
            {
                Profile.TimeScoreBeaten();
            }
        }

        // Stars come from the main racer's ranking and are added to the all-time total each time
        // Start runs.
        int starsPerPosition = ScoreTable.StarsPerPosition(mainRacer.Ranking);
        trackData.SetStars (starsPerPosition);
        trackData.allTimeCollectedStars += starsPerPosition;

        Profile.Save ();
    }

	protected virtual void SortRacerByRank (List<Racer> listToSort)
    {
		// An insertion sort by ascending Ranking that keeps equal rankings in their order: [3,1,2]
		// becomes [1,3,2], then [1,2,3].
		for (int i = 1; i < listToSort.Count; i++) {
			Racer tempVO = listToSort [i];
			int j;
			for (j = i; j > 0 && listToSort [j - 1].Ranking > tempVO.Ranking; j--) {
				listToSort [j] = listToSort [j - 1];
			}
			listToSort [j] = tempVO;
		}
	}
}
