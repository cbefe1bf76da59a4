/*
 * Keeps one persistent overlay that shows one of three child screens (the blurred load screen, the
 * download screen or the track loading screen) and records which kind of loading is shown. The
 * public Activate methods pick a screen, set a header key and a background, and Deactivate hides
 * everything and starts a white fade-out. SetScreen is where the children and the isVisible flag
 * are switched, and passing it null also resets currentType. Network manager events open the
 * connecting screen when a client starts to connect and close it on connect or timeout, but only
 * while that screen is the one opened.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class LoadingScreen : MonoBehaviour
{
	public enum LoadingType
	{
		None,

		SimpleLoading,

		TrackLoading,

		Tutorial,

		NetworkWaiting,

		Waiting,

		Connecting,

		Downloading
	}

	private const string LOADINGSCREENTEXT = "main_menu.loadscreen.title";

	private const string TUTORIALCREENTEXT = "loading_screen.tutorial";

	private const string NETWORKWAITINGTEXT = "loading_screen.waiting_multiuplayer";

	private const string WAITINGTEXT = "main_menu.waitingscreen.title";

	private const string CONNECTIONTEXT = "main_menu.connectingscreen.title";

	private const int largeFontSize = 78;

	private const int smallFontSize = 58;

	public static LoadingScreen instance;

	[SerializeField]
	private Text textfield;

	[SerializeField]
	private Image whiteBG;

	[SerializeField]
	private Color transparentColor;

	[SerializeField]
	private Color solidColor;

	[SerializeField]
	private GameObject disableButton;

	[SerializeField]
	private LoadingScreenInfo loadingInfo;

	private bool isConnectingScreen;

	private GameObject currentActive;

	private LoadingType currentType;

	[SerializeField]
	private GameObject loadScreen;

	[SerializeField]
	private GameObject downloadScreen;

	[SerializeField]
	private GameObject trackLoadingScreen;

	private bool isVisible;

	public bool showTutorialText;

	private BlurOptimized blur;

	private Action backButtonFunction;

	/// <summary>
	/// True while the cancel button is shown; in this class only ActivateWaitingScreen can switch
	/// it on.
	/// </summary>
	public bool IsDeactivatable
	{
		get
		{
			return disableButton.activeSelf;
		}
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
	}

	public static bool loadingScreenIsActive
	{
		get
		{
			return !(instance == null) && instance.isVisible;
		}
	}

	/// <summary>
	/// True when there is no instance, nothing is shown, or the shown screen offers its cancel
	/// button.
	/// </summary>
	public static bool loadingScreenIsInactiveOrCanBeCanceled
	{
		get
		{
			return instance == null || !instance.isVisible || instance.IsDeactivatable;
		}
	}

	private void Awake()
	{
		// A second copy destroys itself, so the first instance survives scene loads; its OnDestroy
		// removes handlers it never added, which does nothing.
		if (instance != null && instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		WK_NetworkManager.onClientStartingToConnect += ActivateConnectingScreen;
		WK_NetworkManager.onClientConnected += DeactivateConnectingScreen;
		WK_NetworkManager.onClientConnectionTimeout += DeactivateConnectingScreen;
		// The blur component sits on the load screen object, so ActivateBlur tunes it and shows
		// that screen together.
		blur = loadScreen.GetComponent<BlurOptimized>();
	}

	/// <summary>
	/// Shows only the given child and hides the other two; null hides all three, marks the overlay
	/// invisible and resets the type to None.
	/// </summary>
	private void SetScreen(GameObject screen)
	{
		if (screen == null)
		{
			currentType = LoadingType.None;
		}
		isVisible = screen != null;
		trackLoadingScreen.SetActive(screen == trackLoadingScreen);
		downloadScreen.SetActive(screen == downloadScreen);
		loadScreen.SetActive(screen == loadScreen);
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		WK_NetworkManager.onClientStartingToConnect -= ActivateConnectingScreen;
		WK_NetworkManager.onClientConnected -= DeactivateConnectingScreen;
		WK_NetworkManager.onClientConnectionTimeout -= DeactivateConnectingScreen;
	}

	public void ActivateDownloadScreen(string loadingText, Func<float> chargeValueFunction = null)
	{
		// Without a progress function this only hides every screen and leaves the type at None.
		SetScreen((chargeValueFunction != null) ? downloadScreen : null);
		if (chargeValueFunction == null)
		{
			return;
		}
		currentType = LoadingType.Downloading;
		downloadScreen.GetComponent<DownloadScreen>().Activate(loadingText, chargeValueFunction);
	}

	public void ActivateTrackLoadingScreen(string loadingText, Func<float> chargeValueFunction = null)
	{
		SetScreen(trackLoadingScreen);
		currentType = LoadingType.TrackLoading;
		trackLoadingScreen.GetComponent<TrackLoadingScreen>().Activate(loadingText, chargeValueFunction);
	}

	private void ActivateSimpleLoadingScreen()
	{
		ActivateSimpleLoadingScreen(true);
	}

	public void ActivateSimpleLoadingScreen(bool faded)
	{
		// Activate shows the load screen through ActivateBlur, so the type must be set after it.
		Activate();
		currentType = LoadingType.SimpleLoading;
		disableButton.SetActive(false);
		backButtonFunction = null;
		loadingInfo.SetHeader("main_menu.loadscreen.title");
		if (faded)
		{
			StartCoroutine(FadeToIntransparentCo());
		}
		else
		{
			whiteBG.color = solidColor;
		}
	}

	public void ActivateLoadingScreen()
	{
		ActivateLoadingScreen(true);
	}

	public void ActivateLoadingScreen(bool faded)
	{
		disableButton.SetActive(false);
		backButtonFunction = null;
		Activate();
		currentType = LoadingType.TrackLoading;
		loadingInfo.SetHeader("main_menu.loadscreen.title");
		if (faded)
		{
			StartCoroutine(FadeToIntransparentCo());
		}
		else
		{
			whiteBG.color = solidColor;
		}
	}

	public void ActivateTutorialLoadingScreen()
	{
		disableButton.SetActive(false);
		backButtonFunction = null;
		Activate();
		currentType = LoadingType.Tutorial;
		loadingInfo.SetHeader("loading_screen.tutorial");
		StartCoroutine(FadeToIntransparentCo());
	}

	/// <summary>
	/// The callback is kept until Click_Disable runs it; the header depends on whether a network
	/// game is running.
	/// </summary>
	public void ActivateWaitingScreen(bool withDisableOption = false, Action backButtonFunction = null)
	{
		this.backButtonFunction = backButtonFunction;
		Activate();
		if (WK_NetworkInfo.isNetworkGame)
		{
			currentType = LoadingType.NetworkWaiting;
			loadingInfo.SetHeader("loading_screen.waiting_multiuplayer");
		}
		else
		{
			currentType = LoadingType.Waiting;
			loadingInfo.SetHeader("main_menu.waitingscreen.title");
		}
		disableButton.SetActive(withDisableOption);
	}

	public void Click_Disable()
	{
		// The callback runs once and is cleared, so a later click cannot repeat it.
		if (backButtonFunction != null)
		{
			backButtonFunction();
			backButtonFunction = null;
		}
		disableButton.SetActive(false);
		if (MainMenuManager.Instance != null)
		{
			MainMenuManager.Instance.DisableBlockScreen();
		}
		Deactivate();
		isVisible = false;
	}

	public void ActivateConnectingScreen()
	{
		Activate();
		currentType = LoadingType.Connecting;
		// This flag lets the connect and timeout events close only a screen that
		// ActivateConnectingScreen opened.
		isConnectingScreen = true;
		loadingInfo.SetHeader("main_menu.connectingscreen.title");
	}

	private void Activate()
	{
		ActivateBlur(true);
		ActivateTransparentBG();
		IngameHUDHandler.ToggleAllHUDs(false);
	}

	public void ActivateBlur(bool enable)
	{
		// With the blur setting off, the component is disabled; with it on, enabling only sets the
		// blur size and leaves the component's enabled state as it is.
		if (!GraphicsSetup.instance.UseBlurscreen)
		{
			blur.enabled = false;
		}
		else if (enable)
		{
			blur.blurSize = 3f;
		}
		SetScreen(enable ? loadScreen : null);
	}

	/// <summary>
	/// After a scene load, a load screen that is still up jumps straight to the solid background.
	/// </summary>
	private void OnLevelWasLoaded(int id)
	{
		if (loadScreen != null && loadScreen.activeSelf)
		{
			ActivateSolidBG();
		}
	}

	private void ActivateTransparentBG()
	{
		whiteBG.enabled = true;
		whiteBG.color = transparentColor;
	}

	/// <summary>
	/// Fades the background from transparent to solid over one second of unscaled time: at 0.25 s
	/// frames the colour is 25%, 50%, 75% and 100% solid after four frames. The loop stops early,
	/// snapping to solid, when no MainMenuManager exists.
	/// </summary>
	private IEnumerator FadeToIntransparentCo()
	{
		float t = 0f;
		float duration = 1f;
		while (MainMenuManager.Instance != null && t < duration)
		{
			yield return null;
			t += Time.unscaledDeltaTime;
			whiteBG.color = Color.Lerp(transparentColor, solidColor, t / duration);
		}
		whiteBG.color = solidColor;
		yield return null;
	}

	private void ActivateSolidBG()
	{
		whiteBG.enabled = true;
		whiteBG.color = solidColor;
	}

	/// <summary>
	/// The two overloads let one handler name match events with and without a connection argument;
	/// the connection is not used.
	/// </summary>
	private void DeactivateConnectingScreen()
	{
		DeactivateConnectingScreen(null);
	}

	private void DeactivateConnectingScreen(NetworkConnection conn)
	{
		if (isConnectingScreen)
		{
			Deactivate();
		}
	}

	/// <summary>
	/// Does nothing while hidden; otherwise clears the connecting flag, hides the screens and
	/// refreshes the menu back button before the fade.
	/// </summary>
	public void Deactivate()
	{
		if (!isVisible)
		{
			return;
		}
		isConnectingScreen = false;
		ActivateBlur(false);
		if (MainMenuManager.Instance != null)
		{
			MainMenuManager.Instance.UpdateBackbutton();
		}
		StartCoroutine(FadeoutLoadingScreenCo());
	}

	private IEnumerator FadeoutLoadingScreenCo()
	{
		// This part runs at once when the coroutine starts, before the first wait.
		SetScreen(null);
		if (MainMenuManager.Instance != null)
		{
			MainMenuManager.Instance.UpdateBackbutton();
		}
		yield return StartCoroutine(AutoFade.FadeQuad(1f, 0f, 0.5f, Color.white));
	}
}
