/*
 * Scene-level holder of the intro path, overlay camera prefab, clear flags and far clip that
 * RacerFollowCam reads through the static i; OnDestroy nulls i.
 */
using UnityEngine;

public class RacerFollowCamStartAnimation : MonoBehaviour
{
	public static RacerFollowCamStartAnimation i;

	[SerializeField] public RacerFollowCam.AnimationPosition[] positions;
	public GameObject cameraColorPrefab;
    public CameraClearFlags clearFlags = CameraClearFlags.Depth;
    public float renderDistance = 1700;

	void Awake(){
		i = this;
		// Fog is only switched off here, never on.
		if(!GraphicsSetup.instance.UseFog){
			RenderSettings.fog = false;
		}
	}

	void OnDestroy(){
		i = null;
	}
}
