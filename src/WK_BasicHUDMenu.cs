/*
 * Base for HUD menus: it reports IsBlurScreen through an overridable hook that returns true by
 * default, selects the first child Button when a gamepad is in use, and restarts the race on
 * click. The selection can wait a given number of frames first.
 */
using UnityEngine;
using System.Collections;

public abstract class WK_BasicHUDMenu : MonoBehaviour {

    public bool IsBlurScreen
    {
        get { return isBlurScreen(); }
    }

    protected virtual bool isBlurScreen()
    {
        return true;
    }

    protected virtual void Awake()
    {

    }
    public virtual void HighlightFirstFoundButton(int yieldFrameCount =1)
    {
        if(EventSystemController.IsGamepad)
        {
            if(yieldFrameCount >0)
            {
                StartCoroutine(highlightFirstFoundButtonCo(yieldFrameCount));
            }
            else
            {
                EventSystemController.SelectButton(GetFirstHighlightGameobject());
            }
        }
    }

    private IEnumerator highlightFirstFoundButtonCo(int yieldFrameCount)
    {
        // Each null yield skips one frame, so the selection runs yieldFrameCount frames later; a
        // count of 0 or less selects at once.
        for(int i=0; i< yieldFrameCount; i++)
            yield return null;
        EventSystemController.SelectButton(GetFirstHighlightGameobject());
    }

    public GameObject GetFirstHighlightGameobject()
    {
        return GetComponentInChildren<UnityEngine.UI.Button>().gameObject;
    }
    public virtual void Click_RestartMatch()
    {
        Debug.Log("CLICK restart");
        RaceManager.instance.RestartRace();
    }
}
