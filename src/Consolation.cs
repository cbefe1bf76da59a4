/*
 * Gives 4 points with MEDALCOLOR[2] only when AwardLayer.wonAwards is 0 at construction time;
 * otherwise it gives -1.
 */
using UnityEngine;

public sealed class Consolation : BaseAward
{
    public Consolation(string awardText) : base(awardText)
    {
        medalColor = MEDALCOLOR[2];
        this._finalScore = this.Check();
    }

    public override int Check()
    {
        Debug.Log(AwardLayer.wonAwards == 0 ? "Received " + this.awardName + " award" : "Did not achieve " + this.awardName);
        return AwardLayer.wonAwards == 0 ? 4: -1;
    }
}
