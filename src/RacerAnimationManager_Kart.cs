using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Visual layer that follows parentTr each frame, smoothing its rotation and driving wheels,
/// skidmarks, dust, fire, shield, flicker, spins and jumps.
/// </summary>
public class RacerAnimationManager_Kart : RacerAnimationManager
{

	[SerializeField]
	private bool useRotationAnimationsByCode = true;
	[SerializeField]
	private bool useJumpAnimationsByCode = true;
	public Transform itemAttachPoint;
	public Renderer[] allRenderers;
	private RacerSoundManager soundManager;
	public GameObject seatCenter;
	private Wheel[] wheels;
	public Transform[] wheelTransforms;
	private Wheel[] steeringWheels;
	public Transform[] steeringWheelTransforms;
	private Wheel[] brakeWheels;
	public Transform[] brakeWheelTransforms;
	public GameObject dustParticlePrefab;
	[SerializeField]
	private float dustParticleHeight;
	public ParticleSystem fireEffect;
	public ParticleSystem boostChargeBarLightEffect;
	public GameObject shield;
	public float wheelRadius = 5f;
	public GameObject skidmarkRenderer;
	public GameObject kartMesh;
	public GameObject driverMesh;
	public Vector3 wheelrotationAxis;
	public int currentSpinCount;

	public Transform parentTr;
	private Transform tr;
	private bool canDrawSkidmarks;
	private LayerMask wheelCollisionLayermask;
	private int driftDirection;

	[System.Serializable]
	private class ActivateDeactivateObjectsForRacers
	{
		public GameObject[] activate;
		public GameObject[] deactivate;
	}
	[SerializeField]
	private ActivateDeactivateObjectsForRacers act_deact_boy;
	[SerializeField]
	private ActivateDeactivateObjectsForRacers act_deact_girl;
	[SerializeField]
	private ActivateDeactivateObjectsForRacers act_deact_migo;
	[SerializeField]
	private ActivateDeactivateObjectsForRacers act_deact_robot;
	[SerializeField]
	private ActivateDeactivateObjectsForRacers act_deact_princess;
	[SerializeField]
	private ActivateDeactivateObjectsForRacers act_deact_panda;

	private RacerBoostbarFiller boostBar;

	private Vector3 _oldRotation;
	private Vector3 _rotationVelocity;

	private RaycastHit info;
	private Vector3 groundOffset;
	private Vector3 targetWheelPos;
	private Vector3 localRotationEulers;
	private Vector3 _wheelUp;
	private bool oneWheelIsOnGround;
	private Vector3 skidmarkPos;
	private static Transform oldSkidmarks;
	
	private float currentSpeed;
	private float currentHorizontalInput;

	private bool isFlickering;
	private bool hasShield;
	private Coroutine jumpCo;
	private bool _lookBackwards;
	private float extraRot;

	protected override void Start()
	{
		base.Start();
	}

	// Use this for initialization
	public override void Init ()
	{	
		// Init may be called more than once; only the first call builds wheels and finds the boost
		// bar.
		if(initFinished)
			return;

		base.Init();
		
		// set the Finish flag
		initFinished = true;

		// get the animation handler from the singleton
		handler = RacerAnimationHandler_Kart.instance;

		// create a wheel class each for the existing wheels
		CreateWheels();

		//get boostBar
		boostBar = GetComponentInChildren<RacerBoostbarFiller>();
	}

