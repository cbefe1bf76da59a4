/*
 * Shows a message on a layer whose CanvasGroup fades in and out over one second each with DOTween.
 * Taps count only after fade-in completes, and onFadeOut fires once after fade-out before being
 * reset to a no-op.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PermissionAdviceLayer : MonoBehaviour
{
	public Action onFadeOut = () => {};
	
	private SpriteRenderer background;
	private Text label;
	private CanvasGroup canvasGroup;
	private bool buttonEnabled;
	
	private void Awake()
	{
		background = GetComponentInChildren<SpriteRenderer>();
		label = GetComponentInChildren<Text>();
		canvasGroup = GetComponent<CanvasGroup>();
	}

	public void FadeIn(string message)
	{
		label.text = message;
		canvasGroup.DOFade(1, 1).OnComplete(() => { buttonEnabled = true; });
	}

	public void FadeOut()
	{
		buttonEnabled = false;
		canvasGroup.DOFade(0, 1).OnComplete(() => { onFadeOut(); onFadeOut = () => {}; });
	}
	
	public void OnTouchCallback()
	{
		if (!buttonEnabled) return;
		
		FadeOut();
	}
}
