/*
 * Animates one result bar: it fades in three backgrounds with a punch-scale, then its texts, and
 * widens its background to reflect a place. Every enabled bar sits in the static allScoreBars
 * list, and that count divides the width range, so bars enabled together share one scale. Show
 * plays the fade sequence, Extend grows the width over time, and FinishUp stops both and jumps to
 * the end state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreBar : MonoBehaviour
{
    public static List<ScoreBar> allScoreBars = new List<ScoreBar>();

    private float startWidth;
    private RectTransform endWidth;
    private float scaleLength;
    private float baseScale;
    private float fadeTime;
    private float endScale;
    private Vector2 bg_SpriteWidth;

    private TextLabelLocalization label;
    private Text value;
    private Text points;

    private Transform bg_Transform;
    private RectTransform bg_Sprite;

    private UGUIFader bg_1;
    private UGUIFader text_1;
    private UGUIFader bg_2;
    private UGUIFader text_2;
    private UGUIFader bg_3;
    private UGUIFader pointsText;

    // ************************************************

    public float FadeTime
    {
        // Stores the wait used between Show's steps and passes the same duration to the faders.
        set
        {
            fadeTime = value;
            bg_1.FadeTime = value; 
            text_1.FadeTime = value; 
            bg_2.FadeTime = value; 
            text_2.FadeTime = value;
            pointsText.FadeTime = value;
        }
    }

    public string LocalizedTextString
    {
        get
        {
            return label.GetComponent<Text>().text;
        }
        set
        {
            label.ChangeText(value, string.Empty);
        }
    }

    public string Value
    {
        get
        {
            return value.text;
        }
        set
        {
            this.value.text = value;
        }
    }

    public string Points
    {
        get
        {
            return points.text;
        }
        set
        {
            points.text = value;
        }
    }

    private void Awake()
    {
        Transform labelT = transform.Find("Label");
        endWidth = labelT.GetComponent<RectTransform>();
        // The BG rect width at Awake becomes the starting width; endWidth is the whole Label rect,
        // whose width is the full-length bar.
        bg_SpriteWidth = labelT.Find("BG").GetComponent<RectTransform>().rect.size;
        label = labelT.GetComponentInChildren<TextLabelLocalization>();
        bg_1 = labelT.Find("BG").GetComponent<UGUIFader>();
        bg_Transform = labelT.Find("BG");
        bg_Sprite = bg_Transform.GetComponent<RectTransform>();
        text_1 = labelT.Find("Text").GetComponent<UGUIFader>();

        Transform valueT = transform.Find("Value");
        value = valueT.GetComponentInChildren<Text>();
        bg_2 = valueT.GetComponent<UGUIFader>();
        text_2 = valueT.Find("Text").GetComponent<UGUIFader>();
     
        Transform pointsT = transform.Find("Points");
        bg_3 = pointsT.GetComponent<UGUIFader>();
        points = pointsT.GetComponentInChildren<Text>();
        pointsText = pointsT.Find("Text").GetComponent<UGUIFader>();

        startWidth = bg_SpriteWidth.x;
        // With a zero y in sizeDelta the BG keeps the height its anchors give it while only x is
        // animated.
        bg_SpriteWidth.y = 0;


    }
    
    private void OnEnable()
    {
        allScoreBars.Add(this);
    }
    private void OnDisable()
    {
        allScoreBars.Remove(this);
    }

    public IEnumerator Show(int points, float fadeTime)
    {
        FadeTime = fadeTime;
        yield return StartCoroutine(Show(points));
    }

    /// <summary>
    /// Takes about two fadeTime periods: backgrounds fade in with a punch, then the texts fade in,
    /// each step followed by a wait.
    /// </summary>
    public IEnumerator Show(int Points)
    {
        points.text = Points.ToString();
        ShowBG();
        yield return new WaitForSeconds(fadeTime);
        ShowText();
        yield return new WaitForSeconds(fadeTime);

    }

    public void FinishUp(float place)
    {
        // Stopping coroutines first keeps a running Show or Extend from overwriting the final
        // state.
        StopAllCoroutines();
        // Width grows in equal steps per active bar: with startWidth 100, a Label width of 400,
        // six bars and place 4, the BG gets 100 + 300 / 6 * 4 = 300. The place is truncated to an
        // int first.
        bg_SpriteWidth.x = startWidth + ((endWidth.rect.size.x - startWidth) / allScoreBars.Count) * ((int)place);
        bg_Sprite.sizeDelta = bg_SpriteWidth;
        FinishAllIn();
    }

    private void FinishAllIn()
    {
        bg_1.FinishIn();
        bg_2.FinishIn();
        bg_3.FinishIn();
        text_1.FinishIn();
        text_2.FinishIn();
        pointsText.FinishIn();
    }

    public IEnumerator Extend(float place, float extendTime)
    {
        int targetPlace = (int)place;
        Debug.Log("Extending to: " + targetPlace);
        endScale = startWidth + ((endWidth.rect.size.x - startWidth) / allScoreBars.Count) * targetPlace;
        float currentScale = startWidth;

        float time = 0;
        // SmoothStep clamps its time to 1 and then returns endScale exactly, so the loop ends
        // after about extendTime seconds; if endScale equals startWidth it never runs.
        while (currentScale != endScale)
        {
            time += Time.deltaTime / extendTime;
            currentScale = Mathf.SmoothStep(startWidth, endScale, time);
            bg_SpriteWidth.x = currentScale;
      
            bg_Sprite.sizeDelta = bg_SpriteWidth;
            yield return null;
        }
    }


    private void ShowBG()
    {
        bg_1.FadeIn();
        bg_2.FadeIn();
        bg_3.FadeIn();
        // DOTween punch: each background overshoots its scale by 0.2 and springs back within 0.2
        // seconds.
        bg_1.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 1, 0.3f);
        bg_2.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 1, 0.3f);
        bg_3.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 1, 0.3f);

    }
    private void ShowText()
    {
        text_1.FadeIn();
        text_2.FadeIn();
        pointsText.transform.DOPunchScale(Vector3.one * 0.5f, 0.3f, 10, 0.3f);
        pointsText.FadeIn();
    }

}
