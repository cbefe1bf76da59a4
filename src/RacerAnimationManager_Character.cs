using System.Collections;
using UnityEngine;

/// <summary>
/// The driver seated in the kart. Init puts the handler's hand-held item under ItemHandSocket, so
/// the socket's child 0 is that item and its child 0 the rotator items are parented to.
/// </summary>
public class RacerAnimationManager_Character : RacerAnimationManager
{
    public Transform ItemHandSocket;

    private HandHeldItem handItem;
    private bool hasItem;

    public override void Init()
    {
        if (initFinished)
            return;

        base.Init();
        initFinished = true;
        handler = RacerAnimationHandler_Character.instance;

        if (handler != null && handler.HandHeldItemPrefab != null && ItemHandSocket != null)
        {
            GameObject go = Instantiate(handler.HandHeldItemPrefab, ItemHandSocket);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            handItem = go.GetComponent<HandHeldItem>();
        }
    }

    public override void GetNewItem(ItemType type)
    {
        base.GetNewItem(type);
        if (handItem != null)
            hasItem = handItem.SetActiveItem(type);
    }

    public override void LoseItem()
    {
        base.LoseItem();
        if (handItem != null)
            handItem.SetInactiveItem();
        hasItem = false;
    }

    /// <summary>
    /// Hides (show false) or shows again (show true) the held item after delay seconds; an empty
    /// hand only changes the scale the next item appears with.
    /// </summary>
    public void ShowItemInHand(bool show, float delay)
    {
        if (handItem != null)
            StartCoroutine(ShowItemInHandCo(show, delay));
    }

    IEnumerator ShowItemInHandCo(bool show, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        if (show)
            handItem.FadeIn(hasItem);
        else
            handItem.FadeOut(hasItem);
    }

    public void cupVictoryCelebration()
    {
        Run(h => h.aH_CupFinishedCelebration);
    }
}
