/*
 * Fills the header above the ranking table. Awake hides all four optional mode indicators, and
 * SetLabels shows only the one that fits the game mode. SetLabels then splits the race title at
 * its first space into a title and a caption, both upper-cased, and writes the speed name. Every
 * serialized reference is optional and is checked for null before use.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI;

public class WK_RankingHeader : MonoBehaviour
{
    [SerializeField]
    private Text raceTitle;
    [SerializeField]
    private Text raceCaption;
    [SerializeField]
    private Text trackTitle;
    [SerializeField]
    private Text trackCaption;
    [SerializeField]
    private Text raceSpeed;

    [SerializeField]
    private GameObject trophy;
    [SerializeField]
    private GameObject time;
    [SerializeField]
    private GameObject additionalTime;
    [SerializeField]
    private GameObject KO_Text;


    private void Awake ()
    {
        // Every indicator starts hidden, so after SetLabels only the one it picks is visible.
        if(trophy != null)
        {
            trophy.SetActive(false);
        }
        if(time != null)
        {
            time.SetActive(false);
        }
        if(additionalTime != null)
        {
            additionalTime.SetActive(false);
        }
        if(KO_Text != null)
        {
            KO_Text.SetActive(false);
        }

	}

    public void SetLabels (string raceTitle, string trackTitle, RaceSpeed speed, RaceSetupVO.GameMode mode)
    {
        switch (mode)
        {
            // A Cup shows the trophy plus the additional-time column.
            case RaceSetupVO.GameMode.Cup:
                if(trophy != null)
                {
                    trophy.SetActive(true);
                }
                if (additionalTime != null)
                {
                    additionalTime.SetActive(true);
                }
                break;
            // SingleMatch, TimeTrial and any mode not listed show only the time indicator.
            case RaceSetupVO.GameMode.SingleMatch:
                if (time != null)
                {
                    time.SetActive(true);
                }
                break;
            case RaceSetupVO.GameMode.TimeTrial:
                if (time != null)
                {
                    time.SetActive(true);
                }
                break;
            // A KO race shows only the KO text.
            case RaceSetupVO.GameMode.koRace:
                if (KO_Text != null)
                {
                    KO_Text.SetActive(true);
                }
                break;
            default:
                if (time != null)
                {
                    time.SetActive(true);
                }
                break;
        }

        // All four branches do the same thing, so the title, caption and speed text do not depend
        // on the mode.
        switch (mode)
        {
            case RaceSetupVO.GameMode.Cup:
                if (this.raceTitle != null)
                {
                    // The parameter raceTitle hides the field, so the field needs this. The title
                    // must contain a space: Remove keeps the text before the first space, so
                    // "Grand Prix Final" gives "GRAND".
                    this.raceTitle.text = raceTitle.Remove(raceTitle.IndexOf(" ")).ToUpper();
                }
                if (raceCaption != null)
                {
                    // Substring takes the text after the first space, so "Grand Prix Final" gives
                    // "PRIX FINAL".
                    raceCaption.text = raceTitle.Substring(raceTitle.IndexOf(" ") + 1).ToUpper();
                }
                if (raceSpeed != null)
                {
                    raceSpeed.text = RacerVSetup.raceSpeedName(speed);
                }
                break;
            case RaceSetupVO.GameMode.SingleMatch:
                if (this.raceTitle != null)
                {
                    this.raceTitle.text = raceTitle.Remove(raceTitle.IndexOf(" ")).ToUpper();
                }
                if (raceCaption != null)
                {
                    raceCaption.text = raceTitle.Substring(raceTitle.IndexOf(" ") + 1).ToUpper();
                }
                if (raceSpeed != null)
                {
                    raceSpeed.text = RacerVSetup.raceSpeedName(speed);
                }
                break;
            case RaceSetupVO.GameMode.TimeTrial:
                if (this.raceTitle != null)
                {
                    this.raceTitle.text = raceTitle.Remove(raceTitle.IndexOf(" ")).ToUpper();
                }
                if (raceCaption != null)
                {
                    raceCaption.text = raceTitle.Substring(raceTitle.IndexOf(" ") + 1).ToUpper();
                }
                if (raceSpeed != null)
                {
                    raceSpeed.text = RacerVSetup.raceSpeedName(speed);
                }
                break;
            default:
                if (this.raceTitle != null)
                {
                    this.raceTitle.text = raceTitle.Remove(raceTitle.IndexOf(" ")).ToUpper();
                }
                if (raceCaption != null)
                {
                    raceCaption.text = raceTitle.Substring(raceTitle.IndexOf(" ") + 1).ToUpper();
                }
                if (raceSpeed != null)
                {
                    raceSpeed.text = RacerVSetup.raceSpeedName(speed);
                }
                break;
        }
    }
}
