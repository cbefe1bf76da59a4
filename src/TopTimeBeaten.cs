/*
 * Gives 10 points when the flag from AwardCheckValues.bestTime is set, otherwise -1. The medal
 * colour stays at MEDALCOLOR[0] from the base constructor.
 */
using UnityEngine;

public sealed class TopTimeBeaten : BaseAward
{
    public TopTimeBeaten(bool bestTime, string awardText) : base(awardText)
    {
        this.bestTime = bestTime;
        this._finalScore = this.Check();
    }

    public override int Check()
    {
        Debug.Log(this.bestTime ? "Received " + this.awardName + " award" : "Did not achieve " + this.awardName);
        return this.bestTime ? 10 : -1;
    }

    private bool bestTime;
}
