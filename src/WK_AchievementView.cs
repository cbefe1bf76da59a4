/*
 * Shows an achievement reward popup in two steps. Setup lowers the music and starts a coroutine
 * that fades a white overlay in, fills in the texts and icon, reveals the closed item box and
 * fades the overlay out again. The first continue press opens the box into the content screen. The
 * second press hides everything, restores the music volume and hands control back to the alert
 * manager. The _blending flag, shared by the fade coroutine and Click_Continue, makes presses be
 * ignored until the content is filled in, and screenType tracks which step is showing.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class WK_AchievementView : WK_BasicHUDMenu
{
	/// <summary>
	/// Fade in speed for the whole dialog popup.
	/// </summary>
	[SerializeField]
	private float fadeInSpeed 	= 2f;
	
	/// <summary>
	/// Fade out speed for the whole dialog popup.
	/// </summary>
	[SerializeField]
	private float fadeOutSpeed 	= 2f;

	/// <summary>
	/// Volume multipllier of the background music during the achievment screen being displayed.
	/// </summary>
	[Range(0f, 1f)]
	[SerializeField]
	private float volumeSilenceMultiplier = 0.7f;
	
	[SerializeField]
	private GameObject textBody;

	[SerializeField]
	private GameObject textAchievement;

	[SerializeField]
	private GameObject textSubline;

	[SerializeField]
	private GameObject textTitle;

	[SerializeField]
	private Image imageBody;
	
	[SerializeField]
	private GameObject itemBox;

	[SerializeField]
	private GameObject boxShadow;

	[SerializeField]
	private GameObject boxOpenEffect;

	[SerializeField]
	private GameObject contentScreen;

	[SerializeField]
	private Image backgroundImageSmall;	
	
	[SerializeField]
	private Image backgroundImageLarge;

	[SerializeField]
	private Image whiteBackground;

	[SerializeField]
	private Color[] colors;

	[SerializeField]
	public GameObject btContinue;

	[SerializeField]
	private GameObject imageContentBackground;

	[SerializeField]
	private GameObject rays;

	/// <summary>
	/// The two steps of the popup. screenType starts at boxScreen, the enum's default value, so the
	/// first accepted continue press opens the box.
	/// </summary>
	private enum ScreenType
	{
		boxScreen,
		contentScreen,
	}
	
	private ScreenType screenType;

	/// <summary>
	/// Set from the start of blendIn until the content is filled in, and Click_Continue returns
	/// early while it is set. It is cleared before the fade-out begins, so presses during the
	/// fade-out are accepted.
	/// </summary>
	private bool _blending;

	/// <summary>
	/// Setup the specified title, body, achievement, subline and icon.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="body">Body.</param>
	/// <param name="achievement">Achievement.</param>
	/// <param name="subline">Subline.</param>
	/// <param name="icon">Icon.</param>
	/// <param name="makeIconBlack">This is a temporary fix for this specific menu. In the future we should use an other prefab for the achievement menu. </param>
	public void Setup(string title, string body, string achievement, string subline, Sprite icon, bool showInstant, bool makeIconBlack = false)
	{
		// Scales the music down by the multiplier, e.g. a profile volume of 1.0 becomes 0.7 with
		// the default value. The second continue press restores the unscaled profile volume.
		SoundManager.instance.ChangeMusicVolume(Profile.LoadedProfile.volumeMusic * volumeSilenceMultiplier);

		StartCoroutine(blendIn(title, body, achievement, subline, icon, makeIconBlack, showInstant));

		if(EventSystemController.IsGamepad)
		{
			StartCoroutine(highlightContinueButton());
		}
	}

	/// <summary>
	/// Blends the in.
	/// </summary>
	private IEnumerator blendIn(string title, string body, string achievement, string subline, Sprite icon, bool makeIconBlack, bool showInstant)
	{
		_blending = true;
		float time = 0;
		// Both colors keep the overlay's RGB and differ only in alpha, so the lerps below fade
		// transparency alone.
		Color startcolor = new Color( whiteBackground.color.r, whiteBackground.color.g, whiteBackground.color.b, 0);
		Color endcolor = new Color ( whiteBackground.color.r, whiteBackground.color.g, whiteBackground.color.b, 1);

		// Waits one frame before starting when a main menu manager exists.
		if(MainMenuManager.Instance != null)
		{
			yield return null;
		}
		
		SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.award);
		
		// Skips the fade-in: with alpha already at 1 the loop below doesn't run, but the fade-out
		// further down still does.
		if(showInstant)
		{
			whiteBackground.color = endcolor;	
		}

		while(whiteBackground.color.a < 1)
		{
			time += Time.deltaTime;
			// Color.Lerp clamps its factor, so with fadeInSpeed 2 the overlay reaches full alpha
			// after 0.5 seconds of accumulated frame time, and the loop ends.
			whiteBackground.color = Color.Lerp(startcolor, endcolor, time * fadeInSpeed);
			yield return null;
		}


		// Resets the timer so the fade-out starts from the opaque end color.
		time = 0;

		// The icon image is shown only together with achievement text.
		if(!string.IsNullOrEmpty(achievement))
		{
			textAchievement.SetActive(true);

			textAchievement.GetComponent<Text>().text = achievement;

			imageBody.gameObject.SetActive(true);

		}
		else
		{
			textAchievement.SetActive(false);

			imageBody.gameObject.SetActive(false);
		}


		if(!string.IsNullOrEmpty(subline))
		{
			textSubline.SetActive(true);
			
			textSubline.GetComponent<Text>().text = subline;
		}
		else
		{
			textSubline.SetActive(false);
		}


		// With no icon, the image keeps whatever sprite and color it had before.
		if(icon != null)
		{
			imageBody.sprite = icon;


			if(makeIconBlack)
			{
				// this is a temporary fix for the windsor sweeper skin
				imageBody.color = new Color(0,0,0,1);
			}
			else
			{
				imageBody.color = new Color(1,1,1,1);

			}
		}
		textBody.GetComponent<Text>().text = body;
		
		textTitle.GetComponent<Text>().text = title.ToUpper();
		
		backgroundImageSmall.gameObject.SetActive(true);
		
		backgroundImageLarge.gameObject.SetActive(true);
		
		itemBox.SetActive(true);
		
		_blending = false;

		rays.SetActive(true);

		while(whiteBackground.color.a > 0)
		{
			time += Time.deltaTime;
			whiteBackground.color = Color.Lerp(endcolor, startcolor, time * fadeOutSpeed);
			yield return null;
		}
	}

	/// <summary>
	/// Waits two frames before selecting the continue button for gamepad navigation.
	/// </summary>
	private IEnumerator highlightContinueButton()
	{
		yield return null;
		yield return null;

        EventSystemController.SelectButton(btContinue);
	}

	/// <summary>
	/// Click continue.
	/// </summary>
	/// <param name="alertManager">Alert manager.</param>
	public void Click_Continue(WK_AlertViewManager alertManager)
	{
		if(_blending)
		{
			return;
		}
		
		// First press: swaps the closed box for the content screen and plays the opening effect
		// and sounds. The achievement jingle is not restarted if it is still playing.
		if(this.screenType == ScreenType.boxScreen)
		{
			this.screenType = ScreenType.contentScreen;
			
			this.itemBox.SetActive(false);
			this.boxShadow.SetActive(false);
			this.contentScreen.SetActive(true);

			this.backgroundImageSmall.gameObject.SetActive(false);
			this.backgroundImageLarge.gameObject.SetActive(true);
			
			this.boxOpenEffect.gameObject.SetActive(true);
			
			SoundManager.instance.PlayHighScoreSound(Sounds.HighscoreSounds.numberEnd);

			if (!SoundManager.instance.IsMenuSoundPlaying(Sounds.MenuSounds.alertAchieved))
			{
				SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.alertAchieved);
			}

		}
		else{
			
			// Second press: resets to boxScreen so the next Setup starts at the box again, hides
			// the popup's parts, restores the music and lets the alert manager continue.
			this.screenType = ScreenType.boxScreen;
			
			this.itemBox.SetActive(false);
			this.boxOpenEffect.gameObject.SetActive(false);
			this.contentScreen.SetActive(false);
			this.backgroundImageSmall.gameObject.SetActive(false);
			this.backgroundImageLarge.gameObject.SetActive(false);
			
			this.rays.SetActive(false);
			SoundManager.instance.ChangeMusicVolume(Profile.LoadedProfile.volumeMusic);
			alertManager.Click_Continue(this);
			
		}
	}


	
	void Update()
	{
		// A cancel press acts like clicking the continue button, running whatever handlers that
		// button has.
		if (!EventSystemController.Instance.MenuActions.Cancel.WasPressed)
		{
			return;
		}

		btContinue.GetComponent<Button>().onClick.Invoke();
	}
}
