/*
 * A single racer's minimap icon. It recolours its images, switches between upright and upside-down
 * orientation, and plays a scale pulse when its racer is knocked out. MinimapHandler reads tr,
 * color, IsUpsideDown and wasKOLastFrame each frame to position the icon and fill bars.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class MinimapIcon : MonoBehaviour {

	[SerializeField]
	private		Image[]			recolorTargets;
	[SerializeField]
	private 	RectTransform	iconRotator;

	/// <summary>
	/// Set by PlayKOAnimation and never cleared here, so the handler starts the KO animation only
	/// once per icon.
	/// </summary>
	private bool 				_wasKOLastFrame = false;
	/// <summary>
	/// Cached in Awake; MinimapHandler positions the icon through it and skips the icon if it is
	/// null.
	/// </summary>
	public RectTransform 		tr;
	public Color 				color;

	private bool				isUpsideDown = false;

	#region Properties

	public bool wasKOLastFrame {
		get {
			return _wasKOLastFrame;
		}
	}
	#endregion

	#region Setup
	void Awake () {
		tr = GetComponent<RectTransform>();
	}

	public void Recolor(Color newColor){
		color = newColor;
		foreach (var item in recolorTargets) {
			item.color = newColor;	
		}
	}

	public bool IsUpsideDown{
		get { return isUpsideDown; }
	}

	/// <summary>
	/// Upside down turns the root 180 degrees, and turns iconRotator too except in sideways split
	/// screen. Returning upright resets both. The flag is stored last for IsUpsideDown.
	/// </summary>
	public void Rotate(bool upsideDown){
		if(upsideDown){
			tr.localRotation = Quaternion.Euler(new Vector3(0,0,180));
			if(!WK_NetworkInfo.isSplitscreenGame || RaceManager.instance.raceSetupVO.isSidewaysSplitscreen == false)
			{
				iconRotator.localRotation = Quaternion.Euler(new Vector3(0,0,180));
			}
		}else{
			tr.localRotation = Quaternion.identity;
			iconRotator.localRotation = Quaternion.identity;
		}
		isUpsideDown = upsideDown;
	}
	#endregion

	/// <summary>
	/// The flag is set even when the object is inactive and no animation runs.
	/// </summary>
	public void PlayKOAnimation(){
		_wasKOLastFrame = true;
		if(gameObject.activeSelf)
			StartCoroutine(PlayKOAnimationCo());
	}

	/// <summary>
	/// origSize is captured once, so the icon always returns to its starting scale. There are four
	/// pulses, each growing to 1.5 times over 0.2 s and shrinking back over 0.2 s, for 1.6 s in
	/// total.
	/// </summary>
	IEnumerator PlayKOAnimationCo(){
		Vector3		origSize = transform.localScale;
		DOTween.To(() => transform.localScale, x => transform.localScale = x, origSize * 1.5f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		DOTween.To(() => transform.localScale, x => transform.localScale = x, origSize, 0.2f);
		yield return new WaitForSeconds(0.2f);
		DOTween.To(() => transform.localScale, x => transform.localScale = x, origSize * 1.5f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		DOTween.To(() => transform.localScale, x => transform.localScale = x, origSize, 0.2f);
		yield return new WaitForSeconds(0.2f);
		DOTween.To(() => transform.localScale, x => transform.localScale = x, origSize * 1.5f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		DOTween.To(() => transform.localScale, x => transform.localScale = x, origSize, 0.2f);
		yield return new WaitForSeconds(0.2f);
		DOTween.To(() => transform.localScale, x => transform.localScale = x, origSize * 1.5f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		DOTween.To(() => transform.localScale, x => transform.localScale = x, origSize, 0.2f);
		yield return new WaitForSeconds(0.2f);
	}
}
