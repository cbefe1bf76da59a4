/*
 * Scores the number of items used against ascending thresholds of 2, 7 and 10, worth 5, 10 and 20
 * points, and checks once in the constructor.
 */
using UnityEngine;

public sealed class Anarchy : BaseAward
{
    public Anarchy(int itemsUsed, string awardText) : base(awardText)
    {
        this.referenceValue = itemsUsed;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 2,
                points = 5
            },
            new BaseAward.Score
            {
                value = 7,
                points = 10
            },
            new BaseAward.Score
            {
                value = 10,
                points = 20
            }
        };
        // Example: 8 items clears 2 and 7 but not 10, so FinalScore is 10 and the medal colour is
        // MEDALCOLOR[1].
        this._finalScore = this.Check();
    }
}
