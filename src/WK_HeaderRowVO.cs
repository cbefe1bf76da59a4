/*
 * Resolves up to three header Text labels in Start, each from a child path named by a serialized
 * key.
 */
using UnityEngine;
using UnityEngine.UI;

public class WK_HeaderRowVO : MonoBehaviour
{

    public Text labelTitleLeft { get; set; }
    public Text labelTitleMid { get; set; }
    public Text labelTitleRight { get; set; }

    [SerializeField]
    private string key_TitleLeft;
    [SerializeField]
    private string key_TitleMid;
    [SerializeField]
    private string key_TitleRight;

	void Start () 
    {
        // A null or empty key leaves that label null; all three properties also stay null until
        // Start runs.
        if (key_TitleLeft != null && key_TitleLeft.Length > 0) labelTitleLeft = transform.Find(key_TitleLeft).GetComponentInChildren<Text>();
        if (key_TitleMid != null && key_TitleMid.Length > 0) labelTitleMid = transform.Find(key_TitleMid).GetComponentInChildren<Text>();
        if (key_TitleRight != null && key_TitleRight.Length > 0) labelTitleRight = transform.Find(key_TitleRight).GetComponentInChildren<Text>();

	}

}
