/*
 * Shows the text by fading it in while it moves and zooms toward a target, holds it, then fades it
 * out; callers that yield on Animate resume only after the fade-out ends.
 */
using System.Collections;
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    private UGUIFader fader;
    private TransformBouncer bouncer;

    void Awake()
    {
        fader = GetComponent<UGUIFader>();
        bouncer = GetComponent<TransformBouncer>();
    }

    public IEnumerator Animate( int fadeInTime, Vector3 targetPosition, float holdTime, float fadeOutTime )
    {
        fader.FadeIn(fadeInTime);
        // Started but not awaited, so the move runs alongside the fade-in and hold.
        StartCoroutine(bouncer.MoveAndZoom(targetPosition));
        yield return new WaitForSeconds(holdTime);
        // Yielding the started coroutine makes Animate wait for the fade-out to finish.
        yield return StartCoroutine(fader.FadeOutCoroutine(fadeOutTime));
    }

    public void FinishUp()
    {

    }
}
