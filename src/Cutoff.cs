/*
 * Scores the number of shortcuts used, with tiers of 1, 2 and 3 worth 3, 9 and 15 points, checked
 * once at construction.
 */
using UnityEngine;

public sealed class Cutoff : BaseAward
{
    public Cutoff(int usedShortcuts, string awardText) : base(awardText)
    {
        this.referenceValue = usedShortcuts;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 1,
                points = 3
            },
            new BaseAward.Score
            {
                value = 2,
                points = 9
            },
            new BaseAward.Score
            {
                value = 3,
                points = 15
            }
        };
        // Example: two shortcuts clear the first two tiers and score 9.
        this._finalScore = this.Check();
    }
}
