/*
 * Scores how often the racer was hit by hostile items, with tiers of 1, 3 and 7 worth 5, 10 and 30
 * points, checked once when constructed.
 */
using UnityEngine;

public sealed class Backfire : BaseAward
{
    public Backfire(int hitByHostileItemsCount, string awardText) : base(awardText)
    {
        this.referenceValue = hitByHostileItemsCount;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 1,
                points = 5
            },
            new BaseAward.Score
            {
                value = 3,
                points = 10
            },
            new BaseAward.Score
            {
                value = 7,
                points = 30
            }
        };
        // With zero hits the first tier already fails, so FinalScore is NOTACHIEVED (-1).
        this._finalScore = this.Check();
    }
}
