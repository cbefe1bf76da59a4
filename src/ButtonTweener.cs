/*
 * Pops a menu button in whenever it is enabled and shrinks and fades it out when disabled.
 * OnEnable and OnDisable first complete and kill any running scale or fade tweens, so a new
 * animation never fights a leftover one. Animate then runs a single sequence from startScale and
 * alpha 0. SetInteractable re-enables the button and restores its selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Button))]
public class ButtonTweener : MonoBehaviour
{
    [SerializeField] float startDelay;

    private float largeScale = 1;
    private float finalScale = 1;
    private float scaleInTime = 0.25f;
    private float fadeInTime = 0.2f;

    private float startScale;
    private RectTransform transform;
    private CanvasGroup canvasGroup;
    private Button button;

    private bool wasSelected;

    private void Awake() {
        // This field hides Component.transform; the cast yields null if the object has no
        // RectTransform.
        transform = base.transform as RectTransform;
        canvasGroup = GetComponent<CanvasGroup>();
        Init();
        button = GetComponent<Button>();
    }

    private void Animate()
    {
        var tweenSequence = DOTween.Sequence();
        // After startDelay, the sequence scales to largeScale over 0.25 s and then to finalScale
        // over 0.2 s. It fades to alpha 1 over 0.45 s from the start. The trailing SetEase applies
        // to the whole sequence, because Insert returns it.
        tweenSequence.Append(transform.DOScale(largeScale, scaleInTime)
            .SetEase(Ease.OutQuint))
            .Append(transform.DOScale(finalScale, fadeInTime).SetEase(Ease.OutQuad))
            .Insert(0, canvasGroup.DOFade(1, scaleInTime + fadeInTime)).SetEase(Ease.OutQuad)
            .PrependInterval(startDelay);
        if (MainMenuManager.Instance != null) {
            // This makes the menu animation follow Time.timeScale, instead of the
            // time-scale-independent default set in DOTweenSetup.
            tweenSequence.SetUpdate(UpdateType.Normal, false);
        }
    }

    private void Init() {
        transform.localScale = Vector3.one * startScale;
        canvasGroup.alpha = 0;
    }

    private void OnEnable() {
        transform.DOKill(true);
        transform.DOScale(startScale, 0.1f);
        canvasGroup.DOKill(true);
        canvasGroup.DOFade(0, 0.1f);
        Animate();
    }

    private void OnDisable() {
        transform.DOKill(true);
        transform.DOScale(startScale, 0.15f);
        canvasGroup.DOKill(true);
        canvasGroup.DOFade(0, 0.15f);
    }

    void SetInteractable() {
        if (EventSystem.current != null) {
            // Using |= keeps a selection noted by an earlier call until it has been restored.
            wasSelected |= EventSystem.current.currentSelectedGameObject == gameObject;
        }
        button.interactable = true;
        if (wasSelected) {
            EventSystemController.SelectButton(gameObject);
            wasSelected = false;
        }
    }
}
