/*
 * Debug panel that steps the tilt input's shared static sensitivity, deadzone and damping values
 * up or down and shows them in three texts. Each click handler and the refresh do nothing while no
 * main user input is registered, so values are neither changed nor shown until one exists. Every
 * change is followed by a refresh so the texts match the stored values.
 */
using UnityEngine;
using UnityEngine.UI;

public class Debug_SiriFinetuning : MonoBehaviour
{
	[SerializeField]
	private Text sensitivityText;
	[SerializeField]
	private Text deadzoneText;
	[SerializeField]
	private Text dampingText;

	private void OnEnable ()
	{
		RefreshTexts ();
	}

	private void RefreshTexts ()
	{
		if (RacerControllerUserInput.debug_mainUserInput == null) {
			return;
		}

		sensitivityText.text = RacerControllerUserInput.debug_Sensitivity.ToString ();
		deadzoneText.text = RacerControllerUserInput.debug_Deadzone.ToString ();
		dampingText.text = RacerControllerUserInput.debug_Damping.ToString ();
	}

	public void Click_TiltSensitivity_less ()
	{
		if (RacerControllerUserInput.debug_mainUserInput == null) {
			return;
		}
		// Steps are fixed at 0.1 for sensitivity, 0.01 for deadzone and 0.05 for damping, with no
		// bounds, so repeated clicks can take a value below zero.
		RacerControllerUserInput.debug_Sensitivity -= 0.1f;
		RefreshTexts ();
	}

	public void Click_TiltSensitivity_more ()
	{
		if (RacerControllerUserInput.debug_mainUserInput == null) {
			return;
		}
		RacerControllerUserInput.debug_Sensitivity += 0.1f;
		RefreshTexts ();
	}

	public void Click_Deadzone_less ()
	{
		if (RacerControllerUserInput.debug_mainUserInput == null) {
			return;
		}
		RacerControllerUserInput.debug_Deadzone -= 0.01f;
		RefreshTexts ();
	}

	public void Click_Deadzone_more ()
	{
		if (RacerControllerUserInput.debug_mainUserInput == null) {
			return;
		}
		RacerControllerUserInput.debug_Deadzone += 0.01f;
		RefreshTexts ();
	}
		
	public void Click_Damping_less ()
	{
		if (RacerControllerUserInput.debug_mainUserInput == null) {
			return;
		}
		RacerControllerUserInput.debug_Damping -= 0.05f;
		RefreshTexts ();
	}

	public void Click_Damping_more ()
	{
		if (RacerControllerUserInput.debug_mainUserInput == null) {
			return;
		}
		RacerControllerUserInput.debug_Damping += 0.05f;
		RefreshTexts ();
	}
}
