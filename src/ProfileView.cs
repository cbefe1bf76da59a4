/*
 * Shows the loaded profile's name, level and experience in whichever of the three text fields are
 * assigned. It refreshes on Awake and on every Profile.ProfileChanged event until the view is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileView : MonoBehaviour
{
    [SerializeField]
    Text playerName;

    [SerializeField]
    Text level;

    [SerializeField]
    Text experience;

    void Awake()
    {
        Profile.ProfileChanged += SetProfileData;
        SetProfileData();
    }

    void SetProfileData()
    {
        Profile.PlayerProfile profile = Profile.LoadedProfile;

        if (playerName != null)
        {
            playerName.text = profile.PlayerName;
        }

        if (level != null)
        {
            level.text = profile.playerLevel.ToString();
        }

        if (experience != null)
        {
            experience.text = profile.experiencePoints.ToString();
        }
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the static event from calling this view after it is destroyed.
        Profile.ProfileChanged -= SetProfileData;
    }
}
