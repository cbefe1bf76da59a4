/*
 * Runs the racer selection screen for singleplayer, splitscreen and network lobby games. On enable
 * it overrides menu input with its own action set and shows the setup for the active mode. It
 * places every existing and newly created player into a RacerField tracked in fieldsByPlayer, and
 * makes one player the target that the racer buttons edit. savedSetup carries the chosen racer
 * type from one target to the next. In splitscreen each target first claims a gamepad by button
 * press, and ConfirmRacerSelection marks players ready in turn until all are done and
 * MainMenuManager is told. OnDisable undoes the subscriptions and the input override.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;
using Ralrenix;

public class Menu_CharacterEditor : MonoBehaviour {
    public GameObject singlePlayerSetup;
    public GameObject splitscreenSetup;
    public GameObject lobbySetup;

    public RacerField lobbyLocalPlayerField;
    public RacerField[] lobbyPlayerFields;
    public RacerField singleplayerField;
    public RacerField[] splitscreenFields;

    public string pressAButtonString;
    public string playerString;
    public string selectYouRaceDriverString;

    public TextLabelLocalization textP1;
    public TextLabelLocalization textP2;

    public Menu_CharEdit_AttributeVisualizer attributeVisualizer;

    [SerializeField]
    private RacerVisualSetup startSetup;

    public MatchObjects[] matchObjects;

    /// <summary>
    /// Maps each placed player to the RacerField showing them. Only the Setup methods add keys, and
    /// every field lookup in this class goes through this map.
    /// </summary>
    private Dictionary<WK_NetworkPlayer, RacerField> fieldsByPlayer = new Dictionary<WK_NetworkPlayer, RacerField>();

    private RacerPlayer targetPlayer;

    private TR_Menu_PlayerActionSet actions;

    private List<GamepadPlayerMapper.PlayerGamePad> playerGamepads = new List<GamepadPlayerMapper.PlayerGamePad>();

    /// <summary>
    /// Static, so all instances and every reader of HighlightColor share one value. It is reset on
    /// enable and, in splitscreen, set from each target's racer colour.
    /// </summary>
    private static Color highlightColor;
    /// <summary>
    /// One setup object is reused for every ChangeVisualSetup call here. This class writes only its
    /// racerType, which carries the last choice from one target player to the next.
    /// </summary>
    private RacerVisualSetup savedSetup = new RacerVisualSetup();

    /// <summary>
    /// True while a splitscreen target has not yet claimed a gamepad; during that time
    /// SelectFirstButton leaves the selection empty.
    /// </summary>
    private bool noControllerMapped = true;

    public static Color HighlightColor {
        get {
            return highlightColor;
        }
    }

    public void OnEnable() {
        // Reset on each enable, before any splitscreen player overrides it.
        highlightColor = Toolbox.ToColor32(16777215, 204);

        textP1.GetComponent<Text>().color = Color.gray;
        textP2.GetComponent<Text>().color = Color.gray;

        // Creates the action set that the splitscreen coroutine later binds to a claimed gamepad
        // and that OnDisable destroys.
        EnableMenuForAllControllers();

        // All setups are hidden, then each one whose mode flag is set is shown; the flags are
        // tested independently.
        lobbySetup.SetActive(false);
        singlePlayerSetup.SetActive(false);
        splitscreenSetup.SetActive(false);

        if (WK_NetworkInfo.isNetworkGame) {
            lobbySetup.SetActive(true);
        }
        if (WK_NetworkInfo.isSingleplayerGame) {
            singlePlayerSetup.SetActive(true);
        }
        if (WK_NetworkInfo.isSplitscreenGame) {
            textP1.ChangeText(null);
            textP2.ChangeText(null);
            splitscreenSetup.SetActive(true);
        }

        // targetPlayer is null at this point (OnDisable clears it), so this seeds savedSetup with
        // startSetup's racer type before any player is placed.
        SelectFirstButton();

        // Players that already exist are placed now; later ones arrive through the onPlayerCreated
        // event.
        foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers) {
            OnPlayerAdded(player);
        }
        WK_NetworkManager.onPlayerCreated += OnPlayerAdded;
        WK_NetworkManager.onPlayerDestroyed += OnPlayerRemoved;

        // The touch/gamepad switch events are not subscribed on Android TV.
        if (!CommonUtils.isAndroidTv()) {
            EventSystemController.Instance.OnSwitchToTouch += SelectFirstButton;
            EventSystemController.Instance.OnSwitchToGamepad += SelectFirstButton;
        }
    }

    private void EnableMenuForAllControllers() {
        actions = new TR_Menu_PlayerActionSet();
        TR_Menu_ActionMapper.MapActionsMenu(actions);
        EventSystemController.Instance.OverrideMenuInput(actions);
    }

    private void OnDisable() {
        lobbySetup.SetActive(false);
        singlePlayerSetup.SetActive(false);
        splitscreenSetup.SetActive(false);

        // Empties every field this screen filled and clears fieldsByPlayer, so re-enabling can Add
        // the same players again without duplicate keys.
        foreach (WK_NetworkPlayer player in WK_NetworkInfo.AllPlayers) {
            OnPlayerRemoved(player);
        }
        WK_NetworkManager.onPlayerCreated -= OnPlayerAdded;
        WK_NetworkManager.onPlayerDestroyed -= OnPlayerRemoved;

        if (!CommonUtils.isAndroidTv()) {
            EventSystemController.Instance.OnSwitchToTouch -= SelectFirstButton;
            EventSystemController.Instance.OnSwitchToGamepad -= SelectFirstButton;
        }

        if (WonderSingleton<GamepadPlayerMapper>.Instance != null) {
            WonderSingleton<GamepadPlayerMapper>.Instance.StopListeningForInput();
        }

        // Menu input is handed back before the action set is destroyed.
        EventSystemController.Instance.ReenableDefaultMenuInput();
        actions.Destroy();
        playerGamepads.Clear();
        targetPlayer = null;

        textP1.ChangeText(string.Empty);
        textP2.ChangeText(string.Empty);
        // Stops any looping fade tweens left running by SetCharacterTextToSelection.
        textP1.GetComponent<Text>().DOKill();
        textP2.GetComponent<Text>().DOKill();

    }

    private void OnPlayerAdded(WK_NetworkPlayer newPlayer) {
        // Mode precedence is singleplayer, then splitscreen, then network.
        if (WK_NetworkInfo.isSingleplayerGame) {
            SetupSinglePlayerGame(newPlayer);
        }
        else if (WK_NetworkInfo.isSplitscreenGame) {
            SetupSplitscreenGame(newPlayer);
        }
        else if (WK_NetworkInfo.isNetworkGame) {
            SetupNetworkGame(newPlayer);
        }


    }
    private void SetupSinglePlayerGame(WK_NetworkPlayer newPlayer) {
        // Only the primary local player gets a field; all other players are ignored.
        if (WK_NetworkPlayer.primaryLocalPlayer != newPlayer) {
            return;
        }
        singleplayerField.AddRacer(newPlayer);
        // Dictionary.Add throws if the player is already keyed.
        fieldsByPlayer.Add(newPlayer, singleplayerField);
        SetNewTargetPlayer((RacerPlayer)newPlayer);
    }
    private void SetupSplitscreenGame(WK_NetworkPlayer newPlayer) {
        if (!newPlayer.isPlayerControlled) {
            return;
        }
        // Cleared so that the scan in ConfirmRacerSelection will later make this player a target.
        newPlayer.IsReady = false;
        // localPlayerID indexes splitscreenFields directly, so it must be below the array length.
        RacerField field = splitscreenFields[newPlayer.localPlayerID];
        field.AddRacer(newPlayer);
        field.UpdateBaseColor();
        fieldsByPlayer.Add(newPlayer, splitscreenFields[newPlayer.localPlayerID]);

        // Only player 0's racer starts visible; the others appear when SetNewTargetPlayer makes
        // them the target.
        if (newPlayer.localPlayerID != 0) {
            field.ToggleRacerVisible(false);
        }

        // The first placed player becomes the target; the rest wait until ConfirmRacerSelection
        // reaches them.
        if (targetPlayer == null) {
            SetNewTargetPlayer((RacerPlayer)newPlayer);
        }
    }
    private void SetupNetworkGame(WK_NetworkPlayer newPlayer) {
        if (WK_NetworkPlayer.primaryLocalPlayer == newPlayer) {

            lobbyLocalPlayerField.AddRacer(newPlayer);
            fieldsByPlayer.Add(newPlayer, lobbyLocalPlayerField);
            SetNewTargetPlayer((RacerPlayer)newPlayer);
        }
        else {
            // A remote player takes the first free lobby field; with none free, they get no field
            // and no key in fieldsByPlayer.
            foreach (RacerField field in lobbyPlayerFields) {
                if (field.hasPlayer) {
                    continue;
                }
                field.AddRacer(newPlayer);
                fieldsByPlayer.Add(newPlayer, field);
                break;
            }
        }
    }
    private void OnPlayerRemoved(WK_NetworkPlayer oldPlayer) {
        if (fieldsByPlayer.ContainsKey(oldPlayer)) {
            RacerField fieldByPlayer = fieldsByPlayer[oldPlayer];
            fieldByPlayer.RemoveRacer(oldPlayer);
            fieldsByPlayer.Remove(oldPlayer);
        }
    }

    public void SelectFirstButton() {

        if (targetPlayer != null && targetPlayer.VisualSetup != null) {
            savedSetup.racerType = targetPlayer.VisualSetup.racerType;
        }
        else {
            savedSetup.racerType = startSetup.racerType;
        }

        // savedSetup is still updated above, but no button is focused until a gamepad has been
        // claimed.
        if (WK_NetworkInfo.isSplitscreenGame && noControllerMapped) {
            return;
        }

        bool found = false;
        foreach (MatchObjects match in matchObjects) {
            if (match.racerType == savedSetup.racerType) {
                EventSystemController.SelectButton(match.button);
                found = true;
                break;
            }
        }
        // Falls back to the first entry when no type matches, which requires matchObjects to be
        // non-empty.
        if (!found) {
            EventSystemController.SelectButton(matchObjects[0].button);
        }
    }

    public void SetNewTargetPlayer(RacerPlayer newTarget) {

        // The previous target's field is told it is deselected before the switch.
        if (targetPlayer != null && fieldsByPlayer.ContainsKey(targetPlayer)) {
            fieldsByPlayer[targetPlayer].PlaySoundeffectOnSelection(false);
        }

        targetPlayer = newTarget;
        // Splitscreen defers applying the racer until a gamepad is claimed; SetupRacerSelection
        // inside the coroutine applies it then.
        if (WK_NetworkInfo.isSplitscreenGame) {
            StartCoroutine(WaitForFreeControllerCo(newTarget));
        }
        else {
            targetPlayer.ChangeVisualSetup(savedSetup);
            if (WK_NetworkInfo.isSingleplayerGame) {
                attributeVisualizer.ShowNewAttribute(savedSetup.racerType);
            }
        }
        // The callback runs once the target is keyed in fieldsByPlayer; for a player who never
        // gets a field, this coroutine keeps waiting.
        StartCoroutine(WaitForRacerToBeAddedToRacerfieldCo(newTarget, (RacerField racerField) => {
            racerField.PlaySoundeffectOnSelection(true);
            Debug.Log("Racer: " + newTarget.name + " has been added");
            }));

        if (fieldsByPlayer.ContainsKey(targetPlayer)) {
            // Fields rotate the racer except in network games.
            fieldsByPlayer[targetPlayer].shouldRotate = !WK_NetworkInfo.isNetworkGame;
            fieldsByPlayer[targetPlayer].ToggleRacerVisible(true);
        }
    }

    private IEnumerator WaitForRacerToBeAddedToRacerfieldCo(RacerPlayer target, Action<RacerField> callback) {
        //wait for target to be in 
        yield return new WaitUntil(() => {
            return fieldsByPlayer.ContainsKey(target);
        });
        callback(fieldsByPlayer[target]);


    }

    /// <summary>
    /// Shows a pulsing "press a button" prompt, then waits on GamepadPlayerMapper, passing the list
    /// of pads claimed so far. The callback records the new pad, routes this screen's menu actions
    /// to it and gives the player that pad's ID.
    /// </summary>
    private IEnumerator WaitForFreeControllerCo(RacerPlayer newTarget) {
        SetupRacerSelection(newTarget, pressAButtonString, true);
        noControllerMapped = true;

        yield return WonderSingleton<GamepadPlayerMapper>.Instance.GetPlayerGamepadByButtonPressCo(playerGamepads, (GamepadPlayerMapper.PlayerGamePad obj) => {
            playerGamepads.Add(obj);
            actions.Device = obj.Gamepad;
            newTarget.ControllerID = obj.PlayerID;
            return;
        });

        //wait a few frames for input debounce.
        yield return null;
        yield return null;
        yield return null;
        yield return null;

        // Cleared before SelectCharacter so that SelectFirstButton is allowed to focus a button.
        noControllerMapped = false;
        SetupRacerSelection(newTarget, selectYouRaceDriverString, true);
        SelectCharacter(newTarget);
    }

    private void SelectCharacter(RacerPlayer newTarget) {
        // The highlight takes the player's racer colour with alpha fixed at 0.8; for example, a
        // red racer gives red at 80% opacity.
        highlightColor = newTarget.VisualSetup.racerColor;
        highlightColor.a = 0.8f;
        SelectFirstButton();
    }

    private void SetupRacerSelection(RacerPlayer newTarget, string text, bool _animate = false) {
        DeselectCurrentButton();
        SetCharacterTextToSelection(text, newTarget.localPlayerID, _animate);
        // A setup the target already has takes priority, and its racer type is copied into
        // savedSetup. Otherwise savedSetup is applied to the target.
        if (targetPlayer.VisualSetup != null) {
            savedSetup.racerType = targetPlayer.VisualSetup.racerType;
        }
        else {
            targetPlayer.ChangeVisualSetup(savedSetup);
        }


    }
    private void DeselectCurrentButton() {
        EventSystemController.DeselectButton();
    }

    public void SelectRacer(RacerTypeDropdown typeHolder) {
        savedSetup.racerType = typeHolder.type;
        //Without a target player the racer is only remembered
        if (targetPlayer == null) {
            return;
        }

        targetPlayer.ChangeVisualSetup(savedSetup);
        // Only singleplayer shows the attribute panel.
        if (WK_NetworkInfo.isSingleplayerGame) {
            attributeVisualizer.ShowNewAttribute(savedSetup.racerType);
        }
    }

    [Serializable]
    public class MatchObjects {
        public GameObject button;
        public RacerTypes racerType;
    }

    public void ConfirmRacerSelection() {
        if (fieldsByPlayer.ContainsKey(targetPlayer)) {
            fieldsByPlayer[targetPlayer].ConfirmSelection();
        }


        if (WK_NetworkInfo.isNetworkGame) {
            // A failed ready click returns early, so targetPlayer stays set and the player can
            // confirm again.
            bool success = MainMenuManager.Instance.Click_Ready();
            if (!success) {
                return;
            }
        }
        else if (WK_NetworkInfo.isSingleplayerGame) {
            MainMenuManager.Instance.CharacterWasChosen();
        }
        else {

            if (WK_NetworkInfo.isSplitscreenGame) {
                // The pulsing prompt is replaced by the chosen racer's name, shown without
                // animation.
                SetCharacterTextToSelection(RacertypeName(targetPlayer), targetPlayer.localPlayerID);
            }

            fieldsByPlayer[targetPlayer].shouldRotate = false;
            DeselectCurrentButton();
            targetPlayer.IsReady = true;


            // Scans local IDs 0 to 5 in order and hands control to the first player who is not
            // ready; for example, once ID 0 confirms, ID 1 becomes the target and the return keeps
            // targetPlayer set. Only when none is left does the menu advance.
            for (int i = 0 ; i < 6 ; i++) {
                RacerPlayer player = (RacerPlayer)WK_NetworkPlayer.GetLocalPlayerByID(i);
                if (player != null && !player.IsReady) {
                    SetNewTargetPlayer(player);
                    return;
                }
            }
            MainMenuManager.Instance.CharacterWasChosen();
        }


        // Reached after a successful network ready, a singleplayer confirm, or once every
        // splitscreen player is ready.
        targetPlayer = null;

    }

    private void SetCharacterTextToSelection(string text, int playerID, bool _animate = false) {
        // ID 0 writes to textP1; any other ID writes to textP2.
        TextLabelLocalization field = playerID == 0 ? textP1 : textP2;
        field.ChangeText(text);
        field.GetComponent<Text>().color = Color.gray;
        // Existing tweens are killed first so that repeated calls don't stack fade loops.
        field.GetComponent<Text>().DOKill();
        if (_animate) {
            // Fades alpha to 0 over one second and back again endlessly (-1 loops, yoyo),
            // producing a pulse.
            field.GetComponent<Text>().DOFade(0f, 1f).SetEase(Ease.InOutQuint).SetDelay(0.01f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private string RacertypeName(RacerPlayer target) {
        RacerTypes type = target.VisualSetup.racerType;
        // The display name comes from RacerFactory for the current racer type.
        return RacerFactory.TypeToRacerName(type);
    }
}
