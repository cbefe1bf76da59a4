/*
 * Plays a 3, 2, 1, GO countdown on UI images, driven entirely by unscaled time so it still runs
 * while Time.timeScale is 0. CountDown yields until the whole sequence ends. Each number is shown
 * by BlendInCountdown, which picks the image through GetRightCountdownImage and animates it with
 * DOTween. ShowGo then pops in the GO image and starts a fade-out that outlives the coroutine.
 * currentCountdownImg is the shared handle through which BlendOutCountdown fades whatever was
 * shown last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CountdownAnimator : MonoBehaviour
{
    [SerializeField] Transform countdownTr;
    [SerializeField] Image countdown1;
    [SerializeField] Image countdown2;
    [SerializeField] Image countdown3;
    [SerializeField] Image countdownGO;
    [SerializeField] Image siri;

    private Image currentCountdownImg;

    private Vector3 countdownPos = Vector3.zero;
    private Vector3 countdownPosUpper = Vector3.zero;

    /// <summary>
    /// Hides all five images, including siri, and returns the image for 1 to 3, or the GO image for
    /// any other value (ShowGo passes 0); the caller must activate it.
    /// </summary>
    private Image GetRightCountdownImage(int spriteCount) {

        countdown1.gameObject.SetActive(false);
        countdown2.gameObject.SetActive(false);
        countdown3.gameObject.SetActive(false);
        countdownGO.gameObject.SetActive(false);
        siri.gameObject.SetActive(false);

        switch (spriteCount) {
            case 1:
                return countdown1;
            case 2:
                return countdown2;
            case 3:
                return countdown3;
            default:
                return countdownGO;
        }
    }

    void Awake()
    {
        countdown1.gameObject.SetActive(false);
        countdown2.gameObject.SetActive(false);
        countdown3.gameObject.SetActive(false);
        countdownGO.gameObject.SetActive(false);
        siri.gameObject.SetActive(false);
    }

    public IEnumerator CountDown()
    {
        // Yielding the nested coroutine makes a caller that yields CountDown wait for the whole
        // count.
        yield return StartCoroutine(CountDownInternalCo());
    }

    public IEnumerator CountDownInternalCo()
    {
        countdownPos = countdownTr.position;
        countdownPosUpper = countdownPos + Vector3.up * 2;

        // Shows 3, 2, 1 in that order, then GO; each step takes about 0.9 s, so the count lasts
        // about 2.8 s.
        for (int i = 3; i > 0; i--)
        {
            yield return StartCoroutine(BlendInCountdown(i));
        }
        yield return StartCoroutine(ShowGo());
    }

    private IEnumerator BlendInCountdown(int spriteCount) {

        var countdownImg = GetRightCountdownImage(spriteCount);
        currentCountdownImg = countdownImg;
        countdownImg.gameObject.SetActive(true);
        float fadeInTime = 0.2f;
        float time = 0;
        Color c = countdownImg.color;

        // The zero-length tweens followed by DOComplete snap the image to scale 0 and alpha 1 at
        // once, resetting whatever the previous run left behind.
        countdownImg.transform.DOScale(new Vector3(0, 0, 0), 0);
        countdownImg.transform.DOComplete();
        countdownImg.DOFade(1, 0);
        countdownImg.DOComplete();
        countdownImg.transform.DOScale(new Vector3(1, 1, 1) * 1f, 0.2f).SetEase(Ease.OutQuad);
        // The fade starts at 0.2 s and ends at 1.0 s, but the step returns after 0.9 s, so the
        // next number appears while this one is still fading.
        countdownImg.DOFade(0, 0.8f).SetEase(Ease.OutQuart).SetDelay(0.2f);
        countdownImg.transform.DOScale(new Vector3(1, 1, 1) * 2.5f, 1.0f).SetEase(Ease.OutQuart).SetDelay(0);


        yield return StartCoroutine(WaitForUnscaledSeconds(0.9f));
    }

    /// <summary>
    /// The alpha goes from 1 to 0 over 0.1 s whatever it was before, and is then forced to exactly
    /// 0, since the loop stops on the last frame before 0.1 s.
    /// </summary>
    private IEnumerator BlendOutCountdown(float startWait = 0) {
        yield return StartCoroutine(WaitForUnscaledSeconds(startWait));
        float fadeInTime = 0.1f;
        float time = 0;
        Color c = currentCountdownImg.color;

        while (time < fadeInTime) {
            c.a = Mathf.Lerp(1, 0, time/fadeInTime);
            currentCountdownImg.color = c;
            yield return null;
            time += Time.unscaledDeltaTime; 
        }
        c.a = 0;
        currentCountdownImg.color = c;
    }

    /// <summary>
    /// Alpha is reset to 1 because an earlier blend-out may have left the GO image transparent.
    /// </summary>
    private IEnumerator ShowGo() {
        var countdownImage = GetRightCountdownImage(0);
        countdownImage.gameObject.SetActive(true);
        Color c = countdownImage.color;
        c.a = 1;
        countdownImage.color = c;
        currentCountdownImg = countdownImage;
        float fadeInTime = 0.1f;
        float time = 0;
        while (time < fadeInTime) {
            countdownImage.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, time/fadeInTime);
            yield return null;
            time += Time.unscaledDeltaTime; 
        }
        countdownImage.transform.localScale = Vector3.one;
        // This is started without yielding, so CountDown ends about 0.1 s after GO appears. GO
        // stays visible another 0.2 s and then fades over 0.1 s.
        StartCoroutine(BlendOutCountdown(0.2f));
    }


     /// <summary>
     /// This counts Time.unscaledDeltaTime, overshooting by up to one frame; for 0 seconds it ends
     /// without waiting a frame.
     /// </summary>
     private IEnumerator WaitForUnscaledSeconds(float seconds)
    {
        float t = 0;
        while (t < seconds) {
            yield return null;
            t += Time.unscaledDeltaTime;
        }
    }


}
