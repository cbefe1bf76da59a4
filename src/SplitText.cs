/*
 * Shows a name across two Text labels, upper-cased. The one-string overload splits at a space; the
 * two-string overload sets each label directly. Both are virtual so a subclass can change the
 * input first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SplitText : MonoBehaviour
{
    [SerializeField]
    private Text trackNameFirstHalf;
    [SerializeField]
    private Text trackNameSecondHalf;

    public virtual void SetText(string trackName)
    {
        // Only the first space splits, e.g. "Neon City Night" gives "NEON" and "CITY NIGHT". A
        // name with no space fills the first label and empties the second.
        int spacePos = trackName.IndexOf(" ");

        if (spacePos == -1)
        {
            trackNameFirstHalf.text = trackName.ToUpper();
            trackNameSecondHalf.text = string.Empty;

            return;
        }

        trackNameFirstHalf.text = trackName.Remove(spacePos).ToUpper();
        trackNameSecondHalf.text = trackName.Substring(spacePos + 1).ToUpper();
    }

    public virtual void SetText(string first, string second)
    {
        trackNameFirstHalf.text = first.ToUpper();
        trackNameSecondHalf.text = second.ToUpper();
    }
}
