/*
 * Links debug UI toggles to image effects on whichever main camera clone is in the scene, trying
 * the fast one before the slow one. On enable, the toggles are set from the effects' current
 * enabled state; afterwards OnToggle, wired to each toggle, pushes that toggle's value onto the
 * matching effect. If neither camera is found, both methods do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class Debug_PostProcessEffects : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.UI.Toggle cameraMotionBlur;
	[SerializeField]
	private UnityEngine.UI.Toggle depthOfField;
	[SerializeField]
	private UnityEngine.UI.Toggle vignette;
	[SerializeField]
	private UnityEngine.UI.Toggle amplifyMotionCam;
	[SerializeField]
	private UnityEngine.UI.Toggle antiAliasing;

	public void OnToggle (Toggle toggle)
	{
		// The lookup runs on every call, so a camera that appears later is still found.
		GameObject camGo = GameObject.Find ("Main Camera Fast(Clone)");
		if (camGo == null) {
			camGo = GameObject.Find ("Main Camera Slow(Clone)");
		}
		if (camGo == null) {
			return;
		}

		// Compared by reference, so a toggle not held in one of these fields changes nothing.
		if (toggle == cameraMotionBlur) {
			camGo.GetComponent<CameraMotionBlur> ().enabled = toggle.isOn;
		}

		if (toggle == depthOfField) {
			camGo.GetComponent<DepthOfFieldDeprecated> ().enabled = toggle.isOn;
		}

		if (toggle == vignette) {
			camGo.GetComponent<VignetteAndChromaticAberration> ().enabled = toggle.isOn;
		}

		if (toggle == amplifyMotionCam) {
			camGo.GetComponent<AmplifyMotionCamera> ().enabled = toggle.isOn;
		}

		if (toggle == antiAliasing) {
			camGo.GetComponent<Antialiasing> ().enabled = toggle.isOn;
		}
	}

	private void OnEnable ()
	{
		GameObject camGo = GameObject.Find ("Main Camera Fast(Clone)");
		if (camGo == null) {
			camGo = GameObject.Find ("Main Camera Slow(Clone)");
		}
		if (camGo == null) {
			return;
		}

		cameraMotionBlur.isOn = camGo.GetComponent<CameraMotionBlur> ().enabled;
		depthOfField.isOn = camGo.GetComponent<DepthOfFieldDeprecated> ().enabled;
		vignette.isOn = camGo.GetComponent<VignetteAndChromaticAberration> ().enabled;
		amplifyMotionCam.isOn = camGo.GetComponent<AmplifyMotionCamera> ().enabled;
		antiAliasing.isOn = camGo.GetComponent<Antialiasing> ().enabled;
	}
}
