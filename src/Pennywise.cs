/*
 * Gives 10 points with MEDALCOLOR[2] when the boost was full at the finish, otherwise -1 with
 * MEDALCOLOR[0]; DataCollector treats a loading of 1 or more as full.
 */
using UnityEngine;

public sealed class Pennywise : BaseAward
{
    public Pennywise(bool boostFull, string awardText) : base(awardText)
    {
        this.boostFull = boostFull;
        this._finalScore = this.Check();
    }

    public override int Check()
    {
        Debug.Log(this.boostFull ? "Received " + this.awardName + " award" : "Did not achieve " + this.awardName);
        this.medalColor = this.boostFull ? BaseAward.MEDALCOLOR[2] : BaseAward.MEDALCOLOR[0];
        return this.boostFull ? 10 : -1;
    }

    private bool boostFull;
}
