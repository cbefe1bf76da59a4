/*
 * Builds the profile selection list. Each time the manager is enabled, it creates one
 * ProfileButton per stored profile, focuses the loaded profile's button for gamepad users, and may
 * append a create button and a delete button. Disabling destroys every child of the container.
 * After a confirmed profile reset, Refresh rebuilds the list across one frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileButton : MonoBehaviour
{
    [SerializeField]
    Text playername;

    [SerializeField]
    Text score;

    [SerializeField]
    Text level;

    [SerializeField]
    GameObject playerContainer;

    [SerializeField]
    GameObject creationContainer;

    [SerializeField]
    GameObject deleteContainer;

    Profile.PlayerProfile buttonProfile;

    public Profile.PlayerProfile ButtonProfile { get { return buttonProfile; } }

    public void InitPlayer(Profile.PlayerProfile profile, UnityEngine.Events.UnityAction clickAction)
    {
        playername.text = profile.PlayerName;
        score.text = profile.experiencePoints.ToString();
        level.text = profile.playerLevel.ToString();
        buttonProfile = profile;

        // Listeners are only ever added here, so each button instance is used once. The manager
        // creates fresh buttons on every enable and destroys them on disable.
        GetComponent<WK_UIButton>().onClick.AddListener(clickAction);
    }

    public void ActivateCreation(UnityEngine.Events.UnityAction clickAction)
    {
        Debug.Log("Activating button with creating label");

        playerContainer.SetActive(false);
        creationContainer.SetActive(true);
        GetComponent<WK_UIButton>().onClick.AddListener(clickAction);
    }

    public void ActivateDeletion(UnityEngine.Events.UnityAction clickAction)
    {
        Debug.Log("Activating button with deletion label");

        playerContainer.SetActive(false);
        deleteContainer.SetActive(true);

        var texts = deleteContainer.GetComponentsInChildren<Text>();
        foreach (var t in texts)
        {
            // Only the child Text named Caption receives the loaded profile's name. If no profile
            // is loaded, the loop stops and the caption keeps its prefab text.
            if (t.name != "Caption")
                continue;

            if (!Profile.IsProfileLoaded)
                break;

            t.text = Profile.LoadedProfile.PlayerName;
            break;
        }

        GetComponent<WK_UIButton>().onClick.AddListener(clickAction);
    }
}

public class ProfileSelectionManager : MonoBehaviour
{
    [SerializeField]
    Transform profileContainer;

    [SerializeField]
    GameObject profileButtonPrefab;

    private void OnEnable()
    {
        GameObject loadedButton = null;

        foreach (var profile in Profile.AllProfiles)
        {
            // Each click lambda captures the profile of its own iteration.
            var currentProfile = profile;
            var profileButton = Instantiate(profileButtonPrefab).GetComponent<ProfileButton>();

            if (profile.PlayerID == Profile.LoadedProfile.PlayerID)
            {
                loadedButton = profileButton.gameObject;
            }

            profileButton.transform.SetParent(profileContainer, false);
            profileButton.InitPlayer(profile, () => MainMenuManager.Instance.Click_SelectionProfile(currentProfile));
        }

        // This runs before the create and delete buttons are appended, so they are not yet counted
        // by childCount and never take the initial focus here.
        if (EventSystemController.IsGamepad)
        {
            if(loadedButton != null)
            {
                EventSystemController.SelectButton(loadedButton);
            } else if (profileContainer.childCount > 0)
            {
                EventSystemController.SelectButton(profileContainer.GetChild(0).gameObject);
            }
        }

        // Worked limits: with 10 profiles both extra buttons can be added, with 11 only the delete
        // button, and with 12 or more neither.
        if (Profile.AllProfiles.Count < 12)
        {
            if (Profile.AllProfiles.Count < 11)
            {
                var profileButton = Instantiate(profileButtonPrefab).GetComponent<ProfileButton>();
                profileButton.transform.SetParent(profileContainer, false);
                profileButton.ActivateCreation(MainMenuManager.Instance.Click_CreateProfile);
            }

            // Deletion is offered only while a profile is loaded, because ActivateDeletion shows
            // that profile's name.
            if (Profile.AllProfiles.Count > 0 && Profile.IsProfileLoaded)
            {
                var profileButton = Instantiate(profileButtonPrefab).GetComponent<ProfileButton>();
                profileButton.transform.SetParent(profileContainer, false);
                profileButton.ActivateDeletion(Click_DeleteButton);
            }
        }
        
    }

    private void OnDisable()
    {
        foreach (Transform child in profileContainer)
        {
            Destroy(child.gameObject);
        }
    }

    void Click_DeleteButton()
    {
        // RemoveButton is handed to the reset alert as the callback to run.
        WK_AlertViewManager.Instance.AlertResetUserProfile(RemoveButton);
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.select);
    }

    void RemoveButton()
    {
        MainMenuManager.Instance.ResetProfileCallback();
        StartCoroutine(Refresh());
    }

    /// <summary>
    /// The handlers are called directly instead of toggling the object. The one-frame wait lets
    /// Destroy, which takes effect at the end of the frame, remove the old buttons before new ones
    /// are added, so childCount and GetChild(0) see only the new list.
    /// </summary>
    System.Collections.IEnumerator Refresh()
    {
        OnDisable();
        yield return null;
        OnEnable();
    }

    /// <summary>
    /// Returns the first child whose ProfileButton profile matches the loaded profile via
    /// compareProfiles. Children without the component are skipped, and null is returned when
    /// nothing matches.
    /// </summary>
    ProfileButton GetLoadedProfileButton()
    {
        foreach (Transform child in profileContainer)
        {
            var buttonComonent = child.GetComponent<ProfileButton>();
            if (buttonComonent == null)
                continue;

            if (buttonComonent.ButtonProfile.compareProfiles(Profile.LoadedProfile))
                return buttonComonent;
        }

        return null;
    }
}
