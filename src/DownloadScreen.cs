/*
 * Shows a caption on the sibling Tachometer and, each frame, passes it the progress that the
 * supplied function returns. Activate also fills in the bar at once.
 */
using System;
using UnityEngine;

public class DownloadScreen : MonoBehaviour
{
    Func<float> chargeValueFunction;

    public void Activate(string text, Func<float> chargeValueFunction)
    {
        this.chargeValueFunction = chargeValueFunction;
        GetComponent<Tachometer>().SetText(text);
        Update();
    }

    void Update()
    {
        if (chargeValueFunction != null)
        {
            GetComponent<Tachometer>().SetLoadStatus(chargeValueFunction());
        }
    }
}
