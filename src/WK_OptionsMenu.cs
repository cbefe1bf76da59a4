/*
 * Hosts the options panel inside the HUD and leads back to the pause screen. On each enable it
 * creates the options prefab once under its own RectTransform and sets the shared HUD canvas
 * scaler to match height. It shows the panel and back button two frames later, while a second
 * coroutine waits for the panel to become active before showing the back button and selecting the
 * first option for gamepad users. While enabled it listens for input-mode switches so the back
 * button fades in for touch and out for gamepad. On Android TV the back button stays hidden and
 * its animator is never fetched or used.
 */
using UnityEngine;using UnityEngine.UI;using System.Collections;using InControl;

public class WK_OptionsMenu : WK_BasicHUDMenu
{
    [SerializeField]
    private WK_BasicHUDMenu pauseScreen;
    private Menu_Options options;
    private GameObject optionsObj;
    [SerializeField]
    private GameObject optionsPrefab;
    [SerializeField]
    private GameObject backButton;
    private GUIElementAnimator backButtonAnimator;

    protected override void Awake()
    {
        base.Awake ();
        if(!Ralrenix.CommonUtils.isAndroidTv())
        {
            // Every later use of the animator sits behind the same Android TV check, so there it
            // stays null.
            backButtonAnimator = backButton.GetComponent<GUIElementAnimator>();
        }
    }

	void OnEnable ()
    {
        // The panel is created only on the first enable and reused on later ones, since it is
        // never destroyed here.
        if(options == null)
        {
            optionsObj = GameObject.Instantiate(optionsPrefab);
            // Passing false keeps the prefab's own local layout instead of preserving its world
            // position.
            optionsObj.transform.SetParent(GetComponent<RectTransform>(), false);
            // Held inactive until the delayed action turns it on; WaitForOptionsToBeActive waits
            // for exactly that.
            optionsObj.SetActive(false);
            options     = optionsObj.GetComponent<Menu_Options>();
        }

        // A value of 1 scales the shared HUD canvas by height while options are open; Click_Back
        // sets it back to 0, scaling by width.
        WK_HUDScreenManager.instance.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;

        backButton.SetActive(false);
        StartCoroutine(WaitAFrameCo(delegate
        {
            if(!Ralrenix.CommonUtils.isAndroidTv())
            {
                backButton.SetActive(true);
            }
            optionsObj.SetActive(true);
        }));

        // Runs alongside the delayed action and finishes in the same frame as that action or
        // later.
        StartCoroutine(WaitForOptionsToBeActive());

        if (WK_NetworkInfo.isSplitscreenGame && RaceManager.instance.raceSetupVO.isSidewaysSplitscreen)
        {
            options.HideTiltToggle();
        }

        // Added under the same condition as the removals in OnDisable, so each enable adds exactly
        // one handler pair.
        if(!Ralrenix.CommonUtils.isAndroidTv() && EventSystemController.Instance != null)
        {
            EventSystemController.Instance.OnSwitchToGamepad += OnSwitchToGamepadCallback;
            EventSystemController.Instance.OnSwitchToTouch += OnSwitchToTouchCallback;
        }
    }

    IEnumerator WaitForOptionsToBeActive()
    {
        while(!options.gameObject.activeSelf)
        {
            yield return null;
        }

        if(!Ralrenix.CommonUtils.isAndroidTv())
        {
            // Shown instantly first, then UpdateBackButton fades it out again if gamepad input is
            // active.
            backButtonAnimator.InstantShow ();
            UpdateBackButton();
        }

        if(EventSystemController.IsGamepad)
        {
            options.SelectFirstButton();
        }
    }

    /// <summary>
    /// Waits two frames, not one: each yield return null skips a frame.
    /// </summary>
    IEnumerator WaitAFrameCo(System.Action action)
    {
        yield return null;
        yield return null;
        action.Invoke();
    }

	void OnDisable ()
    {
        if(!Ralrenix.CommonUtils.isAndroidTv() && EventSystemController.Instance != null)
        {
            EventSystemController.Instance.OnSwitchToGamepad -= OnSwitchToGamepadCallback;
            EventSystemController.Instance.OnSwitchToTouch -= OnSwitchToTouchCallback;
        }
    }

    void Update()
    {
        // This reads WasPressed, like the check in the pause menu.
        if(EventSystemController.Instance.MenuActions.Cancel.WasPressed)
        {
            // Cancel takes the same path as clicking the back button.
            Click_Back();
        }
    }

    public void Click_Back()
    {
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
        Debug.Log("CLICK Options");

        // The panel and button hide at once, but the screen swap waits two frames.
        optionsObj.SetActive(false);
        backButton.SetActive(false);
        WK_HUDScreenManager.instance.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;

        StartCoroutine(WaitAFrameCo(delegate
        {
            WK_HUDScreenManager.instance.HideScreen(this);
            WK_HUDScreenManager.instance.ShowScreen(pauseScreen);
        }));
    }


    void OnSwitchToGamepadCallback()
    {
        if(Ralrenix.CommonUtils.isAndroidTv())
        {
            return;
        }

        // Focus moves to the first option so the gamepad has something selected.
        this.options.SelectFirstButton();
        UpdateBackButton();
    }

    void OnSwitchToTouchCallback()
    {
        if(Ralrenix.CommonUtils.isAndroidTv())
        {
            return;
        }
        EventSystemController.DeselectButton();
        UpdateBackButton();

    }

    void UpdateBackButton()
    {
        if(Ralrenix.CommonUtils.isAndroidTv())
        {
            return;
        }
        // The back button is usable only when input is not in gamepad mode.
        ToggleBackButton(EventSystemController.IsGamepad == false);
    }

    void ToggleBackButton(bool enable)
    {
        if(Ralrenix.CommonUtils.isAndroidTv())
        {
            return;
        }
        // Interactivity follows the fade, so a faded-out button cannot be clicked.
        backButton.GetComponent<Button>().interactable = enable;

        if(enable)
        {
            backButtonAnimator.FadeIn();
        }
        else
        {
            backButtonAnimator.FadeOut();
        }
    }
}
