/*
 * Scores the number of traps laid, with tiers of 2, 5 and 7 worth 5, 10 and 20 points, checked
 * once at construction.
 */
using UnityEngine;

public sealed class Trapper : BaseAward
{
    public Trapper(int layedTraps, string awardText) : base(awardText)
    {
        this.referenceValue = layedTraps;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 2,
                points = 5
            },
            new BaseAward.Score
            {
                value = 5,
                points = 10
            },
            new BaseAward.Score
            {
                value = 7,
                points = 20
            }
        };
        // Example: 6 traps clears 2 and 5, giving 10 points and MEDALCOLOR[1].
        this._finalScore = this.Check();
    }
}
