/*
 * Runs a chase camera for one racer, built from nested transforms: the root follows the target,
 * centralRotator tilts and rolls, height and distance place the lens, and shaker carries the
 * summed shake and recoil offsets. Each instance joins the static cams list in Awake, so static
 * helpers can drive every split-screen view at once. The start coroutine plays a scripted path or
 * a swing-in, then ramps allowedCamAlpha from 0 to 1 so LateUpdate's follow smoothing takes over
 * gradually. Boost swaps the CameraStates that LateUpdate eases toward, and SetTarget must supply
 * followTr before the intro can finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class RacerFollowCam : MonoBehaviour
{
	/// <summary>
	/// One waypoint of the intro path; a speed of zero or less makes the camera jump to tr,
	/// otherwise MoveToTargetPointCo travels there at that speed in units per second.
	/// </summary>
	[Serializable]
	public class AnimationPosition
	{
		public Transform tr;
		public float speed;
	}

	/// <summary>
	/// Target values the camera eases toward: angle is centralRotator's X tilt, distance the local
	/// Z of the distance transform, height the local Y of the height transform.
	/// </summary>
	[Serializable]
	class CameraStates
	{
		public float angle;
		public float angleChangeSpeed;
		public float distance;
		public float distanceChangeSpeed;
		public float height;

		public float FOV;
		public float distortionFOV;
	}

	/// <summary>
	/// A class, so a coroutine can keep a reference and change offset in place while the entry sits
	/// in offsets; GetTotalOffset sums every entry each frame.
	/// </summary>
	class OffsetContainer
	{
		public Vector3 offset;

		public OffsetContainer(Vector3 o)
		{
			offset = o;
		}
	}

	public Racer player;

	[HideInInspector]
	public Camera cam;
	[HideInInspector]
	public Camera colorCam;

	[SerializeField]
	private GameObject slowDeviceCam;
	[SerializeField]
	private GameObject fastDeviceCam;

	[SerializeField]
	CameraStates standard;
	[SerializeField]
	CameraStates standardAspectBigger16_9;
	[SerializeField]
	CameraStates boost;
	[SerializeField]
	CameraStates boostAspectBigger16_9;

	/// <summary>
	/// Points at either standard or boost; read every frame by LateUpdate and CalcLocalEulerAngles.
	/// </summary>
	CameraStates state;

	/// <summary>
	/// Kept so ConfigureSplitscreen can be called again with -1 and reuse the earlier id.
	/// </summary>
	int _racerID;

	[SerializeField]
	Transform centralRotator;
	[SerializeField]
	Transform height;
	[SerializeField]
	Transform shaker;
	[SerializeField]
	Transform distance;

	[HideInInspector]
	public Transform camTr, colorCamTr;
	Transform tr;

	Transform followTr;

	float _newHeight;
	float _newXAngle;
	float _newZAngle;
	float _dir;
	float _startZAngles;
	Vector3 _forward;
	Vector3 _right;
	Vector3 _velocity;

	Vector3 _targetDir;

	/// <summary>
	/// Registry of live cameras, filled in Awake and emptied in OnDestroy; being static, it is
	/// shared by every instance.
	/// </summary>
	public static List<RacerFollowCam> cams = new List<RacerFollowCam> ();
	private Vector3 _distance;
	private int selectedRacer;
	private List<OffsetContainer> offsets = new List<OffsetContainer>();
	/// <summary>
	/// Multiplier on LateUpdate's following: 0 holds the camera still, 1 gives full smoothing.
	/// </summary>
	private float allowedCamAlpha;
	private bool finishAdjustments;
	private Vector3 _result;
	/// <summary>
	/// Holds the running spectator loop so GoIntoSpectatorMode never starts a second one.
	/// </summary>
	private Coroutine spectatorCo;
	private int numberOfShakes = 4;

	void OnDestroy(){
		cams.Remove (this);
	}

	/// <summary>
	/// A racerID of -1 reuses the stored id. Sideways split screen with exactly two racers rolls
	/// the distance transform +90 degrees for racer 0 and -90 for the other; forceNotSplitscreen
	/// asks for a one-view rect instead of the shared layout.
	/// </summary>
	public void ConfigureSplitscreen(int racerID = -1, bool splitVert = false, bool forceNotSplitscreen = false)
	{
		if(racerID == -1){
			racerID = _racerID;
		} else {
			this._racerID = racerID;
		}
		// The count includes the debug AI split-screen racers, so they take screen space like
		// players.
		int totalSplitscreenRacers = RaceManager.instance.raceSetupVO.splitscreenPlayerCount + RaceManager.instance.raceSetupVO._debug_aiSplitscreenCount;

		if(!forceNotSplitscreen && RaceManager.instance.raceSetupVO.isSidewaysSplitscreen && totalSplitscreenRacers == 2){
			splitVert = true;
			if(this._racerID == 0){
				distance.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
			} else {
				distance.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
			}
		} else {
			distance.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}

		Rect r = new Rect();

		if(forceNotSplitscreen){
			r =  Toolbox.ConfigureSplitscreen(racerID, 1, splitVert, 0);
		} else {
			r =  Toolbox.ConfigureSplitscreen(racerID, totalSplitscreenRacers, splitVert);
		}

		cam.rect = r;

		// The color camera may be created here if Start has not run yet; colorCamTr guards against
		// a second copy.
		if(RacerFollowCamStartAnimation.i.cameraColorPrefab != null && colorCamTr == null) SetupColorCam();

		if(colorCam != null) colorCam.rect = r;

		// Only racer 0 keeps its listener, so split screen plays audio from one point of view.
		if(racerID > 0) {
			GetComponentInChildren<AudioListener>().enabled = false;
		}

		this.selectedRacer = racerID;

		// Aspect above 2 means wider than 2:1, e.g. 2560x1080 gives about 2.37.
		if(cam.aspect > 2){
			this.standard = standardAspectBigger16_9;
			this.boost = boostAspectBigger16_9;
		}
	}

	public static void ConfigureAllSplitscreens(bool splitVert){
	}

	/// <summary>
	/// Picks the fast camera prefab only on high quality outside split screen. The camera is
	/// parented under shaker so offsets applied to shaker move it.
	/// </summary>
	void Awake()
	{
		// Set up main camera
		camTr = UnityEngine.Object.Instantiate(GraphicsSetup.instance.CameraQuality == GraphicsSetup.QualitySetting.high && !WK_NetworkInfo.isSplitscreenGame ? fastDeviceCam : slowDeviceCam).transform;
		camTr.parent = shaker;
		camTr.localPosition = Vector3.zero;
		camTr.localRotation = Quaternion.identity;
		cam = camTr.GetComponent<Camera> ();
		if(cam.GetComponent<AudioListener>() != null) UnityEngine.Object.Destroy(cam.GetComponent<AudioListener>());

		cams.Add (this);

		if(cam.aspect > 2){
			this.standard = standardAspectBigger16_9;
			this.boost = boostAspectBigger16_9;
		}

		// Set after the aspect swap so wide screens start with the wide values.
		state = standard;

		tr = transform;
	}

	/// <summary>
	/// renderDistance of zero or less keeps the camera's own far clip plane.
	/// </summary>
	void Start(){
		if(RacerFollowCamStartAnimation.i != null){
			if(RacerFollowCamStartAnimation.i.cameraColorPrefab != null && colorCamTr == null){
				SetupColorCam();
			}
			this.cam.clearFlags = RacerFollowCamStartAnimation.i.clearFlags;
			if(RacerFollowCamStartAnimation.i.renderDistance > 0f){
				this.cam.farClipPlane = RacerFollowCamStartAnimation.i.renderDistance;
			}
		}
	}

	/// <summary>
	/// Adds an overlay camera under shaker that draws after the main one (depth 1) without
	/// clearing, so it paints over the main image; skipped on low quality or in split screen.
	/// </summary>
	private void SetupColorCam()
	{
		if(GraphicsSetup.instance.CameraQuality == GraphicsSetup.QualitySetting.low || WK_NetworkInfo.isSplitscreenGame) return;
		Debug.Log("Setting up colorcam");
		// Set up color camera
		colorCamTr = UnityEngine.Object.Instantiate(RacerFollowCamStartAnimation.i.cameraColorPrefab).transform;
		colorCamTr.parent = shaker;
		colorCamTr.localPosition = Vector3.zero;
		colorCamTr.localRotation = Quaternion.identity;
		colorCam = colorCamTr.GetComponent<Camera> ();
		colorCam.depth = 1;
		colorCam.useOcclusionCulling = false;
		
		if(colorCam.GetComponent<AudioListener>() != null) UnityEngine.Object.Destroy(colorCam.GetComponent<AudioListener>());
		
		colorCam.clearFlags = CameraClearFlags.Nothing;
	}

	/// <summary>
	/// Only the first camera gets the callback; the rest get null, so the race-begin voice-over and
	/// the callback happen once.
	/// </summary>
	public static void RotateCameraForStart(Action onFinishedCallback){
		foreach(RacerFollowCam cam in cams){
			cam.RotateCameraForStartLocal(onFinishedCallback);
			onFinishedCallback = null;
		}
	}

    public void RotateCameraForStartLocal(Action onFinishedCallback)
    {
        StartCoroutine(RotateCameraForStartCo(onFinishedCallback));
    }

	/// <summary>
	/// Waits a second, resets FOV and tilt, then waits for a target before hiding the loading
	/// screen and running the path or the swing-in. The ramp in MoveToStartStateCo is started but
	/// not awaited, so the callback fires as the one-second handover begins.
	/// </summary>
	IEnumerator RotateCameraForStartCo(Action onFinishedCallback){

		yield return new WaitForSeconds (1.0f);

		if (onFinishedCallback != null) {
			SoundManager.instance.PlayRaceSound(RaceManager.instance.raceSetupVO.raceTrack.voiceOverRaceBegin);
		}

		cam.fieldOfView = state.FOV;
		
		SoundManager.instance.StopMusic ();
		state = standard;
		centralRotator.localRotation = Quaternion.Euler(new Vector3(state.angle, 0f, 0f));

		if(WK_HUDScreenManager.instance != null) WK_HUDScreenManager.instance.ShowBlackBorders(true);

		// followTr is only set by SetTarget, and every later step reads it.
		while (followTr == null) {
			yield return null;
		}

		if(LoadingScreen.instance != null) LoadingScreen.instance.Deactivate();

		if(RacerFollowCamStartAnimation.i.positions.Length == 0){
			yield return StartCoroutine(BaseRotationCo());
		} else {
			// Copied so replacing the last entry below leaves the scene component's array
			// unchanged.
			AnimationPosition[] positions = new AnimationPosition[RacerFollowCamStartAnimation.i.positions.Length];
			RacerFollowCamStartAnimation.i.positions.CopyTo(positions, 0);
			// Entry 0 is a teleport start; the loop moves from entry 1 onward.
			tr.position = positions[0].tr.position;
			tr.rotation = positions[0].tr.rotation;
			Transform lastPos = null;
			for(int i = 1; i < positions.Length; i++){
				if(positions[i].speed <= 0){
					tr.position = positions[i].tr.position;
					tr.rotation = positions[i].tr.rotation;
				} else {
                    // On the second-to-last moving step, the final waypoint is swapped for a new
                    // transform at the racer with only its yaw, keeping the final speed, so the
                    // path ends on the racer level with the ground.
                    if (i == positions.Length - 2){
						lastPos = new GameObject("LastCamPos").transform;
						lastPos.position = followTr.position;
						lastPos.rotation = followTr.rotation;
						lastPos.rotation = Quaternion.Euler(new Vector3(0, lastPos.rotation.eulerAngles.y, 0f));
						AnimationPosition newPos = new AnimationPosition();
						newPos.tr = lastPos;
						newPos.speed = positions[positions.Length - 1].speed;
						positions[positions.Length - 1] = newPos;
					}
					// The final segment gets 5 seconds of ease-out; every other segment passes its
					// successor so its last half second curves toward it.
					yield return StartCoroutine(MoveToTargetPointCo(positions[i].tr, i < positions.Length - 1 ? positions[i + 1].tr : null, positions[i].speed, i == 0 ? 0.5f : 0f, i == positions.Length - 1 ? 5f : 0f));
				}
			}
		}
		StartCoroutine(MoveToStartStateCo());

		if(WK_HUDScreenManager.instance != null) WK_HUDScreenManager.instance.ShowBlackBorders(false);

		if (onFinishedCallback != null){
			onFinishedCallback();
		}
	}

	/// <summary>
	/// Places the root on the racer facing mostly backward with a slight sideways and downward
	/// skew, four times farther out than normal, then swings in over 3 seconds; e.g. state.distance
	/// 5 starts at 20 and eases to 5.
	/// </summary>
	private IEnumerator BaseRotationCo(){
		tr.forward = -followTr.forward + followTr.right / 8f - tr.up / 32f;
		centralRotator.localRotation = Quaternion.Euler (new Vector3 (state.angle, 0f, 0f));


		distance.localPosition = new Vector3 (0, 0, state.distance * 4f);
		height.localPosition = new Vector3 (0f, state.height, 0f);
		tr.position = followTr.position;

		yield return StartCoroutine (FinalMovementCo (3f));
	}

	/// <summary>
	/// Captures start values and eases them toward followTr.forward and the state values with
	/// SmoothOutT; followTr.forward is reread each frame so a moving racer stays tracked.
	/// </summary>
	private IEnumerator FinalMovementCo(float time){
		Vector3 _startforward = tr.forward;
		float _t = 0f;
		float _duration = time;
		float _startHeight = height.localPosition.y;
		float _startDist = distance.localPosition.z;
		Quaternion _startRot = centralRotator.localRotation;
		while(_t < _duration){
			yield return null;
			_t += Time.deltaTime;
			float _a = Toolbox.SmoothOutT(_t / _duration);
			tr.forward = Vector3.Slerp(_startforward, followTr.forward, _a);
			distance.localPosition = new Vector3(0f, 0f, Mathf.Lerp(_startDist, state.distance, _a));
			centralRotator.localRotation = Quaternion.Lerp(_startRot, Quaternion.Euler(new Vector3(state.angle, 0f, 0f)), _a);
			height.localPosition = new Vector3(0f, Mathf.Lerp(_startHeight, state.height, _a), 0f);
		}
	}

	/// <summary>
	/// Linear ramp over one second; at 0.5 s LateUpdate follows at half strength.
	/// </summary>
	private IEnumerator MoveToStartStateCo(){
		float _t = 0f;
		float _dur = 1f;
		allowedCamAlpha = 0f;
		while(_t < _dur){
			yield return null;
			_t += Time.deltaTime;
			allowedCamAlpha = Mathf.Clamp01(_t / _dur);
		}
		allowedCamAlpha = 1f;
	}

	/// <summary>
	/// Ease phases ramp speed linearly, so they cover half the distance full speed would. Example:
	/// distance 10, speed 2, ease-out 5 gives easeDist 5 and duration (10-5)/2+5 = 7.5 s. If easing
	/// needs more than the distance, ease times are scaled: distance 4, speed 2, ease-out 5 gives
	/// ease-out 4 and duration 4.
	/// </summary>
	private IEnumerator MoveToTargetPointCo(Transform point, Transform nextPoint, float speed, float easeInTime = 0, float easeOutTime = 0){
		if(point == null) yield break;
		float _t = 0f;
		float _dist = (tr.position - point.position).magnitude;
		float _easeDist = speed  / 2f * (easeOutTime + easeInTime);
		float _duration = _dist / speed;
		if(_easeDist > _dist){
			float totalEaseTime = easeOutTime + easeInTime;
			easeInTime = _dist * (easeInTime / totalEaseTime) / (speed  / 2f);
			easeOutTime = _dist * (easeOutTime / totalEaseTime) / (speed / 2f);
			_duration = easeInTime + easeOutTime;
		} else {
			_duration = (_dist - _easeDist) / speed + easeInTime + easeOutTime;
		}
		Vector3 _targetPos = point.position;
		Quaternion startRot = tr.rotation;
		Vector3 dir = (_targetPos - tr.position).normalized;
		float _speedMulti = 1f;

		// In the final _easeStart seconds the aim slides from point to nextPoint, so the camera
		// curves on instead of stopping.
		float _easeStart = 0.5f;
		if(_easeStart > _duration){
			_easeStart = _duration;
		}
		while(_t < _duration) {
			yield return null;
			_t += Time.deltaTime;
			// Clamping lets the last frame reach exactly 1 in the speed ramp and the rotation
			// blend.
			if(_t > _duration){
				_t = _duration;
			}
			if(nextPoint != null && _t > _duration - _easeStart){
				_targetPos = Vector3.Lerp(point.position, nextPoint.position, (_t - (_duration - _easeStart)) / _easeStart);
				dir = (_targetPos - tr.position).normalized;
			}

			_speedMulti = 1f;
			// Ease-out is checked second, so it wins where the two phases overlap.
			if(_t < easeInTime){
				_speedMulti = Mathf.InverseLerp(0f, easeInTime, _t);
			} 
			if(_t > _duration - easeOutTime){
				_speedMulti = Mathf.InverseLerp(_duration, _duration - easeOutTime, _t);
			}
			// Position is stepped along dir rather than interpolated, so the end point is where
			// the steps add up, not necessarily point.
			tr.position += dir * speed * Time.deltaTime * _speedMulti;
			// Rotation follows elapsed time, not distance covered.
			tr.rotation = Quaternion.Slerp(startRot, point.rotation, Toolbox.SmoothOutT(_t / _duration));
		}
	}

	/// <summary>
	/// At alpha 1 the root sits exactly on followTr; FOV eases at deltaTime*2 and distance at
	/// deltaTime*0.25*distanceChangeSpeed, e.g. about 0.017 per frame at 60 fps with a change speed
	/// of 4.
	/// </summary>
	void LateUpdate()
	{
		if(player == null)
			return;
		
		tr.position = Vector3.Lerp (tr.position, followTr.position, allowedCamAlpha);
		// Runs before CalcLocalEulerAngles, so GetMainTrForward sees the previous frame's
		// _velocity and _forward, which are zero on the first frame.
		tr.forward = Vector3.Slerp (tr.forward, GetMainTrForward(), allowedCamAlpha);
		
		centralRotator.localRotation = Quaternion.Slerp(centralRotator.localRotation, Quaternion.Euler(CalcLocalEulerAngles()), allowedCamAlpha);
		// Equals the sum of active offsets, and zero when none are running.
		shaker.localPosition = GetTotalOffset();

		cam.fieldOfView = Mathf.Lerp (cam.fieldOfView, state.FOV, Time.deltaTime * 2f * allowedCamAlpha);

		_distance = distance.localPosition;
		_distance.z = Mathf.Lerp (_distance.z, state.distance, Time.deltaTime * 0.25f * state.distanceChangeSpeed * allowedCamAlpha);
		distance.localPosition = _distance;
	}

	/// <summary>
	/// Blends velocity with the racer's facing. Reversing while braking looks along velocity mixed
	/// with the rear; reversing otherwise pulls toward the facing; below a horizontal speed of
	/// sqrt(10), about 3.16, only the facing counts. After the finish the racer's forward is used,
	/// negated on loop tracks.
	/// </summary>
	private Vector3 GetMainTrForward(){
		_targetDir = Vector3.Slerp (player.velocity, followTr.forward, .5f);

		if (player.finishedRace) {
			_targetDir = player.Tr.forward;
			bool isLoop =AIWaypointManager.instance.isLoop;
			if(isLoop){
				_targetDir *= -1;
			};
		} else {
			if (Vector3.Dot (_velocity, _forward) < 0f) {
				if (player.isBreaking) {
					_targetDir = Vector3.Slerp (player.velocity, -followTr.forward, .5f);
				} else {
					_targetDir = Vector3.Slerp (_targetDir, followTr.forward, .25f);
				}
			} 
		}

		if (_velocity.sqrMagnitude < 10f) {
			_targetDir = followTr.forward;
		}

		// Returning early skips setting finishAdjustments, so the view keeps tilting down each
		// frame until its dot with down reaches 0.1 (about 6 degrees below horizontal); after that
		// normal tracking resumes.
		if (player.finishedRace && !finishAdjustments) {
			if (Vector3.Dot (Vector3.down, tr.forward.normalized) < 0.1f) {
				return Vector3.Slerp (tr.forward, Vector3.down, Time.deltaTime * 3f);
			}
		}

		if (player.finishedRace) {
			finishAdjustments = true;
		}

		return Vector3.Slerp (tr.forward, _targetDir, Time.deltaTime * 3f);
	}

	/// <summary>
	/// Works on horizontal vectors. Roll comes from the angle between facing and velocity: 0 to 90
	/// degrees maps to 0 to 25, so a 45 degree slide gives 12.5, signed by the side of the
	/// velocity. Over 90 degrees or below a horizontal speed of sqrt(5), about 2.24, roll is 0.
	/// </summary>
	private Vector3 CalcLocalEulerAngles(){
		_forward = followTr.forward;
		_forward.y = 0f;
		_right = followTr.right;
		_right.y = 0f;
		_velocity = player.velocity;
		_velocity.y = 0f;
		
		// Height is written directly here, outside allowedCamAlpha, so it eases even during the
		// intro.
		_newHeight = Mathf.Lerp(height.localPosition.y, state.height, Time.deltaTime * 3f);
		height.localPosition = new Vector3 (0f, _newHeight, 0f);
		
		_newXAngle = Mathf.Lerp (centralRotator.localEulerAngles.x, state.angle, Time.deltaTime * 0.5f);

		_newZAngle = Vector3.Angle(_forward, _velocity);
		_newZAngle = Mathf.Abs (_newZAngle);
		
		_dir = Vector3.Dot (_right, _velocity);
		_dir = _dir > 0f ? 1 : -1;
		
		
		if(_velocity.sqrMagnitude < 5f) {
			_newZAngle = 0f;
		} else if(_newZAngle > 90f){
			_newZAngle = 0;
		} else {
			_newZAngle = Mathf.Clamp(_newZAngle, 0f, 90f);
			_newZAngle /= 90f;
			_newZAngle *= 25f;
		}
		_newZAngle *= _dir;
		
		_startZAngles = centralRotator.localEulerAngles.z;
		// localEulerAngles.z lies in 0..360; e.g. 350 becomes -10 so the lerp toward a negative
		// roll takes the short way.
		if(_startZAngles > 180) _startZAngles -= 360;
		
		_newZAngle = Mathf.Lerp(_startZAngles, _newZAngle, Time.deltaTime * 5f);
		
		return new Vector3 (_newXAngle, 0f, _newZAngle);
	}

	public void StartBoost()
	{
		// After the finish the boost state is not applied.
		if (player.finishedRace)
			return;
		
		state = boost;
	}
	
	public void EndBoost(){
		state = standard;
	}

	private Vector3 GetTotalOffset(){
		_result = Vector3.zero;
		
		foreach(OffsetContainer oc in offsets){
			_result += oc.offset;
		}
		return _result;
	}

	/// <summary>
	/// Every shake runs through ShakeCo2 with its own offset entry, so overlapping shakes add up.
	/// </summary>
	public void Shake(float intensity, float duration, float sharpness = 1f)
	{
        ShakeMember(intensity, duration, sharpness);
	}

	public void ShakeMember(float intensity, float duration, float sharpness)
    {
		// StartCoroutine fails on an inactive object, so shakes are dropped while the camera is
		// hidden.
		if(gameObject.activeInHierarchy)StartCoroutine(ShakeCo2(intensity, duration, sharpness));
    }

    /// <summary>
    /// Sine wobble with random phases whose amplitude fades in over the first half and out over the
    /// second, with an extra fade by elapsed fraction.
    /// </summary>
    private IEnumerator ShakeCo(float intensity, float duration, float sharpness)
    {
		float _distr = UnityEngine.Random.value;
		float _randoX = UnityEngine.Random.Range(.8f, 1.2f) * 10f * _distr;
		float _randoY = UnityEngine.Random.Range(.8f, 1.2f) * 10 * (1 - _distr);

		OffsetContainer container = new OffsetContainer (Vector3.zero);
		offsets.Add (container);
        float _t = 0f;
        while (_t < duration)
        {
            _t += Time.deltaTime;
			
            container.offset.x = Mathf.Sin((_randoX + _t) * sharpness) * intensity;
            container.offset.y = Mathf.Sin((_randoY + _t) * sharpness) * intensity;
            
            float _p = Mathf.Clamp01(_t / duration);
			if(_p < 0.5f){
				container.offset = Vector3.Lerp(Vector3.zero, container.offset, _p * 2f);
			} else {
				container.offset = Vector3.Lerp(container.offset, Vector3.zero, (_p - 0.5f) * 2f);
			}
			container.offset = Vector3.Lerp (container.offset, Vector3.zero, 1 - (duration - _t) / duration);
			
            yield return null;
        }
		offsets.Remove (container);
    }

	/// <summary>
	/// Splits duration into numberOfShakes legs, e.g. 1 s into four 0.25 s legs: the first moves
	/// from zero to destination, middle legs to the new destination, the last back to zero. With
	/// phases 12 and 0, destination.y is 0 and destination.x is sin(12*sharpness)*intensity, its
	/// sign flipping each leg as the phases are negated.
	/// </summary>
	private IEnumerator ShakeCo2(float intensity, float duration, float sharpness)
	{
		numberOfShakes = 4;

		float _distr = UnityEngine.Random.value;
		_distr = 1f;
		
		float _randoX = UnityEngine.Random.Range(.8f, 1.2f) * 10f * _distr;
		float _randoY = UnityEngine.Random.Range(.8f, 1.2f) * 10 * (1 - _distr);
		_randoX = 12 * _distr;
		_randoY = 12 * (1 - _distr);
		
		OffsetContainer container = new OffsetContainer (Vector3.zero);
		offsets.Add (container);
		duration = duration / numberOfShakes;
		float _t = 0f;
		
		for(int i = 0; i < numberOfShakes; i++){
			Vector3 destination = new Vector3(Mathf.Sin(_randoX * sharpness) * intensity, Mathf.Sin(_randoY * sharpness) * intensity, container.offset.z);
			_t = 0;
			float _p = 0;
			while (_t < duration)
			{
				_t += Time.deltaTime;
				
				container.offset.x = Mathf.Sin((-_randoX + _t) * sharpness) * intensity;
				container.offset.y = Mathf.Sin((-_randoY + _t) * sharpness) * intensity;
				
				_p = Mathf.Clamp01(_t / duration);
				if(i == 0){
					container.offset = Vector3.Lerp(Vector3.zero, destination, _p);
				} else if(i == numberOfShakes - 1){
					container.offset = Vector3.Lerp(container.offset, Vector3.zero, _p);
				} else {
					container.offset = Vector3.Lerp(container.offset, destination, _p);
				}
				yield return null;
			}
			_randoX *= -1;
			_randoY *= -1;
		}
		offsets.Remove (container);
	}


    public void Recoil(Vector3 dir, float intensity, float duration, float peak = .5f)
    {
        RecoilMember(dir, intensity, duration, peak);
    }

    public void RecoilMember(Vector3 dir, float intensity, float duration, float peak)
    {
        StartCoroutine(RecoilCo(dir, intensity, duration, peak));
    }

    /// <summary>
    /// The direction is turned into shaker's local space and normalized, so only intensity and the
    /// random factor set the size.
    /// </summary>
    private IEnumerator RecoilCo(Vector3 dir, float intensity, float duration, float peak)
    {
		dir = shaker.InverseTransformDirection(dir);
        dir.Normalize();
        // random intensity multiplier between 70% - 130%
        float _random = UnityEngine.Random.Range(.7f, 1.3f);
        Vector3 _maxRecoil = dir * intensity * _random;
		OffsetContainer _container = new OffsetContainer (Vector3.zero);
		offsets.Add (_container);
        float t = 0;
        float _p = 0;
        while (t < duration)
        {
            t += Time.deltaTime;
            _p = Mathf.Clamp01(t / duration);
            // Both sides use the raw progress, so with peak 0.2 the offset grows to 0.2 of the
            // maximum, then continues from 0.8 of it down to zero.
            if (_p < peak)
                _container.offset = Vector3.Lerp(Vector3.zero, _maxRecoil, _p);
            else
                _container.offset = Vector3.Lerp(_maxRecoil, Vector3.zero, _p);
            yield return null;
        }

        offsets.Remove(_container);
    }

    /// <summary>
    /// Drops the vertical component; subclasses may override it.
    /// </summary>
    protected virtual Vector3 ClampPosition(Vector3 value)
    {
        value.y = 0;
        return value;
    }
    
    public void AddShootRecoil(){
		// Kick opposite the racer's facing: half a unit, 0.3 s, peak at 20%.
		Recoil (-player.Tr.forward, .5f, .3f, .2f);
	}
	
	public void AddDropRecoil(){
		Recoil (Vector3.down, .5f, .4f, .2f);
	}

	/// <summary>
	/// Follows the racer's animation transform, not its root; a null target leaves the current one
	/// in place.
	/// </summary>
	public void SetTarget(Racer newTarget)
	{
		if(newTarget == null)
			return;
		
		player = newTarget;
		followTr = newTarget.AnimationManager.transform;
	}

	public void GoIntoSpectatorMode(){
		if(gameObject.activeSelf && spectatorCo == null){
			spectatorCo = StartCoroutine(SpectatorModeCo());
		}
	}

	/// <summary>
	/// Moves to the next unfinished racer, changing when it finishes or after 10 unscaled seconds,
	/// so time scale doesn't matter. Example: three racers, watching 0, racer 1 finished: 1 is
	/// skipped and 2 is chosen. After a full pass with everyone finished, the Ranking 1 racer is
	/// taken, or racers[0] if none has it.
	/// </summary>
	IEnumerator SpectatorModeCo(){
		while(gameObject.activeSelf && !_winnerCam){
			List<Racer> racers = RaceManager.instance.allRacers;
			if(racers.Count == 0){
				break;
			}
			Racer newTarget = null;
			int i = 0;
			while(newTarget == null || newTarget.finishedRace){
				selectedRacer = (selectedRacer + 1) % racers.Count;
				i++;
				newTarget = racers[selectedRacer];
				if(i == racers.Count){
					newTarget = racers[0];
					foreach(Racer r in racers){
						if(r.Ranking == 1){
							newTarget = r;
						}
					}
					break;
				}
			}
			SetTarget(newTarget);
			float t = 0;
			while(!newTarget.finishedRace && t < 10f){
				t += Time.unscaledDeltaTime;
				yield return null;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Set for non-KO winner views; it ends the spectator loop.
	/// </summary>
	private bool _winnerCam;

	/// <summary>
	/// The first registered camera becomes the full-screen winner view and the rest are hidden with
	/// SetActive.
	/// </summary>
	public static void ActivateOneWinnerCam(){
		foreach(RacerFollowCam camera in RacerFollowCam.cams){
			Debug.Log ("Found a cam");
		}
        cams[0].ActivateAsWinnerCam();
        RacerFollowCam[] winnerCamArray = cams.ToArray();
		if(winnerCamArray.Length <= 1) return;
        for(int index = 1; index < winnerCamArray.Length; index++){
			if(winnerCamArray[index] != null) winnerCamArray[index].DeactivateCam();
		}
	}
	
	/// <summary>
	/// Goes full screen through forceNotSplitscreen and targets first place; KO races cycle racers
	/// in spectator mode instead of locking on.
	/// </summary>
	public void ActivateAsWinnerCam(){
		Debug.Log ("Set up winner cam");
		ConfigureSplitscreen(0, false, true);
		Debug.Log ("setting color rect");
		if(colorCam != null) colorCam.rect = Toolbox.ConfigureSplitscreen(0, 1, true);
		Debug.Log ("setting target to first racer");
		Racer r = TrackManager.instance.GetRacerByPosition (1);
		if (r != null) {
			SetTarget (r);
		} else {
			Debug.Log ("setting target to first racer");
		}
		Debug.Log ("finished setting up winnercam");
		if(RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace){
			GoIntoSpectatorMode();
		} else {
			_winnerCam = true;
		}
	}

	public void DeactivateCam()
	{
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
	}
}
