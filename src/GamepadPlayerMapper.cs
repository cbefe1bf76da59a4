/*
 * Keeps a persistent list of player slots and binds InControl input devices to them as devices
 * attach and detach, so each player keeps its number and its action sets across reconnects. Device
 * events from InControl's InputManager go through AttachDevice and DetachDevice. These pick a slot
 * by the device's position in InputManager.Devices and fill or clear it. They raise
 * GamepadAttached or GamepadDetached only when a slot actually changes between empty and filled.
 * Game code asks for players with GetPlayerGamepad, hands them action sets that MapAction binds to
 * the slot's device, and can wait for a button press to learn which player is acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamepadPlayerMapper : WonderSingleton<GamepadPlayerMapper>
{
    private enum ActionSet
    {
        MenuControls,
        RacerControls
    }

    public enum GamepadType
    {
        gamepad,
        remote
    }

    /// <summary>
    /// Name matched exactly to detect the TV remote; outside Android TV a device with this name is
    /// ignored on attach and detach.
    /// </summary>
    public const string REMOTE = "Android TV Remote";

    /// <summary>
    /// Static and changed only by the handlers OnEnable subscribes, so it counts attach events
    /// minus detach events raised while a mapper is enabled.
    /// </summary>
    public static int GamepadCount;

    public event Action<InputDevice> GamepadAttached;
    public event Action<InputDevice> GamepadDetached;

    /// <summary>
    /// Indexed by player number; slots are only added and emptied, never removed, so player numbers
    /// stay stable.
    /// </summary>
    List<PlayerGamePad> playerGamePads = new List<PlayerGamePad>();
    List<InputDevice> detachedDevices = new List<InputDevice>();
    /// <summary>
    /// One entry per device identity, SortOrder plus Name; a re-attached device replaces its old
    /// entry, and a detach leaves entries in place.
    /// </summary>
    List<InputDevice> deviceHistory = new List<InputDevice>();
    List<InputDevice> devicesValid = new List<InputDevice>();

    int currentID;

    public PlayerGamePad _playerOne;

    public static GamepadType GetGamepadType(InputDevice gamePad)
    {
        if (gamePad == null)
        {
            return GamepadType.gamepad;
        }
        if (IsRemoteController(gamePad.Name))
        {
            return GamepadType.remote;
        }
        return GamepadType.gamepad;
    }

    void IncreaseGamepadCount(InputDevice gamePad)
    {
        GamepadCount++;
        Debug.Log("Gamepadcount increased to " + GamepadCount);
    }

    void DecreaseGamepadCount(InputDevice gamePad)
    {
        GamepadCount--;
        Debug.Log("Gamepadcount decreased to: " + GamepadCount);
    }

    public static bool IsRemote(InputDevice device)
    {
        return GetGamepadType(device) == GamepadType.remote;
    }

    /// <summary>
    /// One player slot: a fixed ID, the bound device (null when empty) and the owned action sets,
    /// which stay with the slot while its device is gone and are rebound to whichever device fills
    /// it next.
    /// </summary>
    public class PlayerGamePad
    {
        int playerID;
        string lastGamepadname;
        bool remote;

        protected InputDevice gamepad;
        List<PlayerActionSet> actions = new List<PlayerActionSet>();

        public PlayerGamePad(InputDevice gamepad, int id)
        {
            playerID = id;

            if (gamepad == null)
            {
                return;
            }
            this.gamepad = gamepad;
            remote = IsRemote(this.gamepad);
            lastGamepadname = gamepad.Name;
        }

        /// <summary>
        /// A slot built without a device or cleared by RemoveGamePad has a null lastGamepadname and
        /// reads as empty.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return lastGamepadname == null;
            }
        }

        public bool Remote
        {
            get
            {
                return remote;
            }
        }

        public int PlayerID
        {
            get
            {
                return playerID;
            }
        }

        public InputDevice Gamepad
        {
            get
            {
                return gamepad;
            }
        }

        /// <summary>
        /// Write-only and appending: assigning the same set twice stores it twice.
        /// </summary>
        public PlayerActionSet Actions
        {
            set
            {
                actions.Add(value);
            }
        }

        /// <summary>
        /// Destroys the set only if this slot held it; any other set is left alone.
        /// </summary>
        public void Return(PlayerActionSet actionSet)
        {
            if (actions.Remove(actionSet))
            {
                actionSet.Destroy();
            }
        }

        /// <summary>
        /// Returns true only when an empty slot was filled. A player that already has a device just
        /// gets the device swapped in and its action sets remapped, and false is returned, so
        /// callers raise no attach event.
        /// </summary>
        public bool SetGamepadForPlayer(InputDevice gamepad)
        {
            if (!Dirty)
            {
                SetGamepad(gamepad);
                return false;
            }
            this.gamepad = gamepad;
            remote = IsRemote(this.gamepad);
            lastGamepadname = gamepad.Name;

            foreach (PlayerActionSet action in actions)
            {
                MapAction(this, action);
            }
            return true;
        }

        /// <summary>
        /// Fills only an empty slot, rebinding its action sets; an occupied slot is untouched and
        /// false is returned.
        /// </summary>
        public bool OverrideGamepadForPlayer(InputDevice gamepad)
        {
            if (!Dirty)
            {
                return false;
            }
            lastGamepadname = gamepad.Name;
            SetGamepad(gamepad);
            return true;
        }

        void SetGamepad(InputDevice gamepad)
        {
            this.gamepad = gamepad;
            remote = IsRemote(this.gamepad);
            lastGamepadname = gamepad.Name;

            foreach (PlayerActionSet action in actions)
            {
                MapAction(this, action);
            }
        }

        /// <summary>
        /// Empties the slot but keeps its action sets, returning false if it was already empty. The
        /// argument is not compared with the bound device.
        /// </summary>
        public bool RemoveGamePad(InputDevice gamePad)
        {
            if (Dirty)
            {
                return false;
            }
            gamepad = null;
            remote = false;
            lastGamepadname = null;
            return true;
        }
    }

    public PlayerGamePad PlayerOne
    {
        get
        {
            return playerGamePads.Count > 0 ? playerGamePads[0] : null;
        }
    }

    /// <summary>
    /// An existing slot stores the set and binds it at once if the slot has a device. Otherwise
    /// empty slots are appended until the number exists: with two slots and playerNumber 4, IDs 2,
    /// 3 and 4 are made. New slots are empty, so MapAction skips them, but the stored set is bound
    /// once AttachDevice fills the slot.
    /// </summary>
    public PlayerGamePad GetPlayerGamepad(int playerNumber, PlayerActionSet actionSet)
    {
        if (playerNumber < playerGamePads.Count)
        {
            if (actionSet != null)
            {
                playerGamePads[playerNumber].Actions = actionSet;
            }
            MapAction(playerGamePads[playerNumber], actionSet);
            return playerGamePads[playerNumber];
        }
        while (currentID <= playerNumber)
        {
            CreateNewPlayer(null);
        }
        MapAction(playerGamePads[playerNumber], actionSet);
        if (actionSet != null)
        {
            playerGamePads[playerNumber].Actions = actionSet;
        }

        return playerGamePads[playerNumber];
    }

    public PlayerGamePad GetPlayerForCurrentActiveGamepad()
    {
        return GetPlayerForCurrentActiveGamepad(null);
    }

    /// <summary>
    /// Returns the slot holding InControl's active device, passed through GetPlayerGamepad so the
    /// set is stored and bound; null if no slot holds that device.
    /// </summary>
    public PlayerGamePad GetPlayerForCurrentActiveGamepad(PlayerActionSet actionSet)
    {
        foreach (PlayerGamePad pad in playerGamePads)
        {
            if (pad.Gamepad == InputManager.ActiveDevice)
            {
                int index = playerGamePads.IndexOf(pad);
                var player = GetPlayerGamepad(index, actionSet);
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Skips a null player, a null set or an empty slot. Otherwise it points the set at the slot's
    /// device and fills in bindings through the menu or racer mapper, chosen by the set's runtime
    /// type; other set types only get the device.
    /// </summary>
    static void MapAction(PlayerGamePad player, PlayerActionSet actionSet)
    {
        if (player == null)
        {
            return;
        }
        if (actionSet == null)
        {
            return;
        }
        if (player.Dirty)
        {
            return;
        }
        actionSet.Device = player.Gamepad;
        if (actionSet is TR_Menu_PlayerActionSet)
        {
            TR_Menu_ActionMapper.MapActionsMenu(actionSet as TR_Menu_PlayerActionSet);
        }
        else if (actionSet is TR_Racer_PlayerActionSet)
        {
            TR_Racer_ActionMapper.MapActionsRacer(player.Gamepad, actionSet as TR_Racer_PlayerActionSet);
        }
    }

    /// <summary>
    /// OnEnable runs before Start, so the counter handlers are already subscribed when devices
    /// present at startup are attached here; DontDestroyOnLoad keeps the slots across scene loads.
    /// </summary>
    void Start()
    {
        GamepadAttached += delegate (InputDevice obj) {
            Debug.Log("GAMEPAD WAS ATTACHED " + obj.Name);
        };
        GamepadDetached += delegate (InputDevice obj) {
            Debug.Log("GAMEPAD WAS DETACHED " + obj.Name);
        };

        DontDestroyOnLoad(gameObject);

        foreach (InputDevice device in InputManager.Devices)
        {
            AttachDevice(device);
        }
    }

    /// <summary>
    /// Replays deviceHistory to the new callback before subscribing it, so a late listener also
    /// sees earlier attachments, including devices that have since detached.
    /// </summary>
    public void AddToAttachedDeviceCallback(Action<InputDevice> callBack)
    {
        foreach (InputDevice device in deviceHistory)
        {
            callBack.Invoke(device);
        }
        GamepadAttached += callBack;
    }

    void OnEnable()
    {
        InputManager.OnDeviceAttached += AttachDevice;
        InputManager.OnDeviceDetached += DetachDevice;

        GamepadAttached += IncreaseGamepadCount;
        GamepadDetached += DecreaseGamepadCount;

    }

    void OnDisable()
    {
        InputManager.OnDeviceAttached -= AttachDevice;
        InputManager.OnDeviceDetached -= DetachDevice;

        GamepadAttached -= IncreaseGamepadCount;
        GamepadDetached -= DecreaseGamepadCount;

    }


    bool RemoveFromLastDetachedDevices(InputDevice device)
    {
        foreach (InputDevice dev in detachedDevices)
        {
            if (dev.Name == device.Name)
            {
                detachedDevices.Remove(dev);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A device matching a history entry by SortOrder and Name replaces that entry; an unknown one
    /// is appended. Its index in InputManager.Devices then picks the slot: past the last slot a new
    /// player is appended with the device, otherwise that slot takes it. Example: with A and B in
    /// slots 0 and 1, B reconnecting at index 1 refills empty slot 1 and raises GamepadAttached;
    /// had slot 1 still been bound, the device would be swapped in without an event.
    /// </summary>
    void AttachDevice(InputDevice device)
    {

        Debug.Log("Attaching device: " + device.Name);
        if (_DETACH_RUNNING)
        {
            _DETACH_RUNNING = false;
        }
        if (!Ralrenix.CommonUtils.isAndroidTv() && device.Name == GamepadPlayerMapper.REMOTE)
        {
            Debug.Log("device was remote! cancel attachment");
            return;
        }
        bool wasBluetoothAndRecreated = false;
        InputDevice oldDevice = null;

        //Check if device exists in "Database" or is a brand-new device
        foreach (InputDevice dev in deviceHistory)
        {
            if (dev.SortOrder != device.SortOrder)
            {
                continue;
            }
            if (dev.Name != device.Name)
            {
                Debug.LogError("not same name : " + dev.Name + " != " + device.Name);
                continue;
            }

            oldDevice = dev;
            if (dev.Name != device.Name) {
                wasBluetoothAndRecreated = true;
            }
            else {
                devicesValid.Add(device);
            }
        }

        if (oldDevice == null)
        {
            deviceHistory.Add(device);
            devicesValid.Add(device);
        }
        else
        {
            deviceHistory.Remove(oldDevice);
            deviceHistory.Add(device);
        }

        int indexOfDevice = InputManager.Devices.IndexOf(device);

        if (wasBluetoothAndRecreated)
        {
            InputDevice prior = playerGamePads[indexOfDevice].Gamepad;
            if (playerGamePads[indexOfDevice].RemoveGamePad(device))
            {
                if (GamepadDetached != null)
                {
                    GamepadDetached.Invoke(prior);
                }
            }
        }
        else if (indexOfDevice >= playerGamePads.Count)
        {
            CreateNewPlayer(device);
            if (GamepadAttached != null)
            {
                GamepadAttached.Invoke(device);
            }
        }
        else if (playerGamePads[indexOfDevice].SetGamepadForPlayer(device))
        {
            if (GamepadAttached != null)
            {
                GamepadAttached.Invoke(device);
            }
        }

    }

    bool _DETACH_RUNNING = false;

    /// <summary>
    /// Takes the device away from the player whose slot holds this device.
    /// </summary>
    void DetachDevice(InputDevice device)
    {
        if (!Ralrenix.CommonUtils.isAndroidTv() && device.Name == GamepadPlayerMapper.REMOTE)
        {
            return;
        }

        Debug.Log("Detaching device: " + device.Name);

        InputDevice detachedDevice = RemoveGamepadFromPlayers(device);

        if (detachedDevice != null)
        {
            if (GamepadDetached != null)
            {
                GamepadDetached.Invoke(detachedDevice);
            }
        }
    }

    /// <summary>
    /// Matches by reference and clears the first slot holding the device, returning that device;
    /// the slot stays listed with its ID and action sets for a later reconnect.
    /// </summary>
    InputDevice RemoveGamepadFromPlayers(InputDevice device)
    {
        foreach (PlayerGamePad player in playerGamePads)
        {
            InputDevice prior = player.Gamepad;

            if (prior == device && player.RemoveGamePad(device))
            {
                return prior;
            }
        }
        return null;
    }

    bool AddGamepadToPlayers(InputDevice device)
    {
        foreach (PlayerGamePad player in playerGamePads)
        {
            if (player.SetGamepadForPlayer(device))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives the device to the first empty slot; occupied slots are skipped, and false means none
    /// was empty.
    /// </summary>
    bool OverrideGamepadOnPlayers(InputDevice device)
    {
        foreach (PlayerGamePad player in playerGamePads)
        {
            if (player.OverrideGamepadForPlayer(device))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Skips empty slots, whose Gamepad is null, and returns the first bound device named REMOTE,
    /// or null.
    /// </summary>
    InputDevice PlayersRemote()
    {
        foreach (PlayerGamePad player in playerGamePads)
        {
            if (player.Dirty)
            {
                continue;
            }
            if (player.Gamepad.Name == REMOTE)
            {
                return player.Gamepad;
            }
        }
        return null;
    }

    /// <summary>
    /// IDs come from currentID, which grows by one with each slot added, so a new slot's ID equals
    /// its list index.
    /// </summary>
    void CreateNewPlayer(InputDevice device)
    {
        PlayerGamePad player = new PlayerGamePad(device, currentID++);
        playerGamePads.Add(player);
    }

    bool LastDeviceReached()
    {
        return Input.GetJoystickNames().Length == InputManager.Devices.Count;
    }

    public void Return(PlayerGamePad player, PlayerActionSet actionSet)
    {
        if (player == null)
        {
            return;
        }
        player.Return(actionSet);
    }

    /// <summary>
    /// Classifies by name only: the REMOTE name counts on every platform, as does a name equal to
    /// string.Empty.
    /// </summary>
    static bool IsRemoteController(string gamepadName)
    {
        if (Ralrenix.CommonUtils.isAndroidTv() && gamepadName == REMOTE)
        {
            return true;
        }
        if (gamepadName == REMOTE)
        {
            return true;
        }
        if (gamepadName == string.Empty)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The callback runs at most once, with the slot whose device first pressed a button.
    /// </summary>
    public Coroutine GetPlayerGamepadByButtonPressCo(List<PlayerGamePad> alreadyRequested, Action<PlayerGamePad> callBack)
    {
        return StartCoroutine(WaitForInput(alreadyRequested, callBack));
    }

    /// <summary>
    /// Polls once a frame. A device qualifies if a button went down this frame, it is not bound to
    /// a slot in alreadyRequested, and menu Cancel was not pressed this frame. The first qualifying
    /// device bound to a slot ends the wait; a qualifying device with no slot is passed over and
    /// polling goes on.
    /// </summary>
    IEnumerator WaitForInput(List<PlayerGamePad> alreadyRequested, Action<PlayerGamePad> callBack)
    {
        while (true)
        {
            foreach (InputDevice device in InputManager.Devices)
            {
                if (device.AnyButton.WasPressed && !AlreadyUsed(device, alreadyRequested))
                {
                    if (EventSystemController.Instance.MenuActions.Cancel.WasPressed)
                    {
                        continue;
                    }
                    for (int i = 0; i < playerGamePads.Count; i++)
                    {
                        if (playerGamePads[i].Gamepad == device)
                        {
                            callBack(playerGamePads[i]);
                            yield break;
                        }
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// StopAllCoroutines ends every coroutine on this component, not only the input wait.
    /// </summary>
    public void StopListeningForInput()
    {
        EventSystemController.Instance.ReenableDefaultMenuInput();
        StopAllCoroutines();
    }

    bool AlreadyUsed(InputDevice device, List<PlayerGamePad> pads)
    {
        if (pads == null)
        {
            return false;
        }
        for (int i = 0; i < pads.Count; i++)
        {
            if (pads[i].Gamepad == device)
            {
                return true;
            }
        }
        return false;
    }
}
