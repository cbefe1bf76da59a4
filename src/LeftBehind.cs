/*
 * Scores the distance to the second racer in meters, with tiers of 100, 200 and 500 worth 10, 15
 * and 25 points.
 */
using UnityEngine;

public sealed class LeftBehind : BaseAward
{
    public LeftBehind(int distanceToSecondMeters, string awardText) : base(awardText)
    {
        this.referenceValue = distanceToSecondMeters;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 100,
                points = 10
            },
            new BaseAward.Score
            {
                value = 200,
                points = 15
            },
            new BaseAward.Score
            {
                value = 500,
                points = 25
            }
        };
        // Example: 250 meters clears 100 and 200, giving 15 points and MEDALCOLOR[1].
        this._finalScore = this.Check();
    }
}
