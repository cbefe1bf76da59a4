/*
 * Builds the full score for one finished race: six category points, their bar lengths, the best
 * award and the new experience total. The constructor does it all in order: it reads the loaded
 * profile's experience, computes category points from the race data, sums them by mode, derives
 * extension values, then picks a random award among the top-scoring ones. In a time trial, slot 0
 * holds the time-beaten points but is swapped to the topped-time place while extension values are
 * made, then restored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreVO
{
    /// <summary>
    /// initialExperience is the profile's experience before this race's points are added.
    /// </summary>
    public float initialExperience;
    public float currentExperience;

    public int categoryTotalScore;
    public int awardScore;
    public int totalScore;

    public WK_ScoreMenu.CategoryData data;
    public int[] categoryScores;
    public float[] extensionValues;
    public AwardLayer.AwardCheckValues awardValues;

    public BaseAward bestAward;
    public bool awardCollected;

    private AwardLayer awardLayer;

    public ScoreVO(bool timeTrial, WK_ScoreMenu.CategoryData scoreData, AwardLayer.AwardCheckValues checkValues, AwardLayer awardLayer)
    {
        this.awardLayer = awardLayer;
        initialExperience = Profile.LoadedProfile.experiencePoints;
        Debug.Log("Current Player Experience: " + initialExperience);

        data = scoreData;

        categoryScores = CalculateTrackScores(timeTrial, data);

        //Only calculate the timeTrialTime on TimeTrials, switching while the category is calculated(For preview!) only
        int placeForScore = categoryScores[0];
        if (timeTrial)
        {
            // Time trials leave slot 5, hit enemies, out of the total; other races add all six
            // slots.
            categoryTotalScore = CalculateScoreTimeTrial(categoryScores);
            categoryScores[0] = scoreData.toppedTimePlace;
        }
        else
        {
            categoryTotalScore = CalculateScoreNormal(categoryScores);
        }

        extensionValues = GetExtensionValues(timeTrial, categoryScores);

        if (timeTrial)
        {
            categoryScores[0] = placeForScore;
        }

        Debug.Log("Score from categories: " + categoryTotalScore);

        awardValues = checkValues;
        bestAward = GetBestRandomAward();
        // When nothing was achieved bestAward is null and adds 0.
        awardScore = bestAward != null ? bestAward.FinalScore : 0;

        // The cast truncates any fractional experience before the category and award points are
        // added.
        totalScore = (int)initialExperience + categoryTotalScore + awardScore;
    }



    private int[] CalculateTrackScores(bool timeTrial, WK_ScoreMenu.CategoryData categoryData)
    {
        int[] tempArray = new int[6];

        if (timeTrial)
        {
            // A time trial scores the topped-time place at the current race speed; other races
            // score the racer's current position from TrackManager.
            tempArray[0] = ScoreTable.GetTimeBeatenPoints(categoryData.toppedTimePlace, RaceManager.instance.raceSetupVO.raceSpeed);
        }
        else
        {
            tempArray[0] = ScoreTable.GetPlacePoints(TrackManager.instance.GetRacerPos(categoryData.racer));
        }

        tempArray[1] = ScoreTable.GetSpeedPoints(categoryData.speed);
        tempArray[2] = ScoreTable.GetDriftPoints(categoryData.longestDrift);
        tempArray[3] = ScoreTable.GetColEnergyPoints(categoryData.collectedEnergy);
        tempArray[4] = ScoreTable.GetRestEnergyPoints(categoryData.restEnergy);
        tempArray[5] = ScoreTable.GetEnemiesPoints(categoryData.hitEnemies);

        return tempArray;
    }

    private float[] GetExtensionValues(bool timeTrial, int[] sixScoreValues)
    {
        float[] tempArray = new float[6];

        if (timeTrial)
        {
            // Place 1 gives (4 - 1) / 3 * 6 = 6 and place 3 gives 2; every slot is a level scaled
            // by 6.
            tempArray[0] = ((float)(4 - sixScoreValues[0])) / 3f * 6f;
        }
        else
        {
            tempArray[0] = ScoreTable.GetPlaceLevel(sixScoreValues[0]) * 6f;
        }
        
        tempArray[1] = ScoreTable.GetDifficultyLevel(sixScoreValues[1])* 6f;
        tempArray[2] = ScoreTable.GetDriftLevel(sixScoreValues[2]) * 6f;
        tempArray[3] = ScoreTable.GetColEnergyLevel(sixScoreValues[3]) * 6f;
        tempArray[4] = ScoreTable.GetRestEnergyLevel(sixScoreValues[4]) * 6f;
        tempArray[5] = ScoreTable.GetHitEnemiesLevel(sixScoreValues[5]) * 6f;
        
        return tempArray;
    }

    private int CalculateScoreTimeTrial(int[] score)
    {
        int tempScore = 0;
        for (int i = 0; i < score.Length; i++)
        {
            if (i != 5) //Skip Enemies- Only Arcade
                tempScore += score[i];
        }

        return tempScore;
    }

    private int CalculateScoreNormal(int[] score)
    {
        int tempScore = 0;
        foreach (int i in score)
        {
            tempScore += i;
        }

        return tempScore;
    }

    private BaseAward GetBestRandomAward()
    {
        List<BaseAward> awards = new List<BaseAward>();
        BaseAward[] baseAwards = awardLayer.GetAwards(awardValues);
        for (int i = 0; i < baseAwards.Length; i++)
        {
            if (baseAwards[i].FinalScore != BaseAward.NOTACHIEVED)
            {
                // The static counter rises once per achieved award, each time a ScoreVO is built.
                AwardLayer.wonAwards++;
                awards.Add(baseAwards[i]);
            }
        }

        // After the descending sort, the loop takes awards from the front while they tie with the
        // first, so bestAwards holds exactly the top-scoring group.
        SortAwardsByScore(ref awards);

        List<BaseAward> bestAwards = new List<BaseAward>();
        foreach (BaseAward award in awards)
        {
            if (bestAwards.Count == 0)
            {
                Debug.Log("Picked highest award: " + award.Text);
                bestAwards.Add(award);
            }
            else if (award.FinalScore == bestAwards[0].FinalScore)
            {
                Debug.Log(award.Text + " is as high as highest award");
                bestAwards.Add(award);
            }
            else
            {
                break;
            }
        }

        Debug.Log("Picking 1 out of " + bestAwards.Count + " awards");
        // Returns null if no award is won.
        if (bestAwards.Count == 0)
            return null;
        // Random.Range with ints excludes the upper bound, so any of the tied awards can be
        // picked.
        return bestAwards[UnityEngine.Random.Range(0, bestAwards.Count)];
    }

    /// <summary>
    /// Insertion sort, highest FinalScore first; the strict comparison leaves equal scores in their
    /// original order.
    /// </summary>
    private void SortAwardsByScore(ref List<BaseAward> awardList)
    {
        for (int i = 1; i < awardList.Count; i++)
        {
            BaseAward value = awardList[i];
            int k = i;
            while (k > 0 && awardList[k - 1].FinalScore < value.FinalScore)
            {
                awardList[k] = awardList[k - 1];
                k -= 1;
            }
            awardList[k] = value;
        }
    }
}