	private void CreateWheels()
	{
		// Inside the main menu no wheels are built, so wheels stays null and LateUpdate keeps
		// skipping.
		if(MainMenuManager.Instance != null)
			return;
	
		// set the array length of the Wheel object array
		wheels = new Wheel[wheelTransforms.Length];

		// build the wheels from fitting objects
		for(int i = 0; i < wheels.Length; ++i)
		{
			Wheel _w = new Wheel();
			_w.axis = wheelTransforms[i];
			// Each wheel axis must have the wheel mesh as child 0 and the ground anchor as child
			// 1.
			_w.obj = _w.axis.GetChild(0);
			_w.groundAnchor = _w.axis.GetChild(1);
			// Zeroing the anchor's local z keeps the ground ray in the axis's forward position.
			_w.groundAnchor.localPosition = new Vector3(_w.groundAnchor.localPosition.x, _w.groundAnchor.localPosition.y, 0);

			// this pivot is appended to the parent of the wheel object
			_w.pivot = new GameObject("Pivot").transform;
			// account the position of the pivot to the wheel
			_w.pivot.position = _w.obj.position;
			_w.pivot.rotation = _w.obj.rotation;
			// The pivot takes the mesh's place in the hierarchy, so suspension moves the pivot
			// while the mesh only spins about its own axis.
			_w.pivot.parent = _w.obj.parent;

			// reparent all variables to the pivot
			_w.obj.parent = _w.pivot;

			_w.springLength = 0.25f;
			_w.springHardness = 2f;

			wheels[i] = _w;
		}

		// build the steering wheel array
		steeringWheels = new Wheel[steeringWheelTransforms.Length];
		// Only steering transforms that match a built wheel axis are kept; index counts the
		// matches.
		int index = 0;
		foreach(Transform _st in steeringWheelTransforms)
			foreach(Wheel _w in wheels)
				if(_st == _w.axis)
				{
					steeringWheels[index] = _w;
					++index;
				}

		// Unmatched entries would leave null slots, so the array is shrunk to the matched count,
		// e.g. 3 listed and 2 matched gives length 2.
		if(index < steeringWheels.Length)
		{
			Wheel[] tempSteeringWheels = new Wheel[steeringWheels.Length];
			steeringWheels.CopyTo(tempSteeringWheels, 0);

			steeringWheels = new Wheel[index];

			for(int i = 0; i < index; ++i)
				steeringWheels[i] = tempSteeringWheels[i];

			if(Application.isEditor)
				Debug.LogWarning("In " + this.name + " has some steering wheels that are no wheels");
		}

		// lightweight versions of the kart have no dust particle prefab, so no brake wheels are built
		if(dustParticlePrefab == null)
		{
			// An empty array, not null, lets the brake and drift loops run with nothing to do.
			brakeWheels = new Wheel[0];
			return;
		}

		// build the brake and dust wheel array
		brakeWheels = new Wheel[brakeWheelTransforms.Length];
		index = 0;
		foreach(Transform _bt in brakeWheelTransforms)
			foreach(Wheel _w in wheels)
				if(_bt == _w.axis)
				{
					brakeWheels[index] = _w;
					++index;

					GameObject _go;

					// Dust is spawned at the wheel bottom lifted dustParticleHeight along the axis
					// up, and parented to the pivot so it follows the suspension.
					_go = (GameObject)Instantiate(dustParticlePrefab, _w.wheelBotPosition + _w.axis.up * dustParticleHeight, _w.axis.rotation);
					_go.transform.parent = _w.pivot;
					_w.dust = _go.GetComponentsInChildren<ParticleSystem>();
				}
	}

	// function wants to be greated to change the texture from the preloaded racermanager to enable sonocustomization from within the game
	public void SetMaterial(Material newMat)
	{
		foreach(Renderer r in allRenderers)
		{
			r.material = newMat;
		}
	}

	public void ActivateDeactivateObjects(RacerTypes type)
	{
		// Racer types not listed in the switch leave _curr null, and nothing is toggled.
		ActivateDeactivateObjectsForRacers _curr = null;
		switch(type)
		{
			case RacerTypes.boy: _curr = act_deact_boy; break;
			case RacerTypes.girl: _curr = act_deact_girl; break;
			case RacerTypes.migo: _curr = act_deact_migo; break;
			case RacerTypes.panda: _curr = act_deact_panda; break;
			case RacerTypes.princess: _curr = act_deact_princess; break;
			case RacerTypes.robot: _curr = act_deact_robot; break;
		}
		if(_curr == null) return;

		foreach(GameObject act in _curr.activate)
			act.SetActive(true);
		foreach(GameObject deact in _curr.deactivate)
			deact.SetActive(false);
	}
	
