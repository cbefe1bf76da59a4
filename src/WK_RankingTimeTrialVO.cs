/*
 * A ranking row that, after the base labels, also finds a best-time label from a serialized child
 * path.
 */
using UnityEngine;
using UnityEngine.UI;

public class WK_RankingTimeTrialVO : WK_RankingDataRowVO
{
    [SerializeField]
    private string bestTime;

    public Text labelBestTime { get; set; }

    protected override void Awake()
    {
        base.Awake();
        labelBestTime = transform.Find(bestTime).GetComponentInChildren<Text>();
    }
}
