/*
 * Ranking menu for cups: each row shows a racer's name, stars, colour and placing points, and the
 * main racer's result is written to the profile's cup record. Racers are ordered by placing
 * points, with stars breaking ties.
 */
using UnityEngine;

public class WK_CupRankingMenu : WK_RankingMenu 
{
    protected override void SetRanking(Racer racer , WK_RankingDataRowVO dataRow , bool showTime)
    { 
        dataRow.labelPlayerName.text = racer.player.PlayerName;   
        // labelPoints receives the star count and labelScore the placing points.
        dataRow.labelPoints.text = racer.player.RacerStars.ToString();  
        dataRow.playerColor.color = racer.player.VisualSetup.racerColor;
        dataRow.labelScore.text = racer.player.RacerPlacingPoints.ToString();

        SetProfileData(racer);
    }

    /// <summary>
    /// Cup results are saved only for the main racer, in offline games with a loaded profile.
    /// </summary>
    private void SetProfileData(Racer racer)
    {
        if (WK_NetworkInfo.isNetworkGame || racer != Racer.mainRacer)
            return;

        if (!Profile.IsProfileLoaded)
            return;

        RaceSetupVO vo = RaceManager.instance.raceSetupVO;
        GlobalRaceData globalRaceData = Profile.LoadedProfile.GetGlobalRaceData;

        // The cup record is picked by the current race speed and cup ID.
        globalRaceData.CupBySpeedAndID(vo.raceSpeed, vo.cupID).SetStars(racer.player.RacerStars);

        globalRaceData.CupBySpeedAndID(vo.raceSpeed, vo.cupID).SetPoints(racer.player.RacerPlacingPoints);

    }

    /// <summary>
    /// The override leaves Start empty, so the base Start does not run.
    /// </summary>
    protected override void Start()
    {

    }

    protected override void SortRacerByRank(System.Collections.Generic.List<Racer> listToSort)
    {
        for (int i = 1; i < listToSort.Count; i++)
        {          
            Racer value = listToSort[i];
            int j = i; 
            while (j > 0)
            {
                                
                // Ordering is descending: more placing points first, then more stars; racers equal
                // on both keep their incoming order. For example, (10 points, 2 stars) precedes
                // (10 points, 1 star), which precedes (7 points, 3 stars).
                if (listToSort[j - 1].player.RacerPlacingPoints < value.player.RacerPlacingPoints ||
                    (listToSort[j - 1].player.RacerPlacingPoints == value.player.RacerPlacingPoints && listToSort[j - 1].player.RacerStars < value.player.RacerStars))
                {
                    listToSort[j] = listToSort[j - 1];
                    j -= 1;
                }
                else
                {
                    break;
                }
            }
            listToSort[j] = value;
        }
    }

   

}
