/*
 * Shows or hides the held item by scaling the rotator transform between zero and one over 0.2
 * seconds. SetActiveItem is the entry point: listed item types fade the rotator in, after fading
 * out a different previous object, and any other type fades it out and returns false. FadeIn and
 * FadeOut set isActive, which gates the animated show and hide that item changes start. Update
 * pins every rotator child to the rotator's local origin each frame.
 */
using System.Collections;
using UnityEngine;

public class HandHeldItem : MonoBehaviour
{
    [SerializeField] private Transform rotator;
    [SerializeField] private GameObject billiardBall;
    [SerializeField] private GameObject baseBall;
    [SerializeField] private GameObject waterBomb;
    [SerializeField] private GameObject shield;
    [SerializeField] private GameObject oil;
    [SerializeField] private GameObject frisbee;
    [SerializeField] private GameObject mousetrap;
    [SerializeField] private GameObject paintgun;


    private GameObject currentObject;
    private Transform child;

    private bool isActive = true;
    public bool IsActive { get { return isActive; } }

    public bool SetActiveItem(ItemType type)
    {
        GameObject oldObject = currentObject;
        switch (type)
        {
            case ItemType.standardWeapon:
            case ItemType.waterbomb:
            case ItemType.frisbee:
            case ItemType.dirt:
            case ItemType.boost:
            case ItemType.autopilot:
            case ItemType.blackout:
            case ItemType.boxingGloves:
            case ItemType.itemBomb:
                // currentObject holds the rotator, whose scale shows the held item. When it is
                // already held, it is not faded out before fading in again.
                currentObject = rotator.gameObject;
                StartCoroutine(SetItemActive(oldObject != currentObject ? oldObject : null, currentObject));
                return true;
            // Types not listed fade the rotator out even while isActive is false, and the caller
            // is told nothing is shown.
            default:
                StartCoroutine(Fade(false));
                return false;
        }
    }

    private void Update()
    {
        if(rotator.childCount == 0)
        {
            return;
        }

        for(int i = 0; i < rotator.childCount; i++)
        {
            // Undoes any local offset on a child every frame, so items always sit exactly at the
            // rotator's pivot.
            rotator.GetChild(i).transform.localPosition = Vector3.zero;
        }
    }

    public void SetInactiveItem()
    {
        StartCoroutine(SetItemInactive(currentObject));
        // Cleared at once, so the next SetActiveItem sees no old object and fades in without
        // fading out first.
        currentObject = null;
    }

    IEnumerator SetItemInactive(GameObject oldObject)
    {
        // Skipped when nothing was held or after FadeOut, since the scale is then already zero or
        // heading there.
        if (oldObject != null && isActive)
        {
            yield return StartCoroutine(Fade(false));
        }
    }

    IEnumerator SetItemActive(GameObject oldObject, GameObject newObject)
    {
        // The fade-in waits for the fade-out to finish; a null old object lets it start at once.
        yield return StartCoroutine(SetItemInactive(oldObject));

        if (isActive)
        {
            yield return StartCoroutine(Fade(true));
        }
    }

    public void FadeIn(bool hasItem)
    {
        // Set before fading so later item changes animate again; without an item the scale jumps
        // straight to one.
        isActive = true;
        if (hasItem)
        {
            StartCoroutine(Fade(true));
        }
        else
        {
            rotator.localScale = Vector3.one;
        }
    }

    public void FadeOut(bool hasItem)
    {
        isActive = false;
        if (hasItem)
        {
            StartCoroutine(Fade(false));
        }
        else
        {
            rotator.localScale = Vector3.zero;
        }
    }

    IEnumerator Fade(bool enable)
    {
        if (enable)
        {
            // Starting from the current scale lets a reversed fade continue from where the last
            // one stopped.
            yield return StartCoroutine(Zoom(rotator.localScale, Vector3.one, 0.2f));
        }
        else
        {
            yield return StartCoroutine(Zoom(rotator.localScale, Vector3.zero, 0.2f));
        }
    }

    IEnumerator Zoom(Vector3 from, Vector3 to, float maxT)
    {
        float t = 0;
        while(t < maxT)
        {
            // With maxT 0.2 and frames of about 0.02 s, t/maxT climbs roughly 0, 0.1, 0.2 and so
            // on.
            rotator.localScale = Vector3.Lerp(from, to, t / maxT);
            yield return null;
            t += Time.deltaTime;
        }

        // Snaps to the exact target, since t seldom lands on maxT and the last lerp stays short of
        // it.
        rotator.localScale = to;
    }

}
