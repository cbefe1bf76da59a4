/*
 * Drives one kart in a race. It reads a RacerController each physics step for steering, braking,
 * drifting, item use and the personal boost. It turns hits, pickups, water, oil, paint, shields
 * and recovery into timed effects on the RacerVehicle and its animation managers. Most state
 * changes are not applied directly: they are sent as States codes through ChangeState to the
 * RacerPlayer, and InterpretRPC maps a received code back to its handler. Only the owning instance
 * reads input, runs timers and applies physics effects; other instances mostly replay animations
 * and flags. Init must run first, because Update and FixedUpdate do nothing until it sets
 * initFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Racer : MonoBehaviour
{
		
    
    /// <summary>
    /// Created in Init only for local players or debug AI screens and null otherwise, so every HUD
    /// call here checks it first.
    /// </summary>
    private IngameHUDHandler personalHUD;
	[SerializeField] private GameObject hudPrefab;
	[SerializeField] private GameObject cameraPrefab;
	public Action onGotItem;
	public Action onBoostFull;
	public Action onCoinCollected;
	public Action onItemUsed;
	public Action onBoostFinished;
	public Action onRoundFinished;
    public Action onRaceFinished;
	public Action onDriftStarted;
	public Action onDriftEnded;
	public Action onMovingBackwards;
	public Action onMovingForward;
	public Action onEnemyHit;
	public Action onUseRekuperationBoost;
	[SerializeField]
    
    private float maxRecubationBoostTime = 1.75f;
	[SerializeField] private float slowTimeAfterStrongHit = 1.5f;
	[SerializeField] private float slowTimeAfterWeakHit = 0.5f;
	[SerializeField] private float coinBoostBonus = 0.1f;
	/// <summary>
	/// Seconds of drifting or braking needed to fill an empty bar. FixedUpdate adds 1/this per
	/// second, which is 0.1 per second with the default of 10.
	/// </summary>
	[SerializeField] private float secondsUntilBoostFilledByDrifting = 10f;
	/// <summary>
	/// Smallest charge that lets the personal boost fire. Below 0.1 the boost input is ignored.
	/// </summary>
	[SerializeField] private float minBoostLoadNeeded = 0.1f;
	/// <summary>
	/// The kart counts as backwards when the track tangent, seen in the kart's local space, has z
	/// below minus this value. For a unit tangent, 0.2 means the kart faces more than about 101
	/// degrees away from the track direction.
	/// </summary>
	[SerializeField] [Range(0f, 1f)] private float blackwardDrivingThreshold = 0.2f;

	public delegate void OnRecoverCallback();
	public event OnRecoverCallback OnRecover;

	public static Racer mainRacer = null;
	private Vector3 lastPosition = Vector3.zero;

	/// <summary>
	/// Last detected travel direction relative to the track; only UpdateTrackOrientation changes
	/// it.
	/// </summary>
	private bool forward = true;

	private RacerPlayer _player;
	public RacerPlayer player { get { return _player; } }

	private RacerController controller;
	private RacerVehicle vehicle;
	[HideInInspector]
	public PickUpItem item;
	[HideInInspector]
	public ItemType lastItemType;

	private GameObject racerVisual;
	private RacerAnimationManager_Kart animationManager;
	public RacerAnimationManager_Kart AnimationManager { get { return animationManager; } }
	private RacerAnimationManager_Character charAnimationManager;
	private RacerSoundManager soundmanager;
	/// <summary>
	/// Holds the kart manager and the character manager, filled in Init. Most effects are sent to
	/// every entry, while kart-only calls such as Spin, shields and slowdown go to animationManager
	/// directly.
	/// </summary>
	private List<RacerAnimationManager> animationManagers = new List<RacerAnimationManager>();

	public GameObject RacerVisual { get { return racerVisual; } }
	public static RacerVehicle playerVehicle;

	[HideInInspector] public bool isPlayer;
	/// <summary>
	/// Reads from the RacerPlayer, so it is valid only after Init has assigned _player.
	/// </summary>
	public bool isOwner { get { return _player.isOwner; } }

	private Transform _tr;
	/// <summary>
	/// Caches transform on first access. Some methods read _tr directly and rely on Tr having been
	/// read before, which Update and FixedUpdate both do.
	/// </summary>
	public Transform Tr
	{
		get
		{
			if (_tr == null) {
				_tr = this.transform;
			}
			return _tr;
		}
	}

	/// <summary>
	/// Number of Boost coroutines currently running. IsBoosting is true while any of them runs, and
	/// endBoost is sent only when the last one finishes.
	/// </summary>
	private int boostStacks;

	/// <summary>
	/// Number of water volumes the kart is inside at once, so leaving one of several overlapping
	/// volumes does not end the water effect.
	/// </summary>
	[HideInInspector] public int InWaterCount;

	public bool CanMove { get { return vehicle.canMove; } }
	public bool IsBoosting { get { return boostStacks > 0; } }
	public bool HasGrip { get { return vehicle.hasGrip; } }
	public bool IsInAir { get { return vehicle == null ? false : vehicle.isInAir; } }
	private bool _isInvincible;
	/// <summary>
	/// The owner derives invincibility from its stack counters. Other instances only know the flag
	/// set when startInvincible and endInvincible states arrive.
	/// </summary>
	public bool IsInvincible 
	{ 
		get 
		{
			if (isOwner) {
				return invincibleStacks > 0 || invincibleUntimedStacks > 0;
			} else {
				return _isInvincible;
			}
		}
	}

	public Vector3 Position { get { return Tr.position; } }
	public Vector3 velocity { get { return vehicle.Velocity; } }
	public float MaxSpeed { get { return vehicle.CurrentMaxSpeed; } }
	public bool isBreaking { get { return controller!=null? controller.getBrake() : false; } }

	[HideInInspector] public bool finishedRace;
	public bool FinishedRace { get { return finishedRace; } }
	private int ranking;
	[HideInInspector]
	public int Ranking { get { return ranking; } }

	[HideInInspector] public Transform frontItemAnchor;
	[HideInInspector] public Transform backItemAnchor;
	public Transform HandTransform { get { return charAnimationManager.ItemHandSocket; } }

	/// <summary>
	/// Write-only. Assigning a level item builds the inventory item for its type through
	/// ItemFactory, links it back to the level item, then runs the same path as a received getItem
	/// state.
	/// </summary>
	public LevelItemBase itemBase
	{
		set
		{
			item = ItemFactory.GetInventoryItem(value.itemType, this);
			item.itemBase = value;
			GetItem(value.itemType);
		}
	}
    public float CurrentCoins { get { return currentCoins; } }
	private int currentCoins;

	public bool BoostIsCharged
	{
		get
		{
				return currentBoostLoading >= 1f;
		}
	}
	/// <summary>
	/// Stored in the RacerPlayer's boost fill state so the charge is shared over the network.
	/// Writes on non-owners are dropped, so only the owner can change it.
	/// </summary>
	private float currentBoostLoading
	{
		get
		{
			return player.boostFillState;
		}
        set
		{
			if (!isOwner) {
				return;
			}
			player.NetworkboostFillState = value;
		}
	}

	public float CurrentBoostLoading
	{
		get
		{
				return currentBoostLoading;
		}
	}

	/// <summary>
	/// True while LoseBoostCo drains the charge, so the stop-boost input cancels boosts only while
	/// a personal boost is running.
	/// </summary>
	private bool usesPersonalBoost;
	private float distanceSinceRaceStart;
	public float DistanceSinceRaceStart { get { return distanceSinceRaceStart; } }

	private GameObject debugCube;

	private bool initFinished;

	/// <summary>
	/// Static, so it is shared by all racers. Each AI racer that gets a debug splitscreen view
	/// takes the next index, until the count set in the race setup is reached.
	/// </summary>
	private static int debug_aiScreenID;

    /// <summary>
    /// Unsubscribes the HUD from the direction events before destroying it. It then destroys the
    /// camera and the kart visual, which is the object animationManager sits on, so none of them
    /// outlive the racer.
    /// </summary>
    private void OnDestroy()
    {
		if (personalHUD != null)
		{
			onMovingBackwards -= personalHUD.ShowBackwardsSign;
			onMovingForward -= personalHUD.HideBackwardsSign;
			Destroy(personalHUD.gameObject);
		}

		if (cam != null)
		{
			Destroy(cam.gameObject);
		}

		if (animationManager != null)
		{
			Destroy(animationManager.gameObject);
		}

		RacerFactory.RemoveRacerValues(this);
    }

    /// <summary>
    /// Registers this racer with RacerFactory and gives non-owners a cube primitive with its
    /// collider removed. After one frame it copies ownership to the vehicle and adds the racer to
    /// every HUD.
    /// </summary>
    private IEnumerator Start()
	{
		RacerFactory.SetRacerValues(this);

		if (!isOwner) {
			debugCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			Destroy(debugCube.GetComponent<Collider>());
		}

		yield return null;

		vehicle.isOwner = isOwner;
		IngameHUDHandler.AddRacerForAll(this);
	}

	/// <summary>
	/// Builds the visuals, wires the animation and sound managers into the vehicle, and subscribes
	/// to bounce events. For a local player or a debug AI screen it also spawns a camera and HUD
	/// and binds a gamepad.
	/// </summary>
	public void Init(RacerVisualSetup visualSetup, RacerPlayer player)
	{
		initFinished = true;

		if (WK_NetworkInfo.isNetworkGame) {
			// Network games start with a kinematic body; StartRaceAnim turns physics back on when
			// the race starts.
			GetComponent<Rigidbody>().isKinematic = true;
		}

		racerVisual = RacerFactory.instance.GetNewRacerVisuals(visualSetup);
	
		if (vehicle == null) {
			vehicle = GetComponent<RacerVehicle>();
		}
		animationManager = racerVisual.GetComponent<RacerAnimationManager_Kart>();
		animationManager.parentTr = this.transform;
		animationManager.racer = this;
		// The character animator is taken from the first child of the kart's seatCenter, so that
		// child must exist and carry the component.
		charAnimationManager = animationManager.seatCenter.transform.GetChild(0).GetComponent<RacerAnimationManager_Character>();
		charAnimationManager.racer = this;
		vehicle.SetAnimationManager(animationManager, charAnimationManager);
		soundmanager = racerVisual.GetComponent<RacerSoundManager>();
		vehicle.SetSoundManager(soundmanager);
		animationManagers.Add(animationManager);
		animationManagers.Add(charAnimationManager);
	
		// When the graphics setup disables skidmarks they are forbidden for every racer. Otherwise
		// they are explicitly allowed only for players, and AI karts keep the manager's default.
		if (!GraphicsSetup.instance.UseSkidmarks)
		{
			animationManager.ForbidDrawingSkidmarks();
		}
		else if(isPlayer)
		{
			animationManager.AllowDrawingSkidmarks();
		}

		racerVisual.name = player.PlayerName + " Visuals";
		this.name = player.PlayerName + " Physics Component";

		_player = player;
		// Owned AI racers get their rubber-banding profile. This cast needs an AI controller to be
		// set through SetController before Init runs.
		if (isOwner && !player.isPlayerControlled) {
			((RacerControllerAIBase)controller).setRubberbandingType(player.AiRacerType);
		}

		vehicle.onWallBounce += OnBounce;
		vehicle.onRacerBounce += OnBounce;

		// A camera and HUD are made for local players, and also for AI racers while the static
		// debug counter is below the configured debug splitscreen count.
		if (player.isLocalPlayer || debug_aiScreenID < RaceManager.instance.raceSetupVO._debug_aiSplitscreenCount) 
        {
    		cam = Instantiate(cameraPrefab).GetComponent<RacerFollowCam>();
			personalHUD = Instantiate(hudPrefab).GetComponent<IngameHUDHandler>();
		
			if (controller != null) {
				((RacerControllerUserInput)controller).racerType = visualSetup.racerType;
			} else {
				Debug.LogError("MAAAAN, alles falschrum");
			}

			// Players use their local ID. Debug AI screens are numbered after the human
			// splitscreen slots: with 2 splitscreen players the first debug AI gets 2 and the next
			// gets 3.
			int playerID = isPlayer ? player.localPlayerID : RaceManager.instance.raceSetupVO.splitscreenPlayerCount + debug_aiScreenID++;

			SetupPersonalHUD(playerID);

			cam.ConfigureSplitscreen(playerID, false, false);
			cam.SetTarget(this);

			if (player.isLocalPlayer) {
				RacerControllerUserInput userController = controller as RacerControllerUserInput;
				userController.SetHUDController(personalHUD);

				// In splitscreen with fewer than two gamepads, no gamepad is bound here and Init
				// ends early.
				if (WK_NetworkInfo.isSplitscreenGame && GamepadPlayerMapper.GamepadCount < 2) {
					return;
				}

				TR_Menu_PlayerActionSet inMenuActionSet = new TR_Menu_PlayerActionSet();

				TR_Racer_PlayerActionSet actionSet = new TR_Racer_PlayerActionSet();
				var playerGamepad = GetNecessaryGamepad(actionSet);
				inMenuActionSet.Device = playerGamepad.Gamepad;
				MapToActions(playerGamepad, inMenuActionSet);

				userController.SetPlayerGamePad(playerGamepad, actionSet, inMenuActionSet);
			}
		}
	}

	

	/// <summary>
	/// Links the HUD to this racer and its screen ID and connects the backwards sign to the
	/// direction events; OnDestroy removes these subscriptions.
	/// </summary>
	private void SetupPersonalHUD(int _id)
	{
		personalHUD.SetTarget(this, _id);
		onMovingBackwards += personalHUD.ShowBackwardsSign;
		onMovingForward += personalHUD.HideBackwardsSign;
    }

	/// <summary>
	/// On Android TV outside splitscreen, the currently active gamepad is used. In every other case
	/// the pad is chosen by the player's controller ID in splitscreen, or by the local player ID.
	/// </summary>
	private GamepadPlayerMapper.PlayerGamePad GetNecessaryGamepad(TR_Racer_PlayerActionSet actionSet)
	{
		if (Ralrenix.CommonUtils.isAndroidTv()) {
			return WK_NetworkInfo.isSplitscreenGame ? WonderSingleton<GamepadPlayerMapper>.Instance.GetPlayerGamepad(player.ControllerID, actionSet) : WonderSingleton<GamepadPlayerMapper>.Instance.GetPlayerForCurrentActiveGamepad(actionSet);
		} else {
			return WK_NetworkInfo.isSplitscreenGame ? WonderSingleton<GamepadPlayerMapper>.Instance.GetPlayerGamepad(player.ControllerID, actionSet) : WonderSingleton<GamepadPlayerMapper>.Instance.GetPlayerGamepad(player.localPlayerID, actionSet);
		}
	}

	/// <summary>
	/// Only the menu action set is mapped; the gamepad argument is not read.
	/// </summary>
	private void MapToActions(GamepadPlayerMapper.PlayerGamePad playerGamepad, TR_Menu_PlayerActionSet actionSet)
	{
		TR_Menu_ActionMapper.MapActionsMenu(actionSet);
	}

	/// <summary>
	/// Hands the callback to the camera's start rotation. Racers without a camera invoke it at
	/// once, so the caller is not left waiting on them.
	/// </summary>
	public void RotateCameraForStart(Action callback)
	{
		if (cam != null) {
			cam.RotateCameraForStartLocal(callback);
		} else
		{
			callback.Invoke();
		}
	}

	/// <summary>
	/// Runs on every instance, owner or not, so visuals, wheels and the boost bar follow the synced
	/// state each frame.
	/// </summary>
	void Update()
	{
		if (!initFinished) return;

		animationManager.UpdateAnimations();
        
		vehicle.UpdateCarStates();
		vehicle.UpdateWheelPositions();
		vehicle.UpdateCharacterAnimations();
		animationManager.updateBoostChargebar(currentBoostLoading);
        UpdateTrackOrientation();

		// The last racer in a knockout race regains 0.25 charge per second, so an empty bar fills
		// in 4 seconds.
		if (lastPlayerInKORace) {
			ChargeBoost(Time.deltaTime * 0.25f);
		}
	}

	/// <summary>
	/// Only the owner reads input and drives the vehicle. While autopilot runs, input is skipped
	/// entirely.
	/// </summary>
	void FixedUpdate()
	{
		if (!initFinished) return;

		if (controller == null) {
			return;
		}

		if (!isOwner) {
			return;
		}

		if (isInAutopilot) {
			return;
		}

		steeringDir = controller.getSteeringDirection();
		brake = controller.getBrake();

		driftDirection = controller.getDriftDirection();

		vehicle.UpdateDriving(steeringDir, brake);

		// Count distance driven during race
		if (lastPosition != Tr.position) {
			// Summed every physics step from any change of position, so teleports such as recovery
			// add their jump to the total.
			distanceSinceRaceStart += (lastPosition - Tr.position).magnitude;
			lastPosition = Tr.position;
		}

		// Unblock drifting, if controller says so, or if drifting pad was let go
		if (!CanMove && !_isDriftBlocked)
		{
			// While the vehicle can't move, drifting is blocked. It stays blocked until the drift
			// input is released, so a held button does not start a drift the moment movement
			// returns; AI racers are unblocked as soon as they can move.
			_isDriftBlocked = true;
		}
		else if (driftDirection == 0 || (!isPlayer && CanMove)) {
			_isDriftBlocked = false;
		}

		if (controller.getDriftPress())
		{
			foreach (var manager in animationManagers){
				manager.wantingToDrift();
			}
		}

		//Begin or stop drifting
		if (driftDirection != 0 && !_isDriftBlocked)
		{
			// Switching drift sides without releasing the input first sends an end to the current
			// drift.
			if (prevDriftDirection != 0 && prevDriftDirection != driftDirection) {
				ChangeState(States.endDrifting, true);
			}

			if (!vehicle.isDrifting)
			{
				// Sends the int overload, so InterpretRPC reads the direction from intTemp.
				ChangeState(States.startDrifting, driftDirection, true);
				prevDriftDirection = driftDirection;
			}
		}
		else if (vehicle.isDrifting)
		{
			ChangeState(States.endDrifting, true);
			prevDriftDirection = 0;
		}
		if (vehicle.isDrifting || (vehicle.isBraking))
		{
			// Drifting or braking adds 1/secondsUntilBoostFilledByDrifting per second. With 10 s
			// that is 0.1 per second, so 3 s of drifting adds 0.3.
			ChargeBoost((1f / secondsUntilBoostFilledByDrifting) * Time.deltaTime);
		}

        //Use Items
        if (controller.getUseItem(item, out useItemForward) && item != null && item.canBeUsed())
        {
			if (item != null && item.itemBase != null) {
				// Packs animation and direction into one int as (animation + 1) × (+1 forward or
				// −1 backward). Animation 0 thrown backwards sends −1, and animation 2 forwards
				// sends 3; the +1 keeps animation 0 signed. InterpretRPC reverses this.
				ChangeState(States.playItemAnimation, ((int)(useItemForward ? item.itemBase.forwardsAnim : item.itemBase.backwardsAnim) + 1) * (useItemForward ? 1 : -1), true);
			}
			StartCoroutine(useItemCo());
        }
        //Personal Boost
        if (controller.getUsePersonalBoost() && currentBoostLoading >= minBoostLoadNeeded && !isInSlowdown)
        {
			// Returns from FixedUpdate altogether, so the stop-boost and recovery checks below are
			// skipped for this step.
			if (!vehicle.canMove) {
				return;
			}

			if (onUseRekuperationBoost != null) {
				onUseRekuperationBoost();
			}
			// Boost length and drain time are the same value, so the bar empties as the boost
			// ends: a 0.4 charge gives 0.4 × 1.75 = 0.7 s for both.
			ChangeState(States.startBoost, currentBoostLoading * maxRecubationBoostTime, true);
			ChangeState(States.loseBoost, currentBoostLoading * maxRecubationBoostTime, false);
        }

		if (controller.getStopPersonalBoost() && usesPersonalBoost) {
			ChangeState(States.stopAllBoosts, true);
		}

		// Recover from falling off the map
		if (controller.getRecover()) {
			Recover();
		}

		// A kart tilted more than 100 degrees from world up, i.e. on its side or upside down,
		// recovers automatically.
		if (Vector3.Angle(Vector3.up, Tr.up) > 100) {
			Recover();
		}
	}

	/// <summary>
	/// Asks the player to use the item and waits 0.1 s before checking item.loads. If the item is
	/// spent it sends loseItem, then refreshes the HUD.
	/// </summary>
	private IEnumerator useItemCo()
	{
		player.AskForItemUse(useItemForward);
		yield return new WaitForSeconds(0.1f);
		if (item.loads <= 0) {
			ChangeState(States.loseItem);
		}
		UpdateHUD();
	}

	public void SetRefferences()
	{
		vehicle = GetComponent<RacerVehicle>();
	}

	public void SetController(RacerController controller)
	{
		this.controller = controller;
	}

	public void StartVehicle()
	{
		vehicle.canMove = true;
	}

	public void StopVehicle()
	{
		vehicle.canMove = false;
	}

	public void MuteRacer(bool muteRacer) {
		soundmanager.MuteAudio(muteRacer);
		foreach (var manager in animationManagers)
		{
			manager.MuteAudio(muteRacer);
		}
	}

    /// <summary>
    /// While a pickup request is pending, further calls return false. The pending flag clears when
    /// GetItem runs or after 5 seconds in WaitForItemCo. It returns true only when a new item was
    /// requested, i.e. the racer held no item with loads left.
    /// </summary>
    public bool TryingToPickUpItem()
	{
		if (finishedRace) return false;

		if (tryingToPickUpItem) {
			return false;
		}
		tryingToPickUpItem = true;

		StartCoroutine(WaitForItemCo());

		foreach (var manager in animationManagers)
		{
			manager.itemPickedUp();
		}
        
		if (item == null || item.loads <= 0) {
            player.AskForItem();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears the pending flag after at most 5 seconds, or earlier once GetItem has cleared it, so
	/// pickups can't stay blocked.
	/// </summary>
	private IEnumerator WaitForItemCo() {
		float t = 0f;
		while(t < 5 && tryingToPickUpItem) {
			yield return null;
			t += Time.deltaTime;
		}
		tryingToPickUpItem = false;
	}

	/// <summary>
	/// Replaces the current item only when there is none or it has no loads left. getItem is sent
	/// without authority, with the item type as its int.
	/// </summary>
	public bool RequestSpecificItem(PickUpItem newItem)
	{
		if (item == null || item.loads <= 0)
		{
			item = newItem;
			item.GetItem(player);
			if (item != null) {
				ChangeState(States.getItem, (int)item.type, false);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Ends the pending pickup, remembers the type for later use animations, and updates the HUD
	/// only on the owner.
	/// </summary>
	private void GetItem(ItemType type)
	{
		tryingToPickUpItem = false;

		lastItemType = type;
		foreach (var manager in animationManagers)
		{
			manager.GetNewItem(lastItemType);
		}

		if (onGotItem != null) onGotItem();

		if(isOwner)
		{
			UpdateHUD();
		}
	}

	private void LoseItem()
	{
		foreach (var manager in animationManagers)
		{
			manager.LoseItem();
		}
	}

	private void UseItem(bool forward, RacerAnimationManager.AnimationType type)
	{
		foreach (var manager in animationManagers)
		{
			manager.useItem(lastItemType, type, forward);
		}
		if (onItemUsed != null) onItemUsed();
	}

	public float GetCurrentSpeed()
	{
		return vehicle.CurrentSpeed;
	}

	/// <summary>
	/// Needs item to be set whenever a HUD exists. Zero loads clears the HUD slot; otherwise the
	/// HUD shows item.type.
	/// </summary>
	public void UpdateHUD()
    {
		if (personalHUD != null)
		{
			if (item.loads == 0)
			{
				personalHUD.LoseItem();
			}
			else
			{
				personalHUD.GetNewItem(item.type);
			}
		}
	}

	/// <summary>
	/// Strength is 1 plus the value, e.g. 0.15 gives 1.15 and 0 leaves it at 1.
	/// </summary>
	public void applyRubberbandingEffect(float value)
	{
		vehicle.rubberBandingStrength = 1f + value;
	}

	public void setToMaxVelocity() {
        vehicle.SetVelocity(MaxSpeed);
	}

	public bool HasItem() {
		return item != null && item.loads > 0;
	}

	public void Jump(){
		vehicle.Jump();
	}

    public bool IsMovingForward
	{
		get
		{
			return forward;
		}
	}
	/// <summary>
	/// Projects the track's recover tangent into kart space; a local z below minus the threshold
	/// means the kart faces against the track. Each event fires once per change, and forward turns
	/// false only when something listens to onMovingBackwards.
	/// </summary>
	void UpdateTrackOrientation()
	{
		if (Tr.InverseTransformDirection(TrackManager.instance.GetRecoverTangent(this)).z < -blackwardDrivingThreshold) {
			if (forward && onMovingBackwards != null) {
				forward = false;
				onMovingBackwards();
			}
			return;
		} 
		else if (!forward && onMovingForward != null) {
			onMovingForward();
		}
		forward = true;
	}

	// INTERPRET RPCS SENT BY PLAYER
	// =========================================
	// =========================================

	public void InterpretRPC(int callRPC, float fTemp, Vector3 v3Temp, string sTemp, int intTemp)
	{
		// Dispatches a received state code to its handler. The parameters form a shared payload,
		// and each case reads only the fields its sender filled. Codes without a case, such as
		// winRace, do nothing here.
		switch ((States)callRPC)
		{
			case States.getHit:
				GetHitHard(v3Temp);
				break;
			case States.playItemAnimation:
				UseItem(intTemp > 0, (RacerAnimationManager.AnimationType)(Mathf.Abs(intTemp) - 1));
				break;
			case States.startShield:
				StartShield(fTemp);
				break;
			case States.endShield:
				EndShield();
				break;
			case States.startBoost:
				StartBoost(fTemp);
				break;
			case States.startItemBoost:
				// Item boosts pack duration, speed multiplier and torque multiplier into the
				// vector's x, y and z.
				StartBoost(v3Temp.x, v3Temp.y, v3Temp.z);
				break;
			case States.endBoost:
				EndBoost();
				break;
			case States.stopAllBoosts:
				StopAllBoosts();
				break;
			case States.startBoostPlus:
				StartBoostPlus(fTemp);
				break;
			case States.startFire:
				StartFire(fTemp);
				break;
			case States.endFire:
				EndFire();
				break;
			case States.startAutopilot:
                // x carries the autopilot time and y the minimum duration.
                StartAutopilot(v3Temp.x,v3Temp.y);
                break;
			case States.endAutopilot:
				EndAutopilot();
				break;
			case States.getHitByOil:
				GetHitByOil();
				break;
			case States.getHitByPaint:
				// x carries the paint duration, y the AI skill interference and z the AI
				// imprecision multiplier.
				GetHitByPaint(v3Temp.x, v3Temp.y, v3Temp.z);
				break;
			case States.startSlowdown:
				StartSlowdown(fTemp);
				break;
			case States.endSlowdown:
				EndSlowdown();
				break;
			case States.getBounced:
				GetBounced(v3Temp, fTemp);
				break;
			case States.startInWater:
				StartInWater();
				break;
			case States.endInWater:
				EndInWater();
				break;
			case States.startInvincible:
				StartInvincible();
				break;
			case States.endInvincible:
				EndInvincible();
				break;
			case States.recover:
				DoRecovery(v3Temp);
				break;
			case States.getCoin:
				CollectCoin();
				break;
			case States.chargeBoost:
				Debug.LogError("boost should be charged directly via method");
				break;
			case States.loseBoost:
				LoseBoost(fTemp);
				break;
			case States.startDrifting:
				// A zero intTemp means the direction arrived through the float overload.
				if (intTemp == 0) {
					startDrifting((int)fTemp);
				} else {
					startDrifting(intTemp);
				}
				break;
			case States.endDrifting:
				endDrifting();
				if(onDriftEnded != null)
				{
					onDriftEnded();
				}
				break;
			case States.getItem:
				GetItem((ItemType)intTemp);
				break;
			case States.loseItem:
				LoseItem();
				break;
			case States.hasHitSomeone:
			foreach (var animation in animationManagers)
			{
				animation.hasHitSomeone();
			}
				if (onEnemyHit != null)
				{
					onEnemyHit();
				}
				break;
			case States.lastPlayerInKORace:
				// The server sends this state itself from LastPlayerInKORace and
				// NotLastPlayerInKORace, so it ignores the state here. Clients treat a positive
				// value as last and zero or below as not last.
				if (WK_NetworkInfo.isServer){
					return;
				}
				if (intTemp <= 0)
				{
					NotLastPlayerInKORace();
				}
				else
				{
					LastPlayerInKORace();
				}
				break;
		}
	}

	/// <summary>
	/// Each overload forwards the state as its int code plus one payload to the RacerPlayer,
	/// passing withAuthority through unchanged.
	/// </summary>
	public void ChangeState( States callRPC, bool withAuthority = false)
	{
		player.ChangeState((int)callRPC, withAuthority);
	}
	public void ChangeState( States callRPC, float fTemp, bool withAuthority = false)
	{
		player.ChangeState((int)callRPC, fTemp, withAuthority);
	}
	public void ChangeState( States callRPC, float fTemp, Vector3 v3Temp, bool withAuthority = false)
	{
		player.ChangeState((int)callRPC, fTemp, v3Temp, withAuthority);
	}

	public void ChangeState( States callRPC, Vector3 v3Temp, bool withAuthority = false)
	{
		player.ChangeState((int)callRPC, v3Temp, withAuthority);
	}

	public void ChangeState( States callRPC, string sTemp, bool withAuthority = false)
	{
		player.ChangeState((int)callRPC, sTemp, withAuthority);
	}

	public void ChangeState( States callRPC, int intTemp, bool withAuthority = false)
	{
		player.ChangeState((int)callRPC, intTemp, withAuthority);
	}


    // =========================================
    // =========================================

    private void OnBounce()
	{
		// Wall and racer bounces give a small camera shake at most once every 0.5 s, timed by
		// StartShakeBlockCo.
		if (cam != null && shakeBlockTime <= 0) {
			cam.Shake(0.1f, 0.05f, 0.5f);
			StartCoroutine(StartShakeBlockCo());
		}
	}

	private IEnumerator StartShakeBlockCo()
	{
		shakeBlockTime = 0.5f;
		while(shakeBlockTime > 0) {
			yield return null;
			shakeBlockTime -= Time.deltaTime;
		}
	}

	public void BounceFromRacer(Racer otherRacer)
	{
		vehicle.OnRacerCollisionStay(otherRacer);
	}

	public void BounceFromEnviroment()
	{
		vehicle.OnEnviromentCollisionStay();
	}

	/// <summary>
	/// Applies a hit with the weak slow time only, without the owner penalties that GetHitHard
	/// adds.
	/// </summary>
	private bool GetHitWeak(Vector3 hitPosition)
	{

		bool success = GetHit(hitPosition, slowTimeAfterWeakHit);

		if (!success) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Every instance plays the hit animation. Only the owner shakes the camera, stops boosts,
	/// drops up to 3 coins, and gets 1.5 s of invincibility plus slowTimeAfterStrongHit seconds
	/// without movement.
	/// </summary>
	private bool GetHitHard(Vector3 hitPosition)
	{
		bool success = GetHit(hitPosition, slowTimeAfterStrongHit);
        
		if (!success) {
			return false;
		}

		if (!isOwner) {
			return true;
		}

		if (cam != null) {
			cam.Shake(1, 0.4f, 1);
		}

		if (IsBoosting) {
			ChangeState(States.stopAllBoosts, true);
		}

		LoseCoins(3);
		SetInvincible(1.5f);
		StartCoroutine(GetHitTime(slowTimeAfterStrongHit));
		return true;
	}

	/// <summary>
	/// Invincibility or autopilot ignores the hit, and an active shield absorbs it; the owner then
	/// sends endShield. Otherwise the direction from kart to hit point is flattened onto the ground
	/// plane and normalized for the animation. Returns whether the hit landed.
	/// </summary>
	private bool GetHit(Vector3 hitPosition, float hitTime)
	{
		if (IsInvincible) {
			return false;
		}

		if (isInAutopilot) {
			return false;
		}

		if (hasShield) {
			if (isOwner) {
				ChangeState(States.endShield);
			}
			return false;
		}

		var hitDir = hitPosition - _tr.position;
		hitDir.y = 0;
		hitDir.Normalize();

		StartCoroutine(HitAnim(hitTime, hitDir));
		return true;
	}

	/// <summary>
	/// Drops no more coins than are held: with 2 coins and an amount of 3, two coins spawn and the
	/// count reaches 0. The same random angles are spawned locally and sent through the player, so
	/// other instances spawn an identical spread.
	/// </summary>
	private void LoseCoins(int amount)
	{
		var actualAmount = Mathf.Min(amount, currentCoins);
		int[] dirs = new int[actualAmount];
		currentCoins -= actualAmount;
		for (int i = 0; i < dirs.Length; i++)
		{
			// The int overload of Range excludes the maximum, so angles are whole degrees from 0
			// to 359.
			dirs[i] = UnityEngine.Random.Range(0, 360);
		}
		SpawnLostCoins(Position, dirs);
		player.SpawnLostCoins(Position, dirs);
	}

	/// <summary>
	/// The owner already spawned these coins in LoseCoins, so it ignores the synced call.
	/// </summary>
	public void SpawnLostCoinsSync(Vector3 origin, int[] directions)
	{
		if (isOwner) {
			return;
		}

		SpawnLostCoins(origin, directions);
	}

	/// <summary>
	/// Each angle rotates the kart's forward around the vertical axis. The coin is aimed from
	/// origin at a point 5 units in the opposite direction.
	/// </summary>
	private void SpawnLostCoins(Vector3 origin, int[] directions)
	{
		Vector3 dir = Vector3.zero;
		foreach (var _dir in directions)
		{
			dir = Quaternion.Euler(0, _dir, 0) * Tr.forward;
			LevelObjectFactory.instance.spawnCoin(origin, origin - (dir * 5f));
		}
	}

	/// <summary>
	/// Plays one spin lasting the hit time, then ends the hit animation on every manager.
	/// </summary>
	IEnumerator HitAnim(float time, Vector3 hitDir)
	{
		foreach (var anim in animationManagers)
		{
			anim.wasHitStart(hitDir);
		}
		animationManager.Spin(1, time);

		yield return new WaitForSeconds(time);
		foreach (var anim in animationManagers)
		{
			anim.wasHitEnd();
		}
	}

	IEnumerator GetHitTime(float time)
	{
		vehicle.BlockMovement();
		yield return new WaitForSeconds(time);
		vehicle.AllowMovement();
	}

	/// <summary>
	/// Shared cancel flag for all running Boost coroutines. StartBoost and EndBoost reset it, so a
	/// new boost is not cancelled at once.
	/// </summary>
	bool stopAllBoosts;

	/// <summary>
	/// Animations run on every instance. Camera, HUD particles and the timed physics boost run only
	/// on the owner.
	/// </summary>
	void StartBoost(float boostTime, float speedMultiplier = 1, float torqueMultiplier = 1)
	{
		stopAllBoosts = false;

		//Trigger Character Boost
		foreach (var manager in animationManagers)
		{
			manager.startBoost();
		}

		if (!isOwner) {
			return;
		}
		
		//Just camera, cannot send this
		if (cam != null) {
			cam.StartBoost();
		}

		if (personalHUD != null)
		{
			personalHUD.StartBoostParticle();
		}

		//Actual Physics of Boost
		StartCoroutine(Boost(boostTime, speedMultiplier, torqueMultiplier));
	}

	/// <summary>
	/// Adds grip on top of a normal boost; EndBoost removes the grip again.
	/// </summary>
	void StartBoostPlus(float boostTime)
	{
		StartBoost(boostTime);

		//Trigger Character Boost
		foreach (var manager in animationManagers)
		{
			manager.startBoostPlus();
		}

		if (!isOwner) {
			return;
		}

		vehicle.StartGrip();
	}

	/// <summary>
	/// Calls stack: a second boost during the first keeps the vehicle boosted until both have timed
	/// out, and endBoost is sent only when the count reaches 0. Setting stopAllBoosts ends every
	/// loop on its next frame.
	/// </summary>
	IEnumerator Boost(float boostTime, float speedMultiplier, float torqueMultiplier)
	{
		vehicle.startBoost(speedMultiplier, torqueMultiplier);

		float currentboostTime = 0;
		boostStacks++;

		while (!stopAllBoosts && currentboostTime < boostTime)
		{
			yield return null;
			currentboostTime += Time.deltaTime;
		}

		boostStacks--;
		if (boostStacks <= 0)
		{
			ChangeState(States.endBoost, true);
		}
	}

	void StopAllBoosts()
	{
		stopAllBoosts = true;
	}

	void EndBoost()
	{
		//Trigger Character Boost
		foreach (var manager in animationManagers)
		{
			manager.endBoost();
		}
		if (onBoostFinished != null) {
			onBoostFinished();
		}

		if (!isOwner) {
			return;
		}
		// The owner resets the cancel flag so later boosts can run, and ends any grip added by
		// BoostPlus or autopilot.
		vehicle.endBoost();
		stopAllBoosts = false;
		if (HasGrip) {
			vehicle.EndGrip();
		}
		if (cam != null) {
			cam.EndBoost();
		}

		if (personalHUD != null)
		{
			personalHUD.EndBoostParticle();
		}
	}

	bool hasShield;
	Coroutine shieldDuration;

	public void StartShield(float shieldTime)
	{
		// A new shield while shielded restarts the owner's timer instead of adding a second one.
		if (hasShield && isOwner) {
			StopCoroutine(shieldDuration);
		}

		animationManager.ActivateShield();
		hasShield = true;
		//Animation
		foreach (var manager in animationManagers)
		{
			manager.startShield();
		}

		if (!isOwner) {
			return;
		}

		shieldDuration = StartCoroutine(ShieldDuration(shieldTime));
	}

	/// <summary>
	/// Returns early when no shield is active. The owner gets 0.3 s of invincibility, which covers
	/// hits arriving right after the shield breaks.
	/// </summary>
	public void EndShield()
	{
		if (!hasShield) {
			return;
		}
		hasShield = false;
		animationManager.DeactivateShield();
		//Animation
		foreach (var manager in animationManagers)
		{
			manager.endShield();
		}

		if (!isOwner) {
			return;
		}

		SetInvincible(0.3f);
		StopCoroutine(shieldDuration);
	}

	IEnumerator ShieldDuration(float shieldTime)
	{
		yield return new WaitForSeconds(shieldTime);
		ChangeState(States.endShield);
	}

	[HideInInspector]
	public bool isOnFire;
	Coroutine fireDuration;

	/// <summary>
	/// Non-owners only mirror the flag. The owner restarts the timer when already burning, so the
	/// newest duration wins.
	/// </summary>
	void StartFire(float fireTime)
	{
		animationManager.StartFire();
		//Animation
		foreach (var manager in animationManagers)
		{
			manager.startFire();
		}

		if (!isOwner) {
			isOnFire = true;
			return;
		}

		if (isOnFire) {
			StopCoroutine(fireDuration);
		}
		isOnFire = true;

		fireDuration = StartCoroutine(FireDuration(fireTime));
	}

	void EndFire()
	{
		if (!isOnFire) {
			return;
		}
		isOnFire = false;
		animationManager.EndFire();

		//Animation
		foreach (var manager in animationManagers)
		{
			manager.endFire();
		}

		if (!isOwner) {
			return;
		}

		StopCoroutine(fireDuration);
	}

	IEnumerator FireDuration(float fireTime)
	{
		yield return new WaitForSeconds(fireTime);
		ChangeState(States.endFire, false);
	}

    private void GetBounced(Vector3 dir, float force)
    {

		foreach (var manager in animationManagers)
		{
			manager.wasBouncedWithForce(dir);
		}

		if (isOwner) {
			vehicle.GetBounced(dir, force);
		}
	}

    [HideInInspector]
	public bool isInAutopilot;
	Coroutine autopilotPlusDuration;
	float autopilotWaitTime;
	/// <summary>
	/// Also starts a boost and fire for the same time. On the owner, a repeat call during autopilot
	/// only resets the remaining time in autopilotWaitTime. The first call starts the countdown,
	/// adds the AutopilotPlus component and ends any drift; FixedUpdate skips input while
	/// isInAutopilot is set.
	/// </summary>
	void StartAutopilot(float autopilotTime, float minDuration)
	{
		StartBoost(autopilotTime);
		StartFire(autopilotTime);
            
		//Trigger Character Boost
		foreach (var manager in animationManagers)
		{
			manager.startAutopilotPlus();
		}

		if (!isOwner) {
			isInAutopilot = true;
			return;
		}

		vehicle.StartGrip();

		autopilotWaitTime = autopilotTime;

		if (isInAutopilot)
		{
			return;
		}

		autopilotPlusDuration = StartCoroutine(AutopilotPlusDuration());

		isInAutopilot = true;
		gameObject.AddComponent<AutopilotPlus>();
		GetComponent<AutopilotPlus>().setup(vehicle.CurrentMaxSpeed, autopilotTime, minDuration);
        
		if (vehicle.isDrifting) {
			ChangeState(States.endDrifting, true);
		}


	}

	/// <summary>
	/// Removes AutopilotPlus. An AI controller then looks up its nearest waypoint, since the kart
	/// moved while it was not steering.
	/// </summary>
	void EndAutopilot()
	{
		if (!isInAutopilot)
		{
			return;
		}

		foreach (var manager in animationManagers)
		{
			manager.endAutopilotPlus();
		}
		isInAutopilot = false;

		if (!isOwner) {
			return;
		}

		Destroy(GetComponent<AutopilotPlus>());

		if (controller is RacerControllerAIBase)
		{
			GetComponent<RacerControllerAIBase>().findNearestWaypoint();
		}

		StopCoroutine(autopilotPlusDuration);
	}

	/// <summary>
	/// Counts down autopilotWaitTime, which StartAutopilot may raise while this runs, then sends
	/// endAutopilot.
	/// </summary>
	IEnumerator AutopilotPlusDuration()
	{
		while (autopilotWaitTime > 0)
		{
			yield return null;
			autopilotWaitTime -= Time.deltaTime;
		}

		ChangeState(States.endAutopilot, true);

	}

	float oilDuration = 2f;

	/// <summary>
	/// A shield absorbs the oil and invincibility ignores it. The owner becomes invincible and
	/// slides for oilDuration, loses movement for 0.2 s, and ends any drift.
	/// </summary>
	void GetHitByOil()
	{
		if (hasShield) {
			EndShield();
			return;
		}

		if (IsInvincible) {
			return;
		}

		StartCoroutine(AnimateOil());

		if (!isOwner) {
			return;
		}

		SetInvincible(oilDuration);
		vehicle.StartSliding();

		if (vehicle.isDrifting) {
			ChangeState(States.endDrifting, true);
		}

		StartCoroutine(recoverFromOil());
		StartCoroutine(stopCarMovement());
	}

	/// <summary>
	/// With the default 2 s the timeline is a 0.5 s spin, then 1.5 s of sliding until
	/// slideDueToOilEnd, which lines up with recoverFromOil.
	/// </summary>
	IEnumerator AnimateOil() {
		foreach (var anim in animationManagers)
		{
			anim.getHitByOilStart();
		}
		animationManager.Spin(1, 0.5f);
		yield return new WaitForSeconds(0.5f);
		foreach (var anim in animationManagers)
		{
			anim.getHitByOilEnd();
		}

		yield return new WaitForSeconds(oilDuration -0.5f);
		foreach (var anim in animationManagers)
		{
			anim.slideDueToOilEnd();
		}
	}

	IEnumerator recoverFromOil()
	{
		yield return new WaitForSeconds(oilDuration);
		vehicle.ResetSliding();
	}

	IEnumerator stopCarMovement()
	{
		vehicle.BlockMovement();
		yield return new WaitForSeconds(0.2f);
		vehicle.AllowMovement();
	}

	Coroutine recoverFromPaint;

	/// <summary>
	/// A new hit stops the running recovery and ends the old dirt effect first, so two timers never
	/// overlap. Owned AI racers get worse driving; players with a HUD get a splash at their track
	/// position.
	/// </summary>
	void GetHitByPaint(float duration, float aiSkillInterference, float aiImperecisionMultiplier)
	{
		if (recoverFromPaint != null)
		{
			StopCoroutine(recoverFromPaint);
			foreach (var manager in animationManagers)
			{
				manager.onDirtEnd();
			}
		}
		recoverFromPaint = StartCoroutine(RecoverFromPaint(duration));

		foreach (var manager in animationManagers)
		{
			manager.onDirtHit();
		}

		if (!isOwner) {
			return;
		}

		if (!player.isPlayerControlled) 
        {
			GetComponent<RacerControllerAIBase>().setAiDirtBehaviour(aiSkillInterference, aiImperecisionMultiplier);
		}
		else if (personalHUD != null)
		{
			personalHUD.StartSplashParticle(TrackManager.instance.GetRacerPos(this));
		}
    }

	/// <summary>
	/// After the duration, owned AI racers get their normal dirt values of 1 back, or a player's
	/// HUD splash ends. The handle is then cleared so the next hit starts fresh.
	/// </summary>
	IEnumerator RecoverFromPaint(float duration)
	{
		yield return new WaitForSeconds(duration);
		if (isOwner && !player.isPlayerControlled) {
			GetComponent<RacerControllerAIBase>().setAiDirtBehaviour(1f, 1f);
		}
		else if (isOwner && personalHUD != null) {
			personalHUD.EndSplashParticle();
		}
		recoverFromPaint = null;
		foreach (var manager in animationManagers)
		{
			manager.onDirtEnd();
		}
	}

	/// <summary>
	/// Blocks the personal boost in FixedUpdate while set.
	/// </summary>
	bool isInSlowdown;
	Coroutine slowdownDuration;

	/// <summary>
	/// A repeat slowdown restarts the owner's timer. The owner also flashes the HUD and adds a
	/// slowdown speed cap, which EndSlowdown removes.
	/// </summary>
	public void StartSlowdown(float slowdownTime)
	{
		if (isInSlowdown && isOwner) {
			StopCoroutine(slowdownDuration);
		}

		isInSlowdown = true;
		animationManager.StartSlowdown();
		//Animation
		foreach (var manager in animationManagers)
		{
			manager.startBlackoutHit();
		}


		if (!isOwner) {
			return;
		}

		if (personalHUD != null) {
			personalHUD.FlashScreen(1, Color.white);
		}
		vehicle.AddMaxSpeedAdjustment(MaxSpeedAdjustmentTypes.slowdown);
		slowdownDuration = StartCoroutine(SlowdownDuration(slowdownTime));
	}

	public void EndSlowdown()
	{
		if (!isInSlowdown) {
			return;
		}
		isInSlowdown = false;
		animationManager.EndSlowdown();
		//Animation
		foreach (var manager in animationManagers)
		{
			manager.endBlackoutHit();
		}

		if (!isOwner) {
			return;
		}

		vehicle.RemoveMaxSpeedAdjustment(MaxSpeedAdjustmentTypes.slowdown);
		StopCoroutine(slowdownDuration);
	}

	IEnumerator SlowdownDuration(float slowdownTime)
	{
		yield return new WaitForSeconds(slowdownTime);
		ChangeState(States.endSlowdown, false);
	}

	/// <summary>
	/// Owner only, and an active shield is spent instead of entering the water. Each entry cuts
	/// current speed to 78% (e.g. 30 becomes 23.4) and adds a water speed cap. startInWater is sent
	/// only for the first overlapping volume.
	/// </summary>
	public void StartDriveThroughWater()
	{
		if (!isOwner) {
			return;
		}
		if (hasShield) {
			ChangeState(States.endShield, false);
			return;
		}
		InWaterCount++;
		vehicle.SetVelocity(vehicle.CurrentSpeed * 0.78f);
		vehicle.AddMaxSpeedAdjustment(MaxSpeedAdjustmentTypes.inWater);
		if (InWaterCount == 1) {
			ChangeState(States.startInWater, false);
		}
	}

	/// <summary>
	/// Extra exits are ignored. endInWater is sent and the cap removed only when the last
	/// overlapping volume is left.
	/// </summary>
	public void EndDriveThroughWater()
	{
		if (!isOwner) {
			return;
		}
		if (InWaterCount <= 0) {
			return;
		}
		InWaterCount--;
		if (InWaterCount == 0) {
			ChangeState(States.endInWater, false);
			vehicle.RemoveMaxSpeedAdjustment(MaxSpeedAdjustmentTypes.inWater);
		}
	}

	void StartInWater()
	{
		foreach (var manager in animationManagers)
		{
			manager.startDrivingInWater();
		}
	}

	void EndInWater()
	{
		foreach (var manager in animationManagers)
		{
			manager.endDrivingInWater();
		}
	}

	/// <summary>
	/// The owner counts the coin and adds coinBoostBonus to the charge; at 0.1, ten coins fill an
	/// empty bar.
	/// </summary>
	void CollectCoin()
	{
		foreach (var anim in animationManagers)
		{
			anim.getCoin();
		}

		if (onCoinCollected != null)
		{
			onCoinCollected();
		}

		if (!isOwner) {
			return;
		}

		currentCoins++;

		ChargeBoost(coinBoostBonus);

	}

	/// <summary>
	/// Edge flag, so the full and not-full notifications fire once per crossing instead of on every
	/// call.
	/// </summary>
	bool boostFull;

	/// <summary>
	/// Ignored on non-owners and before the race starts. The result is clamped to 0..1: 0.95 plus
	/// 0.1 gives 1, which fires onBoostFull once. A negative amount can lower the charge and clear
	/// the flag.
	/// </summary>
	public void ChargeBoost(float amount)
	{
		if (!isOwner) {
			return;
		}

		if (!RaceManager.instance.RaceIsStarted) {
			return;
		}
 
		currentBoostLoading = Mathf.Clamp01(currentBoostLoading + amount);
		vehicle.setBoostLoading(currentBoostLoading);
		if (currentBoostLoading >= 1f)
		{
			if (!boostFull) {
				boostFull = true;
				foreach (var manager in animationManagers)
				{
					manager.onBoostFull();
				}
				if (onBoostFull != null)
				{
					onBoostFull();
				}
			}
		} else
		{
			if (boostFull) {
				boostFull = false;
				foreach (var manager in animationManagers)
				{
					manager.onBoostNotFullAnymore();
				}
			}
		}
	}

	/// <summary>
	/// Clears the full state at once, since draining begins, then starts the drain on the owner.
	/// </summary>
	void LoseBoost(float time)
	{
		if (!isOwner) {
			return;
		}

		if (boostFull) {
			boostFull = false;
			foreach (var manager in animationManagers)
			{
				manager.onBoostNotFullAnymore();
			}
		}

		StartCoroutine(LoseBoostCo(time));
	}

	/// <summary>
	/// Drains linearly from the starting charge to 0 over time: from 0.8 over 1.4 s, the charge is
	/// 0.4 after 0.7 s. It stops early when the boost ends, or after 10 s.
	/// </summary>
	IEnumerator LoseBoostCo(float time)
	{
		float currentTime = 0;
		float startBoostLoading = currentBoostLoading;
		usesPersonalBoost = true;

		while (currentBoostLoading > 0 && IsBoosting)
		{
			currentBoostLoading = startBoostLoading * (1 - (currentTime / time));
			currentTime += Time.deltaTime;
			vehicle.setBoostLoading(currentBoostLoading);
			animationManager.updateBoostChargebar(currentBoostLoading);

			if (currentTime > 10){ //Safety first
				break;
			}
			yield return null;
		}

		usesPersonalBoost = false;
	}

	int offroadCount;

	/// <summary>
	/// Counts nested offroad areas. Each entry adds an offroad speed cap and each exit removes one;
	/// exits beyond the count are ignored.
	/// </summary>
	void StartDrivingOffroad()
	{
		offroadCount++;
		vehicle.AddMaxSpeedAdjustment(MaxSpeedAdjustmentTypes.offroad);

	}

	void EndDrivingOffroad()
	{
		if (offroadCount <= 0)
		{
			return;
		}

		offroadCount--;
		vehicle.RemoveMaxSpeedAdjustment(MaxSpeedAdjustmentTypes.offroad);
	}

	int invincibleStacks;
	int invincibleUntimedStacks;
	/// <summary>
	/// Each call adds one stack and, for a non-negative time, a timer that removes it. A negative
	/// time leaves the stack until DeactivateInvincible runs for it. startInvincible is sent on
	/// every call.
	/// </summary>
	void SetInvincible(float time)
	{
		ChangeState(States.startInvincible, false);

		invincibleUntimedStacks++;

		if (time >= 0)
		{
			StartCoroutine(InvincibleTimer(time));
		}
	}

	void DeactivateInvincible()
	{
		// Clamped at zero, so surplus calls can't push the counter negative.
		invincibleUntimedStacks--;
		if (invincibleUntimedStacks < 0)
		{
			invincibleUntimedStacks = 0;
		}

		// endInvincible is sent only once no invincibility stack remains active.
		if (invincibleStacks <= 0 && invincibleUntimedStacks <= 0)
		{
			ChangeState(States.endInvincible, false);
		}
	}

	IEnumerator InvincibleTimer(float time)
	{
		yield return new WaitForSeconds(time);
		DeactivateInvincible();
	}

    void StartInvincible()
    {
        //Animation
        foreach (var manager in animationManagers)
        {
            manager.startInvincible();
        }

        // This is the flag that non-owners read in IsInvincible.
        _isInvincible = true;
        //Physics
        vehicle.isInvincible = true;
    }

    void EndInvincible()
    {
        //Animation
        foreach (var manager in animationManagers)
        {
            manager.endInvincible();
        }

        _isInvincible = false;
        //Physics
        vehicle.isInvincible = false;
    }

	Vector3 recoverPos;
	[HideInInspector]
	public RacerFollowCam cam;
	private bool lastPlayerInKORace;

	/// <summary>
	/// The owner asks the track for a recover point and sends it with authority. RecoverToPosition
	/// does the same with a given point but without authority, and ForceRecoverToPosition works
	/// only on the server.
	/// </summary>
	public void Recover()
	{
		if (!isOwner) {
			return;
		}

		recoverPos = TrackManager.instance.GetRecoverPosition(this);

		ChangeState(States.recover, recoverPos, true);
	}

	public void RecoverToPosition(Vector3 position)
	{
		if (!isOwner) {
			return;
		}

        recoverPos = position;

		ChangeState(States.recover, position, false);
	}

	public void ForceRecoverToPosition(Vector3 position)
	{
		if (!WK_NetworkInfo.isServer) {
			return;
		}

		recoverPos = position;

		ChangeState(States.recover, position, false);
	}

	/// <summary>
	/// Non-owners snap to the received point. The owner ignores recovery before the race starts;
	/// otherwise it re-enables extra gravity, runs RecoverCo and raises OnRecover.
	/// </summary>
	private void DoRecovery(Vector3 recoverPos)
	{
		this.recoverPos = recoverPos;
		//Trigger Character Boost
		foreach (var manager in animationManagers)
		{
			manager.recover();
		}

		if (!isOwner) {
			vehicle.ResetRacerForSync(recoverPos);
			return;
		}

		if (!RaceManager.instance.RaceIsStarted) {
			return;
		}

		vehicle.blockExtraGravity = false;
		StartCoroutine(RecoverCo());
		if (OnRecover != null) {
			OnRecover();
		}
	}

	/// <summary>
	/// Resets the vehicle, shield, boosts and drift, then teleports while kinematic. The point is
	/// raised 5 units, and a 100-unit ray down on the road layer finds ground; the kart goes 2
	/// units above the hit, or stays 5 above the point if nothing is hit. It faces the track
	/// tangent and stays frozen 0.5 s with 1.7 s of invincibility, with skidmarks off during the
	/// jump.
	/// </summary>
	IEnumerator RecoverCo()
	{
		_tr.up = Vector3.up;
		animationManager.ForbidDrawingSkidmarks();
		vehicle.Reset();
		EndShield();
		StopAllBoosts();
		endDrifting();
		GetComponent<Rigidbody>().isKinematic = true;
		Vector3 pos = recoverPos;
		pos += Vector3.up * 5;
		RaycastHit info;
		if (Physics.Raycast(pos, Vector3.down, out info, 100, Toolbox.RoadLayer))
		{
			pos = info.point + Vector3.up * 2f;
		}
		_tr.position = pos;
		SetInvincible(1.7f);
		Vector3 tangent = TrackManager.instance.GetRecoverTangent (this);
		_tr.rotation = Quaternion.LookRotation(tangent);
		yield return new WaitForSeconds(0.5f);
		GetComponent<Rigidbody>().isKinematic = false;
		if (!GraphicsSetup.instance.UseSkidmarks)
		{
			animationManager.ForbidDrawingSkidmarks();
		}
		else if(isPlayer)
		{
			animationManager.AllowDrawingSkidmarks();
		}

		if (!isOwner) {
			vehicle.ResetRacerForSync(pos);
		}
	}

	void startDrifting(int direction)
	{
		// No drift starts while reversing or airborne.
		if (GetCurrentSpeed() < 0 || IsInAir)
		{
			return;
		}

		foreach (var manager in animationManagers)
		{
			manager.startedDrifting(direction);
		}

		animationManager.setDriftDirection(direction);
		vehicle.startDrifting(direction);
		if (onDriftStarted != null)
		{
			onDriftStarted();
		}
	}

	void endDrifting()
	{
		foreach (var manager in animationManagers)
		{
			manager.endedDrifting();
		}
		animationManager.setDriftDirection(0);
		vehicle.stopDrifting();
	}

	bool _isDriftBlocked;
	/// <summary>
	/// Side of the drift that FixedUpdate last started, or 0 when none; new input is compared with
	/// it to detect a side change.
	/// </summary>
	int prevDriftDirection = 0;

    public void ShowWatersplash()
    {
        if(personalHUD!=null)
		personalHUD.ShowWaterSplash();
    }

    public void AddShootRecoil()
    {
		if (cam == null) {
			return;
		}
		cam.AddShootRecoil();
    }

	public void AddDropRecoil() {
		if (cam == null) {
			return;
		}
		cam.AddDropRecoil();
	}

    /// <summary>
    /// Only racers with a HUD update the lap display. The last-round voice plays at lap 3, except
    /// in knockout and tutorial games.
    /// </summary>
    public void CrossFinishLine(int currentLap)
    {
        if (personalHUD != null)
		{
            personalHUD.SetLapText(currentLap);
			personalHUD.DisplayLastLapTime(currentLap);
            if(RaceManager.instance.raceSetupVO.gameMode != RaceSetupVO.GameMode.koRace && !RaceManager.instance.raceSetupVO.isTutorialGame)
            {
                if (currentLap == 3) SoundManager.instance.PlayRaceSound(Sounds.RaceSounds.voiceOverLastRound);
            }
        }
	}

	/// <summary>
	/// Repeat calls do nothing. The server also sends the state with 1 so clients mirror it. With a
	/// HUD it starts the damage indicator and the looping sound, and while the flag is set Update
	/// slowly charges the boost.
	/// </summary>
	public void LastPlayerInKORace()
	{
		if (lastPlayerInKORace) {
			return;
		}	
		lastPlayerInKORace = true;
		if (WK_NetworkInfo.isServer) {
			ChangeState(States.lastPlayerInKORace, 1);
		}
		if(personalHUD!=null)
		{
			personalHUD.StartDamageIndicator();
			SoundManager.instance.PlayLoop(Sounds.LoopSounds.lastPlayer, 1f);
		}
	}

	public void NotLastPlayerInKORace()
	{
		if (!lastPlayerInKORace) {
			return;
		}
		lastPlayerInKORace = false;
		if(WK_NetworkInfo.isServer)
        {
			ChangeState(States.lastPlayerInKORace, -1);
		}
		if(personalHUD!=null)
		{
			personalHUD.EndDamageIndicator();
			SoundManager.instance.StopLoop(Sounds.LoopSounds.lastPlayer);
		}
	}

    /// <summary>
    /// Turns physics back on and plays the player or NPC start animations.
    /// </summary>
    public void StartRaceAnim()
    {
		GetComponent<Rigidbody>().isKinematic = false;

		if (isPlayer) 
		{
			foreach (var manager in animationManagers)
			{
				manager.startRacePlayer();
			}
		} 
		else
        {
			foreach (var manager in animationManagers)
			{
				manager.startRaceNPC();
			}
		}
	}

	public void FinishedRound() {
		if (onRoundFinished != null) {
			onRoundFinished();
		}
	}

	/// <summary>
	/// Marks the race finished, after which TryingToPickUpItem refuses pickups. It hands a
	/// user-input player to AI and uses any held item. In a knockout race statistics appear after 3
	/// + 3 = 6 s; otherwise after 3 s, and the kart turns backwards on non-looping tracks.
	/// </summary>
	public void FinishRace()
	{
		if (WK_NetworkInfo.AllPlayers.Length == 1)
        {
			foreach (var manager in animationManagers)
			{
				manager.winRace();
			}
        }

		finishedRace = true;
        
		// These are the Events you want to use
		if (onRaceFinished != null) {
			onRaceFinished();
		}

		//Switch to AI controls [DISABLE AUTOPILOT]
		if (isPlayer && controller is RacerControllerUserInput) {
			SwitchToAiController();
		}

		//Drop Item
		if (item != null && item.itemBase != null) {
			// Reuses the direction of the last item use, packed the same way as in FixedUpdate.
			ChangeState(States.playItemAnimation, ((int)(useItemForward ? item.itemBase.forwardsAnim : item.itemBase.backwardsAnim) + 1) * (useItemForward ? 1 : -1), true);
			StartCoroutine(useItemCo());
		}

		if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
        {
			StartCoroutine(FinishRaceKOCo());
        }
        else
		{
			//Show statistics in three seconds
			if (personalHUD != null) {
				StartCoroutine(WaitForSeconds(3, () => {
					personalHUD.ToggleWinStatistic(true);
				}));
			}
	
			//Drive backwards to the start line
			if (!AIWaypointManager.instance.isLoop)	{
				animationManager.RotateBackwards();
			}
		}
    }

	private IEnumerator FinishRaceKOCo()
	{
		yield return new WaitForSeconds(3f);
        
		if (personalHUD != null)
		{
			StartCoroutine(WaitForSeconds(3, () => {
				personalHUD.ToggleWinStatistic(true);
			}));
		}
	}
    
    /// <summary>
    /// Runs the action once after t seconds.
    /// </summary>
    IEnumerator WaitForSeconds(float t, Action action)
	{
		yield return new WaitForSeconds(t);
		action();
	}

	/// <summary>
	/// Stores the rank, then in multiplayer picks the end animations. Outside knockout, ranks up to
	/// half the racer count win, using integer division: 8 racers give ranks 1–4 winning and 7
	/// racers ranks 1–3. In knockout only rank 1 wins; any other rank is frozen, made kinematic and
	/// moved to the harmless layer, and after 6 s the camera spectates and the kart scales away.
	/// </summary>
	public void UpdatePosition(int ranking)
	{
		this.ranking = ranking;
        // something differnt for SinglePlayer
        if (WK_NetworkInfo.AllPlayers.Length == 1) return;

        if (charAnimationManager != null)
		{
			if (RaceManager.instance.raceSetupVO.gameMode != RaceSetupVO.GameMode.koRace) {
				// very simple wincondition (last checkpoint needed)
				if (ranking <= RaceManager.instance.allRacers.Count / 2) {
					foreach (var manager in animationManagers)
					{
						manager.winRace();
					}
				} else {
					foreach (var manager in animationManagers)
					{
						manager.loseRace();
					}
				}
			} else {
				// Single Winner
				if (ranking == 1) {
					foreach (var manager in animationManagers)
					{
						manager.winRace();
					}
					if (isPlayer && controller is RacerControllerUserInput) {
						SwitchToAiController();
					}
				}
				//Loser
				else
				{

					animationManager.StartSlowdown();
					//Animation
					foreach (var manager in animationManagers)
					{
						manager.loseRace();
					}
					vehicle.BlockMovement(true);
					GetComponent<Rigidbody>().isKinematic = true;
					ChangeToHarmlessCollisionLayer();

					if (cam != null) {
						StartCoroutine(WaitForSeconds(6, () => {
							cam.GoIntoSpectatorMode();
						}));
					}
					
					StartCoroutine(WaitForSeconds(6, () => {
						animationManager.ScaleAway();
					}));
				}
			}
		}
	}

	public void CountdownStart()
	{
		soundmanager.FadeInMotorsound();
	}

	/// <summary>
	/// Ends autopilot first, then replaces the user input controller with an AI controller of
	/// random difficulty between 0 and 1, links it to this racer and sets its rubber-banding.
	/// </summary>
	private void SwitchToAiController()
	{
		EndAutopilot();

		var controller = gameObject.AddComponent<RacerControllerAIBase>();
		Destroy(GetComponent<RacerControllerUserInput>());
		SetController(controller);

		controller.setDifficulty(UnityEngine.Random.Range(0f, 1f));
		controller.setRacer(this);
		controller.setRubberbandingType(AiRubberbandingSetup.instance.getRacerType(RaceManager.instance.raceSetupVO.raceSpeed, 0));
	}

	private List<ColliderSetup> savedCollider = new List<ColliderSetup>();

	/// <summary>
	/// Remembers a collider and the layer it had before ChangeToHarmlessCollisionLayer moved it.
	/// </summary>
	private class ColliderSetup
	{
		public Collider col;
		public int layer;

		public ColliderSetup(Collider col, int layer)
		{
			this.col = col;
			this.layer = layer;
		}
	}

	/// <summary>
	/// Trigger spheres are doubled in scale, and every other collider moves to layer 29. A
	/// collider's old layer is saved only if it wasn't 29 already, so a restore never records 29.
	/// Calling it again doubles the spheres again.
	/// </summary>
	public void ChangeToHarmlessCollisionLayer()
	{
		var cols = GetComponentsInChildren<Collider>();
		foreach (var col in cols)
		{
			if (col.GetComponent<RacerSphereTrigger>()) {
				col.transform.localScale*=2;
			} else {
				if (col.gameObject.layer != 29)
				{
					savedCollider.Add(new ColliderSetup(col, col.gameObject.layer));
				}
				col.gameObject.layer = 29;
			}
		}
	}

	/// <summary>
	/// Restores only the saved layers; sphere scale and the saved list are left as they are.
	/// </summary>
	public void ChangeToBasicCollisionLayers()
	{

		foreach (var setup in savedCollider)
		{
			setup.col.gameObject.layer = setup.layer;
		}
	}
    
	float steeringDir;
	bool brake;

	/// <summary>
	/// Direction of the last item use, filled by getUseItem; FinishRace reuses it.
	/// </summary>
	private bool useItemForward;

	int driftDirection;

	Transform _nearAttackItem;
	Racer _nearRacer;
	
	/// <summary>
	/// Values travel as ints through ChangeState and back through InterpretRPC, so the order of
	/// entries defines the codes. Inserting or reordering entries changes the meaning of every code
	/// that senders and receivers exchange.
	/// </summary>
	public enum States
	{
	    getHit,
	    hasHitSomeone,
	    startShield,
	    endShield,
	    startBoost,
		startItemBoost,
	    endBoost,
		stopAllBoosts,
	    startBoostPlus,
	    startFire,
	    endFire,
	    startAutopilot,
	    endAutopilot,
	    getHitByOil,
	    getHitByPaint,
	    startSlowdown,
	    endSlowdown,
	    getBounced,
	    startInWater,
	    endInWater,
		startInvincible,
		endInvincible,
		recover,
		winRace,
		getCoin,
		chargeBoost,
		loseBoost,
		playItemAnimation,
		startDrifting,
		endDrifting,
		getItem,
		loseItem,
		lastPlayerInKORace,
	}

	/// <summary>
	/// Set while a pickup request is pending; cleared by GetItem or after 5 seconds in
	/// WaitForItemCo.
	/// </summary>
	private bool tryingToPickUpItem;

	/// <summary>
	/// Time left before OnBounce may shake the camera again; StartShakeBlockCo sets it to 0.5 and
	/// counts it down.
	/// </summary>
	private float shakeBlockTime;
}
