/*
 * A UI badge that shows which kind of controller a device is and fades in and out with DOTween.
 * Add parents it into a container, turns on the gamepad or remote icon by GetGamepadType and fades
 * in; Remove holds, fades out and destroys it. Instant hide and show are ignored while a fade
 * runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using InControl;

internal class Indicator : MonoBehaviour {

	[Header("Indicator Items")]
	[SerializeField] GameObject gamePad;
	[SerializeField] GameObject remote;
	[SerializeField] GameObject siriRemote;

	GamepadPlayerMapper.GamepadType type;

	CanvasGroup canvasGroup;

	bool inTransition;

	public GamepadPlayerMapper.GamepadType Type {
		get {
			return type;
		}
	}

	void Awake () {
		gamePad.SetActive(false);
		remote.SetActive(false);
		siriRemote.SetActive(false);
		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;
	}

	void SetRemote () {
		type = GamepadPlayerMapper.GamepadType.remote;
		remote.SetActive(true);
	}

	void SetGamePad () {
		type = GamepadPlayerMapper.GamepadType.gamepad;
		gamePad.SetActive(true);
	}

	/// <summary>
	/// fadeTimes.x is the fade-in time and y acts as a hold, since the second tween fades to the
	/// alpha already reached; passing false to SetParent keeps the local layout under the
	/// container.
	/// </summary>
	public void Add (RectTransform container, InputDevice device, Vector3 fadeTimes, TweenCallback finished) {
		inTransition = true;
		transform.SetParent(container, false);
		SetLabel(device);
		StartShowSequence(fadeTimes, finished);
	}

	/// <summary>
	/// Uses y as a hold and z to fade out; inTransition is never cleared here because the object is
	/// destroyed when the fade ends, before finished runs.
	/// </summary>
	public void Remove (Vector3 fadeTimes, TweenCallback finished) {
		inTransition = true;
		Sequence s = DOTween.Sequence();
		s.Append(canvasGroup.DOFade(1, fadeTimes.y))
		.Append(canvasGroup.DOFade(0, fadeTimes.z))
		.OnComplete(() => {
			Destroy(this.gameObject);
			finished();
		});
	}

	void SetLabel (InputDevice device) {
		GamepadPlayerMapper.GamepadType type = GamepadPlayerMapper.GetGamepadType(device);

		switch (type) {
		case GamepadPlayerMapper.GamepadType.remote:
			SetRemote();
			break;
		default:
			SetGamePad();
			break;
		}
	}

	void StartShowSequence (Vector3 fadeTimes, TweenCallback finished) {
		Sequence s = DOTween.Sequence();
		s.Append(canvasGroup.DOFade(1, fadeTimes.x))
		.Append(canvasGroup.DOFade(1, fadeTimes.y))
		.OnComplete(() => {inTransition = false; finished();});
	}

	public void HideInstant () {
		if (inTransition)
			return;
		canvasGroup.alpha = 0;
	}

	public void ShowInstant () {
		if (inTransition)
			return;
		canvasGroup.alpha = 1;
	}
}
