/*
 * Animates one score label: it fades in a background and text, counts the text up to a value,
 * optionally bounces it, and can fly a copy of the text toward a target. currentExternal and
 * zoomAndFadeCoroutine remember the running inner coroutines so FinishUp can stop them and snap
 * everything to the final value. bg is found in Awake but the text parts only in Start, so the
 * coroutines need Start to have run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class TrackScore : MonoBehaviour
{
    private Coroutine currentExternal;

    private GameObject textGO;

    private UGUIFader bg;
    private UGUIFader text;
    private TransformBouncer bouncer;
    private Text textMesh;

    private Coroutine zoomAndFadeCoroutine;

    [SerializeField]
    private float countTime = 0.5f;
    [SerializeField]
    private float upScaleTime = 0.4f;
    [SerializeField]
    private float downScaleTime = 0.3f;

    private GameObject textCopy;
    private void Awake()
    {
        bg = GetComponent<UGUIFader>();
    }

    void Start ()
    {
        Transform t = transform.Find("Text");
        textGO =  t.gameObject;
        text = textGO.GetComponent<UGUIFader>();
        textMesh = t.GetComponent<Text>();
        bouncer = t.GetComponent<TransformBouncer>();
    }

    public IEnumerator FadeIn(float fadeSpeed)
    {
        // Storing each started fade in currentExternal before yielding lets FinishUp stop the one
        // in progress.
        yield return currentExternal = StartCoroutine(bg.FadeInCoroutine(fadeSpeed));
        yield return currentExternal = StartCoroutine(text.FadeInCoroutine(fadeSpeed));
        currentExternal = null;
    }


    public IEnumerator CountUpTo(int value, float fadeSpeed, int _startValue = 0, bool _bounce = true)
    {
        textMesh.text = "0";
        yield return currentExternal = StartCoroutine(bg.FadeInCoroutine(fadeSpeed));
        yield return currentExternal = StartCoroutine(text.FadeInCoroutine(fadeSpeed));
        currentExternal = null;

        float currentValue = 0;
        float endValue = value;

        float time = 0;
        // SmoothStep clamps its time at 1 and then returns endValue exactly, so counting takes
        // about countTime seconds; each frame shows the truncated value.
        while (currentValue != value)
        {
            time += Time.deltaTime / countTime;
            currentValue = Mathf.SmoothStep(_startValue, endValue, time);
            textMesh.text = ((int)currentValue).ToString();
            yield return null;
        }

        if (_bounce)
        {
            yield return StartCoroutine(bouncer.Bounce());
        }

    }

    public void FinishUp(int value)
    {
        if (currentExternal != null)
        {
            StopCoroutine(currentExternal);
        }

        currentExternal = null;
        // Also cancels any flying copy, so a skip leaves only the final number.
        StopMoveZoomAndFade();
        bg.FinishIn();
        text.FinishIn();
        textMesh.text = value.ToString();


    }

    public void MoveZoomAndFade(Vector3 targetPosition)
    {
        zoomAndFadeCoroutine = StartCoroutine( MoveZoomAndFade(targetPosition, upScaleTime, downScaleTime));
    }

    public IEnumerator MoveZoomAndFade(Vector3 targetPosition, float upScaleTime, float downScaleTime)
    {
        // The copy is parented under the original text with its local transform kept, shown at
        // once, and zoomed toward targetPosition while this waits upScaleTime; it then fades out
        // over downScaleTime and is destroyed.
        textCopy = Instantiate(textGO);
        textCopy.transform.SetParent(textGO.transform, false);
        UGUIFader fader = textCopy.GetComponent<UGUIFader>();
        TransformBouncer bouncer = textCopy.GetComponent<TransformBouncer>();
        fader.FadeIn(0f);
        StartCoroutine(bouncer.MoveAndZoom(targetPosition, upScaleTime, downScaleTime));
        yield return new WaitForSeconds(upScaleTime);
        yield return StartCoroutine(fader.FadeOutCoroutine(downScaleTime));
        if (textCopy != null)
            Destroy(textCopy);
        zoomAndFadeCoroutine = null;
    }

    private void StopMoveZoomAndFade()
    {
        bouncer.FinishUp();
        if (textCopy != null)
            Destroy(textCopy);
        if (zoomAndFadeCoroutine != null)
            StopCoroutine(zoomAndFadeCoroutine);
    }
}