	// the linght bars on teh racers back hae to get coloes properly according to the users choice
	public void SetLightbarColor(Color color)
	{
		StartCoroutine(WaitForboostbarToBeFoundCo(color));
	}

	public IEnumerator WaitForboostbarToBeFoundCo(Color c)
	{
		// Waits a frame at a time until Init has found the boost bar, so a color set before Init
		// is still applied.
		while(boostBar == null)
		{
			yield return null;
		}
		boostBar.ChangeColor(c);
		foreach(ParticleSystem p in boostChargeBarLightEffect.GetComponentsInChildren<ParticleSystem>())
		{
			p.startColor = c;
		}
	}
	
	// startup of the gameobjects, tr needs to be cached in awake from here from its call before the start startsup
	protected override void Awake()
	{
		base.Awake();
		// cache the transform
		tr = transform;
		// set the collisionlayers
		wheelCollisionLayermask = Toolbox.GetLayerMask("road", "enviroment");
		soundManager = GetComponent<RacerSoundManager>();
	}

	// clamp the rotation to one circle ( -180° to 180°, instead of 0-360)
	private Vector3 ClampRotation(Vector3 _v)
	{
		if(_v.x >= 180)_v.x -= 360;
		if(_v.y >= 180)_v.y -= 360;
		if(_v.z >= 180)_v.z -= 360;
		return _v;
	}

	public void UpdateAnimations()
	{
		// set the parent position to the racer position
		tr.position = parentTr.position;

		// oldRotation is the prerotation
		if(_oldRotation==Vector3.zero)
			_oldRotation = parentTr.rotation.eulerAngles;
			
		// Off-camera karts still follow the racer's position but skip the rotation smoothing.
		if(!IsSeenByCamera) return;
		
		// get the rotation of the transform (cached)
		Vector3 _currentRotation = parentTr.rotation.eulerAngles;
		
		// clamp to one circle (SIDEWAYSISSUE)
		_oldRotation = ClampRotation(_oldRotation);
		_currentRotation = ClampRotation(_currentRotation);

		if(_lookBackwards)
			_currentRotation.y += extraRot;
			
		// calcute the new rotation value for each axis
		Vector3 _rot = _currentRotation - _oldRotation;
		// Only the sign of each axis change is kept; it is compared with the last direction to
		// spot a reversal.
		_rot = new Vector3(Mathf.Sign(_rot.x), Mathf.Sign(_rot.y), Mathf.Sign(_rot.z));
		
		// x-rotation
		if(_rotationVelocity.x != _rot.x)
		{
			_rotationVelocity = new Vector3(_rot.x, _rotationVelocity.y, _rotationVelocity.z);
			_currentRotation.x = _oldRotation.x;	
		}
		else
		{
			_currentRotation.x = Mathf.Lerp(_oldRotation.x, _currentRotation.x, Time.deltaTime * 10);
		}
		
		// y-rotation 
		if(_rotationVelocity.y != _rot.y)
		{
			_rotationVelocity = new Vector3(_rotationVelocity.x, _rot.y, _rotationVelocity.z);
			_currentRotation.y = _oldRotation.y;	
		}
		else
		{
			// Unwraps across the ±180 seam so the lerp takes the short way, e.g. -170 to 170
			// becomes 190 to 170.
			if (_currentRotation.y - _oldRotation.y > 180f) _oldRotation.y += 2f * 180f;
		    else if (_oldRotation.y - _currentRotation.y > 180f) _currentRotation.y += 2f * 180;
	
			_currentRotation.y = Mathf.Lerp(_oldRotation.y, _currentRotation.y, Time.deltaTime * 10f);
        }
		
		// z-rotation
		if(_rotationVelocity.z!=0 && _rotationVelocity.z!=_rot.z){
			_rotationVelocity = new Vector3(_rotationVelocity.x, _rotationVelocity.y, _rot.z);
					_currentRotation.z = _oldRotation.z;	
		}
		else
			_currentRotation.z = Mathf.Lerp(_oldRotation.z, _currentRotation.z, Time.deltaTime * 3);

		// apply rotation to transform
		tr.rotation = Quaternion.Euler(_currentRotation);
		// cache rotation of this unit
		_oldRotation = _currentRotation;
	}

