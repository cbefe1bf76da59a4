/*
 * Persistent singleton that shows modal alerts and achievement popups through two views run by its
 * base screen manager. Each public Alert method builds texts from localized templates, splitting
 * at the first line break into title and body and filling placeholders. It then goes through Alert
 * or AlertAchievement, which flag a screen as showing and remember the UI element selected before
 * it. Button callbacks hide the view, then either show the next pending achievement or restore
 * that selection, and finally run the stored success or failure action. Achievements requested
 * while a screen is up are held on a stack and shown one per dismissal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Ralrenix;

public class WK_AlertViewManager : WK_BasicScreenManager
{
    [SerializeField]
    private WK_AlertView simpleAlertView;

    [SerializeField]
    private WK_AchievementView achievementView;

    [SerializeField]
    private AchievementIcons achievementIcons;

    /// <summary>
    /// True from the moment Alert or AlertAchievement shows a view until a button click hides it.
    /// While true, AlertAchievementAchieved pushes onto the stack instead of showing.
    /// </summary>
    private bool showsScreen;
    /// <summary>
    /// Pending achievements; being a stack, the most recently queued one is shown first when the
    /// current view is dismissed.
    /// </summary>
    private Stack<Achievement> achievementAlertQueue;

    /// <summary>
    /// Actions for the current simple alert; each Alert call overwrites both, storing null for any
    /// it is not given.
    /// </summary>
    private Action success;
    private Action failure;

    /// <summary>
    /// Element that was selected before the first alert of a chain; kept while further alerts open
    /// and cleared once selection is restored.
    /// </summary>
    private GameObject lastSelectedByEventSystem;

    private static WK_AlertViewManager _INSTANCE = null;
    public static WK_AlertViewManager Instance
    {
        get { return _INSTANCE; }
    }

    protected override void Awake()
    {
        // Any later instance destroys its own GameObject and returns before registering, so the
        // first one stays the singleton across scene loads.
        if (_INSTANCE != null && _INSTANCE != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        _INSTANCE = this;

        base.Awake();

        // Created only here, so achievements must not be requested before Awake has run.
        achievementAlertQueue = new Stack<Achievement>();
    }

    void OnDestroy()
    {
        // Only the registered instance clears the reference; a destroyed duplicate leaves it
        // intact.
        if (_INSTANCE == this)
        {
            _INSTANCE = null;
        }
    }

    /// <summary>
    /// Shows the simple alert view with the given texts and buttons, and stores the callbacks that
    /// the Continue, Cancel and control-choice buttons will run.
    /// </summary>
    private void Alert(string title,
                       string text,
                       string achievement,
                       string subline,
                       bool btCancel,
                       string btContinueString,
                       WK_AlertView.Type type,
                       Action success = null,
                       Action failure = null)
    {
        base.ShowScreen(simpleAlertView, false);

        // On Android TV only Cancel and Continue stay active; this runs before Setup fills the
        // view.
        if (CommonUtils.isAndroidTv())
        {
            OnlyActivateCancelAndContinue();
        }

        this.success = success;
        this.failure = failure;

        showsScreen = true;

        // Only the first alert of a chain records the selection, so nested or queued alerts
        // restore what was selected before any of them appeared.
        if (lastSelectedByEventSystem == null)
        {
            lastSelectedByEventSystem = EventSystem.current.currentSelectedGameObject;
        }

        simpleAlertView.Setup(title, text, achievement, subline, btCancel, btContinueString, type);
    }

    /// <summary>
    /// Hides the four control-choice buttons and shows Cancel and Continue.
    /// </summary>
    private void OnlyActivateCancelAndContinue()
    {
        simpleAlertView.btTouch.SetActive(false);
        simpleAlertView.btTilt.SetActive(false);
        simpleAlertView.btSiriTilt.SetActive(false);
        simpleAlertView.btSiriTouch.SetActive(false);
        simpleAlertView.btCancel.SetActive(true);
        simpleAlertView.btContinue.SetActive(true);
    }

    /// <summary>
    /// Opposite layout: only Tilt and Touch are active, and with a gamepad a coroutine on the view
    /// highlights the Touch button.
    /// </summary>
    private void OnlyActivateTiltAndTouch()
    {
        simpleAlertView.btTouch.SetActive(true);
        simpleAlertView.btTilt.SetActive(true);
        simpleAlertView.btSiriTilt.SetActive(false);
        simpleAlertView.btSiriTouch.SetActive(false);
        simpleAlertView.btCancel.SetActive(false);
        simpleAlertView.btContinue.SetActive(false);

        if (EventSystemController.IsGamepad)
        {
            StartCoroutine(simpleAlertView.HighlightButtonCo(simpleAlertView.btTouch));
        }
    }

    /// <summary>
    /// Same flow as Alert but for the achievement view. It does not touch the stored callbacks, so
    /// dismissing it runs whatever success action is still stored, if any.
    /// </summary>
    private void AlertAchievement(string title,
                                  string text,
                                  string achievement,
                                  Sprite icon,
                                  bool showInstant,
                                  bool colorBlack)
    {
        base.ShowScreen(achievementView, false);
        showsScreen = true;

        if (lastSelectedByEventSystem == null)
        {
            lastSelectedByEventSystem = EventSystem.current.currentSelectedGameObject;
        }

        achievementView.Setup(title, text, achievement, string.Empty, icon, showInstant, colorBlack);
    }

    /// <summary>
    /// Picks the continue button of whichever view the base class reports as current. It returns
    /// null and logs an error when neither view type is current.
    /// </summary>
    public GameObject GetContinueButton()
    {
        if (currentScreen is WK_AlertView)
        {
            return (currentScreen as WK_AlertView).btContinue;
        }
        else if (currentScreen is WK_AchievementView)
        {
            return (currentScreen as WK_AchievementView).btContinue;
        }

        Debug.LogError("current alert screen is neither an achievement alert nor a normal alert");
        return null;
    }

    #region Button Callbacks
    /// <summary>
    /// Opens the tutorial intro alert with no callback.
    /// </summary>
    public void Click_TestShow()
    {
        AlertTutorialIntro();
    }

    /// <summary>
    /// Accepts either view type, so it serves simple alerts and achievement popups. Hiding, queue
    /// handling and selection restore happen before the success callback runs.
    /// </summary>
    public void Click_Continue(WK_BasicHUDMenu _alertView)
    {
        ProcessButtonClick(_alertView);
        CallSuccess();
    }

    /// <summary>
    /// Runs failure; when no failure action is stored, the click only dismisses.
    /// </summary>
    public void Click_Cancel(WK_AlertView _alertView)
    {
        ProcessButtonClick(_alertView);
        CallFailure();
    }

    /// <summary>
    /// Switches input to tilt before dismissing; the Touch handler and the two other tilt/touch
    /// variants below do the same for their buttons.
    /// </summary>
    public void Click_Tilt(WK_BasicHUDMenu _alertView)
    {
        EventSystemController.Instance.TiltEnabled();
        ProcessButtonClick(_alertView);
        CallSuccess();
    }

    public void Click_Touch(WK_BasicHUDMenu _alertView)
    {
        EventSystemController.Instance.TiltDisabed();
        ProcessButtonClick(_alertView);
        CallSuccess();
    }

    /// <summary>
    /// Only runs success: the view stays shown, showsScreen stays true and no queued achievement is
    /// popped.
    /// </summary>
    public void Click_Gamepad(WK_BasicHUDMenu _alertView)
    {
        CallSuccess();
    }

    public void ClickSiriTouch(WK_BasicHUDMenu _alertView)
    {
        EventSystemController.Instance.TiltDisabed();
        ProcessButtonClick(_alertView);
        CallSuccess();
    }

    public void ClickSiriTilt(WK_BasicHUDMenu _alertView)
    {
        EventSystemController.Instance.TiltEnabled();
        ProcessButtonClick(_alertView);
        CallSuccess();
    }
    #endregion

    /// <summary>
    /// Callbacks are cleared before the call, so a callback that opens a new alert keeps the new
    /// alert's callbacks.
    /// </summary>
    private void CallFailure()
    {
        Action callback = failure;
        ClearCallbacks();
        if (callback != null) callback();
    }

    private void CallSuccess()
    {
        Action callback = success;
        ClearCallbacks();
        if (callback != null) callback();
    }


    private void ClearCallbacks()
    {
        success = null;
        failure = null;
    }

    /// <summary>
    /// Clears showsScreen before popping, so the next achievement is shown rather than pushed
    /// straight back onto the stack.
    /// </summary>
    private void ProcessButtonClick(WK_BasicHUDMenu _alertView)
    {
        base.HideScreen(_alertView);
        showsScreen = false;

        if (achievementAlertQueue.Count > 0)
        {
            // Shows the next achievement at once and leaves lastSelectedByEventSystem as is, so
            // selection is restored only after the last queued popup is dismissed.
            AlertAchievementAchieved(achievementAlertQueue.Pop(), true);
        }
        else
        {
            // With no remembered selection, or a locked button, selection falls back to the main
            // menu's own default button when a main menu exists.
            bool buttonIsLocked = false;

            //set selection back to the button before the last alert appeared
            if (lastSelectedByEventSystem == null)
            {
                buttonIsLocked = true;
            }
            else
            {
                WK_UIButton wkButton = lastSelectedByEventSystem.GetComponent<WK_UIButton>();
                if (wkButton != null)
                {
                    // Only a WK_UIButton can be locked; any other selected object is restored
                    // directly.
                    buttonIsLocked |= wkButton.IsLocked();
                }

                if (!buttonIsLocked)
                {
                    EventSystemController.SelectButton(lastSelectedByEventSystem);
                }
            }
            if (buttonIsLocked)
            {
                if (MainMenuManager.Instance != null)
                {
                    MainMenuManager.Instance.SelectButtonOfTheScreen();
                }
            }

            // Cleared so the next alert records a fresh selection.
            lastSelectedByEventSystem = null;
        }
    }
    #region Achievements
    /// <summary>
    /// The title is the first template line with the player name filled in; the rest becomes the
    /// body with the speed and a fixed star count of 5. A template without a line break gives an
    /// empty title, with every replacement applied to the single line.
    /// </summary>
    public void AlertAchievementRaceSpeedCup(RaceSpeed _raceSpeed)
    {
        // Splitting into at most two parts keeps later breaks in the body: "A\nB\nC" gives title
        // "A" and body "B\nC".
        string[] achievement = TextLocalization.GetText("alert.Achievment_RaceSpeed_Cup").Split(new[] { '\n' }, 2);

        if (achievement.Length > 1)
        {
            // The speed shown is the one whose enum value is one below the argument; if that value
            // matches no case, the text reads "error".
            Alert(achievement[0].Replace("$_playername", Profile.LoadedProfile.PlayerName),
                    achievement[1].Replace("$_racespeed", racespeedToString(_raceSpeed - 1)).Replace("$_starsXX", "5"),
                    " ",
                    string.Empty, false, string.Empty, WK_AlertView.Type.General);
        }
        else
        {
            Alert(string.Empty,
                achievement[0].Replace("$_playername", Profile.LoadedProfile.PlayerName).Replace("$_racespeed", racespeedToString(_raceSpeed - 1)).Replace("$_starsXX", "5"),
                " ",
                string.Empty,
                false, string.Empty, WK_AlertView.Type.General);
        }
    }

    /// <summary>
    /// Same layout as the cup variant, built from a different template.
    /// </summary>
    public void AlertAchievementRaceSpeed(RaceSpeed _raceSpeed)
    {
        string[] achievement = TextLocalization.GetText("alert.Achievment_RaceSpeed").Split(new[] { '\n' }, 2);

        if (achievement.Length > 1)
        {
            Alert(achievement[0].Replace("$_playername", Profile.LoadedProfile.PlayerName),
                    achievement[1].Replace("$_racespeed", racespeedToString(_raceSpeed - 1)).Replace("$_starsXX", "5"),
                    " ",
                    string.Empty,
                    false, string.Empty, WK_AlertView.Type.General);
        }
        else
        {
            Alert(string.Empty,
                achievement[0].Replace("$_playername", Profile.LoadedProfile.PlayerName).Replace("$_racespeed", racespeedToString(_raceSpeed - 1)).Replace("$_starsXX", "5"),
                " ",
                string.Empty, false, string.Empty, WK_AlertView.Type.General);
        }
    }

    /// <summary>
    /// Track variant: no speed placeholder, and the star count is 1.
    /// </summary>
    public void AlertAchievementRaceTrack()
    {
        string[] achievement = TextLocalization.GetText("alert.Achievment_RaceTrack").Split(new[] { '\n' }, 2);

        if (achievement.Length > 1)
        {
            Alert(achievement[0].Replace("$_playername", Profile.LoadedProfile.PlayerName),
                    achievement[1].Replace("$_starsXX", "1"),
                    " ",
                    string.Empty, false, string.Empty, WK_AlertView.Type.General);
        }
        else
        {
            Alert(string.Empty,
                achievement[0].Replace("$_playername", Profile.LoadedProfile.PlayerName).Replace("$_starsXX", "1"),
                " ",
                string.Empty, false, string.Empty, WK_AlertView.Type.General);
        }
    }

    /// <summary>
    /// Expects a template with a line break, because the second part is indexed directly.
    /// </summary>
    public void AlertWaitForMorePlayers()
    {
        string[] text = TextLocalization.GetText("alert_screen.multiplayer.no_players_yet").Split(new[] { '\n' }, 2);

        Alert(text[0].Replace("$_playername", Profile.LoadedProfile.PlayerName),
                text[1], " ", string.Empty, false, string.Empty, WK_AlertView.Type.Error);
    }

    /// <summary>
    /// The body is a fixed English sentence; only the title comes from localization.
    /// </summary>
    public void AlertAchievementCharacter()
    {
        Alert(TextLocalization.GetText("alert.Attention").ToUpper(),
            "To unlock this character you need a higher level",
            string.Empty,
            string.Empty,
            false, string.Empty, WK_AlertView.Type.General);
    }

    /// <summary>
    /// Maps the four race speeds to display labels; any other value logs an error and returns
    /// "error".
    /// </summary>
    string racespeedToString(RaceSpeed racespeed)
    {
        switch (racespeed)
        {
            case RaceSpeed.ccm50:
                return "50kW";

            case RaceSpeed.ccm100:
                return "100kW";

            case RaceSpeed.ccm150:
                return "150kW";

            case RaceSpeed.ccm200:
                return "200kW";

            default:
                Debug.LogError("couldn't find racespeed");
                return "error";
        }
    }

    /// <summary>
    /// Indexes the cup array by the cup enum value and its courses by the course enum value, so
    /// both enums must fit these arrays; the course name is upper-cased.
    /// </summary>
    string trackToString(CupSetup.CupType cup, Courses.CourseNo track)
    {
        return CupSetup.cups[(int)cup].courses[(int)track].courseName.ToUpper();
    }

    /// <summary>
    /// Returns the sprite for an achievement and, through colorBlack, whether it is a non-character
    /// icon. colorBlack is false only for the four character keys.
    /// </summary>
    Sprite getAchievementIcon(Achievement achievement, out bool colorBlack)
    {
        colorBlack = false;

        switch (achievement.lockKey)
        {
            case AchievmentLock.character_baboo:
                return achievementIcons.BabooIcon;

            case AchievmentLock.character_ion:
                return achievementIcons.IonIcon;

            case AchievmentLock.character_migo:
                return achievementIcons.MigoIcon;

            case AchievmentLock.character_pita:
                return achievementIcons.PitaIcon;

            default:
                break;
        }

        //if it's not a character, it's a racespeed or whole track
        colorBlack = true;

        // A blank course means a speed-only achievement: 150 and 200 have icons, and any other
        // speed falls through to the cup checks below.
        if (achievement.whichTrack == Courses.CourseNo.BlankCourse)
        {
            if (achievement.whichRaceSpeed == RaceSpeed.ccm150)
            {
                return achievementIcons.kw150Icon;
            }
            else if (achievement.whichRaceSpeed == RaceSpeed.ccm200)
            {
                return achievementIcons.kw200Icon;
            }
        }

        // Track icons exist for tracks 02 to 04 of the Girl and Panda cups. Any other combination
        // logs an error and returns null, with colorBlack still true.
        if (achievement.whichCup == CupSetup.CupType.Girl)
        {
            if (achievement.whichTrack == Courses.CourseNo.track_02)
            {
                return achievementIcons.AlpineRacingIcon;
            }
            else if (achievement.whichTrack == Courses.CourseNo.track_03)
            {
                return achievementIcons.DownTheHillcon;
            }
            else if (achievement.whichTrack == Courses.CourseNo.track_04)
            {
                return achievementIcons.NightFoothillsIcon;
            }
        }
        else if (achievement.whichCup == CupSetup.CupType.Panda)
        {
            if (achievement.whichTrack == Courses.CourseNo.track_02)
            {
                return achievementIcons.CoastCityRacingIcon;
            }
            else if (achievement.whichTrack == Courses.CourseNo.track_03)
            {
                return achievementIcons.NeonHighwayIcon;
            }
            else if (achievement.whichTrack == Courses.CourseNo.track_04)
            {
                return achievementIcons.BabooNightlifeIcon;
            }
        }

        Debug.LogError("couldn't find correct icon!");
        return null;
    }

    #endregion

    /// <summary>
    /// The player name fills the title line and the character name fills the body. A one-line
    /// template gets both in the body under an empty title.
    /// </summary>
    public void AlertPurchaseCharacter(string _characterName)
    {
        string[] purchase = TextLocalization.GetText("alert.PurchaseCharacter").Split(new[] { '\n' }, 2);

        if (purchase.Length <= 1)
        {
            Alert(string.Empty,
                    purchase[0].Replace("$_playername", Profile.LoadedProfile.PlayerName).Replace("$_charactername", _characterName),
                    string.Empty,
                    string.Empty,
                    false, string.Empty, WK_AlertView.Type.General);
        }
        else
        {
            Alert(purchase[0].Replace("$_playername", Profile.LoadedProfile.PlayerName),
                    purchase[1].Replace("$_charactername", _characterName),
                    string.Empty,
                    string.Empty,
                    false, string.Empty, WK_AlertView.Type.General);
        }
    }

    /// <summary>
    /// The achievement field shows the level label, a space and the given level, and the subline
    /// shows the profile's current level. For example, level 5 with current level 3 gives the label
    /// followed by " 5", and 3 in place of $_currentlevel.
    /// </summary>
    public void AlertAchieveCharacter(string _characterName, int level)
    {
        string[] unlock = TextLocalization.GetText("alert_screen.achievement.unlock.general").Split(new[] { '\n' }, 2);
        string achievement = TextLocalization.GetText("mainMenu.button.player_profile.level") + " " + level;
        string subline = TextLocalization.GetText("alert.achievement.skill_level").Replace("$_currentlevel", Profile.GetCurrentLevel().ToString());

        if (unlock.Length <= 1)
        {
            // $_achievement is removed and Trim drops the whitespace left around it.
            Alert(string.Empty,
                    unlock[0].Replace("$_playername", Profile.LoadedProfile.PlayerName).Replace("$_racedriver", _characterName).Replace("$_achievement", string.Empty).Trim(),
                    achievement,
                    subline,
                    false, string.Empty, WK_AlertView.Type.General);
        }
        else
        {
            Alert(unlock[0].Replace("$_playername", Profile.LoadedProfile.PlayerName),
                    unlock[1].Replace("$_racedriver", _characterName).Replace("$_achievement", string.Empty).Trim(),
                    achievement,
                    subline,
                    false, string.Empty, WK_AlertView.Type.General);
        }

        // Clearing the selection that Alert just stored makes dismissing this alert fall back to
        // MainMenuManager's default button instead of the previous selection.
        lastSelectedByEventSystem = null;
    }

    /// <summary>
    /// Only the two cup locks have names; any other lock key fills $_cupname with the literal
    /// "unimplemented".
    /// </summary>
    public void AlertPurchaseCups(PurchaseLock lockKey)
    {
        string cupName;

        if (lockKey == PurchaseLock.cup_girl)
        {
            cupName = "Claire Cup";
        }
        else if (lockKey == PurchaseLock.cup_panda)
        {
            cupName = "Baboo Cup";
        }
        else
        {
            cupName = "unimplemented";
        }

        string[] purchase = TextLocalization.GetText("alert.PurchaseCups").Split(new[] { '\n' }, 2);

        if (purchase.Length <= 1)
        {
            Alert(string.Empty,
                    purchase[0].Replace("$_playername", Profile.LoadedProfile.PlayerName).Replace("$_cupname", cupName),
                    string.Empty,
                    string.Empty,
                    false, string.Empty, WK_AlertView.Type.General);
        }
        else
        {
            Alert(purchase[0].Replace("$_playername", Profile.LoadedProfile.PlayerName),
                    purchase[1].Replace("$_cupname", cupName),
                    string.Empty,
                    string.Empty,
                    false, string.Empty, WK_AlertView.Type.General);
        }
    }

    /// <summary>
    /// Shows Cancel as well as Continue. Only success is stored, so Cancel just dismisses.
    /// </summary>
    public void AlertResetUserProfile(Action success)
    {
        Alert(string.Empty,
                TextLocalization.GetText("alert.ResetProfile"),
                string.Empty,
                string.Empty,
                true, string.Empty, WK_AlertView.Type.General, success);
    }

    /// <summary>
    /// Queues the achievement while any alert is up. Otherwise it builds the popup from a template
    /// whose first line is the heading and whose second line is the body.
    /// </summary>
    public void AlertAchievementAchieved(Achievement achievement, bool showInstant)
    {
        if (showsScreen)
        {
            achievementAlertQueue.Push(achievement);
            return;
        }

        string[] achievmentAlert = TextLocalization.GetText("alert.Achievment_Unlock").Split(new[] { '\n' }, 2);

        // If the lookup returns the key itself, the text counts as untranslated: an error is
        // logged and nothing is shown or queued.
        if (achievmentAlert[0] == "alert.Achievment_Unlock")
        {
            Debug.LogError("wrong localization of this message!");
            return;
        }

        // The out value is true for track and speed icons and false for character icons, and is
        // passed on as colorBlack.
        bool achievedIsNotColor;
        Sprite achievedIcon = getAchievementIcon(achievement, out achievedIsNotColor);

        string playername = achievmentAlert[0].Replace("$_playername", Profile.LoadedProfile.PlayerName);
        string iconReplaced = playername.Replace("$_achievement", string.Empty);

        // The second template line with $_achievement removed, or empty for a one-line template.
        string playernameLine = (achievmentAlert.Length > 1) ? achievmentAlert[1].Replace("$_achievement", string.Empty) : string.Empty;

        // For characters, a two-line template gives a heading with both placeholders handled and
        // the second line as body. A one-line template, with the player name filled in, becomes
        // the body under an empty heading. The achievement text is the name for the lock key.
        if (achievement.LockKeyIsCharacter())
        {
            string text = (achievmentAlert.Length > 1) ? iconReplaced : string.Empty;
            string achievementLine = (achievmentAlert.Length > 1) ? playernameLine : playername;
            string achievedName = achievement.GetNameForLockKey();

            AlertAchievement(text, achievementLine, achievedName, achievedIcon, showInstant, achievedIsNotColor);
        }
        else
        {
            // The two-line case uses the heading with only the player name filled in; a one-line
            // template becomes the body with $_achievement removed.
            string text = (achievmentAlert.Length > 1) ? playername : string.Empty;
            string achievementLine = (achievmentAlert.Length > 1) ? playernameLine : iconReplaced;
            
            // Speed-only achievements show just the speed label, e.g. "150kW". Track achievements
            // show the upper-cased course name, a line break and a space, then the speed label.
            string achieved = achievement.whichTrack == Courses.CourseNo.BlankCourse ? racespeedToString(achievement.whichRaceSpeed) : (trackToString(achievement.whichCup, achievement.whichTrack) + "\n " + racespeedToString(achievement.whichRaceSpeed));
            AlertAchievement(text, achievementLine, achieved, achievedIcon, showInstant, achievedIsNotColor);
        }
    }

    /// <summary>
    /// Shows a hint; the stored success action runs on Continue.
    /// </summary>
    public void AlertMultiplayerInfo(Action success)
    {
        Alert(TextLocalization.GetText("alert.Hint"),
                TextLocalization.GetText("alert.multiplayer_game.note"),
                string.Empty,
                string.Empty,
                false,
                string.Empty,
                WK_AlertView.Type.General,
                success);
    }

    #region Network
    /// <summary>
    /// The network alerts use the Error type and the Attention title; only the no-connection alert
    /// takes an optional success action.
    /// </summary>
    public void AlertNetworkLobbyError()
    {
        Alert(TextLocalization.GetText("alert.Attention"),
                TextLocalization.GetText("alert.FailedtoConnect"),
                string.Empty,
                string.Empty,
                false, string.Empty, WK_AlertView.Type.Error);
    }

    public void AlertNoNetworkConnection(Action success = null)
    {
        Alert(TextLocalization.GetText("alert.Attention"),
                TextLocalization.GetText("alert.NoWireless"),
                string.Empty,
                string.Empty,
                false, string.Empty, WK_AlertView.Type.Error, success);
    }

    public void AlertSlowNetworkConnection()
    {
        Alert(TextLocalization.GetText("alert.Attention"),
                TextLocalization.GetText("alert.badConnection"),
                string.Empty,
                string.Empty,
                false, string.Empty, WK_AlertView.Type.Error);
    }
    #endregion

    /// <summary>
    /// Replaces "$playername", without the underscore the other templates use, in the first line. A
    /// line break is required because the second part is indexed directly.
    /// </summary>
    public void AlertOnlyOneController()
    {
        string[] alert = TextLocalization.GetText("alert.splitscreencontroller").Split(new[] { '\n' }, 2);

        string playername = alert[0].Replace("$playername", Profile.LoadedProfile.PlayerName);
        string text = alert[1];

        for (int i = 2; i < alert.Length; i++)
        {
            text = text + '\n' + alert[i];
        }

        Alert(playername, text, string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.General);
    }

    /// <summary>
    /// Fixed English texts, shown with the Achievement type; success runs on Continue.
    /// </summary>
    public void AlertUnlockedAllAchievements(Action success)
    {
        Alert("Hi,", "you just unlocked all achievements for testing purposes!\n\n Have fun!", string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.Achievement, success);
    }

    public void AlertBoughtAll()
    {
        Alert("Congratulations!", "You purchased everything", string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.Success);
    }

    /// <summary>
    /// Cancel is shown: Continue runs success and Cancel runs failure. The template must contain a
    /// line break, because the second part is indexed directly.
    /// </summary>
    public void AlertPlayTutorial(Action success, Action failure)
    {
        string[] tutorial = TextLocalization.GetText("alert.tutorialtoggle").Split(new[] { '\n' }, 2);

        string playername = tutorial[0].Replace("$_playername", Profile.LoadedProfile.PlayerName);
        string text = tutorial[1];

        for (int i = 2; i < tutorial.Length; i++)
        {
            text = text + '\n' + tutorial[i];
        }

        Alert(playername, text, string.Empty, string.Empty, true, string.Empty, WK_AlertView.Type.General, success, failure);
    }

    /// <summary>
    /// A one-line template is shown with the General type, a two-line one with the Success type.
    /// </summary>
    public void AlertTutorialEnd(Action success)
    {
        string[] text = TextLocalization.GetText("alert.TutorialEnd").Split(new[] { '\n' }, 2);

        if (text.Length <= 1)
        {
            Alert(string.Empty, text[0], string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.General, success);
        }
        else
        {
            Alert(text[0], text[1], string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.Success, success);
        }
    }

    /// <summary>
    /// The controls prompt goes into the subline only when a remote is in use and the device is not
    /// Android TV; otherwise the subline is empty.
    /// </summary>
    public void AlertTutorialIntro(Action success = null)
    {
        string[] text = TextLocalization.GetText("alert.TutorialIntro").Split(new[] { '\n' }, 2);

        string controlsString = "\n" + TextLocalization.GetText("alert_screen.ask.controls");
        if (CommonUtils.isAndroidTv())
        {
            controlsString = string.Empty;
        }
        else if (!EventSystemController.IsRemoteCurrentlyUsed)
        {
            controlsString = string.Empty;
        }

        if (text.Length <= 1)
        {
            Alert(string.Empty, text[0].Replace("$_playername", Profile.LoadedProfile.PlayerName), string.Empty, controlsString, false, string.Empty, WK_AlertView.Type.General, success);
        }
        else
        {
            Alert(text[0].Replace("$_playername", Profile.LoadedProfile.PlayerName), text[1], string.Empty, controlsString, false, string.Empty, WK_AlertView.Type.General, success);
        }

        // Runs after Alert, so these button states override whatever Setup applied. On Android TV,
        // Alert has already kept Cancel and Continue; with a gamepad, the layout from Setup stays.
        if (!CommonUtils.isAndroidTv() && !EventSystemController.IsGamepad)
        {
            OnlyActivateTiltAndTouch();
        }
    }

    #region Gamepad
    /// <summary>
    /// Gamepad connect uses the Success type; disconnect and not-found use the Error type.
    /// </summary>
    public void AlertGamepadAttached()
    {
        Alert(TextLocalization.GetText("alert.Hint"), TextLocalization.GetText("alert_screen.gamepad.connected"), string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.Success);
    }

    public void AlertGamepadDetached()
    {
        Alert(TextLocalization.GetText("alert.Hint"), TextLocalization.GetText("alert_screen.gamepad.disconnected"), string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.Error);
    }

    public void AlertNoGamepadWasFound()
    {
        Alert(TextLocalization.GetText("alert.Attention"), TextLocalization.GetText("alert_screen.contols.gamepad.not_connected"), string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.Error);
    }

    public void AlertNoGamepadWasFoundAndReset()
    {
        Alert(TextLocalization.GetText("alert.Attention"), TextLocalization.GetText("alert_screen.contols.gamepad.not_connected"), string.Empty, string.Empty, false, string.Empty, WK_AlertView.Type.Error);
    }
    #endregion

    /// <summary>
    /// The time is formatted by Toolbox.FloatTimeToString and replaces $_time. The player name goes
    /// into the title line, or into the single line when there is no break.
    /// </summary>
    public void AlertAchievedNewBestTime(float time)
    {
        string[] newTime = TextLocalization.GetText("alert.BestTime").Split(new[] { '\n' }, 2);

        if (newTime.Length <= 1)
        {
            Alert(string.Empty,
                    newTime[0].Replace("$_playername", Profile.LoadedProfile.PlayerName).Replace("$_time", Toolbox.FloatTimeToString(time, true)),
                    string.Empty,
                    string.Empty,
                    false,
                    string.Empty,
                    WK_AlertView.Type.Achievement);
        }
        else
        {
            Alert(newTime[0].Replace("$_playername", Profile.LoadedProfile.PlayerName),
                    newTime[1].Replace("$_time", Toolbox.FloatTimeToString(time, true)),
                    string.Empty,
                    string.Empty,
                    false,
                    string.Empty,
                    WK_AlertView.Type.Achievement);
        }
    }
}
