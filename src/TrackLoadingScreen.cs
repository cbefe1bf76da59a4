/*
 * Shows a loading text whose status is polled each frame from the given function; Activate sets
 * the status to 0, then polls at once so the current value shows immediately.
 */
using System;
using UnityEngine;

public class TrackLoadingScreen : MonoBehaviour
{
    public LoadingText loadingText;

    Func<float> chargeValueFunction;

    public void Activate(string text, Func<float> chargeValueFunction)
    {
        this.chargeValueFunction = chargeValueFunction;
        loadingText.SetTexts(text);
        loadingText.SetLoadStatus(0f);
        Update();
    }

    void Update()
    {
        if (chargeValueFunction != null)
        {
            loadingText.SetLoadStatus(chargeValueFunction());
        }
    }
}
