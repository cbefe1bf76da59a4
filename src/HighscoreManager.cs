/*
 * Fills a leaderboard grid from the locally stored profiles. Each child of grid carries a row
 * component. updateRows orders the profiles by experience points, highest first, and shows up to
 * twelve of them with name, level, points and a summed star count, hiding unused rows. It runs on
 * Start and on every enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HighscoreManager : MonoBehaviour 
{

	[SerializeField] Transform grid;
	[SerializeField] GameObject gamecenterIcon;
	[SerializeField] GameObject googlePlayIcon;
	List<WK_HighscoreLevelDataRowVO> rows;
    int _starCount;
    List<Profile.PlayerProfile> _profileList;
	
	// Use this for initialization
	void Start()
	{
		// Rows follow the grid's child order; the grid needs at least twelve children, because
		// updateRows indexes rows 0 to 11.
		rows = new List<WK_HighscoreLevelDataRowVO>();
		foreach(Transform t in grid)
		{
			rows.Add(t.GetComponent<WK_HighscoreLevelDataRowVO>());
		}

		StartCoroutine(updateRows());
	}
	void OnEnable()
	{
		// On the first enable this runs before Start fills rows; the yield at the top of
		// updateRows holds off until Start has run.
		StartCoroutine( updateRows() );

		gamecenterIcon.SetActive(false);
		googlePlayIcon.SetActive(false);

		// Only googlePlayIcon ends up visible.
		googlePlayIcon.SetActive(true);
	}
	
	IEnumerator updateRows () 
	{
		yield return null;
		_profileList = Profile.AllProfiles;
        
		SortProfilesByPoints(ref _profileList);
        
		// The sort is ascending, so reversing puts the most points first.
		_profileList.Reverse();
        
		for (int i = 0; i < 12; i++)
		{
			if(i >= _profileList.Count)
			{
				rows[i].gameObject.SetActive(false);
			}
			else
			{
				rows[i].gameObject.SetActive(true);
				rows[i].labelPlayerName.text = _profileList[i].PlayerName;
				rows[i].labelLevel.text = _profileList[i].playerLevel.ToString();
				rows[i].labelPoints.text = _profileList[i].experiencePoints.ToString();

                _starCount = 0;

                // Sums stars over every RaceSpeed value, two race groups and four tracks each;
                // track IDs are 4*group+track, so 0-3 for group 0 and 4-7 for group 1.
                for (int _raceSpeed = 0; _raceSpeed < System.Enum.GetValues(typeof(RaceSpeed)).Length; _raceSpeed++)
                {
                    for (int _raceGroup = 0; _raceGroup < 2; _raceGroup++)
                    {
                        for (int _track = 0; _track < 4; _track++)
                        {
                            _starCount += _profileList[i].GetGlobalRaceData.CupBySpeedAndID((RaceSpeed)_raceSpeed, _raceGroup).TrackByID(4 * _raceGroup + _track).highestStarCount;
                        }
                    }
                }

                rows[i].labelStars.text = _starCount.ToString();
			}
		}
	}
	
	/// <summary>
	/// Insertion sort, ascending by experiencePoints; the strict &gt; keeps equal entries in their
	/// original order.
	/// </summary>
	void SortProfilesByPoints(ref List<Profile.PlayerProfile> listToSort)
	{
		// insertionSort is best for small arrays...
		
		int i, j;
		Profile.PlayerProfile temp;
		for (i=1; i<listToSort.Count; i++) 
		{
			temp = listToSort[i];
			// Shifts larger entries right until temp's slot is found: [30,10,20] becomes
			// [10,30,20] at i=1, then [10,20,30] at i=2.
			for (j=i; j>0 && listToSort[j-1].experiencePoints>temp.experiencePoints; j--) 
			{
			    listToSort[j] = listToSort[j-1];
			} 
			listToSort[j] = temp;
		}
	}
	
	public void OpenGameCenter()
	{
        // WK_ApplicationFocusToggle builds the callback from ToggleGamePadNavigation, which is
        // then passed to the leaderboard call.
        System.Action toggleGamepad = WK_ApplicationFocusToggle.CreateInstance(EventSystemController.Instance.ToggleGamePadNavigation);
		WK_GameCenter.ShowLeaderBoard(WK_GameCenterFactory.CreateVOList(), toggleGamepad, "LEADERBOARD_ID_PLACEHOLDER");
	}
}