	void LateUpdate()
	{
		if(!IsSeenByCamera) return;
		// IF CALCULATING BELOW THIS STEP, wheels and steeringwheels are assigned and the routine below carries out OTHERWISE IT NETURNS (no wheels was found)
		if(wheels == null || wheels[0] == null)
		{
			if(MainMenuManager.Instance != null) return;
			CreateWheels();
		}

		// calculate wheel positioning			// forAllWheels:		
		foreach(Wheel _w in wheels)
		{
			// calculate wheel position (_wheelUp must be a normalized vector!)
			_wheelUp = _w.axis.up;

			// Calculate the groundOffset Vector
			groundOffset = _w.axis.position - _w.groundAnchor.position;

			targetWheelPos = Vector3.zero;
	
			// If wheels are not grounded or falling, then keep the wheelmesh in place
			if(_wheelUp.y <= 0)
			{
				_w.grounded = false;
				// if the wheelaxis is bending of the kart is flipping (pointing its wheel above horizon
				targetWheelPos = _w.axis.position;
			}
			else if(Physics.Raycast((_w.axis.position - groundOffset) + _wheelUp * _w.springLength, -_wheelUp, out info, _w.springLength * 2f, wheelCollisionLayermask.value))
			{
				// wheel is on the ground
				_w.grounded = true;
				targetWheelPos = info.point + groundOffset;
				
			}
			else // kart is on the air
			{
				_w.grounded = false;
				targetWheelPos = _w.axis.position - (_wheelUp * _w.springLength);
				
			}

			// The wheel eases when it must move down or is airborne, but snaps up at once so it
			// never sinks into the ground.
			if ((_w.pivot.localPosition - _w.pivot.InverseTransformPoint(targetWheelPos)).y > 0 ||
			    !_w.grounded)
			{
				// smoother approach
				_w.pivot.position = Vector3.Lerp(_w.pivot.position, targetWheelPos, Time.deltaTime * _w.springHardness);
			}
			else
			{
				// instant towards
				_w.pivot.position = targetWheelPos;
			}

			// use directional easing for the wheel effect
			_w.obj.RotateAround(-_w.obj.right, currentSpeed * Time.deltaTime);
		}

		// calculate steering wheel positioning		// forAllSteeringWheels:
		foreach(Wheel _sw in steeringWheels)
		{
			localRotationEulers = _sw.pivot.localRotation.eulerAngles;
			
			// wrap the local y euler to -180..180
			if(localRotationEulers.y > 180f)
				localRotationEulers.y -= 360f;
			// Steering eases toward 30 degrees times the input, so an input of -1..1 gives -30..30
			// degrees.
			localRotationEulers.y = Mathf.Lerp(localRotationEulers.y, 30f * currentHorizontalInput, Time.deltaTime * 5);

			// A NaN rotation is logged and not applied so the pivot is not corrupted.
			if(float.IsNaN(Quaternion.Euler(localRotationEulers).x))
			{
				Debug.LogError("Wheel Quaternion is NaN!");
				Debug.LogError("current Horizontal Input: " + currentHorizontalInput);
				Debug.LogError("Local Rotation Eulers: " + localRotationEulers.ToString());
				Debug.LogError("Original Rotation: " + _sw.pivot.rotation.ToString());
				Debug.LogError("Parent Rotation: " + _sw.axis.rotation.ToString());
			}
			else
			{
				_sw.pivot.localRotation = Quaternion.Euler(localRotationEulers);
			}
		}
	}

