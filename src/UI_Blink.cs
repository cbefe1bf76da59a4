/*
 * Makes a UI Text blink while the component is enabled. A DOTween sequence that loops without end
 * fades the color toward a transparent target and back to the color read in Awake. Disabling kills
 * the sequence and restores that color.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UI_Blink : MonoBehaviour {
	[SerializeField]
	float blinkSpeed = 1.0f;

	Text text;
	Color startColor;
	Color transparent = new Color (255, 255, 255, 0);
	Sequence blink;
	TweenParams infinite;

	void Awake () {
		text = GetComponent<Text> ();
		startColor = text.color;
		infinite = new TweenParams().SetLoops (-1);
	}

	void OnEnable(){
		blink = DOTween.Sequence ().SetAs (infinite);
		blink.Append (text.DOColor (transparent, blinkSpeed).SetEase (Ease.OutQuint)).Append(text.DOColor (startColor, blinkSpeed*1.5f).SetEase (Ease.OutQuad));
	}

	void OnDisable(){
		if (blink != null) {
			blink.Kill ();
			blink = null;
			text.color = startColor;
		}
	}
}
