/*
 * Grants 10 points with MEDALCOLOR[2] for climbing quickly from a given last place back to first,
 * judged from a list of place changes; otherwise it gives -1. Check replaces the tier table with a
 * single scan over that list.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class FastLane : BaseAward
{
    /// <summary>
    /// One entry in the place history: a place and its timeSincePlaceChange value, read by FastLane
    /// and NoPassing.
    /// </summary>
    public struct PlaceChange
    {
        public int place;
        public float timeSincePlaceChange;
    }

    public FastLane(List<PlaceChange> placeChange, int lastPlaceNumber, string awardText) : base(awardText)
    {
        this.placeChange = placeChange;
        this.lastPlaceNumber = lastPlaceNumber;
        this._finalScore = this.Check();
    }

    /// <summary>
    /// Looks for a return to place 1 within TimeToChange seconds of reaching lastPlaceNumber,
    /// summing timeSincePlaceChange only over steps where the place number falls.
    /// </summary>
    public override int Check()
    {
        // Armed when an entry's place equals lastPlaceNumber; improving entries add to the sum
        // only while it is armed.
        bool lostFirstPlace = false;
        // Starts at 0, so the first entry never counts as an improvement.
        int lastPlace = 0;
        float lastTimeSincePlaceChangeSum = 0f;
        if(this.placeChange == null)
        {
            Debug.Log("Did not achieve " + this.awardName);
            return NOTACHIEVED;
        }
        for (int i = 0; i < this.placeChange.Count; i++)
        {
            if (this.placeChange[i].place == this.lastPlaceNumber)
            {
                lostFirstPlace = true;
            }
            if (lostFirstPlace) 
            {
                // An improvement is an entry with a lower place number than the entry before it;
                // equal or worse entries add nothing and reset nothing.
                if (lastPlace > this.placeChange[i].place)
                {
                    lastTimeSincePlaceChangeSum += this.placeChange[i].timeSincePlaceChange;
                    if(lastTimeSincePlaceChangeSum < this.TimeToChange)
                    {
                        // Example: with lastPlaceNumber 6, the entries (6, 0), (4, 2), (2, 1.5),
                        // (1, 1) sum to 2, 3.5 and 4.5, all under 5, so reaching place 1 wins.
                        if (placeChange[i].place == 1)
                        {
                            Debug.Log("Received " + this.awardName + " award");
                            medalColor = MEDALCOLOR[2];
                            return award;
                        }
                    }
                    else
                    {
                        // Once the sum reaches TimeToChange, the scan disarms and clears the sum,
                        // so a new attempt must start from lastPlaceNumber again.
                        lostFirstPlace = false;
                        lastTimeSincePlaceChangeSum = 0f;
                    }
                }
            }
            lastPlace = this.placeChange[i].place;
        }

        Debug.Log("Did not achieve " + this.awardName);
        return NOTACHIEVED;
    }

    private List<PlaceChange>  placeChange;
    private bool madeIt;
    private int lastPlaceNumber;
    private float TimeToChange = 5f;
    private int award = 10;
}
