using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WK_TimeTrialMenu : WK_BasicHUDMenu
{

  #region " Public & Private Fields "

  private const string playerEntryPath = "Prefabs/TimeTrialMenu/";
  private const string prefabName = "PlayerEntry";
  /// <summary>
  /// Static, so every instance shares the prefab; OnDestroy clears it and the next Awake loads it
  /// again.
  /// </summary>
  private static GameObject entryPrefab;

  [SerializeField]
  private WK_TimeTrialHeader timeTrialHeader;

  [SerializeField]
  private Text currentTime;

  [SerializeField]
  private Transform entriesParent;

  [SerializeField]
  private GameObject personalBestBeaten;

  // Number of entries to display in the score table.
  [SerializeField]
  private int maximumScoreEntries = 10;

  #endregion

  #region " Init "

  protected override void Awake()
  {
    base.Awake();
    entryPrefab = Resources.Load<GameObject>(playerEntryPath + prefabName);
  }

  void OnDestroy()
  {
    entryPrefab = null;
  }

  private void OnEnable()
  {
    HighlightFirstFoundButton(1);
  }

  #endregion

  #region " Set Table Entries "

	/// <summary>
	/// Generates all entries in the table.
	/// </summary>
	void Start()
	{
		Canvas.ForceUpdateCanvases();

		var vo = RaceManager.instance.raceSetupVO;
		timeTrialHeader.SetLabels(vo.raceTrack.courseName, vo.raceSpeed);

		// The header is set before this check, so it shows even when no profiles exist.
		if (Profile.AllProfiles == null) { return; }

		//main racer SHOULD always be player 1 (in single or multi player)
		var mainRacer = Racer.mainRacer;

		var raceTime = mainRacer.player.RaceTime;

		// Runs before the ranking query so the new time is already in the saved data when the
		// table is built.
		SetProfileData(vo, raceTime, ScoreTable.PointsPerPosition(mainRacer.Ranking));
		currentTime.text = Toolbox.FloatTimeToString(raceTime, true);

		List<KeyValuePair<string, float>> players = 
			Profile.GetRacersSortedByTime(vo, maximumScoreEntries);

		ReduceTableToOneEntry();
		AddTableEntries(raceTime, players);
	}

	private void ReduceTableToOneEntry()
	{
		if (entriesParent.childCount > 0)
		{
			// Keeps child 0 as the slot for the first ranked row; AddTableEntries writes into it
			// and instantiates the rest.
			for (int i = 0; i < entriesParent.childCount; i++)
			{
				//only use the first entry to reduce Unity Editor usage... don't know why
				if (i == 0) { continue; }
				Destroy(entriesParent.GetChild(i).gameObject);
			}
		}
		else
		{
			GameObject copy = Instantiate(entryPrefab);
			copy.transform.SetParent(entriesParent, false);
		}
	}

	/// <summary>
	/// Adds the entries by modifying prefab instances.
	/// </summary>
	/// <param name="raceTime">The race time.</param>
	private void AddTableEntries(float raceTime, List<KeyValuePair<string, float>> rankedPlayers) {
	
	  int i = 0;
	  foreach (var data in rankedPlayers)
	  {
		if(i==0){
			entriesParent.GetChild(0).GetComponent<PlayerEntry>().SetValues(i+1, data.Key, data.Value);
			// Marks personal best only when the top stored time equals this race time, i.e. this
			// run is the best.
			SetTimeBeaten(data.Value == raceTime);
			i++;
		}else{
			GameObject copy = Instantiate(entryPrefab);
			copy.transform.SetParent(entriesParent, false);
			// Places each copy right after the previous row so ranks appear in order below the
			// reused first entry.
			copy.transform.SetSiblingIndex(i);
			copy.GetComponent<PlayerEntry>().SetValues(i+1, data.Key, data.Value);
			i++;
		}
	  }
	}
	
	private void SetTimeBeaten(bool beaten) {
	  personalBestBeaten.SetActive(beaten);
	}
	#endregion
	
	#region " Set Profile Entries "
	
	/// <summary>
	/// Sets the time and score on the active profile.
	/// </summary>
	/// <param name="time">Time.</param>
	private void SetProfileData(RaceSetupVO setup, float time, int score)
	{

		if (Profile.IsProfileLoaded)
		{
			// Saves if either the time or the score improved; with | both checks always run, so the
			// score is updated even when the time already counts as improved.
			if (Profile.LoadedProfile.GetGlobalRaceData.CupBySpeedAndID(setup.raceSpeed, setup.cupID)
				.TrackByID(setup.raceTrackID).SetNewTime(time)
				| Profile.LoadedProfile.GetGlobalRaceData.CupBySpeedAndID(setup.raceSpeed, setup.cupID)
					.TrackByID(setup.raceTrackID).SetNewScore(score))
			{
				Profile.Save();
			}
		}
	}

	#endregion
}
