// The project's highscore table row: the labels of one profile's entry.
using UnityEngine;
using UnityEngine.UI;

public class WK_HighscoreLevelDataRowVO : MonoBehaviour
{
    public Text labelPlayerName;
    public Text labelLevel;
    public Text labelPoints;
    public Text labelStars;
}
