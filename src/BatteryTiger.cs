/*
 * Scores how many times the boost went from empty to full, using the list of fill levels it
 * receives; 3, 5 and 10 refills earn 7, 12 and 22 points.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class BatteryTiger : BaseAward
{
    public BatteryTiger(List<float> fillLevelAfterUse, string awardText) : base(awardText)
    {
        this.referenceValue = this.GetFilled(fillLevelAfterUse);
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 3,
                points = 7
            },
            new BaseAward.Score
            {
                value = 5,
                points = 12
            }
            ,
            new BaseAward.Score
            {
                value = 10,
                points = 22
            }
        };
        this._finalScore = this.Check();
    }

    /// <summary>
    /// A reading of exactly 1 counts only while the scan is armed. A reading of exactly 0 re-arms
    /// it, any drop from the previous reading disarms it, and the scan starts armed. Example: [0,
    /// 0.5, 1, 0.8, 1] counts once, because the drop to 0.8 disarms the scan before the second 1.
    /// </summary>
    private int GetFilled(List<float> fillLevelAfterUse)
    {
        bool lastZero = true;
        float lastFillLevel = 0f;
        int filledCount = 0;
        if (fillLevelAfterUse == null)
        {
            Debug.Log("Did not achieve " + this.awardName);
            return NOTACHIEVED;
        }
        for (int i = 0; i < fillLevelAfterUse.Count; i++)
        {
            if(lastFillLevel > fillLevelAfterUse[i])
            {
                lastZero = false;
            }
            if (fillLevelAfterUse[i] == 0f)
            {
                lastZero = true;
            }
            if(fillLevelAfterUse[i] == 1f && lastZero)
            {
                lastZero = false;
                filledCount++;
            }
            lastFillLevel = fillLevelAfterUse[i];
        }

        // Zero full refills maps to -1, so an empty list scores nothing.
        return filledCount == 0 ? NOTACHIEVED : filledCount;
    }
}
