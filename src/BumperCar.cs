/*
 * Scores hits on enemy racers, with tiers of 5, 10 and 20 worth 6, 16 and 31 points, checked once
 * at construction.
 */
using UnityEngine;

public sealed class BumperCar : BaseAward
{
    public BumperCar(int enemyRacerHitCount, string awardText) : base(awardText)
    {
        this.referenceValue = enemyRacerHitCount;
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 5,
                points = 6
            },
            new BaseAward.Score
            {
                value = 10,
                points = 16
            },
            new BaseAward.Score
            {
                value = 20,
                points = 31
            }
        };
        // Example: 12 hits clears 5 and 10 but not 20, giving 16 points and MEDALCOLOR[1].
        this._finalScore = this.Check();
    }
}
