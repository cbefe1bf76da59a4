/*
 * Scrolls a UI element left, either every frame in Update with wrap-around, or, when slowDown is
 * off, through an endless linear DOTween loop started once in Start; SlowDown eases the Update
 * speed to zero and has no effect on the tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ParallaxScrolling : MonoBehaviour
{
    [SerializeField]
    private float speed = 5f;
    [SerializeField]
    private float reappearOffset;
    [SerializeField]
    private bool instantWrap;
    [SerializeField]
    private bool offScreen;
    [SerializeField]
    private bool colorize;
    private RectTransform rectTransform;
    [SerializeField]
    private bool slowDown = true;

    private void Awake()
    {
        rectTransform = transform as RectTransform;
    }

    private void Start()
    {
        // Places the element one pixel short of its own width to the right.
        if (offScreen) rectTransform.anchoredPosition = new Vector2(rectTransform.rect.width - 1, rectTransform.anchoredPosition.y);

        if (!slowDown)
        {
            float xPos = -rectTransform.rect.width;
            Vector3 targetPos = new Vector3(transform.localPosition.x + xPos, transform.localPosition.y, transform.localPosition.z);
            // The loop lasts speed * 10 seconds, so in this mode a larger speed scrolls more
            // slowly.
            Tween tween = rectTransform.DOLocalMove(targetPos, speed * 10f, false);
            tween.SetEase(Ease.Linear);
            tween.SetLoops(-1, LoopType.Restart);
        }
    }

    private void Update()
    {
        if (!slowDown) return;

        rectTransform.anchoredPosition += Vector2.left * speed * Time.deltaTime;

        // With width 200 on an 800-pixel screen and no instantWrap, the element wraps once it is
        // below -900 and jumps right by 1800 plus reappearOffset.
        if (rectTransform.anchoredPosition.x < (instantWrap ? -rectTransform.rect.width : -(Screen.width + rectTransform.rect.width / 2f)))
        {
            rectTransform.anchoredPosition += Vector2.right * (instantWrap ? 2 * rectTransform.rect.width : Screen.width * 2 + rectTransform.rect.width + reappearOffset);
        }
    }
    public void SlowDown(float slowDownTime)
    {
        StartCoroutine(SlowDownCo(slowDownTime));
    }

    private IEnumerator SlowDownCo(float slowDownTime)
    {
        float t = 0;
        float oldSpeed = speed;
        while (t < slowDownTime)
        {
            yield return null;
            t += Time.deltaTime;
            speed = Mathf.Lerp(oldSpeed, 0, t / slowDownTime);
        }
        speed = 0;
    }
}
