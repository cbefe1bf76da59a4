/*
 * Runs the in-race tutorial overlay as a single instance. ShowTutorialState shows the HUD screen
 * and, depending on the tutorial state, opens an alert or starts ShowTutorialPages with a list of
 * content pages. Each page picks tilt or normal screens, gamepad or remote button animations and
 * its texts, then animates every 0.2 seconds of unscaled time until Click_Okay advances pageID.
 * After the last page it resets the between-screen objects, hides itself, tells
 * LevelTutorialManager the screen is finished and restores the previous selection. Enabling pauses
 * the game and disabling unpauses it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.CompilerServices;
using InControl;

public class WK_TutorialMenu : WK_BasicHUDMenu
{
    public static WK_TutorialMenu instance;

    [SerializeField]
    private Button screenConfirmationButton;
	[SerializeField]
	private TextLabelLocalization textHeadline;
    [SerializeField]
    private TextLabelLocalization textHeadlineTop;
    [SerializeField]
	private TextLabelLocalization textBody;

	[SerializeField]
	private GameObject controllerScreen;

    [SerializeField]
    private GameObject remoteScreen;

    [SerializeField]
    private GameObject remoteTVOSScreen;

    [SerializeField]
	private ContentHolder askForControlls;
	[SerializeField]
	private ContentHolder explainControlls;
	[SerializeField]
	private ContentHolder explainBrake;
	[SerializeField]
	private ContentHolder explainPickups;
	[SerializeField]
	private ContentHolder explainUseItemForward;
	[SerializeField]
	private ContentHolder explainUseItemBackward;
	[SerializeField]
	private ContentHolder explainEnergyballs;
	[SerializeField]
	private ContentHolder explainBoost;
	[SerializeField]
	private ContentHolder explainDrift;
    [SerializeField]
    private ContentHolder explainDrift_Countersteering;
    [SerializeField]
	private ContentHolder endTutorial;

	[SerializeField]
	private GameObject[] disableBetweenScreens;
	[SerializeField]
	private GameObject[] enableBetweenScreens;

    private GameObject previousSelectedGameObject;

	private int pageID;
    protected override void Awake()
    {
        base.Awake();

        // A second instance destroys its own GameObject, while the first stays registered and
        // starts hidden.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        WK_HUDScreenManager.instance.HideScreen(this);
    }

    private void OnEnable()
	{
        IngameHUDHandler.PauseGame(false);
	}

	private void OnDisable()
	{
        IngameHUDHandler.UnpauseGame(false, true, false);
    }

	void Update()
	{
		// Escape advances the page exactly like the confirm button.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
            Click_Okay();
        }
	}

	public void ShowTutorialState(TutorialStates state)
	{
        // The current selection is remembered before the confirm button takes focus, so it can be
        // restored when the pages finish.
        if(EventSystemController.IsGamepad)
        {
            previousSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            EventSystemController.SelectButton(screenConfirmationButton.gameObject);
        }

        WK_HUDScreenManager.instance.ShowScreen(this, true);

		switch (state)
		{
			// Base controls begin with an intro alert, and its callback OnStartTutorial starts the
			// pages.
			case TutorialStates.baseControlls:
                {
                    WK_AlertViewManager.Instance.AlertTutorialIntro(OnStartTutorial);
                }
				break;
			case TutorialStates.itemUse:
				{
					StartCoroutine(ShowTutorialPages(new[] { explainPickups,
						explainUseItemForward, explainUseItemBackward }));
				}
				break;
			case TutorialStates.energyballPickup:
				{
					StartCoroutine(ShowTutorialPages(new[] { explainEnergyballs }));
				}
				break;
			case TutorialStates.boostUse:
				{
                    StartCoroutine(ShowTutorialPages(new[] { explainBoost }));
				}
				break;
			case TutorialStates.driftUse:
				{
					StartCoroutine(ShowTutorialPages(new[] { explainDrift, explainDrift_Countersteering }));
				}
				break;
			case TutorialStates.finished:
				{
                    // The end alert and the final page start together. OnEndedGame leaves the
                    // round once the alert calls it.
                    WK_AlertViewManager.Instance.AlertTutorialEnd(OnEndedGame);
                    StartCoroutine(ShowTutorialPages(new[] { endTutorial }));
				}
				break;
		}
	}

    void OnEndedGame()
    {
        RaceManager.instance.ExitGameround();
    }

    void OnStartTutorial()
    {
        StartCoroutine(ShowTutorialPages(new[] { explainControlls, explainBrake }));
    }

    IEnumerator ShowTutorialPages(ContentHolder[] content)
	{
		// pageID is shared with Click_Okay. Each click increments it, and the wait loop below
		// spins until it no longer equals currentPage.
		pageID = 0;
		int currentPage = 0;

        // Only gamepad input replaces this array. Without a gamepad it stays empty, so every page
        // uses its plain screens.
        ButtonHolder[] buttonHolder = new ButtonHolder[0];
		int screenID = 0;
		
		while (currentPage < content.Length && currentPage >= 0)
		{
            GameObject[] screens;

            if (EventSystemController.Instance.IsTiltActive && content[currentPage].screens_tilt.Length > 0)
            {
                screens = content[currentPage].screens_tilt;
            }
            else
            {
                screens = content[currentPage].screens;
            }

            if (EventSystemController.IsGamepad)
            {
                // Skip countersteering page on Android TV when using a remote.
                if (Ralrenix.CommonUtils.isAndroidTv() && GamepadPlayerMapper.IsRemote(InputManager.ActiveDevice) && content[currentPage] == explainDrift_Countersteering)
                {
                    ++currentPage;
                    continue;
                }


                // Skip brake tutorial page when using a remote.
                if (EventSystemController.IsRemoteCurrentlyUsed && content[currentPage] == explainBrake)
                {
                    ++currentPage;
                    continue;
                }

                // Whichever list is picked, the matching remote or controller overlay is switched
                // on only when the page has button entries. Both overlays are switched off after
                // the last page.
                if (EventSystemController.IsRemoteCurrentlyUsed)
                {
                    buttonHolder = content[currentPage].remoteButtons;
                    if (buttonHolder != null && buttonHolder.Length > 0)
                        remoteScreen.SetActive(true);
                }
                else
                {
                    buttonHolder = content[currentPage].gamepadButtons;
                    if (buttonHolder != null && buttonHolder.Length > 0)
                        controllerScreen.SetActive(true);
                }
            }

            // Pages with button animations show only the top headline. Other pages show the
            // regular headline and the body.
            if (buttonHolder != null && buttonHolder.Length > 0)
            {
                textHeadline.gameObject.SetActive(false);
                textBody.gameObject.SetActive(false);
                textHeadlineTop.gameObject.SetActive(true);
            }
            else
            {
                textHeadline.gameObject.SetActive(true);
                textBody.gameObject.SetActive(true);
                textHeadlineTop.gameObject.SetActive(false);
            }

            textHeadlineTop.ChangeText(content[currentPage].headline, string.Empty);
            textHeadline.ChangeText(content[currentPage].headline, string.Empty);


            // The tilt body is used only with tilt active, no gamepad, and a non-empty body_tilt
            // on the page.
            if (EventSystemController.Instance.IsTiltActive && !EventSystemController.IsGamepad && content[currentPage].body_tilt.Length > 0)
            {
                textBody.ChangeText(content[currentPage].body_tilt, string.Empty);
            }
            else {
                textBody.ChangeText(content[currentPage].body, string.Empty);
            }
            // Frame cycling starts from screens[0]. Without a gamepad, DelayConfirmScreen also
            // locks the confirm button for 1 second.
            if (screens.Length > 0 && buttonHolder.Length == 0)
            {
                if (!EventSystemController.IsGamepad)
                {
                    StartCoroutine(DelayConfirmScreen(1f));
                }
                screens[0].SetActive(true);
            }

            float timer = 0;
            float duration = 0.2f;

            int oldScreenID = 0;
            while (pageID == currentPage)
            {

                yield return null;
                timer += Time.unscaledDeltaTime;

                // screenID counts the whole 0.2 s steps since the page opened, so a timer of 0.65
                // s gives 3. It is reduced modulo the list length below.
                screenID = (int)(timer / duration);

                if (screenID != oldScreenID)
                {
                    if (buttonHolder != null && buttonHolder.Length > 0)
                    {
                        if (buttonHolder.Length > 1)
                        {
                            // Starting at the step index modulo the list length, this applies each
                            // entry's enable flag to its object and moves on until it reaches an
                            // entry with wait set. A list needs at least one such entry for this
                            // loop to end.
                            while (true)
                            {
                                screenID %= buttonHolder.Length;

                                buttonHolder[screenID].enableObj.SetActive(buttonHolder[screenID].enable);

                                if (buttonHolder[screenID].wait)
                                    break;

                                ++screenID;
                            }
                        }
                    }
                    else
                    {
                        // With no screens, the wait loop is left at the first 0.2 s step. Because
                        // pageID is unchanged, the same page is then set up again until Click_Okay
                        // advances it.
                        if (screens.Length == 0)
                            break;
                        screenID %= screens.Length;


                        // screens[oldScreenID] is the frame shown so far, so only one frame is
                        // active at a time.
                        if (screenID != oldScreenID)
                        {
                            screens[oldScreenID].SetActive(false);
                            screens[screenID].SetActive(true);
                        }
                    }

                    oldScreenID = screenID;
                }
            }

            // Only remove screen if we dont have button holders
            if (buttonHolder.Length == 0 && screens.Length > 0)
            {
                // screenID still holds the last frame shown, so that frame is the one hidden here.
                screens[screenID].SetActive(false);
            }

            screenID = 0;
			// Jumping to pageID instead of adding one lets clicks in the same frame skip pages.
			// For example, two quick clicks take currentPage from 1 to 3.
			currentPage = pageID;

			foreach (GameObject go in disableBetweenScreens)
				go.SetActive(false);
		}

		// These run once, after the last page, so enableBetweenScreens are switched on only at the
		// end of a sequence.
		foreach (GameObject go in disableBetweenScreens)
			go.SetActive(false);
		foreach (GameObject go in enableBetweenScreens)
			go.SetActive(true);

		WK_HUDScreenManager.instance.HideScreen(this);
        LevelTutorialManager.instance.FinishedCurrentScreen();

        controllerScreen.SetActive(false);
        remoteScreen.SetActive(false);
        remoteTVOSScreen.SetActive(false);

        EventSystemController.SelectButton(previousSelectedGameObject);
    }


    IEnumerator DelayConfirmScreen(float delay)
	{
		screenConfirmationButton.interactable = false;
		yield return StartCoroutine(Toolbox.WaitForSecondsUnscaled(delay));
		screenConfirmationButton.interactable = true;
    }

    void ApplyText(ContentHolder content)
    {
        textHeadline.ChangeText(content.headline, string.Empty);
        textBody.ChangeText(content.body.ToUpper(), string.Empty);
    }

	public void Click_Okay()
	{
		// This only advances the counter that ShowTutorialPages polls. Clearing AnyButton's input
		// state keeps the same press from being read again.
		pageID++;
        InputManager.ActiveDevice.AnyButton.ClearInputState();
    }

	[Serializable]
	class ContentHolder
	{
		public GameObject[] screens;
        public GameObject[] screens_tilt;

        public ButtonHolder[] gamepadButtons;
        public ButtonHolder[] remoteButtons;
        public ButtonHolder[] tvOsButtons;
        public ButtonHolder[] tvOsButtonsTilt;

        public string headline;

		public string body;
        public string body_tilt;
    }

	[Serializable]
	class ButtonHolder
	{
		public GameObject enableObj;
		public bool enable;
		/// <summary>
		/// An entry with wait set ends the run of entries applied in one 0.2 s step.
		/// </summary>
		public bool wait;
		public bool waitLong;
	}
}