	// colors can be clamped between 0 and 1, the bargraph using 0,3 each between...
	public void updateBoostChargebar(float currentLoading)
	{
		boostBar.SetFilling(currentLoading);
	}

	// draws skidmarks and plays the drift sound
	public void playDriftEffects()
	{
		oneWheelIsOnGround = false;
		// oneWheelIsOnGround is set by DrawSkidmark for any grounded brake wheel and decides
		// whether the sound plays.
		foreach(Wheel _w in brakeWheels)
			DrawSkidmark(_w);

		// play the drift sound depending of the wheels, if not drifting anymore stop the loop
		if(oneWheelIsOnGround)
			soundManager.PlayDriftSound();
		else
			soundManager.StopDriftSound();
	}

	// draw a skidmark depending of the wheel grounded or not
	private void DrawSkidmark(Wheel wheel)
	{
		if(wheel.grounded)
		{
			oneWheelIsOnGround = true;
			// Lifted 0.1 above the wheel bottom so the trail does not sink into the road.
			skidmarkPos = wheel.wheelBotPosition + Vector3.up * 0.1f;
			if(canDrawSkidmarks)
			{
				// One trail per wheel is created while grounded and kept until the wheel lifts or
				// drawing stops.
				if(wheel.skidMark == null)
				{
					wheel.skidMark = Instantiate(skidmarkRenderer, skidmarkPos, Quaternion.identity) as GameObject;
					wheel.skidMark.SetActive(true);
					wheel.skidMark.transform.SetParent(wheel.pivot);
				}
				wheel.skidMark.transform.up = Vector3.up;
			}
		}
		else
		{
			StopSkidmark(wheel);
			// Dust is only enabled by playBrakeEffects; an airborne wheel always turns it off
			// here.
			for (int d = 0; d < wheel.dust.Length; ++d)
			{
				ParticleSystem.EmissionModule _e = wheel.dust[d].emission;
				_e.enabled = false;
			}
		}
	}
	
	// if one wheel isn't grounded, the skidmark gets stopped and its cached object is restored
	private void StopSkidmark(Wheel wheel)
	{
		if(wheel.skidMark != null)
		{
			if(oldSkidmarks == null)
				oldSkidmarks = new GameObject("Old Skidmarks").transform;
			// Moved under a shared root so the trail stays in the world after the kart leaves,
			// then removed after 5 seconds.
			wheel.skidMark.transform.parent = oldSkidmarks;
			wheel.skidMark.GetComponent<PigeonCoopToolkit.Effects.Trails.Trail>().Emit = false;
			Destroy(wheel.skidMark, 5f);
			wheel.skidMark = null;
		}
	}

	// stops sound outside of the routine playDriftEffects()
	public void stopDriftEffects()
	{
		soundManager.StopDriftSound();
		foreach(Wheel _w in brakeWheels)
		{
			StopSkidmark(_w);
			for (int d = 0; d < _w.dust.Length; ++d)
			{
				ParticleSystem.EmissionModule _e = _w.dust[d].emission;
				_e.enabled = false;
			}
		}
	}

	// callable routinte for start break animation and sound
	public void playBrakeEffects()
	{
		oneWheelIsOnGround = false;
		foreach(Wheel _w in brakeWheels)
		{
			DrawSkidmark(_w);
			// tunnelboost lift for dust (used only in Tunnel)
			if(_w.grounded)
			{
				for (int d = 0; d < _w.dust.Length; ++d)
				{
					ParticleSystem.EmissionModule _e = _w.dust[d].emission;
					_e.enabled = true;
				}
			}
		}

		// start or stop the brake sound dependand on the kart situation (on ground/on air)
		if(oneWheelIsOnGround)
			soundManager.PlayBrakeSound();
		else
			soundManager.StopBrakeSound();
		
	}
	
