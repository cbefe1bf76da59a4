/*
 * Rates the device as slow, medium or fast and keeps that tier, along with a measured frame rate,
 * in PlayerPrefs across sessions. The singleton is created on first access. It loads the stored
 * values, or on first run guesses a tier from the iOS model's position in a list or from Android
 * hardware figures. Callers bracket a local race with StartNewGameToTrack and FinishTrackingGame,
 * and a coroutine samples the frame rate in between. The finish step may move the tier one step
 * and push the matching preset to GraphicsSetup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeviceInfo : MonoBehaviour
{
	public enum StrengthType
	{
		slow,
		medium,
		fast,
	}
	
	const string deviceFPSpath = "info_deviceStrength";
	const string deviceTargetStrengthPath = "info_deviceTargetStrength";
	
	/// <summary>
	/// Length of each frame-rate sample window in unscaled seconds; FinishTrackingGame needs 30 /
	/// 0.25 = 120 samples, about half a minute of unpaused play.
	/// </summary>
	const float trackingInterval = 0.25f;
	
	static DeviceInfo _i;
	public static DeviceInfo instance
	{
		get
		{
			// First access builds a GameObject that survives scene loads, so the stored tier and
			// FPS are read only once per run.
			if (_i == null)
			{
				GameObject go = new GameObject("Device Info");
				_i = go.AddComponent<DeviceInfo>();
				DontDestroyOnLoad(go);
				
				if (PlayerPrefs.HasKey(deviceFPSpath))
					_i.deviceFPS = PlayerPrefs.GetFloat(deviceFPSpath);
				else
				{
					_i.deviceFPS = Random.Range(0, 1f); // deviceFPS between 0 and 1
				}

				if(PlayerPrefs.HasKey(deviceTargetStrengthPath))
					_i.currentTargetStrength = (StrengthType)PlayerPrefs.GetInt(deviceTargetStrengthPath);
				else
					_i.currentTargetStrength = Application.platform == RuntimePlatform.IPhonePlayer ? _i.IOSStrength() : _i.AndroidStrength();
			}
			return _i;
		}
	}

	float deviceFPS = 0;
	public static float DeviceFPS { get { return instance.deviceFPS; } }
	
	public static StrengthType strength { get { return instance.currentTargetStrength; } }
	StrengthType currentTargetStrength = StrengthType.medium;
	
	
	// adjust after game
	List<float> fpsDuringGame;
	bool trackingGameround = false;
	float frameCount = 0;
	float dt = 0.0f;
	float currentFPS = 0;
	
	/// <summary>
	/// Only singleplayer or split-screen cup and single-match races are measured; a call while
	/// tracking is already running is ignored, so the sample list is not reset mid-race.
	/// </summary>
	public void StartNewGameToTrack(RaceSetupVO setup)
	{
		if (setup.networkType != WK_NetworkInfo.NetworkTypes.singleplayer && setup.networkType != WK_NetworkInfo.NetworkTypes.splitScreen) return;
		if (setup.gameMode != RaceSetupVO.GameMode.Cup && setup.gameMode != RaceSetupVO.GameMode.SingleMatch) return;
		if (trackingGameround) return;

		fpsDuringGame = new List<float>();
		trackingGameround = true;
		StartCoroutine(TrackFPS());
	}

	IEnumerator TrackFPS()
	{
		while (trackingGameround)
		{
			// Frames while the time scale is not 1, such as during a pause, are neither counted
			// nor timed.
			if (Time.timeScale != 1)
			{
				yield return null;
				continue;
			}

			frameCount++;
			dt += Time.unscaledDeltaTime;
			// For example, 16 frames over 0.26 s give about 61.5 FPS; subtracting the interval
			// instead of zeroing keeps the 0.01 s overshoot for the next window.
			if (dt > trackingInterval)
			{
				currentFPS = frameCount / dt;
				frameCount = 0;
				dt -= trackingInterval;
				
				fpsDuringGame.Add(currentFPS);
			}
			yield return null;
		}
	}
	
	public void FinishTrackingGame()
	{
		if (!trackingGameround) return;
		trackingGameround = false;
		// Races with fewer than 120 samples stop tracking without changing the tier or saving,
		// which also guarantees numToCheck below is at least 24.
		if (fpsDuringGame.Count < 30/trackingInterval) return;

		List<float> sortedValues = Toolbox.SortFloatList(fpsDuringGame);
		
		// Calculate lower threshold fps: avg fps over 20% lowest fps
		int numToCheck =  Mathf.FloorToInt(sortedValues.Count * 0.2f);
		// lowFPS is the mean of the slowest fifth and medianFPS the mean of what remains after
		// dropping a fifth from each end; with 120 samples that is the lowest 24 and the middle
		// 72.
		float lowFPS = 0;
		for (int i = 0; i < numToCheck; i++)
			lowFPS += sortedValues[i];
		lowFPS /= numToCheck;
		
		// Calculate upper threshold fps: avg fps over median values
		float medianFPS = 0;
		for (int i = numToCheck; i < sortedValues.Count - numToCheck; i++)
			medianFPS += sortedValues[i];
		medianFPS /= (sortedValues.Count - 2 * numToCheck);
		
		
		// adjust persistent value
		if (currentTargetStrength != StrengthType.slow && (medianFPS <= 40 || lowFPS <= 20))
		{
			// Enum arithmetic moves one tier down; the guards keep the result within slow to fast,
			// a tier changes by at most one step per race, and a downgrade takes precedence over
			// an upgrade.
			currentTargetStrength = currentTargetStrength - 1;
			UpdateQualitySettings();
		}
		else if (currentTargetStrength != StrengthType.fast && medianFPS >= 55)
		{
			currentTargetStrength = currentTargetStrength + 1;
			UpdateQualitySettings();
		}
		// The stored FPS is replaced whether or not the tier changed.
		deviceFPS = medianFPS;
		
		SaveInfo();
	}

	/// <summary>
	/// A running race is finished first, which saves only if it collected enough samples; otherwise
	/// the current values are written.
	/// </summary>
	public void OnDestroy()
	{
		if (trackingGameround)
			FinishTrackingGame();
		else
			SaveInfo();
	}

	public void SaveInfo()
	{
		PlayerPrefs.SetInt(deviceTargetStrengthPath, (int)currentTargetStrength);
		PlayerPrefs.SetFloat(deviceFPSpath, deviceFPS);
	}

	StrengthType IOSStrength()
	{
		// decide by device id
		if (Application.isEditor) return StrengthType.fast;
		if (Application.platform != RuntimePlatform.IPhonePlayer) return StrengthType.slow;
		
		int id = GetIOSDeviceID(SystemInfo.deviceModel);
		// A model's index in the list acts as its rank: up to the first marker is slow, up to the
		// second is medium, and anything later, including unlisted models, is fast.
		if (id <= GetIOSDeviceID("iPhone5,4"))
		{
			return StrengthType.slow;
		}
		else if (id <= GetIOSDeviceID("iPad3,6"))
		{
			return StrengthType.medium;
		}
		return StrengthType.fast;
	}
	
	StrengthType AndroidStrength()
	{
		if (Application.isEditor) return StrengthType.fast;
		if (Application.platform != RuntimePlatform.Android) return StrengthType.slow;
		
		// Any one of two or fewer cores, under 500 MB graphics memory or under 1800 MHz marks the
		// device slow; Android otherwise starts at medium, and only measured races can raise it.
		if (SystemInfo.processorCount <= 2 || SystemInfo.graphicsMemorySize < 500 || SystemInfo.processorFrequency < 1800)
		{
			return StrengthType.slow;
		}

		return StrengthType.medium;
	}
	
	int GetIOSDeviceID(string device)
	{
		string[] available =
		{
			"iPod1,1","iPod2,1",
			"iPhone1,1","iPhone1,2","iPod3,1",
			"iPod4,1",
			"iPhone2,1",
			"iPad1,1",
			"iPhone3,1","iPhone3,2","iPhone3,3",
			"iPhone4,1",
			"iPad2,1","iPad2,2","iPad2,3","iPad2,4",
			"iPad3,1","iPad3,2","iPad3,3","iPad2,5","iPad2,6","iPad2,7","iPhone5,1","iPhone5,2",
			"iPhone5,3","iPhone5,4","iPad4,1","iPad4,2","iPad4,3","iPad4,4","iPad4,5","iPad4,6",
			"iPad4,7","iPad4,8","iPad4,9",
			"iPhone6,1","iPhone6,2", "iPad3,4", "iPad3,5", "iPad3,6","iPhone7,1","iPhone7,2", "iPod7,1", 
			"iPad5,1", "iPad5,2", "iPad5,3", "iPad5,4", "iPhone8,2","iPhone8,1", "iPhone8,4", "iPad6,7", "iPad6,8",
			"iPad6,3", "iPad6,4"
		};
		
		for(int i = 0; i < available.Length; i++)
		{
			if (available[i] == device)
			{
				return i;
			}
		}
		// Unlisted models return the list length, which ranks above both markers.
		return available.Length;
	}
	
	public void UpdateQualitySettings()
	{
		// Goes through the static strength property, so it applies the tier just set on the
		// singleton.
		GraphicsSetup.instance.SetDefaultSetup(strength);
	}
}
