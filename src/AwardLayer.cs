/*
 * Shows one race award at a time on a panel whose image and text children are looked up in Awake.
 * GetAwards picks the award set by game mode. ShowAward fills in the award and plays staggered
 * punch tweens and fades. FinishUp can cut that sequence short and jump to the fully shown state.
 * The two meet through showAwardCoroutine, which holds whichever fade ShowAward is currently
 * waiting on so FinishUp can stop it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class AwardLayer : MonoBehaviour {
	
	/// <summary>
	/// Race statistics handed unchanged to the BaseAward factory methods, which decide from them
	/// which awards were earned.
	/// </summary>
	public struct AwardCheckValues
	{
		public int distanceToSecondInMeters;
		public int fallCount;
		public int borderHitCound;
		public int enemyRacerHitCount;
		public int itemsUsed;
		public int usedRekuperationBoost;
		public int layedTraps;
		public List<float> flyingTimes;
		public int usedShortCuts;
		public int networkPlayers;
		public List<float> offRoadTimes;
		public List<float> timeBetweenHits;
		public bool finishedWithFullBoost;
		public List<float> fillLevelsAfterEachUse;
		public List<FastLane.PlaceChange> placesAndChangeTimes;
		public int lastPosition;
		public int encounteredTraps;
		public bool bestTime;
	}
	

	[SerializeField]
	private float					showTime;
	private Image awardSprite;
	private Text awardText;
	private Text awardSubline;
	private Text pointsText;
	
	private const string  			AWARDLABEL = "score_menu.award.label.";
	private const string  			AWARDDESCRIPTION = "score_menu.award.description.";
	
	private UGUIFader 				awardTextFader;
	private UGUIFader 				sublineTextFader;
	private UGUIFader 				pointsFader;
	/// <summary>
	/// Static, so it is shared by every AwardLayer; GetAwards resets it to zero and nothing in this
	/// class raises it.
	/// </summary>
	public static int 				wonAwards = 0;
	
	/// <summary>
	/// Set just before each fade is yielded on and cleared when ShowAward completes; FinishUp reads
	/// it to stop a fade in progress.
	/// </summary>
	private Coroutine 				showAwardCoroutine;
	
	/// <summary>
	/// Each Find assumes the named child exists under BG; if one is missing, Find returns null and
	/// the following GetComponent call throws.
	/// </summary>
	void Awake () {
		Transform child = transform.Find("BG/Color"); 
		awardSprite = child.GetComponent<Image>();
		child = transform.Find("BG/Text"); 
		awardText = child.GetComponent<Text>();
		awardTextFader = child.GetComponent<UGUIFader>();
		child = transform.Find("BG/Subline"); 
		awardSubline = child.GetComponent<Text>();
		sublineTextFader = child.GetComponent<UGUIFader>();
		pointsText = transform.Find("BG/Points").GetComponent<Text>();
		pointsFader = transform.Find("BG/Points").GetComponent<UGUIFader>();
		child = transform.Find("BG"); 
	}
	
	/// <summary>
	/// Time trial races get their own award set; every other game mode uses the normal set, both
	/// built from the same values.
	/// </summary>
	public BaseAward[] GetAwards(AwardCheckValues values)
	{
		wonAwards = 0;
		
		BaseAward[] awards = null;
		if(RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial)
		{	
			awards = BaseAward.CreateTimeTrialAwards (values);
		}else{
			awards = BaseAward.CreateNormalAwards(values);
		}
		
		return awards;
	}
	
	/// <summary>
	/// Texts and colour are set before anything fades in, so the fades reveal final content. The
	/// points fade and the three punch tweens run on their own with delays of 0.25, 0.325 and 0.375
	/// s. The label fade is awaited before the subline fade starts, so the coroutine lasts about
	/// twice showTime.
	/// </summary>
	public IEnumerator ShowAward(BaseAward award)
	{
		SetAwardInfo(award);
		
		pointsFader.FadeIn(showTime);
		
		pointsText.transform.DOPunchScale(new Vector3(1,1,1) * 0.7f, 0.7f, 1, 0.3f).SetDelay(0.25f);
		awardText.transform.DOPunchScale(new Vector3(1,1,1) * 0.3f, 0.3f, 10, 0.3f).SetDelay(0.325f);
		awardSubline.transform.DOPunchScale(new Vector3(1,1,1) * 0.2f, 0.3f, 1, 0.3f).SetDelay(0.375f);
		
		yield return showAwardCoroutine = StartCoroutine(awardTextFader.FadeInCoroutine(showTime));
		yield return showAwardCoroutine = StartCoroutine(sublineTextFader.FadeInCoroutine(showTime));
		
		showAwardCoroutine = null;
	}
	
	/// <summary>
	/// The label and description keys share the suffix award.Text; the score gets a leading plus,
	/// so a FinalScore of 150 shows as "+150".
	/// </summary>
	private void SetAwardInfo (BaseAward award) {
		awardSprite.color 	= award.MedalColor;
		awardText.text 		= TextLocalization.GetText(AWARDLABEL + award.Text);
		awardSubline.text 	= TextLocalization.GetText(AWARDDESCRIPTION + award.Text);
		pointsText.text 	= "+" + award.FinalScore;
	}
	
	/// <summary>
	/// Calls SetAwardInfo again, so it also works when ShowAward never ran for this award. Then it
	/// snaps all three faders to their end state; the punch tweens are not stopped here.
	/// </summary>
	public void FinishUp(BaseAward award){
		if(showAwardCoroutine != null)
			StopCoroutine(showAwardCoroutine);
		
		showAwardCoroutine = null;
		
		SetAwardInfo(award);
		
		pointsFader.FinishIn();
		awardTextFader.FinishUp();
		sublineTextFader.FinishUp();
	}
}
