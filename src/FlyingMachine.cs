/*
 * Scores the largest single value in the flying-time list, truncated to an int, with tiers of 5,
 * 10 and 25 worth 5, 10 and 30 points.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class FlyingMachine : BaseAward
{
    public FlyingMachine(List<float> longestFlyingTime, string awardText) : base(awardText)
    {
        // Because the maximum starts at 0, a null or empty list, or one holding only negative
        // values, gives 0 and no award. Example: [3.2, 11.7] gives 11, which earns 10 points.
        float time = 0f;
        if(longestFlyingTime != null)
        {
            foreach (float t in longestFlyingTime)
            {
                if (t > time)
                {
                    time = t;
                }
            }
        }
        this.referenceValue = (int)time;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 5,
                points = 5
            },
            new BaseAward.Score
            {
                value = 10,
                points = 10
            },
            new BaseAward.Score
            {
                value = 25,
                points = 30
            }
        };
        this._finalScore = this.Check();
    }
}
