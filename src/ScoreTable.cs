/*
 * Turns race results into category points, turns those points into 0-to-1 fill levels, and turns
 * accumulated experience into a level. Point lookups use fixed tables or divide and clamp raw
 * values; the level methods map points back onto a fraction for display, and the GetCurrentLevel
 * pair walks a growing threshold series. All members are static and no method here changes the
 * tables.
 */
using UnityEngine;

public static class ScoreTable
{

    private const int baseContinousIncrease = 70;

    private static float driftDivisior = 30;
    private static int maxDriftPoints = 20;

    private static float colEnergyDivisor = 2f;
    private static int maxColEnergy = 20; 

    private static float maxRestEnergy = 10;

    private static int maxHitEnemies = 20;

    /// <summary>
    /// placePoints is indexed by place minus one, racePoints by the RaceSpeed value,
    /// timeBeatenPoints by speed times three plus an offset for the place, and levelUps holds the
    /// step to each of the first six levels.
    /// </summary>
    private static int[] placePoints = {20, 14, 10, 6, 4, 2};
    private static int[] racePoints = { 1, 5, 10, 15 };
    private static int[] levelUps = { 30, 50, 70, 100, 140, 190};
    private static int[] timeBeatenPoints = {15,20,25, 20,25,30, 25,30,35, 30,35,40 };

    public static int PointsPerPosition(int ranking)
    {
        switch (ranking)
        {
            case 1:
                return 10;
            case 2:
                return 7;
            case 3:
                return 5;
            case 4:
                return 3;
            case 5:
                return 2;
            case 6:
                return 1;
        }
        return 0;
    }

    public static int StarsPerPosition(int ranking)
    {
        switch (ranking)
        {
            case 1:
                return 3;
            case 2:
                return 2;
            case 3:
                return 1;
        }
        return 0;
    }

    public static int GetPlacePoints(int value)
    {
        // Places above six give 0; place 1 gives 20.
        if (value-1 >= placePoints.Length)
            return 0;
        return placePoints[value-1];
    }

    public static int GetSpeedPoints(RaceSpeed value)
    {
        if ((int)value >= racePoints.Length)
            return 0;
        return racePoints[(int)value];
    }

    public static int GetDriftPoints(int value)
    {
        // Drift is divided by 30, truncated and capped: 95 gives 3, and 600 or more gives 20.
        return Mathf.Clamp((int)((float)value/driftDivisior), 0, maxDriftPoints);
    }

    public static int GetColEnergyPoints(float value)
    {
        return Mathf.Clamp((int)((float)value/colEnergyDivisor),0,maxColEnergy);
    }

    public static int GetRestEnergyPoints(float currentBoost)
    {
        // No cap here: a boost of 0.75 gives 7.
        return (int)((float)currentBoost * maxRestEnergy);
    }

    public static int GetEnemiesPoints(int value)
    {
        return value;
    }

    public static float GetPlaceLevel(int placeScore)
    {
        // Looks the score up in placePoints: 20 (first place) gives 6 / 6 = 1, and 2 (sixth place)
        // gives 1 / 6.
        return ((float)(placePoints.Length - System.Array.IndexOf(placePoints, placeScore))) / ((float)placePoints.Length);
    }

    public static float GetDifficultyLevel(int difficultyScore)
    {
        // A score of 10 sits at index 2, giving 3 / 4; a score not in racePoints gives 0.
        return ((float)(System.Array.IndexOf(racePoints, difficultyScore)+1)) / ((float)racePoints.Length);
    }

    public static float GetDriftLevel(int driftScore)
    {
        Debug.Log(driftScore + " " + driftScore * driftDivisior + " " + maxDriftPoints * driftDivisior);
        // The divisor cancels, so this equals driftScore / 20.
        return (float)(driftScore*driftDivisior) / (float)(maxDriftPoints * driftDivisior);
    }

    public static float GetColEnergyLevel(int colEnergyScore)
    {
        return (float)(colEnergyScore * colEnergyDivisor) / (float)(maxColEnergy * colEnergyDivisor);
    }

    public static float GetRestEnergyLevel(int restEnergyScore)
    {
        return ((float)(restEnergyScore)) / (float)(maxRestEnergy);
    }

    public static float GetHitEnemiesLevel (int hitEnemiesScore)
    {
        return ((float)(hitEnemiesScore))/ ((float)(maxHitEnemies));
    }

    public static int GetTimeBeatenPoints(int place, RaceSpeed value)
    {
        int points;
        if ((int)value >= 4 || place == -1)
            points = 0;
        else
            points = timeBeatenPoints[(((int)value) * 3) + (3 - place)];

        Debug.Log("Calculating points for " + place + " / " + value + " with result: " + points );

        return points;
    }

    public static float GetCurrentLevel(float score, out float nextLevelPercentage, out float rest)
    {
        float levelBasePoints = 0;
        float level = 0;

        // Cumulative thresholds are 30, 80, 150, 250, 390 and 580: a score of 100 stops at i = 2,
        // level 2, with rest 50 and a percentage of 1 - 50 / 70, about 0.29.
        for (int i = 0; i < levelUps.Length; i++)
        {
            level = i;
            levelBasePoints +=levelUps[i];
            if (score < levelBasePoints)
            {
                rest = levelBasePoints - score;
                nextLevelPercentage = 1 - (rest / levelUps[i]);
                return level;
            }
        }

        // Past 580 each step grows by 70: level 6 runs to 840 (step 260), level 7 to 1170 (step
        // 330). A score of 900 gives level 7, rest 270 and about 0.18.
        int lastBasePointTaken = levelUps[levelUps.Length - 1];
        level++;
        float incrementBasePoints = lastBasePointTaken + baseContinousIncrease;
        levelBasePoints += incrementBasePoints;
        while (score >= levelBasePoints)
        {
            level++;
            incrementBasePoints = (lastBasePointTaken + ((level - levelUps.Length + 1) * baseContinousIncrease));
            levelBasePoints += incrementBasePoints;
        }

        rest = levelBasePoints - score;
        nextLevelPercentage = 1 - (rest / incrementBasePoints);
        return level;
    }

    /// <summary>
    /// Same walk as the overload above, returning only the level.
    /// </summary>
    public static int GetCurrentLevel(float score)
    {
        float levelBasePoints = 0;
        int level = 0;

        for (int i = 0; i < levelUps.Length; i++)
        {
            level = i;
            levelBasePoints += levelUps[i];
            if (score < levelBasePoints)
            {
                return level;
            }
        }

        int lastBasePointTaken = levelUps[levelUps.Length - 1];
        level++;
        float incrementBasePoints = lastBasePointTaken + baseContinousIncrease;
        levelBasePoints += incrementBasePoints;
        while (score >= levelBasePoints)
        {
            level++;
            incrementBasePoints = (lastBasePointTaken + ((level - levelUps.Length + 1) * baseContinousIncrease));
            levelBasePoints += incrementBasePoints;
        }

        return level;
    }

}
