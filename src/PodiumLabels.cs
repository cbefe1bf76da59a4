/*
 * Fills the name, star and points labels of one podium spot, which Awake finds by child path, and
 * can reveal an optional scarf object after a delay. SetLabels must run after Awake; a star count
 * of 12 or more starts the scarf coroutine, which waits showScarfDelay seconds and then runs the
 * scarf's fade-in and bounce together.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PodiumLabels : MonoBehaviour 
{
    private const string DASH = "-" ;

    private Text playerName;

    private Text starCount;
    private Text points;

    [SerializeField]
    private GameObject scarf;
    private UGUIFader scarfFader;
    private TransformBouncer scarfBouncer;

    [SerializeField]
    private float showScarfDelay =1f;



    private void Awake()
    {
        playerName = transform.Find("Text").GetComponent<Text>();
        starCount = transform.Find("Stars/Stars").GetComponent<Text>();
        points = transform.Find("Stars/Points").GetComponent<Text>();

        if (scarf == null) return;
        scarfFader = scarf.GetComponent<UGUIFader>();
        scarfBouncer = scarf.GetComponent<TransformBouncer>();
    }

    public void SetLabels(string name, int starCount, int points)
    {
        playerName.text = string.IsNullOrEmpty(name) ? string.Empty : name;
        // A points value of -1 puts a dash in both the points and the star label, whatever
        // starCount holds.
        this.points.text = points == -1 ? DASH : points.ToString();
        this.starCount.text = points == -1 ? DASH : starCount.ToString();
        
        if (scarf == null) return;
        if (starCount < 12 ) return;
        StartCoroutine(ScarfCO());
    }

    private IEnumerator ScarfCO()
    {
        yield return new WaitForSeconds(showScarfDelay);
        StartCoroutine(scarfFader.FadeInCoroutine(0.2f));
        StartCoroutine(scarfBouncer.Bounce(0.5f, 0.3f, 1.2f));

    }


}
