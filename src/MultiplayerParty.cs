/*
 * Scores the number of player-controlled network players, with 1 through 5 earning 10 through 50
 * points; offline races pass 0 and get -1.
 */
using UnityEngine;

public sealed class MultiplayerParty : BaseAward
{
    public MultiplayerParty(int networkPlayer, string awardText) : base(awardText)
    {
        this.referenceValue = networkPlayer;
        // Five tiers of one player each, so 3 players earn 30 points and any count above 5 still
        // earns 50.
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 1,
                points = 10
            },
            new BaseAward.Score
            {
                value = 2,
                points = 20
            }
            ,
            new BaseAward.Score
            {
                value = 3,
                points = 30
            }
            ,
            new BaseAward.Score
            {
                value = 4,
                points = 40
            }
            ,
            new BaseAward.Score
            {
                value = 5,
                points = 50
            }
        };
        this._finalScore = this.Check();
    }
}