	// stops emmitions from dust, the brakening ends
	public void stopBrakeEffects()
	{
		soundManager.StopBrakeSound();
		foreach(Wheel _w in brakeWheels)
		{
			StopSkidmark(_w);
			for (int d = 0; d < _w.dust.Length; ++d)
			{
				ParticleSystem.EmissionModule _e = _w.dust[d].emission;
				_e.enabled = false;
			}
		}
	}
	
	// easing value for void Update()
	public void rotateWheels(float speed)
	{
		currentSpeed = speed;
	}

	// easing value for LateUpdate
	public void steerWheels(float horizontalInput)
	{
		currentHorizontalInput = horizontalInput;
	}

	// toggles drawing of skidmarks on and off
	public void AllowDrawingSkidmarks()
	{
		canDrawSkidmarks = true;
	}
	public void ForbidDrawingSkidmarks()
	{
		canDrawSkidmarks = false;
		if(brakeWheels!=null)
		foreach(Wheel _w in brakeWheels)
		{
			StopSkidmark(_w);
		}
	}

	// tunnel boost effect (flickering model texture)
	public void StartFlickering()
	{
		if(!isFlickering)
		{
			StartCoroutine(flicker());
		}
	}
	public void EndFlickering()
	{
		isFlickering = false;
	}
	private IEnumerator flicker()
	{
		isFlickering = true;
		float currentTime = 0;
		List<Renderer> rend = new List<Renderer>();
		// get the renderers from the kartMesh
		foreach(Renderer r in kartMesh.GetComponentsInChildren<Renderer>())
		{
			if(r.enabled)
			{
				rend.Add(r);
			}
		}
		foreach(Renderer r in driverMesh.GetComponentsInChildren<Renderer>())
		{
			if(r.enabled)
			{
				rend.Add(r);
			}
		}
		while(isFlickering)
		{
			currentTime += Time.deltaTime;
			foreach(Renderer r in rend)
			{
				// A shield keeps every renderer on, so the kart does not blink while shielded.
				r.enabled = !r.enabled || hasShield;
			}
			yield return new WaitForSeconds(.05f);
		}
		// Only renderers enabled at the start are collected and restored, so hidden parts stay
		// hidden.
		foreach(Renderer r in rend)
		{
			r.enabled = true;
		}
	}

	public void ActivateShield()
	{
		hasShield = true;
		shield.SetActive(true);
	}
	public void DeactivateShield()
	{
		hasShield = false;
		shield.SetActive(false);
	}

	// item bearing bosst effect (red  flames from back wheels
	public void StartFire()
	{
		foreach(ParticleSystem p in fireEffect.GetComponentsInChildren<ParticleSystem>())
		{
			var emission = p.emission;
			emission.enabled = true;
		}
	}
	public void EndFire()
	{
		foreach(ParticleSystem p in fireEffect.GetComponentsInChildren<ParticleSystem>())
		{
			var emission = p.emission;
			emission.enabled = false;
		}
	}

	// boost bar gets turned off (used when hit by trees mainly)
	public void StartSlowdown()
	{
		foreach(ParticleSystem p in boostChargeBarLightEffect.GetComponentsInChildren<ParticleSystem>())
		{
			var emission = p.emission;
			emission.enabled = false;
		}
		boostBar.ToggleActive(false);
	}
	public void EndSlowdown()
	{
		foreach(ParticleSystem p in boostChargeBarLightEffect.GetComponentsInChildren<ParticleSystem>())
		{
			var emission = p.emission;
			emission.enabled = true;
		}
		boostBar.ToggleActive(true);
	}
	
	// needed to determine the offset of the drift stages on the lightbar
	public void setDriftDirection(int value)
	{
		// will not be overridden for the first time or for same direction
		if(driftDirection != 0 && value != 0)
			return;

		// clamp to -1..1
		driftDirection = Mathf.Clamp(value, -1, 1);
	}

