/*
 * Maps a device tier to a fixed set of graphics choices held on one shared instance. Shadows, fog,
 * skidmarks, blur, particle quality and camera quality are only stored for other code to read.
 * Anti-aliasing, the particle raycast budget and vsync write straight through to Unity's
 * QualitySettings and take effect at once.
 */
using UnityEngine;

public class GraphicsSetup
{
	public static readonly GraphicsSetup instance = new GraphicsSetup();
	
	public enum QualitySetting
	{
		low,
		medium,
		high
	}
	
	private bool useShadows;
	public bool UseShadows { get { return useShadows; } }
	private bool useFog;
	public bool UseFog { get { return useFog; } }
	private bool useSkidmarks;
	public bool UseSkidmarks { get { return useSkidmarks; } }
	private bool useBlurscreen;
	public bool UseBlurscreen { get { return useBlurscreen; } }
	
	private QualitySetting particleEffects;
	public QualitySetting ParticleEffects { get { return particleEffects; } }
	private QualitySetting cameraQuality;
	public QualitySetting CameraQuality { get { return cameraQuality; } }
	
	private bool useQualitySettingsAA
	{
		get { return QualitySettings.antiAliasing != 0; }
		// 2 requests two-sample multisampling and 0 turns it off; any nonzero stored value reads
		// back as true.
		set { QualitySettings.antiAliasing = value? 2 : 0; }
	}
	private int particleRaycastBudget
	{
		get { return QualitySettings.particleRaycastBudget; }
		set { QualitySettings.particleRaycastBudget = value; }
	}
	private bool useVSync
	{
		get { return QualitySettings.vSyncCount != 0; }
		// 1 waits for every vertical blank, and 0 presents frames without syncing.
		set { QualitySettings.vSyncCount = value? 1 : 0; }
	}
	
	/// <summary>
	/// Each tier assigns every field, so nothing carries over from a previous tier; a value outside
	/// the three cases changes nothing.
	/// </summary>
	public void SetDefaultSetup(DeviceInfo.StrengthType type)
	{
		switch(type)
		{
			case DeviceInfo.StrengthType.slow:
				useShadows = false;
				useFog = false;
				useSkidmarks = false;
				useBlurscreen = false;
				particleEffects = QualitySetting.low;
				cameraQuality = QualitySetting.low;
				useQualitySettingsAA = false;
				particleRaycastBudget = 1;
				useVSync = false;
				break;
			case DeviceInfo.StrengthType.medium:
				useShadows = true;
				useFog = false;
				useSkidmarks = true;
				useBlurscreen = true;
				particleEffects = QualitySetting.medium;
				cameraQuality = QualitySetting.medium;
				useQualitySettingsAA = false;
				particleRaycastBudget = 1;
				useVSync = false;
				break;
			case DeviceInfo.StrengthType.fast:
				useShadows = true;
				useFog = true;
				useSkidmarks = true;
				useBlurscreen = true;
				particleEffects = QualitySetting.high;
				cameraQuality = QualitySetting.high;
				useQualitySettingsAA = true;
				particleRaycastBudget = 1;
				useVSync = false;
				break;
		}
	}
	
	public void SetAppleTVSetup()
	{
		// The fast preset already sets high particle and camera quality, so the only difference
		// here is that vsync is turned on.
		SetDefaultSetup(DeviceInfo.StrengthType.fast);
		
		particleEffects = QualitySetting.high;
		cameraQuality = QualitySetting.high;

		useVSync = true;
	}
}
