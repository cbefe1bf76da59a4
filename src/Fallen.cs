/*
 * Scores the number of falls with tiers of 3, 5 and 10 worth 3, 5 and 10 points, checked once at
 * construction.
 */
using UnityEngine;

public sealed class Fallen : BaseAward
{
    public Fallen(int fallCount, string awardText) : base(awardText)
    {
        this.referenceValue = fallCount;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 3,
                points = 3
            },
            new BaseAward.Score
            {
                value = 5,
                points = 5
            },
            new BaseAward.Score
            {
                value = 10,
                points = 10
            }
        };
        // Example: 10 falls reaches all three tiers, giving 10 points and MEDALCOLOR[2].
        this._finalScore = this.Check();
    }
}
