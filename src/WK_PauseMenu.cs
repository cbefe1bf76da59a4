/*
 * Runs the in-race pause screen: it pauses the game on enable and routes its buttons to continue,
 * restart, reset kart, exit or open options. The restart row is hidden in network games. The
 * button rows are hidden, then shown two frames later with a button highlighted, and Continue is
 * ignored until they are visible. Restart and Exit wait half a second of real time so the click
 * sound can play, and the profile is saved when the screen closes.
 */
using UnityEngine;using UnityEngine.UI;using System.Collections;

public class WK_PauseMenu : WK_BasicHUDMenu
{
    [SerializeField]
    private WK_BasicHUDMenu optionsScreen;
    [SerializeField]
    private GameObject rowsObj;

    void OnEnable()
    {
        IngameHUDHandler.PauseGame(false);

        // Only the children and the Image are switched off, never the RestartMatch object itself,
        // so GameObject.Find, which finds only active objects, can locate it again on the next
        // enable.
        GameObject restart = GameObject.Find("RestartMatch");
        for (int i = 0; i < restart.transform.childCount; i++)
            restart.transform.GetChild(i).gameObject.SetActive(!WK_NetworkInfo.isNetworkGame);
        restart.GetComponent<Image>().enabled = !WK_NetworkInfo.isNetworkGame;

        rowsObj.SetActive(false);
        StartCoroutine(WaitAFrameCo(delegate
        {
            rowsObj.SetActive(true);
            HighlightFirstFoundButton(1);
        }));
    }

    void Update()
    {
        // Either the menu Cancel action or Escape resumes the race.
        if(EventSystemController.Instance.MenuActions.Cancel.WasPressed || Input.GetKeyDown(KeyCode.Escape))
        {
            Click_Continue();
        }
    }

    void OnDisable()
    {
        // Saving happens only when a profile is loaded.
        if(Profile.IsProfileLoaded)
        {
            Profile.Save();
        }
        EventSystemController.DeselectButton();
    }

    IEnumerator WaitAFrameCo(System.Action action)
    {
        yield return null;
        yield return null;
        action.Invoke();
    }

    public void Click_Continue()
    {
        // Blocks resuming during the two-frame window before the rows appear.
        if(!rowsObj.activeSelf)
        {
           return;
        }

        IngameHUDHandler.UnpauseGame(false, true, true);

        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
        Debug.Log("CLICK Continue");

        IngameHUDHandler.EnablePauseScreen(false);
    }

	public override void Click_RestartMatch ()
    {
        if(WK_NetworkInfo.isNetworkGame)
        {
            return;
        }

        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);

        // The base restart runs after WaitForSoundCo's half-second delay.
        StartCoroutine(WaitForSoundCo(base.Click_RestartMatch));
    }

    public void Click_ResetKart ()
    {
        IngameHUDHandler.UnpauseGame(false, true, false);

        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
        Debug.Log("CLICK reset");

        if (!RaceManager.instance.RaceIsStarted)
        {
            return;
        }

        IngameHUDHandler.EnablePauseScreen(false);

        // Only racers of local players are recovered; remote racers are left alone.
        foreach (Racer racer in RaceManager.instance.allRacers)
        {
            if (racer.player.isLocalPlayer)
                racer.Recover();
        }
    }

    public void Click_Exit()
    {
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
        Debug.Log("CLICK exit");

        StartCoroutine(WaitForSoundCo(RaceManager.instance.ExitGameround));
    }

    IEnumerator WaitForSoundCo(System.Action action)
    {
        // Unscaled time keeps counting even when the time scale is zero; at 60 fps the 0.5 s wait
        // lasts about 30 frames.
        float t = 0;
        while (t < 0.5f)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }

        action.Invoke();
    }

    public void Click_Options()
    {
        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.click);
        Debug.Log("CLICK Options");

        // This screen is hidden before the options screen is shown.
        WK_HUDScreenManager.instance.HideScreen(this);
        WK_HUDScreenManager.instance.ShowScreen(optionsScreen);
    }
}
