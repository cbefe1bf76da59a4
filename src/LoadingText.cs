/*
 * Writes one text to every label in texts and shows loading progress on an optional fill image.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
    public Text[] texts;
    public Image progressBar;

    public void SetTexts(string text)
    {
        foreach (Text label in texts)
        {
            label.text = text;
        }
    }

    /// <summary>
    /// status runs from 0 (nothing loaded) to 1 (done).
    /// </summary>
    public void SetLoadStatus(float status)
    {
        if (progressBar != null)
        {
            // Clamping keeps progress outside the range, such as 1.2 or -0.1, at a full or an
            // empty bar.
            progressBar.fillAmount = Mathf.Clamp01(status);
        }
    }
}
