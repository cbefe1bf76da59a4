using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts hidden. A fade runs from the current alpha to the target at a rate of one full fade per
/// duration, in unscaled time; a newer fade or a Finish call ends the running one.
/// </summary>
public class UGUIFader : MonoBehaviour
{
    public float FadeTime = 0.3f;

    bool fading;
    float target = 1f;
    int fadeId;

    public bool IsFading
    {
        get { return fading; }
    }

    float Alpha
    {
        get
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (group != null)
            {
                return group.alpha;
            }
            Graphic graphic = GetComponent<Graphic>();
            return graphic != null ? graphic.color.a : 0f;
        }
        set
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            Graphic graphic = GetComponent<Graphic>();
            if (group != null)
            {
                group.alpha = value;
            }
            else if (graphic != null)
            {
                Color color = graphic.color;
                color.a = value;
                graphic.color = color;
            }
        }
    }

    void Awake()
    {
        Alpha = 0f;
    }

    public void FadeIn()
    {
        FadeIn(FadeTime);
    }

    public void FadeIn(float duration)
    {
        StartCoroutine(FadeInCoroutine(duration));
    }

    public IEnumerator FadeInCoroutine()
    {
        return FadeInCoroutine(FadeTime);
    }

    public IEnumerator FadeInCoroutine(float duration)
    {
        return Fade(1f, duration);
    }

    public IEnumerator FadeOutCoroutine()
    {
        return FadeOutCoroutine(FadeTime);
    }

    public IEnumerator FadeOutCoroutine(float duration)
    {
        return Fade(0f, duration);
    }

    public void FinishIn()
    {
        Finish(1f);
    }

    public void FinishOut()
    {
        Finish(0f);
    }

    /// <summary>
    /// Ends the running (or last) fade at its target; a fader that never faded is shown.
    /// </summary>
    public void FinishUp()
    {
        Finish(target);
    }

    void Finish(float alpha)
    {
        fadeId++;
        fading = false;
        target = alpha;
        Alpha = alpha;
    }

    IEnumerator Fade(float to, float duration)
    {
        int id = ++fadeId;
        fading = true;
        target = to;
        while (id == fadeId && this != null && Alpha != to)
        {
            Alpha = duration > 0f ? Mathf.MoveTowards(Alpha, to, Time.unscaledDeltaTime / duration) : to;
            if (Alpha != to)
            {
                yield return null;
            }
        }
        if (id == fadeId)
        {
            fading = false;
        }
    }
}
