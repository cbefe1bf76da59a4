/*
 * Rewards a clean run with nested conditions instead of a tier table. No falls earns 10 points, no
 * falls and no border hits earns 20, and no falls, border hits or enemy-racer hits earns 40, with
 * each step raising the medal colour index.
 */
using UnityEngine;

public sealed class Careful : BaseAward
{
    public Careful(int fallCount, int borderhitCount, int enemyRacerHitCount, string awardText) : base(awardText)
    {
        this.fallCount = fallCount;
        this.borderHitCount = borderhitCount;
        this.enemyRacerHitCount = enemyRacerHitCount;
        this._finalScore = this.Check();
    }

    /// <summary>
    /// Each condition is tested only when the one before it held, so border hits are ignored once
    /// the racer has fallen. Example: 0 falls, 0 border hits and 3 enemy hits give 20 with
    /// MEDALCOLOR[1].
    /// </summary>
    public override int Check()
    {
        int result = NOTACHIEVED;
        if (fallCount == 0)
        {
            result = 10;
            medalColor = BaseAward.MEDALCOLOR[0];
            if(borderHitCount == 0)
            {
                result = 20;
                medalColor = BaseAward.MEDALCOLOR[1];
                if(enemyRacerHitCount == 0)
                {
                    result = 40;
                    medalColor = BaseAward.MEDALCOLOR[2];
                }
            }
        }

        Debug.Log((result != NOTACHIEVED) ? "Received " + this.awardName + " award" : "Did not achieve " + this.awardName);
        return result;
    }

    private int fallCount;
    private int borderHitCount;
    private int enemyRacerHitCount;
}
