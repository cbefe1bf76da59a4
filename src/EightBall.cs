/*
 * Scores the number of traps encountered, with tiers of 3, 5 and 10 worth 3, 5 and 10 points,
 * checked once at construction.
 */
using UnityEngine;

public sealed class EightBall : BaseAward
{
    public EightBall(int encounteredTraps, string awardText) : base(awardText)
    {
        this.referenceValue = encounteredTraps;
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
        // Example: 4 traps clears only the first tier, giving 3 points and MEDALCOLOR[0].
        this._finalScore = this.Check();
    }
}
