using UnityEngine.UI;

public class WK_UIButton : Button
{
    static RaceSetupVO Setup
    {
        get { return RaceManager.instance != null ? RaceManager.instance.raceSetupVO : RaceSetupVO.CreateEmpty(); }
    }

    bool AchievementLocked(WK_BtAchievementLockAddon addon)
    {
        return addon != null && !WK_AchievementManager.Instance().IsAchieved(addon.lockKey, Setup);
    }

    bool PurchaseLocked(WK_BtPurchaseLockAddon addon)
    {
        return addon != null && !WK_AchievementManager.Instance().IsPurchased(addon.lockKey);
    }

    /// <summary>
    /// Locked while an achievement add-on is not achieved or a purchase add-on is not bought.
    /// </summary>
    public bool IsLocked()
    {
        return AchievementLocked(GetComponent<WK_BtAchievementLockAddon>()) || PurchaseLocked(GetComponent<WK_BtPurchaseLockAddon>());
    }

    /// <summary>
    /// The lock add-ons show their lock image while the button is locked.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        bool locked = IsLocked();
        foreach (WK_BtBasicLockAddon addon in GetComponents<WK_BtBasicLockAddon>())
        {
            if (locked)
            {
                addon.Lock();
            }
            else
            {
                addon.Unlock();
            }
        }
    }

    /// <summary>
    /// A locked button is not pressed: a click or submit tells why instead.
    /// </summary>
    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (IsLocked())
        {
            ShowAlertView();
            return;
        }
        base.OnPointerClick(eventData);
    }

    public override void OnSubmit(UnityEngine.EventSystems.BaseEventData eventData)
    {
        if (IsLocked())
        {
            ShowAlertView();
            return;
        }
        base.OnSubmit(eventData);
    }

    /// <summary>
    /// Tells why the button is locked, unless the locking add-on prevents the alert.
    /// </summary>
    public void ShowAlertView()
    {
        WK_BtPurchaseLockAddon purchase = GetComponent<WK_BtPurchaseLockAddon>();
        if (PurchaseLocked(purchase))
        {
            if (!purchase.IsPreventAlertView())
            {
                WK_AlertViewManager.Instance.AlertPurchaseCups(purchase.lockKey);
            }
            return;
        }
        WK_BtAchievementLockAddon achievement = GetComponent<WK_BtAchievementLockAddon>();
        if (!AchievementLocked(achievement) || achievement.IsPreventAlertView())
        {
            return;
        }
        switch (achievement.lockKey)
        {
            case AchievmentLock.character_baboo:
            case AchievmentLock.character_ion:
            case AchievmentLock.character_migo:
            case AchievmentLock.character_pita:
                WK_AlertViewManager.Instance.AlertAchievementCharacter();
                break;
            case AchievmentLock.cup_claire:
            case AchievmentLock.cup_baboo:
                WK_AlertViewManager.Instance.AlertAchievementRaceSpeedCup(Setup.raceSpeed);
                break;
            default:
                WK_AlertViewManager.Instance.AlertAchievementRaceTrack();
                break;
        }
    }
}
