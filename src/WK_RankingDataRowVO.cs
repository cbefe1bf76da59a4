/*
 * A single row of the ranking table. Awake finds each child Text by its serialized child path. Set
 * fills in the colour, rank, name, an optional extra time and the score, and the score text
 * depends on the game mode.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI;

public class WK_RankingDataRowVO : MonoBehaviour
{
    [SerializeField]
    private string key_PlayerName;
    [SerializeField]
    private string key_Score;
    [SerializeField]
    private string key_timeHolder;
    [SerializeField]
    private string key_time;
    [SerializeField]
    private string key_Stars;
    [SerializeField]
    private string key_Position;
    [SerializeField]
    private string key_Health;
    public Image playerColor;

    private GameObject timeGO;
    private GameObject scoreGO;

    public Text labelPlayerName { get; set; }
    public Text labelScore { get; set; }
    public Text labelTime { get; set; }
    public Text labelPoints { get; set; }
    public Text labelPosition { get; set; }
    public GameObject stars { get; set; }

    // Use this for initialization
    protected virtual void Awake () {

        // Each key is a child path for transform.Find, and the Text is taken from that child or
        // its descendants.
        labelPlayerName = transform.Find(key_PlayerName).GetComponentInChildren<Text>();
        scoreGO = transform.Find(key_Score).gameObject;
        labelScore = scoreGO.GetComponentInChildren<Text>();

        // The time label is optional; with an empty key labelTime stays null and Set skips the
        // extra time.
        if (!string.IsNullOrEmpty(key_time))
        {
            timeGO = transform.Find(key_time).gameObject;
            labelTime = timeGO.GetComponentInChildren<Text>();
            // Stays hidden until Set receives an additionalTime above -1.
            labelTime.gameObject.SetActive(false);
        }
        labelPosition = transform.Find(key_Position).GetComponentInChildren<Text>();
        stars = transform.Find(key_Stars).gameObject;
        // The points label is looked up inside the stars object.
        labelPoints = stars.GetComponentInChildren<Text>();
    }

    public void Set(Color color, int rank, string name, float additionalTime, float time, bool timeIsTime, float health = 0)
    {
        playerColor.color = color;
        labelPosition.text = rank.ToString();
        labelPlayerName.text = name;
        // A value of -1 means no extra time; RankingMenu passes -1 in every mode except Cup.
        if (additionalTime > -1 && labelTime != null)
        {
            labelTime.gameObject.SetActive(true);
            labelTime.text = Toolbox.FloatTimeToString(additionalTime, true);
        }
        SetTime(rank, health, time, timeIsTime);
    }

    public void SetTime(int rank, float health, float time, bool timeIsTime)
    {
        // In a KO race only rank 1 shows health as a percentage, so 0.756 becomes RoundToInt(75.6)
        // = "76%" and every other row is blank; in other modes the score is a formatted time, or
        // "+" and the truncated value, so 12.7 points becomes "+12".
        if (RaceManager.instance.raceSetupVO.gameMode != RaceSetupVO.GameMode.koRace)
        {
            labelScore.text = timeIsTime ? Toolbox.FloatTimeToString(time, true) : "+" + ((int)time).ToString();
        }
        else
            labelScore.text = rank == 1 ? Mathf.RoundToInt(health * 100).ToString() + "%" : string.Empty;
    }
}
