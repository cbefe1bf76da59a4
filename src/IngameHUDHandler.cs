/*
 * Runs one player's in-race HUD. Each instance adds itself to the static `allHudHandler` list in
 * `Awake` and leaves it in `OnDestroy`, and the static "ForAll" methods pass each call on to every
 * registered instance. A single minimap is kept in static fields and built by the first handler
 * that wakes. `SetTarget` binds the racer and screen slot, then `SetupSplitscreen` sizes the HUD
 * camera viewport, re-anchors elements and prepares touch mapping, so it has to run before racers
 * or item warnings are added, because those indicators read `targetRacer`. Offscreen indicators
 * for other racers and for items live in two dictionaries and are destroyed when removed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// `Awake` reads `RaceManager.instance` and `EventSystemController.Instance`, so both must exist
/// before this component wakes.
/// </summary>
public class IngameHUDHandler : MonoBehaviour
{
	[HeaderAttribute("Prefabs")]
	[SerializeField]
	private GameObject minimapPrefab;

	[SerializeField]
	private GameObject iconPandaPrefab;

	[SerializeField]
	private GameObject iconGirlPrefab;

	[SerializeField]
	private GameObject iconBoyPrefab;

	[SerializeField]
	private GameObject iconMigoPrefab;

	[SerializeField]
	private GameObject iconPrincessPrefab;

	[SerializeField]
	private GameObject iconRobotPrefab;

	[SerializeField]
	private GameObject iconItemPrefab;

	[Header("UI Elements for Updates")]
	[SerializeField]
	private Camera hudCamera;

	/// <summary>
	/// Indexed by zero-based race position in `UpdateRankIcon`, and at most one entry is shown at a
	/// time.
	/// </summary>
	[SerializeField]
	private GameObject[] rankNumbers;

	/// <summary>
	/// `GetNewItem` shows the icon of the first entry whose type matches the picked item.
	/// </summary>
	[SerializeField]
	private ItemToIcon[] itemToIconMapper;

	[SerializeField]
	private Text timeTrialText;

	[SerializeField]
	private Text timeBasicText;

	[SerializeField]
	private Text lapText;

	[SerializeField]
	private CountdownAnimator countdown;

	[SerializeField]
	private GameObject KOText;

	[SerializeField]
	private GameObject wrongWay;

	[Header("UI Elements for Toggle")]
	[SerializeField]
	private GameObject completeUI;

	[SerializeField]
	private GameObject timeBasic;

	[SerializeField]
	private GameObject timeTimetrial;

	[SerializeField]
	private GameObject brakeButtonRight;

	[SerializeField]
	private GameObject brakeButtonLeft;

	[SerializeField]
	private GameObject pauseButton;

	[SerializeField]
	private GameObject positionIndicator;

	[SerializeField]
	private GameObject itemIndicator;

	[SerializeField]
	private GameObject upperRightObj;

	[SerializeField]
	private GameObject lapCount;

    [SerializeField]
    private GameObject rankingScreen;

	[SerializeField]
	private GameObject[] basicUIElements;

	/// <summary>
	/// This value and the next one are passed unchanged to every `WK_ScreenBorderIndicator.Init`
	/// call.
	/// </summary>
	[SerializeField]
	private float maxIconRacerToRacerDistance = 50f;

	[SerializeField]
	private float iconoffsetToScreenBorder = 108f;

	[SerializeField]
	[Header("Particles")]
	private Animator splashAnimator;

	[SerializeField]
	private ParticleSystem boostParticle;

	[SerializeField]
	private ParticleSystem waterDrops;

	[SerializeField]
	private ParticleSystem damageIndicator;

	private Racer targetRacer;

    [Header("For External Scripts")]
	public IngameHUDController hudController;

	/// <summary>
	/// Shared by all handlers. Unity's overloaded == makes a destroyed minimap compare as null, so
	/// the first handler of a new race builds a fresh one.
	/// </summary>
	private static GameObject minimap;

	private static MinimapHandler minimapHandler;

	private int maxLapCount;

	/// <summary>
	/// Normalized viewport rect (0..1) returned by `Toolbox.ConfigureSplitscreen`. `SetupElements`
	/// tests its height and y to tell the bottom half from the top half.
	/// </summary>
	private Rect screenRect;

	private bool splitVert;

	private int racerCount;

    [Header("For Initial Positioning")]
    [SerializeField]
    private RectTransform itemAnchor_UpperRight_spacing;

    [SerializeField]
    private RectTransform itemAnchor_UpperRight_spacingLarge;

    [SerializeField]
	private RectTransform itemAnchor_UpperRight;

	[SerializeField]
	private RectTransform itemAnchor_LowerRight;

    [SerializeField]
    private RectTransform positionAnchor_UpperLeft_spacing;

    [SerializeField]
    private RectTransform positionAnchor_UpperLeft_spacingLarge;

    [SerializeField]
	private RectTransform positionAnchor_UpperLeft;

	[SerializeField]
	private RectTransform positionAnchor_LowerLeft;

	[SerializeField]
	private RectTransform lapcountAnchor_UpperLeft;

	[SerializeField]
	private RectTransform lapcountAnchor_UpperLeft_Scaled;

	[SerializeField]
	private RectTransform lapcountAnchor_LowerLeft;

	[SerializeField]
	private RectTransform completeHUD_holder;

	[SerializeField]
	private RectTransform completeHUD_wantedAnchors;

	[Header("For Rotating")]
	[SerializeField]
	private RectTransform holder16_9;

	[SerializeField]
	private RectTransform holder4_3;

	/// <summary>
	/// Screen slot of this HUD. In sideways split, 0 picks the left-hand rotation, and the slot
	/// also sets how high the HUD object is placed in `SetTarget`.
	/// </summary>
	private int _racerID;

	/// <summary>
	/// Set only in the sideways two-player branch of `SetupSplitscreen` and false until then.
	/// `TouchHUDButton` reads it to shift right-half touches.
	/// </summary>
	private bool _leftScreen;

	/// <summary>
	/// Keyed by every other racer, and holds the border icon that points toward that racer.
	/// </summary>
	private Dictionary<Racer, WK_ScreenBorderIndicator> offscreenIndicators = new Dictionary<Racer, WK_ScreenBorderIndicator>();

	/// <summary>
	/// Keyed by the item's transform, so adding the same item twice is ignored.
	/// </summary>
	private Dictionary<Transform, WK_ScreenBorderIndicator> offscreenItemWarnings = new Dictionary<Transform, WK_ScreenBorderIndicator>();

	/// <summary>
	/// Remembered so that indicators created later start with the current visibility.
	/// </summary>
	private bool indicatorsEnabled;

	private GameObject _oldItemIcon;

	private GameObject _oldRankIcon;

	/// <summary>
	/// Starts at -1, which no real rank matches, so the first `Update` always activates a rank
	/// icon.
	/// </summary>
	private int _lastRank = -1;

	/// <summary>
	/// Last time value written to a text field. The basic timer compares it in whole seconds.
	/// </summary>
	private float _currentTime;

	/// <summary>
	/// Running total of lap times. After each `DisplayLastLapTime` call it equals `_currentTime`.
	/// </summary>
	private float pastLapTime;

	/// <summary>
	/// Returns false when the screen manager or either of its screens is missing. Otherwise it is
	/// true while the pause or options screen is active, or while the tutorial menu is showing in a
	/// tutorial game.
	/// </summary>
	public static bool IsPauseActive
	{
		get
		{
			if (WK_HUDScreenManager.instance == null)
			{
				return false;
			}
			if (WK_HUDScreenManager.instance.pauseScreen == null)
			{
				return false;
			}
			if (WK_HUDScreenManager.instance.optionsScreen == null)
			{
				return false;
			}
			return WK_HUDScreenManager.instance.pauseScreen.gameObject.activeSelf || WK_HUDScreenManager.instance.optionsScreen.gameObject.activeSelf || (RaceManager.instance.raceSetupVO.isTutorialGame && WK_TutorialMenu.instance.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// Registry behind every static "ForAll" fan-out. Instances are added in `Awake` and removed in
	/// `OnDestroy`.
	/// </summary>
	private static List<IngameHUDHandler> allHudHandler = new List<IngameHUDHandler>();

	/// <summary>
	/// Half-extents of the HUD camera's near plane, centered on zero, used to turn touch positions
	/// into world points.
	/// </summary>
	private Rect nearClipRect;

	private Image wrongWayImage;

	/// <summary>
	/// Does nothing in time trial or when a minimap already exists. The prefab holds two layouts:
	/// child 1 is used for sideways split-screen and child 0 otherwise, and only the chosen child
	/// is activated.
	/// </summary>
	public static void SetupMinimap(GameObject minimapPrefab)
	{
		if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial || minimap != null)
		{
			return;
		}
		minimap = Object.Instantiate(minimapPrefab);
		if (RaceManager.instance.raceSetupVO.isSidewaysSplitscreen)
		{
			minimapHandler = minimap.transform.GetChild(1).GetComponent<MinimapHandler>();
		}
		else
		{
			minimapHandler = minimap.transform.GetChild(0).GetComponent<MinimapHandler>();
		}
		minimapHandler.gameObject.SetActive(true);
	}

	/// <summary>
	/// Handed to the minimap as a delegate, so it is evaluated again on every layout pass. Example
	/// with lap count shown: width 120 and parent x 30 give 60 + 120 + 30 = 210. Touch input in KO
	/// races uses the fixed 50.
	/// </summary>
	private float LeftMinimapPos
	{
		get
		{
			if (!EventSystemController.IsGamepad && RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
			{
				return 50f;
			}
			if (lapCount.activeSelf)
			{
				return 60f + lapCount.GetComponent<RectTransform>().rect.width + lapCount.transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
			}
			return 62f + positionIndicator.GetComponent<RectTransform>().rect.width / 2f + positionIndicator.transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
		}
	}

	/// <summary>
	/// Returns a negative offset from the right edge. Example: `upperRightObj` width 200 and
	/// anchored x -20 give -(50 + 200 + 20) = -270. The item indicator path is used only when it is
	/// visible and the pause-plus-basic-timer case does not hold.
	/// </summary>
	private float RightMinimapPos
	{
		get
		{
			if (!EventSystemController.IsGamepad && RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
			{
				return -72f;
			}
			if ((pauseButton.activeSelf && timeBasic.activeSelf) || !itemIndicator.activeSelf)
			{
				return -(50f + upperRightObj.GetComponent<RectTransform>().rect.width - upperRightObj.GetComponent<RectTransform>().anchoredPosition.x);
			}
			return -(71f + itemIndicator.GetComponent<RectTransform>().rect.width / 2f - itemIndicator.transform.parent.GetComponent<RectTransform>().anchoredPosition.x);
		}
	}

    /// <summary>
    /// The lap count is read before `SetLapText(1)` because that method caps against `maxLapCount`.
    /// All item and rank icons start hidden until an item or a rank is set.
    /// </summary>
    private void Awake()
    {
		allHudHandler.Add(this);
		maxLapCount = RaceManager.instance.raceSetupVO.raceTrack.lapCount;
		SetLapText(1);
		foreach (ItemToIcon itemToIcon in itemToIconMapper)
		{
			itemToIcon.icon.SetActive(false);
		}
		foreach (GameObject gameObject in rankNumbers)
		{
			gameObject.SetActive(false);
		}
		// Only the first handler builds the minimap, and it stays hidden until
		// `ToggleAllHUDs(true)`.
		if (minimap == null)
		{
			SetupMinimap(minimapPrefab);
			if (minimap != null)
			{
				// These lambdas capture this instance, so minimap placement follows the first
				// handler's own lap, position and item elements.
				minimapHandler.Init(() => LeftMinimapPos, () => RightMinimapPos);
				minimapHandler.SetupLineMinimap();
				minimapHandler.ToggleMinimap(false);
			}
		}
		ToggleCompleteUI(false);
		KOText.SetActive(false);
		wrongWay.SetActive(false);
		// Input-mode events re-run anchoring and toggle touch buttons. They are unsubscribed in
		// `OnDestroy`.
		EventSystemController.Instance.OnSwitchToTouch += OnControllerDetached;
		EventSystemController.Instance.OnSwitchToGamepad += OnControllerAttached;

    }

	/// <summary>
	/// First resets the default anchors, then applies game-mode overrides, and applies the
	/// split-screen position overrides last so they win. Runs from `SetupSplitscreen` and on every
	/// input-mode switch.
	/// </summary>
	private void SetupElements()
	{
		SetupObjectForAnchor(lapCount, lapcountAnchor_UpperLeft);
		SetupObjectForAnchor(positionIndicator, positionAnchor_UpperLeft_spacing);
		SetupObjectForAnchor(itemIndicator, itemAnchor_UpperRight_spacing);
		switch (RaceManager.instance.raceSetupVO.gameMode)
		{
		case RaceSetupVO.GameMode.Cup:
			if (EventSystemController.IsGamepad && WK_NetworkInfo.isSplitscreenGame && !RaceManager.instance.raceSetupVO.isSidewaysSplitscreen)
			{
				SetupObjectForAnchor(itemIndicator, itemAnchor_UpperRight);
			}
			break;
		case RaceSetupVO.GameMode.koRace:
			if (EventSystemController.IsGamepad)
			{
				SetupObjectForAnchor(positionIndicator, positionAnchor_UpperLeft);
				SetupObjectForAnchor(itemIndicator, itemAnchor_UpperRight);
			}
			else if (WK_NetworkInfo.isSplitscreenGame)
			{
				SetupObjectForAnchor(positionIndicator, positionAnchor_UpperLeft_spacing);
				SetupObjectForAnchor(itemIndicator, itemAnchor_UpperRight_spacing);

            }
            else
			{
				SetupObjectForAnchor(positionIndicator, positionAnchor_UpperLeft_spacingLarge);
                SetupObjectForAnchor(itemIndicator, itemAnchor_UpperRight_spacingLarge);
            }
			break;
		case RaceSetupVO.GameMode.SingleMatch:
			if (EventSystemController.IsGamepad && WK_NetworkInfo.isSplitscreenGame && !RaceManager.instance.raceSetupVO.isSidewaysSplitscreen)
			{
				SetupObjectForAnchor(itemIndicator, itemAnchor_UpperRight);
			}
			break;
		case RaceSetupVO.GameMode.TimeTrial:
			break;
		}
        // Horizontal split with more than one HUD: a viewport with y 0 and height 0.5 passes the
        // check and gets the lower anchors, while one with y 0.5 gets the upper scaled ones.
        if (!splitVert && racerCount > 1)
		{
			if (screenRect.height <= 0.5f && screenRect.y < 0.4f)
			{
				SetupObjectForAnchor(positionIndicator, positionAnchor_LowerLeft);
				SetupObjectForAnchor(itemIndicator, itemAnchor_LowerRight);
				SetupObjectForAnchor(lapCount, lapcountAnchor_LowerLeft);
			}
			else
			{
				SetupObjectForAnchor(lapCount, lapcountAnchor_UpperLeft_Scaled);
				SetupObjectForAnchor(positionIndicator, positionAnchor_UpperLeft);
			}
		}
		// The pause button is hidden first and shown again only once the race has started.
		// Enabling still does nothing on a gamepad.
		TogglePauseButton(false);
		if (RaceManager.instance.RaceIsStarted)
		{
			TogglePauseButton(true);
		}
	}

	private void Start()
	{
		TrackManager.instance.onRacerKO += OnRacerKO;
	}

	private void OnDestroy()
	{
		allHudHandler.Remove(this);
		EventSystemController.Instance.OnSwitchToTouch -= OnControllerDetached;
		EventSystemController.Instance.OnSwitchToGamepad -= OnControllerAttached;
	}

	/// <summary>
	/// Must be called before `AddRacer` or `AddWarningItem`. Slot 0 is placed at y = 1000 and slot
	/// 1 at y = 2000, so each HUD's 2D colliders sit apart for the `OverlapPoint` test in
	/// `TouchHUDButton`.
	/// </summary>
	public void SetTarget(Racer target, int racerID)
	{
		targetRacer = target;
		_racerID = racerID;
		SetupSplitscreen();
		base.transform.position = Vector3.up * (racerID + 1) * 1000;
	}

	/// <summary>
	/// Passes `rescale` as false so that holder scale and canvas reference resolution are not
	/// multiplied a second time.
	/// </summary>
	public static void ReSetupAllSplitscreens(bool splitVert)
	{
		foreach (IngameHUDHandler item in allHudHandler)
		{
			item.SetupSplitscreen(splitVert, false);
		}
	}


	/// <summary>
	/// `hudCount` is splitscreen players plus debug AI screens. With sideways split and exactly two
	/// HUDs, the whole HUD is rotated ±90°, and `splitVert` is forced true whatever was passed in.
	/// </summary>
	public void SetupSplitscreen(bool splitVert = false, bool rescale = true)
    {
        int hudCount = RaceManager.instance.raceSetupVO.splitscreenPlayerCount + RaceManager.instance.raceSetupVO._debug_aiSplitscreenCount;
        Vector3 v = Vector3.up;
        if (RaceManager.instance.raceSetupVO.isSidewaysSplitscreen && hudCount == 2)
        {
            splitVert = true;
            // Example: 4:3 gives 1.333, below 5:3, so `holder4_3` is used. 16:9 gives 1.778, so
            // `holder16_9` is used.
            bool narrowerThan5To3 = (float)Screen.width / (float)Screen.height < 1.6666666f;
            completeHUD_holder.SetParent((!narrowerThan5To3) ? holder16_9 : holder4_3, false);
            if (rescale)
            {
                holder4_3.localScale = Vector3.one * 0.5f;
                holder16_9.localScale = Vector3.one * 0.5f;
            }
            Quaternion rotation;
            if (_racerID == 0)
            {
                rotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
                waterDrops.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 90f));
                splashAnimator.transform.Rotate(new Vector3(90f, 0f, 0f), Space.Self);
                // Direction vector handed to `SetupTouchRect`, matching which way this HUD is
                // rotated. It stays `Vector3.up` when there is no rotation.
                v = Vector3.right;
                _leftScreen = true;
            }
            else
            {
                rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                waterDrops.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, -90f));
                splashAnimator.transform.Rotate(new Vector3(-90f, 0f, 0f), Space.Self);
                v = Vector3.left;
                _leftScreen = false;
            }
            Vector3 localPosition = waterDrops.transform.localPosition;
            localPosition.z = 9.14f;
            waterDrops.transform.localPosition = localPosition;
            completeHUD_holder.rotation = rotation;
            completeHUD_holder.offsetMin = Vector3.zero;
            completeHUD_holder.offsetMax = Vector3.zero;
            // Zeroes the offsets again one frame after the reparenting and rotation.
            StartCoroutine(WaitAFrameCo());
        }
        else if (WK_NetworkInfo.isSplitscreenGame)
        {
            // Doubling the reference resolution, for example 1920×1080 to 3840×2160, makes the
            // canvas draw its elements at half size.
            Vector2 referenceResolution = completeUI.GetComponent<CanvasScaler>().referenceResolution;
            if (rescale)
            {
                referenceResolution.x *= 2f;
                referenceResolution.y *= 2f;
            }
            completeUI.GetComponent<CanvasScaler>().referenceResolution = referenceResolution;
        }
        // The normalized rect is kept in `screenRect`, then scaled to pixels for the touch area.
        // Example: (0.5, 0, 0.5, 1) on 1920×1080 becomes x 960, y 0, w 960, h 1080.
        Rect rect = Toolbox.ConfigureSplitscreen(_racerID, hudCount, splitVert);
        hudCamera.rect = rect;
        screenRect = rect;
        this.splitVert = splitVert;
        racerCount = hudCount;
        rect.x *= Screen.width;
        rect.y *= Screen.height;
        rect.width *= Screen.width;
        rect.height *= Screen.height;
        SetupElements();
        hudController.SetupTouchRect(rect, v, TouchHUDButton);
        // Runs after `hudCamera.rect` is set because `pixelWidth` and `pixelHeight` follow that
        // rect.
        CalculateNearclipRect();
    }

    private IEnumerator WaitAFrameCo()
	{
		yield return null;
		completeHUD_holder.offsetMin = Vector3.zero;
		completeHUD_holder.offsetMax = Vector3.zero;
	}

	/// <summary>
	/// The minimap always gets the racer. Offscreen indicators are skipped entirely in sideways
	/// split-screen.
	/// </summary>
	public static void AddRacerForAll(Racer racer)
	{
		if (minimapHandler != null)
		{
			minimapHandler.AddRacer(racer);
		}
		if (WK_NetworkInfo.isSplitscreenGame && RaceManager.instance.raceSetupVO.isSidewaysSplitscreen)
		{
			return;
		}
		foreach (IngameHUDHandler item in allHudHandler)
		{
			item.AddRacer(racer);
		}
	}

	/// <summary>
	/// A HUD's own racer gets no indicator. `Dictionary.Add` throws if the same racer is added
	/// twice.
	/// </summary>
	public void AddRacer(Racer racer)
	{
		if (!(racer == targetRacer))
		{
			RacerTypes racerType = racer.player.VisualSetup.racerType;
			GameObject obj = Object.Instantiate(GetRightIndicatorPrefab(racerType));
            WK_ScreenBorderIndicator component = obj.GetComponent<WK_ScreenBorderIndicator>();
            component.Init(targetRacer.Tr, racer.Tr, targetRacer.cam.cam, completeUI.GetComponent<Canvas>(),  maxIconRacerToRacerDistance, iconoffsetToScreenBorder);
			offscreenIndicators.Add(racer, component);
			component.ToggleVisibility(indicatorsEnabled);
		}
	}

	/// <summary>
	/// Maps a racer type to its icon prefab and returns null for any type not listed.
	/// </summary>
	private GameObject GetRightIndicatorPrefab(RacerTypes type)
	{
		switch (type)
		{
		case RacerTypes.boy:
        {
            return iconBoyPrefab;
        }
		case RacerTypes.girl:
        {
            return iconGirlPrefab;
        }
        case RacerTypes.panda:
        {
            return iconPandaPrefab;
        }
        case RacerTypes.robot:
        {
            return iconRobotPrefab;
        }
        case RacerTypes.migo:
        {
            return iconMigoPrefab;
        }
        case RacerTypes.princess:
			  return iconPrincessPrefab;
		default:
            return null;
		}
	}

	/// <summary>
	/// Runs on every handler, and `RemoveRacer` ignores racers that have no indicator.
	/// </summary>
	public static void RemoveRacerForAll(Racer racer)
	{
		if (minimapHandler != null)
		{
			minimapHandler.RemoveRacer(racer);
		}
		foreach (IngameHUDHandler item in allHudHandler)
		{
			item.RemoveRacer(racer);
		}
	}

	/// <summary>
	/// Drops the dictionary entry before destroying the indicator object.
	/// </summary>
	public void RemoveRacer(Racer racer)
	{
		if (offscreenIndicators.ContainsKey(racer))
		{
			WK_ScreenBorderIndicator indicator = offscreenIndicators[racer];
			offscreenIndicators.Remove(racer);
			Object.Destroy(indicator.gameObject);
		}
	}

	/// <summary>
	/// Reparents without keeping world position, then resets scale and anchored position so the
	/// element sits exactly on the anchor.
	/// </summary>
	private void SetupObjectForAnchor(GameObject obj, RectTransform anchor)
	{
		obj.GetComponent<RectTransform>().SetParent(anchor, false);
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
	}

	private void Update()
	{
		// `GetRacerPos` is treated as 1-based, so 1st place becomes index 0.
		UpdateRankIcon(TrackManager.instance.GetRacerPos(targetRacer) - 1);
	}

	/// <summary>
	/// Enabling is ignored before the race starts, while disabling always goes through.
	/// </summary>
	public static void ToggleAllHUDs(bool enable)
	{
		if (enable && !RaceManager.instance.RaceIsStarted)
		{
			return;
		}
		ToggleMinimap(enable);
		foreach (IngameHUDHandler item in allHudHandler)
		{
			item.ToggleCompleteUI(enable);
		}
	}

	/// <summary>
	/// Deactivates whole GameObjects, which also stops their `Update` rank polling.
	/// </summary>
	public static void CompletlyDisableAllHUDs()
	{
		if (minimapHandler != null && minimapHandler.gameObject != null)
		{
			minimapHandler.gameObject.SetActive(false);
		}
		foreach (IngameHUDHandler item in allHudHandler)
		{
			item.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each toggle applies its own mode and input filters, so enabling does not show every element
	/// in every mode.
	/// </summary>
	public void ToggleCompleteUI(bool enable)
	{
		ToggleBasicUIElements(enable);
		ToggleLapCount(enable);
		TogglePauseButton(enable);
		ToggleBrakeButtons(enable);
		ToggleTimeFields(enable);
		ToggleItemsAndPosition(enable);
		ToggleOffscreenIndicators(enable);
	}

	public void ToggleWinStatistic(bool enable)
	{
		ToggleCompleteUI(false);
		rankingScreen.SetActive(true);
	}

	/// <summary>
	/// Gamepad input hides touch buttons and re-anchors, because `SetupElements` branches on
	/// `IsGamepad`.
	/// </summary>
	private void OnControllerAttached()
	{
		TogglePauseButton(false);
		ToggleBrakeButtons(false);
		SetupElements();
	}

	/// <summary>
	/// Touch input brings back the pause and brake buttons and re-anchors for touch.
	/// </summary>
	private void OnControllerDetached()
	{
		TogglePauseButton(true);
		ToggleBrakeButtons(true);
		SetupElements();
	}

	public static void ToggleMinimap(bool enable)
	{
		if (minimapHandler == null)
		{
			return;
		}
		minimapHandler.ToggleMinimap(enable);
	}

	/// <summary>
	/// Skipped when this HUD's own GameObject is inactive.
	/// </summary>
	public void UpdateMinimapLayout()
	{
		if (minimapHandler == null)
		{
			return;
		}
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		minimapHandler.UpdateMinimapLayout();
	}

	/// <summary>
	/// Both timers are hidden first. Only one is shown, and only outside split-screen and KO races:
	/// the millisecond field in time trial and the basic one otherwise.
	/// </summary>
	public void ToggleTimeFields(bool enable)
	{
		timeTimetrial.gameObject.SetActive(false);
		timeBasic.gameObject.SetActive(false);
		if (!enable)
		{
			return;
		}
		if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
		{
			return;
		}

        if (!WK_NetworkInfo.isSplitscreenGame)
        {
            if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial)
            {
                timeTimetrial.gameObject.SetActive(true);
            }
            else
            {
                timeBasic.gameObject.SetActive(true);
            }
        }
	}

	public void ToggleBasicUIElements(bool enable)
	{
		foreach (GameObject gameObject in basicUIElements)
		{
			gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Disabling hides this HUD's button and also the minimap's, except with touch input in
	/// split-screen KO races. Enabling does nothing on a gamepad, puts the button on the minimap in
	/// touch KO races, and otherwise shows this HUD's own button.
	/// </summary>
	public void TogglePauseButton(bool enable)
	{
		UpdateMinimapLayout();
		if (!enable)
		{
			pauseButton.SetActive(false);
			if (minimap != null && (EventSystemController.IsGamepad || RaceManager.instance.raceSetupVO.gameMode != RaceSetupVO.GameMode.koRace || !WK_NetworkInfo.isSplitscreenGame))
			{
				minimapHandler.TogglePauseButton(false);
			}
		}
		else if (EventSystemController.IsGamepad)
		{
			return;
		}
		else if (minimap != null && RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
		{
			minimapHandler.TogglePauseButton(true);
		}
		else
		{
			pauseButton.SetActive(true);
		}
	}

	/// <summary>
	/// KO races never show a lap count.
	/// </summary>
	public void ToggleLapCount(bool enable)
	{
		if (RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace)
		{
			enable = false;
		}
		lapCount.SetActive(enable);
	}

	/// <summary>
	/// Enabling is ignored on a gamepad, while disabling always hides both buttons.
	/// </summary>
	public void ToggleBrakeButtons(bool enable)
	{
		if (enable && EventSystemController.IsGamepad)
		{
			return;
		}
		brakeButtonLeft.SetActive(enable);
		brakeButtonRight.SetActive(enable);
	}

	/// <summary>
	/// Time trial never shows the item and position indicators.
	/// </summary>
	public void ToggleItemsAndPosition(bool enable)
	{
		if (enable && RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial)
		{
			return;
		}
		itemIndicator.SetActive(enable);
		positionIndicator.SetActive(enable);
	}

	/// <summary>
	/// Only racer indicators are switched here. Item warnings pick up the stored flag only when
	/// they are created.
	/// </summary>
	public void ToggleOffscreenIndicators(bool enable)
	{
		indicatorsEnabled = enable;
		foreach (KeyValuePair<Racer, WK_ScreenBorderIndicator> offscreenIndicator in offscreenIndicators)
		{
			offscreenIndicator.Value.ToggleVisibility(enable);
		}
	}

	/// <summary>
	/// Has no effect before the race starts. Showing is skipped if a pause-type screen is already
	/// up, and hiding also re-enables all HUDs.
	/// </summary>
	public static void EnablePauseScreen(bool enable)
	{
		if (!RaceManager.instance.RaceIsStarted)
		{
			return;
		}
		if (enable)
		{
			if (!IsPauseActive)
			{
				WK_HUDScreenManager.instance.ShowScreen(WK_HUDScreenManager.instance.pauseScreen, false);
			}
		}
		else
		{
			ToggleAllHUDs(true);
			WK_HUDScreenManager.instance.HideScreen(WK_HUDScreenManager.instance.pauseScreen);
		}
	}

	/// <summary>
	/// Returns the negation of `IsPauseActive` as read after the change.
	/// </summary>
	public static bool TogglePauseScreen()
	{
		EnablePauseScreen(!IsPauseActive);
		return !IsPauseActive;
	}

	public static void PauseGame(bool instant = false)
	{
		RaceManager.instance.PauseGame(instant);
	}

	public static void UnpauseGame(bool instant = false, bool unmuteRacer = true, bool showCountdown = false)
	{
		RaceManager.instance.UnpauseGame(instant, unmuteRacer, showCountdown);
	}

	/// <summary>
	/// Starts the countdown on every handler and returns the coroutine of the last one in the list,
	/// or null if none are registered.
	/// </summary>
	public static Coroutine CountDownCo()
	{
		Coroutine result = null;
		foreach (IngameHUDHandler item in allHudHandler)
		{
			result = item.StartCoroutine(item.countdown.CountDown());
		}
		return result;
	}

	/// <summary>
	/// Item warnings are skipped in sideways split-screen, the same as racer indicators.
	/// </summary>
	public static void AddWarningItemForAll(Transform itemTr, Racer itemOwner)
	{
		if (WK_NetworkInfo.isSplitscreenGame && RaceManager.instance.raceSetupVO.isSidewaysSplitscreen)
		{
			return;
		}
		foreach (IngameHUDHandler item in allHudHandler)
		{
			item.AddWarningItem(itemTr, itemOwner);
		}
	}

	/// <summary>
	/// Ignores the owner's own items and items that already have a warning.
	/// </summary>
	public void AddWarningItem(Transform itemTr, Racer itemOwner)
	{
		if (targetRacer == itemOwner || offscreenItemWarnings.ContainsKey(itemTr))
		{
			return;
		}
        GameObject obj = Object.Instantiate(iconItemPrefab);

        WK_ScreenBorderIndicator component = obj.GetComponent<WK_ScreenBorderIndicator>();
        component.Init(targetRacer.Tr, itemTr, targetRacer.cam.cam, completeUI.GetComponent<Canvas>(), maxIconRacerToRacerDistance, iconoffsetToScreenBorder);
		component.ToggleVisibility(indicatorsEnabled);
		offscreenItemWarnings.Add(itemTr, component);
	}

	public static void RemoveWarningItemForAll(Transform itemTr)
	{
		foreach (IngameHUDHandler item in allHudHandler)
		{
			item.RemoveWarningItem(itemTr);
		}
	}

	public void RemoveWarningItem(Transform itemTr)
	{
		if (offscreenItemWarnings.ContainsKey(itemTr))
		{
			WK_ScreenBorderIndicator indicator = offscreenItemWarnings[itemTr];
			offscreenItemWarnings.Remove(itemTr);
			Object.Destroy(indicator.gameObject);
		}
	}

	public void FlashScreen(int frames, Color flashColor)
	{
	}

	/// <summary>
	/// Hides the previous icon first. If no mapping matches, nothing is shown and `_oldItemIcon`
	/// still points at the hidden icon.
	/// </summary>
	public void GetNewItem(ItemType type)
	{
		if (_oldItemIcon != null)
		{
			_oldItemIcon.SetActive(false);
		}
		foreach (ItemToIcon itemToIcon in itemToIconMapper)
		{
			if (itemToIcon.type == type)
			{
				_oldItemIcon = itemToIcon.icon;
				itemToIcon.icon.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Keeps the reference, so a later `GetNewItem` hides the same object again, which has no
	/// further effect.
	/// </summary>
	public void LoseItem()
	{
		if (_oldItemIcon != null)
		{
			_oldItemIcon.SetActive(false);
		}
	}

	/// <summary>
	/// The unclamped rank is stored so that changes are detected. Clamping keeps the index valid:
	/// with 8 icons, rank 10 shows index 7, and rank -1 shows index 0.
	/// </summary>
	public void UpdateRankIcon(int newRank)
	{
		if (newRank != _lastRank)
		{
            _lastRank = newRank;
			if (_oldRankIcon != null)
			{
				_oldRankIcon.SetActive(false);
			}
			newRank = Mathf.Clamp(newRank, 0, rankNumbers.Length - 1);
			_oldRankIcon = rankNumbers[newRank];
			rankNumbers[newRank].SetActive(true);
		}
	}

	/// <summary>
	/// Example: lap 4 on a 3-lap track shows "3/3". A tutorial game shows "1/-".
	/// </summary>
	public void SetLapText(int currentLap)
	{
		if (currentLap > maxLapCount)
		{
			currentLap = maxLapCount;
		}
		lapText.text = currentLap + "/" + (RaceManager.instance.raceSetupVO.isTutorialGame ? "-" : maxLapCount.ToString());
	}

	/// <summary>
	/// Timers are not driven in split-screen. Milliseconds are shown only in time trial.
	/// </summary>
	public static void UpdateAllTimers(float pastTime)
	{
		if (WK_NetworkInfo.isSplitscreenGame)
		{
			return;
		}
		foreach (IngameHUDHandler item in allHudHandler)
		{
			item.UpdateTimer(pastTime, RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial);
		}
	}

	/// <summary>
	/// Without milliseconds the text changes only when the whole second increases: 4.2 to 4.9 keeps
	/// the text, 5.0 updates it. With milliseconds every call rewrites it.
	/// </summary>
	public void UpdateTimer(float pastTime, bool displayWithMiliseconds)
	{
		if ((int)_currentTime < (int)pastTime || displayWithMiliseconds)
		{
			_currentTime = pastTime;
			if (displayWithMiliseconds)
			{
				timeTrialText.text = Toolbox.FloatTimeToString(pastTime, true);
			}
			else
			{
				timeBasicText.text = Toolbox.FloatTimeToString(pastTime, false);
			}
		}
	}

	/// <summary>
	/// `lapTime` is the time elapsed since the previous call, measured with `_currentTime`, which
	/// in basic mode is stored only at whole-second steps.
	/// </summary>
	public void DisplayLastLapTime(int lap)
	{
		float lapTime = _currentTime - pastLapTime;
		pastLapTime += lapTime;
	}

	/// <summary>
	/// Activates the animator, then sets the position parameter before firing the trigger.
	/// </summary>
	public void StartSplashParticle(int playerPos)
	{
		splashAnimator.gameObject.SetActive(true);
		splashAnimator.SetInteger("position", playerPos);
		splashAnimator.SetTrigger("start_dirtInk");
	}

	public void EndSplashParticle()
	{
		splashAnimator.gameObject.SetActive(false);
	}

	/// <summary>
	/// Particle modules are structs that write through to the system, so setting `enabled` on the
	/// local copy takes effect.
	/// </summary>
	public void StartBoostParticle()
	{
		ParticleSystem.EmissionModule emission = boostParticle.emission;
		emission.enabled = true;
	}

	public void EndBoostParticle()
	{
		ParticleSystem.EmissionModule emission = boostParticle.emission;
		emission.enabled = false;
	}

	public void ShowWaterSplash()
	{
		waterDrops.Play();
	}

	public void StartDamageIndicator()
	{
		ParticleSystem.EmissionModule emission = damageIndicator.emission;
		emission.enabled = true;
	}

	public void EndDamageIndicator()
	{
		ParticleSystem.EmissionModule emission = damageIndicator.emission;
		emission.enabled = false;
	}

	/// <summary>
	/// Ignored while more than one finger is on the screen.
	/// </summary>
	public void Click_Pause()
	{
		if (Input.touches.Length > 1)
		{
			return;
		}
		EnablePauseScreen(true);
		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click, null);
	}

	/// <summary>
	/// The flash coroutine starts only on an active object, since Unity cannot run coroutines on
	/// inactive ones. The indicator is hidden and dropped from the dictionary, so a later
	/// `RemoveRacer` for that racer finds no entry.
	/// </summary>
	private void OnRacerKO(RacerTrackData data)
	{
		if (base.gameObject.activeInHierarchy)
		{
			StartCoroutine(RacerKOCo(data.racer.player.VisualSetup.racerColor, data.racer.player.PlayerName));
		}
		if (offscreenIndicators.ContainsKey(data.racer))
		{
			offscreenIndicators[data.racer].ToggleVisibility(false);
			offscreenIndicators.Remove(data.racer);
		}
	}

	/// <summary>
	/// Ten on/off cycles of 0.1 s each give two seconds of blinking, with the racer's color at 0.8
	/// alpha.
	/// </summary>
	private IEnumerator RacerKOCo(Color color, string name)
	{
		color.a = 0.8f;
		KOText.GetComponentInChildren<Image>(true).color = color;
		KOText.GetComponentInChildren<Text>(true).color = color;
		KOText.GetComponentInChildren<Text>(true).text = name;
		int i = 0;
		while (i < 10)
		{
			KOText.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			KOText.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			i++;
		}
	}

	/// <summary>
	/// Half height = tan(fov/2) × near. Example: fov 60 and near 0.3 give 0.173, and at 1920×1080
	/// pixels the half width is 0.173 × 1920/1080 ≈ 0.308.
	/// </summary>
	private void CalculateNearclipRect()
	{
		nearClipRect = default(Rect);
		float nearClipPlane = hudCamera.nearClipPlane;
		float halfFov = hudCamera.fieldOfView * 0.5f;
		halfFov *= Mathf.Deg2Rad;
		float halfHeight = Mathf.Tan(halfFov) * nearClipPlane;
		float halfWidth = halfHeight / (float)hudCamera.pixelHeight * (float)hudCamera.pixelWidth;
		nearClipRect.xMin = 0f - halfWidth;
		nearClipRect.xMax = halfWidth;
		nearClipRect.yMin = 0f - halfHeight;
		nearClipRect.yMax = halfHeight;
	}

	/// <summary>
	/// Maps a touch into HUD-camera world space: x within its screen part and y over the full
	/// height go to [-1, 1], are scaled by the near-plane half-extents, and are shifted by the
	/// camera position. Returns true for any collider hit, even one without a touch object.
	/// </summary>
	public bool TouchHUDButton(Touch _touch)
	{
		Vector3 position = _touch.position;
		if (WK_NetworkInfo.isSplitscreenGame && !_leftScreen)
		{
			// Integer division. Example: at width 1920, a right-half touch at 1440 becomes 480,
			// then 480/960 = 0.5, which maps to the center (0).
			position.x -= (float)(Screen.width / 2);
		}
		// Integer division, then conversion to float. Example: a single screen of width 1920 with
		// a touch at 1440 gives 0.75, then 0.25, then 0.5 × the half width.
		float screenPartWidth = Screen.width / (WK_NetworkInfo.isSplitscreenGame ? 2 : 1);
		position.x /= screenPartWidth;
		position.x -= 0.5f;
		position.x *= 2f;
		position.x *= nearClipRect.xMax;
		position.x += hudCamera.transform.position.x;
		position.y /= (float)Screen.height;
		position.y -= 0.5f;
		position.y *= 2f;
		position.y *= nearClipRect.yMax;
		position.y += hudCamera.transform.position.y;
		Collider2D collider2D = Physics2D.OverlapPoint(position);
		if (collider2D != null)
		{
			WK_IngameHUDTouchObject component = collider2D.GetComponent<WK_IngameHUDTouchObject>();
			if (component != null)
			{
				component.TouchStart(_touch);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The fade tween is created only once, on the first show: alpha goes to 0 over 0.7 s and back,
	/// looping forever.
	/// </summary>
	public void ShowBackwardsSign()
	{
		wrongWay.SetActive(true);
		if (!(wrongWayImage != null))
		{
			wrongWayImage = wrongWay.GetComponentInChildren<Image>();
			wrongWayImage.DOFade(0.0f, 0.7f).SetEase(Ease.InOutQuint).SetDelay(0.01f)
				.SetLoops(-1, LoopType.Yoyo);
		}
	}

	public void HideBackwardsSign()
	{
		wrongWay.SetActive(false);
	}

	/// <summary>
	/// Inspector pair linking an item type to the HUD icon that represents it.
	/// </summary>
	[System.Serializable]
	private class ItemToIcon
	{
		public ItemType type;

		public GameObject icon;
	}
}