	// jump routine to plad the jump animation directly attached to the kart, not as propagation of the (currently nonexisting) engine (?)
	public void jump()
	{
		if(!useJumpAnimationsByCode)
			return;

		// A new jump restarts from the ground instead of stacking two offsets.
		if(jumpCo!=null)
			StopCoroutine(jumpCo);

		jumpCo = StartCoroutine(JumpCo(0.5f, 3.5f));
	}

	// lifts the kart up to the max height and lowers it again
	private IEnumerator JumpCo(float jumpMaxHeight, float jumpSpeed)
	{
		float jumpHeight = 0f;
		bool jumpsUp = true;
		// Height rises to just above jumpMaxHeight, then falls until below 0; with 0.5 and 3.5
		// that takes about 0.3 seconds.
		while(jumpHeight >= 0f)
		{
			if(jumpsUp)
			{
				jumpHeight += Time.deltaTime * jumpSpeed;
				if(jumpHeight > jumpMaxHeight)
					jumpsUp = false;
			}
			else
			{
				jumpHeight -= Time.deltaTime * jumpSpeed;
			}
			// Added on top of the position set in UpdateAnimations this frame, so the offset is
			// not cumulative.
			tr.position = new Vector3(tr.position.x, tr.position.y + jumpHeight, tr.position.z);
			yield return null;
		}
	}
	
	// rotateAround with up as rotate axis
	public void Spin(int spinCount, float duration)
	{
		if(useRotationAnimationsByCode)
		StartCoroutine(rotate(spinCount, duration));
	}
	private IEnumerator rotate(int spinCount, float duration)
	{
		float finalSpinDegree = 360 * spinCount;
		float currentSpin = 0;
		float currentTime = 0;
		// starts the currentSpinCount
		++currentSpinCount;
		while(currentTime<duration)
		{
			currentTime += Time.deltaTime;
			float newSpin = Mathf.Lerp(0f, finalSpinDegree, currentTime / duration);
			// Only the step since the last frame is rotated, so the total lands on spinCount full
			// turns.
			transform.RotateAround(transform.position, transform.up, newSpin - currentSpin);
			currentSpin = newSpin;
			yield return 0;
		}
		// ends the currentSpinCount
		--currentSpinCount;
		// reset local rotation to apply normal kart movement
		transform.localRotation = parentTr.localRotation;
	}

	// scales the kart away and deactivates it
	public void ScaleAway()
	{
		StartCoroutine(ScaleAwayCo());
	}
	private IEnumerator ScaleAwayCo()
	{
		float _t = 0;
		float _dur = .2f;
		Vector3 startScale = transform.localScale;
		while(_t<_dur)
		{
			yield return null;
			_t += Time.deltaTime;
			transform.localScale = Vector3.Lerp(startScale, Vector3.zero, _t / _dur);
		}
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets a flag that UpdateAnimations reads; extraRot ramps to 180 over 3 seconds and stays
	/// there.
	/// </summary>
	public void RotateBackwards()
	{
		_lookBackwards = true;
		StartCoroutine(LerpRotCo());
	}
	private IEnumerator LerpRotCo()
	{
		float _t = 0;
		float _dur = 3;
		while(_t < _dur)
		{
			yield return null;
			_t += Time.deltaTime;
			extraRot = Mathf.Lerp(0f, 180f, _t / _dur);
		}
		extraRot = 180f;
	}

	class Wheel
	{
		// the pivot object is a helper node which holds the transform of the wheeltransform references
		public Transform pivot;
		public Transform obj;
		public Transform axis;
		public Transform groundAnchor;
		public float springLength;
		public float springHardness;
		public bool grounded;
		/// <summary>
		/// Ground anchor position shifted by the pivot's offset from the axis, i.e. the bottom of
		/// the suspended wheel.
		/// </summary>
		public Vector3 wheelBotPosition{get{return (pivot.position + groundAnchor.position) - axis.position;}}
		public GameObject skidMark;
		// is assigned and valid only if dustparticleprefab is not null (as it is not on lightweight versions)
		public ParticleSystem[] dust;
	}
}
