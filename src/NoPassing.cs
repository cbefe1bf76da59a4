/*
 * Grants 10 points with MEDALCOLOR[2] if any place-change entry has a timeSincePlaceChange of at
 * least 60; otherwise, including for a null list, it gives -1.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class NoPassing : BaseAward
{
    public NoPassing(List<FastLane.PlaceChange> placeChange, string awardText) : base(awardText)
    {
        this.placeChange = placeChange;
        this._finalScore = this.Check();
    }

    public override int Check()
    {
        if (this.placeChange == null)
        {
            Debug.Log("Did not achieve " + this.awardName);
            return NOTACHIEVED;
        }
        for (int i = 0; i < this.placeChange.Count; i++)
        {
            // Returns at the first qualifying entry. Entries are compared one at a time, so two
            // entries of 40 do not add up to a qualifying one.
            if (placeChange[i].timeSincePlaceChange >= timeForPlaceChange)
            {
                Debug.Log("Received " + this.awardName + " award");
                medalColor = MEDALCOLOR[2];
                return award;
            }
        }
        Debug.Log("Did not achieve " + this.awardName);
        return NOTACHIEVED;
    }

    private List<FastLane.PlaceChange> placeChange;
    private float timeForPlaceChange = 60f;
    private int award = 10;
}
