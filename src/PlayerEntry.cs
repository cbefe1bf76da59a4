/*
 * Shows one ranked row by writing a place number, a player name and a time, formatted through
 * Toolbox.FloatTimeToString, into three assigned Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerEntry : MonoBehaviour {

    [SerializeField]
    private Text place;

    [SerializeField]
    private Text playerName;

    [SerializeField]
    private Text bestTime;

    public void SetValues(int place, string playerName, float time)
    {
        this.place.text = place.ToString();
        this.playerName.text = playerName;
        bestTime.text = Toolbox.FloatTimeToString(time, true);
    }

}
