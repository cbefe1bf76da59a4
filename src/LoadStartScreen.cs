/*
 * On start, loads the saved profiles and applies quality settings, then fades to the Startscreen
 * scene unless the static load flag is false.
 */
using UnityEngine;

public class LoadStartScreen : MonoBehaviour
{
	public static bool load = true;

	private const string STARTSCREEN = "Startscreen";

	private void Start()
	{
		Profile.LoadProfiles();
		DeviceInfo.instance.UpdateQualitySettings();
		if (!load)
		{
			return;
		}
		AutoFade.LoadScenePredefinedColorFade("Startscreen", 0f, 1f, AutoFade.LoadingScreenType.NoScreen, false);
	}
}
