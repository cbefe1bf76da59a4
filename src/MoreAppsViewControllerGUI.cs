/*
 * Builds a slide-in "more apps" panel and animates its show and hide. Start downloads two JSON
 * lists one after the other and filters each with filterResponse. For every remaining entry it
 * downloads an image, instantiates a prefab under the matching container, and fills in the
 * prefab's text, image and link children; icons are built first, then feature banners. TouchExit
 * chooses between StartShow and StartHide, which set up a fade of the dark background. Update runs
 * that fade and then slides the view by easing its pivot y. Update and the start methods share
 * step, fading and move, so TouchExit ignores a touch while either flag is set.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Ralrenix;

public class MoreAppsViewControllerGUI : MonoBehaviour
{
	/// <summary>
	/// When true, Update slides the view. StartHide sets it directly, and Update sets it when a
	/// show fade finishes.
	/// </summary>
	[SerializeField]
	private bool move;

	[SerializeField]
	private UnityEngine.GameObject thumbPrefab;

    [SerializeField]
    private UnityEngine.GameObject thumbCoverflowPrefab;

    [SerializeField]
	private UnityEngine.GameObject view;

    [SerializeField]
    private UnityEngine.GameObject appsPreviewsContainer, appsCoverflowContainer;

    [SerializeField]
    private UnityEngine.GameObject darkBackgroundPrefab;


    //moving variables
    private float initialPosition;
	/// <summary>
	/// initialPosition (1.0) is the pivot y while the panel is hidden, and finalPosition is the
	/// pivot y while it is shown.
	/// </summary>
	private float finalPosition;
	private float movingDistance;
	/// <summary>
	/// These are the endpoints of the next slide. Update swaps them after each finished slide, so
	/// slides alternate between showing and hiding.
	/// </summary>
	private float endPosition;
	private float startPosition;
	
	//hide/show variables
	private RectTransform viewRectTransform;
	[SerializeField]
	private float hideSpeed = 3.5f;
	[SerializeField]
	private float showSpeed = 4.0f;
	private Image darkBackgroundSprite;
	/// <summary>
	/// Progress from 0 to 1, shared by the fade and the slide. It is reset to 0 by TouchExit and at
	/// the end of each phase.
	/// </summary>
	private float step = 0.0f;
	private bool fading = false;
	private Color startColor;
	private Color targetColor;
	/// <summary>
	/// Set as soon as a show starts, and cleared only when a hide fade has finished.
	/// </summary>
	public bool isViewVisible = false;

	const string HIDE_DARK = "hide";
	const string SHOW_DARK = "show";

	/// <summary>
	/// Pivot y of the view when it is fully shown.
	/// </summary>
	private const float LAYER_MOVING_POSITION = -2.76f;

    //previews
    private const float PREVIEW_SCALE = 1.0f;
	private const float PREVIEW_WIDTH = 120.0f;

	//coverflow
    private const float COVERFLOW_SCALE = 1.0f;
    private const float COVERFLOW_WIDTH = 320.0f;

    /// <summary>
    /// Container width is START_POSITION_X + n*width + (n-1)*OFFSET_X, so three coverflow items
    /// need 20 + 960 + 80 = 1060.
    /// </summary>
    private const float START_POSITION_X = 20.0f;
    private const float OFFSET_X = 40.0f;

    public const string ICONS_LIST = "ICONS_LIST";
    public const string FEATURES_LIST = "FEATURES_LIST";
    private const string MORE_APPS_ICONS_LIST_LINK = "https://wk-moreapps.ralrenix.de/content/wk_native_applist.json";
    private const string MORE_APPS_FEATURES_LIST_LINK = "https://wk-moreapps.ralrenix.de/content/wk_native_featurelist.json";

	/// <summary>
	/// Awake runs before Start, so the background and the view's RectTransform exist before any
	/// toggle or Update uses them.
	/// </summary>
	void Awake ()
    {
		CreateDarkBackground();
		viewRectTransform = view.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Starts the background fully transparent and lets touches pass through it. If there is no
	/// prefab, the sprite stays null and Update does nothing.
	/// </summary>
	private void CreateDarkBackground()
    {
		if (darkBackgroundPrefab != null)
        {
			darkBackgroundSprite = darkBackgroundPrefab.GetComponent<Image>();
			darkBackgroundSprite.color = CommonUtils.BLACK_COLOR_INVISIBLE;
			darkBackgroundSprite.raycastTarget = false;
		}
	}

	/// <summary>
	/// Each yield waits for one download, so thumbnails appear one at a time. The feature list is
	/// requested only after the icon list is fully built, and it is fetched even when the icon list
	/// request failed.
	/// </summary>
	IEnumerator Start()
	{
        // The first slide goes from the hidden pivot (1.0) to the shown pivot, which is a show.
        startPosition = initialPosition = 1.0f;
        endPosition = finalPosition = LAYER_MOVING_POSITION;

        WWW response = new WWW (MORE_APPS_ICONS_LIST_LINK);
		yield return response;
        if (!CommonUtils.receivedResponseError (response)) 
		{
			if (thumbPrefab != null)
            {
                // filterResponse removes entries in place, so Count and indices below refer only
                // to the entries that remain.
                JSONNode APP = this.filterResponse(response.text);
                int counter = 0;
                RectTransform rtAppsPreviewsContainer = appsPreviewsContainer.GetComponent<RectTransform>();
                // Widens the scroll container to fit every preview. For example, four entries give
                // 20 + 4*120 + 3*40 = 620.
                rtAppsPreviewsContainer.sizeDelta = new Vector2(START_POSITION_X + (APP.Count * PREVIEW_WIDTH + (APP.Count - 1) * OFFSET_X), rtAppsPreviewsContainer.rect.height);

                if (CommonUtils.is35inchDisplay())
                    rtAppsPreviewsContainer.localPosition = new Vector2(rtAppsPreviewsContainer.localPosition.x, 83f);

                for (int i = 0; i < APP.Count; i++)
                {
                    // On Android the "_playstore" variant of the jpg is requested first, and the
                    // plain name is retried only if that request reports an error. Other platforms
                    // make a single request.
                    string appIconURL = "https://wk-moreapps.ralrenix.de/" + APP[i]["image"].Value;
                    if (CommonUtils.isAndroid())
                        appIconURL = appIconURL.Replace(".jpg", "_playstore.jpg");

                    WWW wwwImage = new WWW(appIconURL);
                    yield return wwwImage;

                    if (CommonUtils.receivedResponseError(wwwImage))
                    {
                        if (CommonUtils.isAndroid())
                        {
                            wwwImage = new WWW(appIconURL.Replace("_playstore.jpg", ".jpg"));
                            yield return wwwImage;
                        }
                    }

                    // The sprite covers the whole downloaded texture, with its pivot at the
                    // centre.
                    Sprite thumbImage = Sprite.Create(wwwImage.texture, new Rect(0, 0, wwwImage.texture.width, wwwImage.texture.height), new Vector2(0.5f, 0.5f));
                    Text app_name_text = null, app_type_text = null;
                    Image _ai = null;

                    GameObject temp = Instantiate(thumbPrefab, new Vector3(30, 30, 0), Quaternion.identity) as GameObject;
                    temp.name = "app_preview_" + i;
                    temp.transform.SetParent(appsPreviewsContainer.transform);
                    RectTransform tempRect = temp.GetComponent<RectTransform>();
                    tempRect.localScale = new Vector3(PREVIEW_SCALE, PREVIEW_SCALE, 1);
                    // x = 20 + counter*(120 + 40), so the previews sit at 20, 180, 340 and so on.
                    tempRect.localPosition = new Vector2(20f + counter * 120f + counter * OFFSET_X, 0);

                    // Children are matched by exact name. A prefab child that matches none of
                    // these names is left untouched.
                    foreach (Transform child in temp.transform)
                    {
                        if (child.name.Equals("app_name_text"))
                        {
                            app_name_text = child.GetComponent<Text>();
                            // Title and genre come from the "info" block under the key returned by
                            // findCorrectDescriptionLanguage.
                            app_name_text.text = APP[i]["info"][this.findCorrectDescriptionLanguage()]["title"].Value;
                        }
                        else if (child.name.Equals("app_type_text"))
                        {
                            app_type_text = child.GetComponent<Text>();
                            app_type_text.text = APP[i]["info"][this.findCorrectDescriptionLanguage()]["genre"].Value;
                        }
                        else if (child.name.Equals("icon_mask"))
                        {
                            _ai = child.transform.FindChild("app_icon").GetComponent<Image>();
                            _ai.sprite = thumbImage;
                        }
                        else if (child.name.Equals("link"))
                        {
                            MoreAppsLink _mal = child.GetComponent<MoreAppsLink>();
                            // The store id key depends on the platform. The list constant tells
                            // the link which list the entry came from.
                            _mal.setStoreLink(APP[i][CommonUtils.isAndroid() ? "playstore" : "appid"].Value, APP[i]["info"][this.findCorrectDescriptionLanguage()]["title"].Value, MoreAppsViewControllerGUI.ICONS_LIST);
                        }
                    }
                    ++counter;
                }
			}
		}
        WWW responseCoverflow = new WWW(MORE_APPS_FEATURES_LIST_LINK);
        yield return responseCoverflow;
        if (!CommonUtils.receivedResponseError(responseCoverflow))
        {
            if (thumbCoverflowPrefab != null)
            {
                JSONNode COVERFLOW = this.filterResponse(responseCoverflow.text);
                int counter = 0;
                RectTransform rtAppsCoverflowContainer = appsCoverflowContainer.GetComponent<RectTransform>();
                // Same width rule with 320-wide items, so three entries need 20 + 3*320 + 2*40 =
                // 1060.
                rtAppsCoverflowContainer.sizeDelta = new Vector2(START_POSITION_X + (COVERFLOW.Count * COVERFLOW_WIDTH + (COVERFLOW.Count - 1) * OFFSET_X), rtAppsCoverflowContainer.rect.height);

                if (CommonUtils.is35inchDisplay())
                    rtAppsCoverflowContainer.localPosition = new Vector2(rtAppsCoverflowContainer.localPosition.x, 100.5f);

                for (int i = 0; i < COVERFLOW.Count; i++)
                {
                    GameObject temp = Instantiate(thumbCoverflowPrefab, new Vector3(30, 30, 0), Quaternion.identity) as GameObject;
                    temp.name = "app_coverflow_" + i;
                    temp.transform.SetParent(appsCoverflowContainer.transform);
                    RectTransform tempRect = temp.GetComponent<RectTransform>();
                    tempRect.localScale = new Vector3(COVERFLOW_SCALE, COVERFLOW_SCALE, 1);
                    // x = 20 + counter*360, so the banners sit at 20, 380, 740 and so on.
                    tempRect.localPosition = new Vector2(START_POSITION_X + counter * COVERFLOW_WIDTH + counter * OFFSET_X, 0);

                    // Uses the localized image when it is non-empty, and otherwise falls back to
                    // the entry's top-level "image".
                    string appIconURL = "https://wk-moreapps.ralrenix.de/" + COVERFLOW[i]["info"][this.findCorrectDescriptionLanguage()]["image"].Value;
                    if (COVERFLOW[i]["info"][this.findCorrectDescriptionLanguage()]["image"].Value.Equals(string.Empty))
                        appIconURL = "https://wk-moreapps.ralrenix.de/" + COVERFLOW[i]["image"].Value;

                    if (CommonUtils.isAndroid())
                        appIconURL = appIconURL.Replace(".jpg", "_playstore.jpg");

                    WWW wwwImage = new WWW(appIconURL);
                    yield return wwwImage;

                    if (CommonUtils.receivedResponseError(wwwImage))
                    {
                        if (CommonUtils.isAndroid())
                        {
                            wwwImage = new WWW(appIconURL.Replace("_playstore.jpg", ".jpg"));
                            yield return wwwImage;
                        }
                    }

                    Sprite thumbImage = Sprite.Create(wwwImage.texture, new Rect(0, 0, wwwImage.texture.width, wwwImage.texture.height), new Vector2(0.5f, 0.5f));
                    Image _ai = null, playImg = null;

                    foreach (Transform child in temp.transform)
                    {
                        if (child.name.Equals("coverflow_mask"))
                        {
                            _ai = child.transform.FindChild("coverflow_image").GetComponent<Image>();
                            _ai.sprite = thumbImage;

                            // The play overlay is turned white only for entries with a non-empty
                            // video value. Otherwise playImg stays null.
                            if (!COVERFLOW[i]["video"].Value.Equals(string.Empty))
                            {
                                playImg = child.transform.FindChild("coverflow_image_play").GetComponent<Image>();
                                playImg.color = CommonUtils.WHITE_COLOR;
                            }
                        }
                        else if (child.name.Equals("link"))
                        {
                            // setPlayImg receives the overlay only if coverflow_mask came before
                            // link in child order. Otherwise playImg is still null at this point.
                            MoreAppsLink _mal = child.GetComponent<MoreAppsLink>();
                            _mal.setStoreLink(COVERFLOW[i][CommonUtils.isAndroid() ? "playstore" : "appid"].Value, COVERFLOW[i]["info"][this.findCorrectDescriptionLanguage()]["title"].Value, MoreAppsViewControllerGUI.FEATURES_LIST);
                            _mal.setVideoLink(COVERFLOW[i]["video"].Value);
                            _mal.setPlayImg(playImg);
                        }
                    }
                    ++counter;
                }
            }
        }
    }

	/// <summary>
	/// Runs a fade first and then, if move is set, a slide. In both directions the fade completes
	/// before the slide begins.
	/// </summary>
	void Update()
	{
		if(darkBackgroundSprite == null)
		{
			return;
		}
		// step advances every frame, even while idle. Each phase still starts from 0 because
		// TouchExit and the end of each phase reset it. The fade uses hideSpeed in both
		// directions.
		step += Time.deltaTime * hideSpeed;

		if(fading == true)
		{
			// With hideSpeed 3.5 the fade takes about 1/3.5 ≈ 0.29 s. SmoothStep eases it at both
			// ends.
			darkBackgroundSprite.color = Color.Lerp(startColor, targetColor, 
			                                        Mathf.SmoothStep(0.0f, 1.0f, step));
			
			// Returning here keeps the slide from starting until the fade has finished.
			if(step < 1.0f)
			{
				return;
			}
			fading = false;
			step = 0.0f;
			// The final color tells which fade ended. Half-black means a show, so the slide begins
			// now; transparent means a hide has finished.
			if(darkBackgroundSprite.color == CommonUtils.BLACK_COLOR_HALF_INVISIBLE)
			{
				move = true;	
			}
			else
			{
				isViewVisible = false;
			}
		}
		
		if(move == false)
		{
			return;
		}

        // Moving the pivot between 1.0 and -2.76 shifts the view, and SmoothStep eases the motion.
        viewRectTransform.pivot = new Vector2(0f, Mathf.SmoothStep(startPosition, endPosition, step));

		if(step >= 1.0f)
		{
			// Swaps the slide direction. After a show (start 1, end -2.76), end becomes 1 and
			// start becomes -2.76.
			endPosition = endPosition == finalPosition ? initialPosition : finalPosition;
			startPosition  =  endPosition == finalPosition ? initialPosition : finalPosition;
			step = 0.0f;
			move = false;
		}
	}

	/// <summary>
	/// Ignored while a fade or slide is running. With no network connection it only shows an alert.
	/// </summary>
	public void TouchExit()
	{
		if(fading == true || move)
		{
			return;
		}

        if (!CommonUtils.isInternetConnectionAvailable())
    		{
    			WK_AlertViewManager.Instance.AlertNoNetworkConnection(null);
            
    			return;
    		}

    		step = 0.0f;

        // A pivot exactly at initialPosition means the panel is hidden, so it is shown. Any other
        // pivot value hides it.
        if ((view.transform as RectTransform).pivot.y == initialPosition)
            this.StartShow();
        else
            this.StartHide();
    }

	/// <summary>
	/// Starts only the fade-in; Update sets move once the fade ends. The background blocks touches
	/// while the panel is shown.
	/// </summary>
	private void StartShow()
    {
        if (EventSystemController.IsGamepad)
        {
            EventSystemController.DeselectButton();
        }

        if(darkBackgroundSprite != null)
      	{
        		darkBackgroundSprite.raycastTarget = true;
        	}
        fading = true;
        startColor = CommonUtils.BLACK_COLOR_INVISIBLE;
        targetColor = CommonUtils.BLACK_COLOR_HALF_INVISIBLE;
        isViewVisible = true;
	}

	/// <summary>
	/// Flags both the fade and the slide at once. isViewVisible is cleared by Update when the fade
	/// ends.
	/// </summary>
	private void StartHide()
    {
        if(EventSystemController.IsGamepad)
        {
            MainMenuManager.Instance.SelectButtonOfTheScreen();
        }
        
        if(darkBackgroundSprite != null)
       	{
            darkBackgroundSprite.raycastTarget = false;
        }
		fading = true;
		move = true;
		startColor = CommonUtils.BLACK_COLOR_HALF_INVISIBLE;
		targetColor = CommonUtils.BLACK_COLOR_INVISIBLE;
	}

    /// <summary>
    /// Makes three passes that remove entries in place. Each pass walks backwards, so Remove(i)
    /// never shifts an index that has not been visited yet. On Android every pass reads the
    /// "playstore" key. The passes drop, in order: entries with an empty store id or one excluded
    /// id, entries with an empty platform, and entries whose app scheme makes filterInstalledApps
    /// return true.
    /// </summary>
    private JSONNode filterResponse (string response)
	{
		JSONNode JSON = SimpleJSON.JSON.Parse (response);

        for (int i = JSON.Count - 1; i >= 0; i--)
		{
            string platform = JSON[i][CommonUtils.isAndroid() ? "playstore" : "appid"].Value;
            if (string.IsNullOrEmpty(platform))
                JSON.Remove(i);
            else if (platform.Equals("de.ralrenix.kinkofkarts"))
                JSON.Remove(i);
        }

		for (int i = JSON.Count - 1; i >= 0; i--)
		{
            string platform = JSON[i][CommonUtils.isAndroid() ? "playstore" : "platform"].Value;
            if (string.IsNullOrEmpty(platform))
                JSON.Remove(i);
            else if (!findProperPlatform(platform))
                JSON.Remove(i);
		}

        for (int i = JSON.Count - 1; i >= 0; i--)
        {
            string platform = JSON[i][CommonUtils.isAndroid() ? "playstore" : "appscheme"].Value;
            if (string.IsNullOrEmpty(platform))
                JSON.Remove(i);
            else if (CommonUtils.filterInstalledApps(platform))
                JSON.Remove(i);
        }

        return JSON;
	}

	/// <summary>
	/// Returns true for any non-empty string.
	/// </summary>
	private bool findProperPlatform (string _platform)
	{
        if (!string.IsNullOrEmpty(_platform))
            return true;
		return false;
	}

	/// <summary>
	/// Returns "de" for a German device language and "en" for every other language.
	/// </summary>
	private string findCorrectDescriptionLanguage()
	{
        if (CommonUtils.getLanguageCode().Equals("de"))
            return "de";

        return "en";
	}

    /// <summary>
    /// Runs block after _delay seconds through a coroutine owned by this component.
    /// </summary>
    void delayActionFor(Action block, float _delay)
    {
        StartCoroutine(delayFor(block, _delay));
    }
    
    IEnumerator delayFor(Action block, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        block.Invoke();
    }
}
