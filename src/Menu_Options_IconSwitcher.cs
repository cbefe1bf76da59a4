/*
 * Shows one of three controller icons on an options entry and remembers which ControlInfoType its
 * tutorial should open. Awake hides all three, so nothing shows until Remote, SiriRemote or
 * Gamepad is called.
 */
using UnityEngine;

public class Menu_Options_IconSwitcher : MonoBehaviour {
    [SerializeField]
    private GameObject gamepad;
    [SerializeField]
    private GameObject remote;
    [SerializeField]
    private GameObject siriRemote;

    private Menu_ControlInfoManager.ControlInfoType infoType;

    private void Awake() {
        gamepad.SetActive(false);
        remote.SetActive(false);
        siriRemote.SetActive(false);
    }

    public void SiriRemote() {
        siriRemote.SetActive(true);
        infoType = Menu_ControlInfoManager.ControlInfoType.appleTV_swipe;
    }

    public void Remote() {
        remote.SetActive(true);
        infoType = Menu_ControlInfoManager.ControlInfoType.amazonRemote;
    }

    public void Gamepad() {
        gamepad.SetActive(true);
        infoType = Menu_ControlInfoManager.ControlInfoType.controller;
    }

    public void OnTutorialRequest() {
        // For the appleTV_swipe and appleTV_tilt types, the choice between swipe and tilt is
        // re-made from the current tilt setting on every request; other types pass through
        // unchanged.
        if (infoType == Menu_ControlInfoManager.ControlInfoType.appleTV_swipe || infoType == Menu_ControlInfoManager.ControlInfoType.appleTV_tilt) {
            infoType = EventSystemController.Instance.IsTiltActive ? Menu_ControlInfoManager.ControlInfoType.appleTV_tilt : Menu_ControlInfoManager.ControlInfoType.appleTV_swipe;
        }
        Menu_ControlInfoManager.Instance.ShowNewSetup(infoType);

    }

}
