/*
 * Scores the longest streak of quick successive hits. The gaps between hits are scanned for the
 * longest run under one second, and that run length is graded at 2, 4 and 6 for 3, 10 and 25
 * points.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class BadLuck : BaseAward
{
    public BadLuck(List<float> timeBetweenHits, string awardText) : base(awardText)
    {
        this.referenceValue = this.GetHitChain(timeBetweenHits);
        this.values = new BaseAward.Score[]
        {
            new BaseAward.Score
            {
                value = 2,
                points = 3
            },
            new BaseAward.Score
            {
                value = 4,
                points = 10
            }
            ,
            new BaseAward.Score
            {
                value = 6,
                points = 25
            }
        };
        this._finalScore = this.Check();
    }

    /// <summary>
    /// Returns the longest run of consecutive entries below 1, and any entry of 1 or more resets
    /// the run. A null list or no short gap gives -1. Example: [0.5, 0.4, 2.0, 0.3] has runs of 2
    /// and 1, so 2 is returned and earns 3 points.
    /// </summary>
    private int GetHitChain(List<float> timeBetweenHits)
    {
        int maxHitChain = 0;
        int currentHitChain = 0;
        if(timeBetweenHits == null)
        {
            return -1;
        }
        for (int i = 0; i < timeBetweenHits.Count; i++)
        {
            if (timeBetweenHits[i] < 1f)
            {
                currentHitChain++;
                if (currentHitChain > maxHitChain)
                {
                    maxHitChain = currentHitChain;
                }
            }
            else
            {
                currentHitChain = 0;  
            }
        }

        return maxHitChain == 0 ? -1 : maxHitChain;
    }

    private const float hitTime = 1f;
}
