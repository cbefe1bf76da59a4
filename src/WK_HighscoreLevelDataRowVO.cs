/*
 * Component that only holds four UI Text fields, for one row's player name, level, points and
 * stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class WK_HighscoreLevelDataRowVO : MonoBehaviour
{
    public Text labelPlayerName;
    public Text labelLevel;
    public Text labelPoints;
    public Text labelStars;
}
