/*
 * Sums all off-road times, truncates the total to an int and grades it at 5, 10 and 25 for 5, 15
 * and 30 points.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Offroad : BaseAward
{
    public Offroad(List<float> offRoadTimes, string awardText) : base(awardText)
    {
        float time = 0f;
        if (offRoadTimes != null)
        {
            foreach (float t in offRoadTimes)
            {
                time += t;
            }
        }
        // Truncation happens after summing: [3.5, 4.8] totals 8.3, becomes 8 and earns 5 points. A
        // null list counts as 0.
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
                points = 15
            }
            ,
            new BaseAward.Score
            {
                value = 25,
                points = 30
            }
        };
        this._finalScore = this.Check();
    }
}
