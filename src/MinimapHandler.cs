/*
 * Draws every racer as an icon moving along a horizontal progress line and fills a bar to show
 * progress or health. Init stores offset callbacks, subscribes to round cleanup and racer KO
 * events, and turns the map for sideways two-player split screen. SetupLineMinimap lays out the
 * rect and, in KO races, shows the KO area. Update reads all racers' track data each frame, eases
 * icons toward their line positions and fills the bars. Icons are created and removed through
 * AddRacer and RemoveRacer and kept in racerIcons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class MinimapHandler : MonoBehaviour {

	#region Private Enums

	private enum MiniMapStyles {
		lineWithAllLaps = 0,
		lineWithOneLap = 1,
		lineWithFokusOnPlayer = 2
	}

	#endregion


	#region Private Variables

	[SerializeField]
	private MiniMapStyles 		miniMapStyle = MiniMapStyles.lineWithOneLap;
	[SerializeField]
	private bool				flipIconsIfTooClose = true;
	[SerializeField]
	private float				iconAlphaDistanceForFlip = 0.02f;
	[SerializeField]
	private Image 				barImg;
	[SerializeField]
	private Image 				bar2Img;
	[SerializeField]
	private GameObject			KOArea;
	[SerializeField]
	private GameObject 			hundredPercentArea;
	[SerializeField]
	private GameObject			pauseButton;
	[SerializeField]
	private Image				koBgImg;
	[SerializeField]
	private Text				koTxt;
	[SerializeField]
	private	RectTransform		minimapTr;
	[SerializeField]
	private	RectTransform 		minimapTrRotatable;
	[SerializeField]
	private RectTransform 		minimapArea;
	[SerializeField]
	private RectTransform 		holder4_3;
	[SerializeField]
	private RectTransform 		holder16_9;
	[SerializeField]
	private RectTransform 		streamHolder;
	[Header("Prefabs")]
	[SerializeField]
	private GameObject			girlIconPrefab;
	[SerializeField]
	private GameObject			boyIconPrefab;
	[SerializeField]
	private GameObject			robotIconPrefab;
	[SerializeField]
	private GameObject			migoIconPrefab;
	[SerializeField]
	private GameObject			princessIconPrefab;
	[SerializeField]
	private GameObject			pandaIconPrefab;


	/// <summary>
	/// Supplied by Init and evaluated each time SetupLineMinimap runs, so the horizontal insets
	/// follow the caller's current values.
	/// </summary>
	Func<float> 				calcLeftOffset;
	Func<float> 				calcRightOffset;
	/// <summary>
	/// One icon per racer; Update skips racers that have no entry.
	/// </summary>
	private Dictionary<Racer, MinimapIcon> 	racerIcons = new Dictionary<Racer, MinimapIcon>();
	private RectTransform 		rectTr;
	private RectTransform 		barTr;
	private RectTransform 		KOAreaTr;
	private RectTransform 		barBorderTr;
	private RectTransform 		_iconTr;

	/// <summary>
	/// Set by Init and cleared by Cleanup; while false, SetupLineMinimap and Update do nothing.
	/// </summary>
	bool 						initFinished = false;
	List<RacerTrackData>		raceDatas;
	RacerTrackData 				raceData;

	float 						_lastAlpha 			= 0.0f;
	Vector3 					_pos 				= Vector3.zero;
	/// <summary>
	/// Last visibility requested through ToggleMinimap; AddRacer also applies it to newly created
	/// icons.
	/// </summary>
	bool 						shouldBeActive 		= false;
	/// <summary>
	/// Remaining blinks of the KO flicker; another KO resets it to five while the flicker is
	/// running.
	/// </summary>
	int 						_blinkCount 		= 0;
	bool 						_flickering 		= false;

	#endregion


	#region Initialisation

	/// <summary>
	/// The split-screen count includes the debug AI split-screen players. Only the sideways layout
	/// with exactly two screens changes the minimap here.
	/// </summary>
	public void Init(Func<float> calcLeftOffset, Func<float> calcRightOffset){
		initFinished = true;
		this.calcLeftOffset 		= calcLeftOffset;
		this.calcRightOffset 		= calcRightOffset;

		WK_NetworkManager.onClientGameroundCleanup += Cleanup;
		TrackManager.instance.onRacerKO += RacerKOAnim;

		int splitScreenCount = RaceManager.instance.raceSetupVO.splitscreenPlayerCount + RaceManager.instance.raceSetupVO._debug_aiSplitscreenCount;
		if(RaceManager.instance.raceSetupVO.isSidewaysSplitscreen && splitScreenCount == 2)
		{
			Quaternion noRotation 		= Quaternion.identity;
			Quaternion twistRotation 	= Quaternion.identity;
			
			noRotation		= Quaternion.Euler(new Vector3(0, 0, 90f));
			twistRotation	= Quaternion.Euler(new Vector3(0, 0, -90f)); 
			// The map is turned -90 degrees about Z.
			minimapTr.rotation		= twistRotation;

			// A width-to-height ratio under 5/3 (about 1.667) picks the 4:3 holder. A 4:3 screen
			// (1.333) and a 16:10 screen (1.6) go there, while a 16:9 screen (1.778) does not.
			// Both holders are scaled to half.
			bool fourbyThree = (float)Screen.width / (float)Screen.height < (5f/3f);
			minimapTr.SetParent( fourbyThree ? holder4_3 : holder16_9, false);
			minimapTr.offsetMin = Vector3.zero;
			minimapTr.offsetMax = Vector3.zero;
			holder4_3.localScale = Vector3.one/2f;
			holder16_9.localScale = Vector3.one/2f;
		}
	}

	#endregion

	#region Public Functions

	public void TogglePauseButton(bool enable){
		pauseButton.SetActive(enable);
	}

	#endregion

	/// <summary>
	/// After one frame, sets symmetric offsets from the screen size using integer division; for
	/// example 1920x1080 gives 960 - 540 = 420, so offsets of (-420, -420) and (420, 420).
	/// </summary>
	System.Collections.IEnumerator WaitAFrameCo()
	{
		yield return null;

		float heightOffset 		= Screen.width/2 - Screen.height/2;
		Vector2 lowerLeft 		= new Vector2(-heightOffset, -heightOffset);
		Vector2 upperRight 		= new Vector2(heightOffset, heightOffset);
		minimapTr.offsetMin = lowerLeft;	
		minimapTr.offsetMax = upperRight;

	}

	#region Line Minimap

	/// <summary>
	/// The TrackManager check covers teardown, when the manager may already be gone.
	/// </summary>
	public void Cleanup(){
		WK_NetworkManager.onClientGameroundCleanup -= Cleanup;
		initFinished = false;
		if(TrackManager.instance != null){
			TrackManager.instance.onRacerKO -= RacerKOAnim;
		}
	}

	/// <summary>
	/// Keeps the current vertical offsets and takes the horizontal ones from the Init callbacks.
	/// Sideways split screen zeroes the vertical offsets and mirrors the left inset to the right.
	/// Stacked split screen uses a bottom offset of minus the canvas reference height and fixed
	/// insets of 50 and -72.
	/// </summary>
	public void SetupLineMinimap(){

		if(!initFinished){
			return;
		}

		barTr 					= barImg.GetComponent<RectTransform>();
		barBorderTr 			= barTr.parent.GetComponent<RectTransform>();
		KOAreaTr 				= KOArea.GetComponent<RectTransform>();
		rectTr 					= GetComponent<RectTransform>();
		Vector2 lowerLeft 		= rectTr.offsetMin;
		lowerLeft.x			= calcLeftOffset.Invoke();
		Vector2 upperRight 		= rectTr.offsetMax;
		upperRight.x 		= calcRightOffset.Invoke();

		if( WK_NetworkInfo.isSplitscreenGame ) 
		{
			if (RaceManager.instance.raceSetupVO.isSidewaysSplitscreen)
			{
				upperRight.y 	= 0;
				lowerLeft.y 	= 0;

				lowerLeft.x		= calcLeftOffset.Invoke();
				upperRight.x	= -calcLeftOffset.Invoke();
			}else{
				lowerLeft.y 	= -rectTr.parent.GetComponent<CanvasScaler>().referenceResolution.y;
				
				lowerLeft.x 	= 150.0f/ 3.0f;
				upperRight.y 	= 0.0f;
				upperRight.x 	= -216.0f/ 3.0f;
			}
		}

		rectTr.offsetMax 		= upperRight;
		rectTr.offsetMin 		= lowerLeft;

		// In KO races the second bar is shown only in split screen, where local player 1 fills it
		// in Update.
		if(RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace){

			KOArea.SetActive(true);
			hundredPercentArea.SetActive(true);
			if(WK_NetworkInfo.isSplitscreenGame){
				bar2Img.gameObject.SetActive(true);
			}
			else{
				bar2Img.gameObject.SetActive(false);
			}
		}else{
			KOArea.SetActive(false);
			hundredPercentArea.SetActive(false);
		}
	}

	#endregion

	/// <summary>
	/// Ignored while the object is inactive, since coroutines cannot start on it then. The
	/// requested state is stored even though it is applied one frame later.
	/// </summary>
	public void ToggleMinimap(bool enable){
		if(!gameObject.activeSelf)
			return;
		shouldBeActive = enable;
		StartCoroutine(ToggleMinimapCo());
	}

	/// <summary>
	/// Waits for the re-layout to finish before showing or hiding, so the objects appear with their
	/// new layout.
	/// </summary>
	public IEnumerator ToggleMinimapCo(){
		yield return StartCoroutine(UpdateMinimapLayoutCo());
		ToggleAllMinimapObjects(shouldBeActive);
	}

	/// <summary>
	/// Toggles every direct child plus every icon in racerIcons, since the icons sit under
	/// streamHolder.
	/// </summary>
	void ToggleAllMinimapObjects(bool enalbe){
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(enalbe);
		}

		foreach(var iconPair in racerIcons){
			iconPair.Value.gameObject.SetActive(enalbe);
		}
	}

	public void UpdateMinimapLayout(){
		
		if(!gameObject.activeSelf)
			return;
		StartCoroutine(UpdateMinimapLayoutCo());
	}

	/// <summary>
	/// Waits one frame before laying out again.
	/// </summary>
	public IEnumerator UpdateMinimapLayoutCo(){
		yield return null;
		SetupLineMinimap();
	}
	#region FastLanes

	/// <summary>
	/// A racerType without a case leaves prefab null and Instantiate throws. Adding a racer that
	/// already has an icon throws at Dictionary.Add after the icon object was created.
	/// </summary>
	public void AddRacer(Racer racer){
		
		RacerVisualSetup visualSetup 	= racer.player.VisualSetup;
		
		GameObject prefab = null;
		switch (visualSetup.racerType) {
		case RacerTypes.boy:
			prefab = boyIconPrefab;
			break;
		case RacerTypes.girl:
			prefab = girlIconPrefab;
			break;
		case RacerTypes.migo:
			prefab = migoIconPrefab;
			break;
		case RacerTypes.panda:
			prefab = pandaIconPrefab;
			break;
		case RacerTypes.princess:
			prefab = princessIconPrefab;
			break;
		case RacerTypes.robot:
			prefab = robotIconPrefab;
			break;
		}
		GameObject newGo 			= Instantiate(prefab);
		newGo.GetComponent<RectTransform>().SetParent(streamHolder, false);
		MinimapIcon miniIcon 		= newGo.GetComponent<MinimapIcon>();
		miniIcon.Recolor(visualSetup.racerColor);
		racerIcons.Add(racer, miniIcon);
		// The negative Y scale mirrors the icon vertically at 0.6 of its size.
		newGo.transform.localScale = new Vector3(1, -1, 1) * 0.6f;
		newGo.gameObject.SetActive(this.shouldBeActive);
	}

	/// <summary>
	/// Racers without an icon are ignored.
	/// </summary>
	public void RemoveRacer(Racer racer){
		if(!racerIcons.ContainsKey(racer))
			return;
		
		MinimapIcon streamItem = racerIcons[racer];
		racerIcons.Remove(racer);
		Destroy(streamItem.gameObject);
	}

	/// <summary>
	/// Time trial races never update the minimap. Racers that finished keep their last icon
	/// position. In KO races the icon's KO animation starts once, because wasKOLastFrame stays true
	/// afterwards. In other modes only the racer in first place fills the main bar.
	/// </summary>
	void Update () {
		if(RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.TimeTrial){
			return;
		}

		if(!initFinished)
			return;

		raceDatas 						= TrackManager.instance.GetPosAlphaAllLaps();
		for (int i = 0; i < raceDatas.Count; i++) {
			raceData = raceDatas[i];

			if(!racerIcons.ContainsKey(raceData.racer))
				continue;
			MinimapIcon icon			= racerIcons[raceData.racer];
			_iconTr = icon.tr;

			if(_iconTr == null){
				if(Application.isEditor){
					Debug.Log("No Icon Found");
				}
				continue;
			}

			float alpha 				= GetAlphaFromData(raceData);
			if(!raceData.finishedRace)
				ShowIconAtAlphaOnLine(alpha, this._iconTr);

			if(RaceManager.instance.raceSetupVO.gameMode == RaceSetupVO.GameMode.koRace){
				if(raceData.racer.player.isLocalPlayer){
					if(raceData.racer.player.localPlayerID == 0){
						FillStream(barImg, icon, alpha);
					}else if(raceData.racer.player.localPlayerID == 1){
						FillStream(bar2Img, icon, alpha);
					}
				}

				if(!icon.wasKOLastFrame && raceData.racer.FinishedRace){
					icon.PlayKOAnimation();
				}
			}else{
				if(TrackManager.instance.GetRacerPos(raceData.racer) == 1){
					FillStream(barImg, icon, alpha);
				}
			}
		}
		UpdateIconFlip();
	}

	/// <summary>
	/// The colour is written only when it differs, so an unchanged bar colour is not reassigned
	/// every frame.
	/// </summary>
	void FillStream(Image bar, MinimapIcon icon, float alpha){
		bar.fillAmount = alpha;
		if(bar.color != icon.color){
			bar.color = icon.color;
		}
	}

	/// <summary>
	/// Moves the icon 30% of the remaining distance each frame, so the easing speed depends on
	/// frame rate; a NaN result leaves the icon where it is.
	/// </summary>
	void ShowIconAtAlphaOnLine(float alpha, RectTransform iconTr)
	{
		Vector3 barVector 		= Vector3.Lerp(iconTr.anchoredPosition, GetLinePosition(alpha),0.3f);
		if(float.IsNaN(barVector.x) || float.IsNaN(barVector.y) || float.IsNaN(barVector.z)){
			return;
		}
		iconTr.anchoredPosition	= barVector;
	}

	/// <summary>
	/// Compares neighbouring entries in list order. When the earlier one is ahead by at most
	/// iconAlphaDistanceForFlip, for example 0.50 against 0.49 with the default 0.02, the later
	/// icon takes the opposite orientation. Icons that drift apart keep their last orientation.
	/// </summary>
	void UpdateIconFlip(){
		if(flipIconsIfTooClose){
			raceDatas 						= TrackManager.instance.GetPosAlphaAllLaps();
			for (int i = 0; i < raceDatas.Count-1; i++) {
				RacerTrackData raceDataOfNext 	= raceDatas[i+1];
				RacerTrackData raceDataOfHim 	= raceDatas[i];

				float alphaOfNext				= GetAlphaFromData(raceDataOfNext);
				float alphaOfHim				= GetAlphaFromData(raceDataOfHim);
				if(alphaOfHim > alphaOfNext && alphaOfHim - alphaOfNext <= iconAlphaDistanceForFlip
					&& racerIcons.ContainsKey(raceDataOfNext.racer) && racerIcons.ContainsKey(raceDataOfHim.racer)){
					racerIcons[raceDataOfNext.racer].Rotate(!racerIcons[raceDataOfHim.racer].IsUpsideDown);
				}
			}
		}
	}

	/// <summary>
	/// The lineWithFokusOnPlayer style has no branch here and yields 0. In one-lap style, racers on
	/// lap 0 or below sit at 0. KO races use the player's health instead of track progress.
	/// </summary>
	float GetAlphaFromData(RacerTrackData data){
		float alpha = 0.0f;
		if(RaceManager.instance.raceSetupVO.gameMode != RaceSetupVO.GameMode.koRace){
			if(miniMapStyle == MiniMapStyles.lineWithAllLaps){
				alpha 				= data.posAlphaAllLaps;
			}else if(miniMapStyle == MiniMapStyles.lineWithOneLap){
				alpha 				= data.posAlphaNormalized;
				if(data.lap <= 0){
					alpha 			= 0;
				}
			}
		}else{
			alpha 				= (float) data.racer.player.Health;
		}
		return alpha;
	}

	/// <summary>
	/// Starts at the left edge of streamHolder, shifted right by the KO area width when it is
	/// shown. It then lerps across the bar border width. Example: holder 800, KO area 100, border
	/// 600 and alpha 0.5 give -400 + 100 = -300, then -300 + 300 = 0. With the KO area shown and
	/// alpha under 0.01, the icon is centred in the KO area instead.
	/// </summary>
	Vector3 GetLinePosition(float alpha){
		_pos = Vector3.zero;
		_pos.x				= -streamHolder.rect.width/2f;
		_pos.x				+= KOArea.activeSelf ? KOAreaTr.rect.width : 0;
		float posWidth 		= streamHolder.rect.width/2f;
		if(KOArea.activeSelf && alpha < 0.01f){
			_pos.x				-= KOAreaTr.rect.width/2f;
			return _pos;
		}
		_pos.x				= Mathf.Lerp(_pos.x, _pos.x + barBorderTr.rect.width ,alpha) ;

		return _pos;
	}

	void RacerKOAnim(RacerTrackData data){
		if(gameObject.activeSelf)
			StartCoroutine(FlickerKOAreaCo());
	}

	/// <summary>
	/// Resetting the count before the _flickering check lets a new KO extend a running flicker
	/// instead of starting a second one. Each blink swaps to a white background and black text,
	/// keeping their alpha, for 0.1 s. Five blinks last about one second.
	/// </summary>
	IEnumerator FlickerKOAreaCo(){
		_blinkCount = 5;
		if(_flickering)
			yield break;

		_flickering 	= true;

		Color koBgColor 		= koBgImg.color;
		Color koBgColorInv 		= new Color(1,1,1, koBgColor.a);
		Color koTxtColor 		= koTxt.color;
		Color koTxtColorInv 	= new Color(0,0,0, koTxtColor.a);

		while(_blinkCount > 0){
			koBgImg.color 		= koBgColorInv; 
			koTxt.color 		= koTxtColorInv;
			yield return new WaitForSeconds(0.1f);
			koBgImg.color 		= koBgColor; 
			koTxt.color 		= koTxtColor;
			yield return new WaitForSeconds(0.1f);

			_blinkCount--;
		}

		_flickering = false;
	}

	#endregion

	#region Button Methods

	/// <summary>
	/// Ignored while more than one finger touches the screen.
	/// </summary>
	public void Click_Pause(){
		if(Input.touchCount > 1){
			return;
		}
		IngameHUDHandler.EnablePauseScreen(true);
	}

	#endregion

	#region Resuming from Pause

	/// <summary>
	/// Hides the minimap on pause only; it is not shown again on resume.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus){
			ToggleAllMinimapObjects(false);
		}
	}


	#endregion

}
