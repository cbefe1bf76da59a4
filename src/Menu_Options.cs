/*
 * Shows audio and control-scheme options and a live list of attached controllers. The audio
 * toggles display "on" as muted, and Refresh reads them from the profile's volumes and the active
 * tilt setting. Each attached device gets an instantiated icon placed in a WK_Grid and keyed in
 * iconsByDevice. When no icons exist, the no-gamepad indicator shows instead of the grid, and
 * focus is moved between the two so it stays on a visible object. OnDisable destroys every icon
 * and empties the map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Ralrenix;
using UnityEngine.EventSystems;
using InControl;

public class Menu_Options : MonoBehaviour {
    [SerializeField]
    private GameObject upperRow;
    [SerializeField]
    private GameObject lowerRow;
    [SerializeField]
    private Menu_ControlInfoManager infoManager;
    [SerializeField]
    private RectTransform controllerIconsTr;
    [SerializeField]
    private GameObject firstSelectionObject;

    [SerializeField]
    private Toggle musicToggle;
    [SerializeField]
    private Toggle soundToggle;

    [SerializeField]
    private Toggle touchControlToggle;
    [SerializeField]
    private Toggle tiltControlToggle;

    [SerializeField]
    private WK_Grid controllerGrid;

    [SerializeField]
    private GameObject tiltToggleObj;
    [SerializeField]
    private GameObject touchToggleObj;

    [SerializeField]
    private GameObject siriIconTilt;
    [SerializeField]
    private GameObject tabletIconTilt;

    [SerializeField]
    private GameObject siriIconTouch;
    [SerializeField]
    private GameObject tabletIconTouch;

    [SerializeField]
    private GameObject noGamepadIndicator;

    [SerializeField]
    private GameObject controllerRectPrefab;
    /// <summary>
    /// Maps each device to its icon so that detach and OnDisable can find the icon, take it out of
    /// the grid and destroy it.
    /// </summary>
    private Dictionary<InputDevice, RectTransform> iconsByDevice = new Dictionary<InputDevice, RectTransform>();

    private void OnEnable() {
        siriIconTilt.SetActive(false);
        siriIconTouch.SetActive(false);

        tabletIconTilt.SetActive(true);
        tabletIconTouch.SetActive(true);



        // Starts in the no-gamepad state; an icon added through the attached-device callback
        // switches the view to the grid via SetGamePad.
        ToggleMultipleGamePads(false);

        WonderSingleton<GamepadPlayerMapper>.Instance.AddToAttachedDeviceCallback(OnControllerAdded);
        WonderSingleton<GamepadPlayerMapper>.Instance.GamepadDetached += OnControllerRemoved;
        SetNoGamePad();

        Refresh();

        // On Android TV both the tilt and touch toggles are hidden.
        if (CommonUtils.isAndroidTv()) {
            HideTiltTouchToggle();
        }

        // A first button is focused only under gamepad navigation, and one frame later, through
        // SelectFirstButtonCo.
        if (EventSystemController.IsGamepad) {
            SelectFirstButton();
        }
    }

    public void HideTiltTouchToggle() {
        HideTiltToggle();
        HideTouchToggle();
    }

    public void HideTiltToggle() {
        tiltToggleObj.SetActive(false);

    }

    public void HideTouchToggle() {
        touchToggleObj.SetActive(false);
    }

    public void Refresh() {
        // A toggle that is on means muted: a volume of 0 turns it on, and any positive volume
        // turns it off.
        musicToggle.isOn = !(Profile.LoadedProfile.volumeMusic > 0f);
        soundToggle.isOn = !(Profile.LoadedProfile.volumeSoundEffects > 0f);


        // Exactly one of tilt and touch is on, following the event system's current tilt state.
        if (EventSystemController.Instance.IsTiltActive) {
            tiltControlToggle.isOn = true;
            touchControlToggle.isOn = false;
        }
        else {
            touchControlToggle.isOn = true;
            tiltControlToggle.isOn = false;
        }
    }
    private void OnDisable() {

        // Unhooks the attach and detach handlers, then takes every icon out of the grid, destroys
        // it and clears the map, so the next enable starts with no icons.
        WonderSingleton<GamepadPlayerMapper>.Instance.GamepadAttached -= OnControllerAdded;
        WonderSingleton<GamepadPlayerMapper>.Instance.GamepadDetached -= OnControllerRemoved;

        foreach (var item in iconsByDevice) {
            controllerGrid.RemoveObject(item.Value.gameObject);
            Destroy(item.Value.gameObject);
        }
        iconsByDevice.Clear();
    }

    #region button layer

    public void Click_ToggleMusic(Toggle toggle) {
        // The clicked toggle is flipped here and its new state stored as the mute flag, so "on"
        // again means muted.
        toggle.isOn = !toggle.isOn;
        Profile.LoadedProfile.muteMusic = toggle.isOn;
        Debug.Log("CLICK music: " + toggle.isOn);
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.select, null);
    }

    public void Click_ToggleSound(Toggle toggle) {
        toggle.isOn = !toggle.isOn;
        Profile.LoadedProfile.muteSound = toggle.isOn;
        Debug.Log("CLICK sound: " + toggle.isOn);
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.select, null);
    }

    public void Click_SelectTiltControl(Toggle toggle) {
        tiltControlToggle.isOn = true;
        // Switches the event system to tilt input and shows the matching control info; Refresh
        // later reads this back through IsTiltActive.
        EventSystemController.Instance.TiltEnabled();

        infoManager.ShowNewSetup(Menu_ControlInfoManager.ControlInfoType.touch_tilt);
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.select, null);
    }
    public void Click_SelectTouchControl(Toggle toggle) {
        touchControlToggle.isOn = true;
        EventSystemController.Instance.TiltDisabed();
        infoManager.ShowNewSetup(Menu_ControlInfoManager.ControlInfoType.touch_touch);
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.select, null);
    }

    #endregion

    #region input

    public void Click_NoGamepad() {

    }

    private void OnControllerAdded(InputDevice device) {
        RectTransform newObject = null;

        // One icon is instantiated per attach, and its IconSwitcher is set to remote or gamepad
        // according to the device type.
        newObject = Instantiate(controllerRectPrefab).GetComponent<RectTransform>();

        Menu_Options_IconSwitcher switcher = newObject.GetComponent<Menu_Options_IconSwitcher>();

        switch (GamepadPlayerMapper.GetGamepadType(device)) {
            case GamepadPlayerMapper.GamepadType.remote:
                SetRemote(switcher);
                break;
            default:
                switcher.Gamepad();
                break;
        }

        // A null device is replaced by a placeholder with a random-numbered name so it can still
        // key iconsByDevice; Dictionary.Add throws if a key is already present.
        if (device == null) {
            device = new InputDevice("woop" + Random.Range(0, 999));
        }

        // SetGamePad runs before the icon joins the grid and acts only while the no-gamepad
        // indicator is showing, which happens for the first device.
        SetGamePad(newObject.gameObject);
        iconsByDevice.Add(device, newObject);
        controllerGrid.AddObject(newObject.gameObject);
    }

    private void SetRemote(Menu_Options_IconSwitcher switcher) {
        switcher.Remote();
    }

    private void OnControllerRemoved(InputDevice device) {
        // Devices without an icon are ignored.
        if (!iconsByDevice.ContainsKey(device)) {
            return;
        }
        controllerGrid.RemoveObject(iconsByDevice[device].gameObject);
        Destroy(iconsByDevice[device].gameObject);
        iconsByDevice.Remove(device);

        // If that was the last icon, the indicator returns and takes the selection, since the
        // removed icon may have held it.
        SetNoGamePad(selectButton: true);
    }

    private void SetNoGamePad(bool selectButton = false) {
        // Any remaining icon keeps the grid view.
        if (iconsByDevice.Count > 0) {
            return;
        }
        ToggleMultipleGamePads(false);
        if (selectButton) {
            EventSystemController.SelectButton(noGamepadIndicator);
        }

    }

    private void SetGamePad(GameObject nextGamePad) {
        if (!noGamepadIndicator.activeSelf) {
            return;
        }
        ToggleMultipleGamePads(true);
        // Focus moves to the new icon only if it was on the indicator, which has just been hidden.
        if (EventSystem.current.currentSelectedGameObject == noGamepadIndicator) {
            EventSystemController.SelectButton(nextGamePad);
        }
    }

    private void ToggleMultipleGamePads(bool multiple) {


        // The indicator and the grid are mutually exclusive: true shows the grid, false shows the
        // indicator.
        noGamepadIndicator.SetActive(!multiple);

        controllerGrid.gameObject.SetActive(multiple);
    }

    #endregion

    #region change options

    public void OnControlltypeChange() {

    }

    #endregion

    public void SelectFirstButton() {
        StartCoroutine(SelectFirstButtonCo());
    }

    private IEnumerator SelectFirstButtonCo() {
        // Waits one frame before selecting firstSelectionObject.
        yield return null;
        EventSystemController.SelectButton(firstSelectionObject);
    }

}
