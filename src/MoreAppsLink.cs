/*
 * Sends a tap on a more-apps entry either to its store page or to its preview video. The set
 * methods fill the fields before openLink runs. openLink locks horizontal scrolling on both
 * more-apps scroll views, then either shows a parental gate that opens the store link or plays the
 * video, and every path unlocks scrolling again. The touched flag sends later taps on a features
 * entry to the gate.
 */
using UnityEngine;
using Ralrenix;
using UnityEngine.UI;
using System;

public class MoreAppsLink : MonoBehaviour
{

	string storeLink;
	string videoLink;
	string moreAppsType;
	bool touched;
	Image playImg;

	public void setStoreLink(string _appId, string _appName, string _moreAppsType)
	{
		moreAppsType = _moreAppsType;
		// Swaps the country-code placeholder for the language code and the app-id placeholder for
		// _appId.
		storeLink = CommonUtils.APP_STORE_LINK.Replace (CommonUtils.COUNTRY_CODE, CommonUtils.getLanguageCode ()).Replace (CommonUtils.APP_ID, _appId);
	}

	public void setVideoLink(string _videoURL)
	{
		if (!_videoURL.Equals(string.Empty))
		{
			videoLink = _videoURL;
		}
		else
		{
			videoLink = string.Empty;
		}
	}

	public void setPlayImg(Image _playImg)
	{
		playImg = _playImg;
	}


	public void openLink()
	{
		if(storeLink != string.Empty)
		{
			ScrollRect scrollViewRectIcons = GameObject.Find("MoreAppsPreviewsScrollRect").GetComponent<ScrollRect>();
			scrollViewRectIcons.horizontal = false;

			ScrollRect scrollViewRectFeatures = GameObject.Find("MoreAppsCoverflowScrollRect").GetComponent<ScrollRect>();
			scrollViewRectFeatures.horizontal = false;

			if(CommonUtils.isInternetConnectionAvailable())
			{

				// Icons always use the gate; features use it when no video is set or after a first
				// tap.
				if(moreAppsType.Equals("ICONS_LIST") || (moreAppsType.Equals("FEATURES_LIST") && (videoLink.Equals(string.Empty) || touched)))
				{
					WKParentalGate.Show("MoreAppsCanvas", () => {
						scrollViewRectIcons.horizontal = true;
						scrollViewRectFeatures.horizontal = true;
						Application.OpenURL(storeLink);  
					}, () => {
						scrollViewRectIcons.horizontal = true;
						scrollViewRectFeatures.horizontal = true; 
					});

					if(WKParentalGate.Instance != null && WKParentalGate.Instance.isVisible)
					{
						EventSystemController.SelectButton(WKParentalGate.Instance.getButton1().gameObject);
					}
				}
				else if(moreAppsType.Equals("FEATURES_LIST") && !videoLink.Equals(string.Empty))
				{
					Ralrenix.CommonUtils.playVideoFromURL("https://moreapps.example/" + videoLink);

					if(playImg != null)
					{
						playImg.color = CommonUtils.WHITE_COLOR_INVISIBLE;
					}

					scrollViewRectIcons.horizontal = true;
					scrollViewRectFeatures.horizontal = true;
				}

				// Set on both paths, so a features entry plays its video once and then opens the
				// gate.
				touched = true;
			}
			else
			{
				// Offline, scrolling unlocks at once and nothing opens.
				scrollViewRectIcons.horizontal = true;
				scrollViewRectFeatures.horizontal = true;
			}
		}
	}
}
