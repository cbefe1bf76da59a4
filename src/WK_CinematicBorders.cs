/*
 * Cinematic border screen. On enable it keeps only the border pair that matches the main camera's
 * aspect and zooms in from 1.5× scale. On disable, or via FadeBorders(false), it scales back out.
 * Split-screen games skip the tween, and an optional callback runs 1.5 seconds later through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class WK_CinematicBorders : WK_BasicHUDMenu
{
	#region properties

	[SerializeField]
	private RectTransform top16_9;

	[SerializeField]
	private RectTransform bot16_9;

	[SerializeField]
	private RectTransform top4_3;

	[SerializeField]
	private RectTransform bot4_3;

	#endregion

	#region monobehaviour

	void OnEnable()
	{
		// disable the other bleeding
		if (Camera.main.aspect > 1.5f) 
		{
			top4_3.gameObject.SetActive(false);
			bot4_3.gameObject.SetActive(false);
		}
		else
		{
			top16_9.gameObject.SetActive(false);
			bot16_9.gameObject.SetActive(false);
		}
		FadeBorders(true);
	}
	
	void OnDisable()
	{
		FadeBorders(false);
	}
		
	#endregion

	#region global

	public void FadeBorders(bool enable, System.Action callback = null)
	{
		if (WK_NetworkInfo.isSplitscreenGame) return;
		if (enable)
		{
			transform.localScale = Vector3.one * 1.5f;
			transform.DOScale(1, 1);
		}
		else
		{
			transform.DOScale(1.5f, 1.5f);
		}
		// Running the coroutine needs an active component, so on an inactive one the callback is
		// dropped and never called.
		if (callback != null && isActiveAndEnabled)
		{
			StartCoroutine(WaitUntilFinished(callback));
		}
	}

	private IEnumerator WaitUntilFinished(System.Action callback)
	{
		// Matches the 1.5-second scale-out, while the scale-in takes only 1 second.
		yield return new WaitForSeconds(1.5f);
		callback();
	}

	protected override bool isBlurScreen()
	{
		return false;
	}

	#endregion
}
