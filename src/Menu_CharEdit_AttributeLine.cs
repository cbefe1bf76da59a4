/*
 * Eases an image's fill toward a star rating where three stars mean full, and restarts the ease on
 * each update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_CharEdit_AttributeLine : MonoBehaviour
{
	[SerializeField]
	private Image bar;

	private float _t;

	[SerializeField]
	private float fadeTime = 0.3f;

	private float targetFill = 1f;

	public void UpdateStars(float starCount)
	{
		// Example: 2 stars give a target of about 0.67.
		targetFill = 0.33333334f * starCount;
		_t = 0f;
	}

	private void Update()
	{
		_t += Time.deltaTime;
		// Lerp clamps its factor, so once _t reaches fadeTime the bar sits exactly on the target.
		bar.fillAmount = Mathf.Lerp(bar.fillAmount, targetFill, _t / fadeTime);
	}
}
