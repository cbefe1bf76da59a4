/*
 * Scores rekuperation boost uses, with tiers of 10, 20 and 30 worth 13, 23 and 33 points, checked
 * once at construction.
 */
using UnityEngine;

public sealed class Haste : BaseAward
{
    public Haste(int usedRekuperationBoost, string awardText) : base(awardText)
    {
        this.referenceValue = usedRekuperationBoost;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 10,
                points = 13
            },
            new BaseAward.Score
            {
                value = 20,
                points = 23
            },
            new BaseAward.Score
            {
                value = 30,
                points = 33
            }
        };
        // Example: 25 uses clears 10 and 20, giving 23 points and MEDALCOLOR[1].
        this._finalScore = this.Check();
    }
}
