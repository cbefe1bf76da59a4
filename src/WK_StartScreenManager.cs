/*
 * Runs the game's title screen: on Start it hides the foreground GUI, seats up to six distinct
 * random racers on the karts under the parent objects and starts three coroutines for the intro,
 * the music and the logo and start-button tweens. Every frame it spins the kart wheels, and in
 * LateUpdate it jitters each parent's first child sideways with Perlin noise. StopAnimation,
 * called from outside or after the optional timer, runs once: it plays the freeze-frame sound,
 * boosts all racers, slows the camera spin and parallax background, then fades out the music and
 * loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;


public class WK_StartScreenManager : MonoBehaviour{

	[SerializeField] GameObject[] parentGOs;
	[SerializeField] List<Animator> extraAnimators;
	[SerializeField] Animator clairEntering;

	[SerializeField] AudioClip freezeFrameSound;
	[SerializeField] GameObject startButton;
	[SerializeField] UnityEngine.UI.Image logoImage;
	/// <summary>
	/// Static, so it is shared by all instances and set through ToggleProgress rather than per
	/// screen.
	/// </summary>
	private static bool inputEnabled = false;
	/// <summary>
	/// Guards StopAnimation so the freeze frame and scene load start only once, even if both the
	/// timer and an outside caller trigger it.
	/// </summary>
	private bool animStoped = false;

	//getting all racerAnimationManagers
	private List<RacerSoundManager> soundManagers = new List<RacerSoundManager>();
	private List<RacerAnimationManager> allAnimators = new List<RacerAnimationManager>();
	private List<RacerAnimationManager_Kart> allKartAnimators = new List<RacerAnimationManager_Kart>();
	private List<Transform> allWheels = new List<Transform>();

	[SerializeField] RotatorScript camRotator;
	[SerializeField] RotatorScript racerRotator;

	[SerializeField] string triggerNameForParentGOs = "StartScreenAnimation";

	[Range(0f, 1f)]
	[SerializeField] float noiseExtend = 1f;
	[SerializeField] float noiseOffset = 10f;

	/// <summary>
	/// A value of zero or below skips the automatic stop, leaving StopAnimation to an outside
	/// caller.
	/// </summary>
	[SerializeField] float secondsUntilFreezeframe = -1f;
	[SerializeField] bool playOnAwake = true;

	private List<RacerTypes> racerTypes = new List<RacerTypes>();
	private void Start() {
		foreach (GUIElementAnimator guiA in GameObject.Find("Foreground_Canvas").GetComponentsInChildren<GUIElementAnimator>()) {
			guiA.InstantHide();
		}
		if (RaceManager.instance == null) {
			Debug.LogError("RaceManager is null but should not be null");
		}
		if (playOnAwake) {
			PlayStartAnimation();
		}
		if (LoadingScreen.instance != null) {
			LoadingScreen.instance.Deactivate();
		}
	}

	private void OnEnable() {
		// With no EventSystem there is nothing to select, so both handlers return early; OnDisable
		// unsubscribes to match the subscription made here.
		if (UnityEngine.EventSystems.EventSystem.current == null) { return; }
		SetHomeButton();
		if (EventSystemController.Instance != null) {
			// Re-selects the start button whenever input switches to a gamepad, so a focused
			// button is always there for navigation.
			EventSystemController.Instance.OnSwitchToGamepad += SetHomeButton;
		}
	}
	private void OnDisable() {
		if (UnityEngine.EventSystems.EventSystem.current == null) { return; }
		if (EventSystemController.Instance != null) {
			EventSystemController.Instance.OnSwitchToGamepad -= SetHomeButton;
		}
	}
	private void SetHomeButton() {
		EventSystemController.SelectButton(startButton);
	}

	public static void ToggleProgress(bool enable){
		Debug.Log("inputEnable is "+ enable);
		inputEnabled = enable;
	}

	private void Update(){
		//rotate all wheels in the scene
		foreach (RacerAnimationManager_Kart raceAni in allKartAnimators) {
			raceAni.rotateWheels(100f);
		}

		// The menu Cancel action quits the application straight from the title screen.
		if (EventSystemController.Instance != null && EventSystemController.Instance.MenuActions.Cancel.WasPressed) {
			Application.Quit();
		}

		if(!inputEnabled){return;}
	}

	private void LateUpdate() {
		ShiftPositionsLateUpdate();
	}

	private void ShiftPositionsLateUpdate() {
		int index = 0;
		foreach (GameObject go in parentGOs) {
			// PerlinNoise returns about 0 to 1, so x stays between 0 and noiseExtend. The index
			// times noiseOffset shifts each parent to another part of the noise: with offset 10,
			// parent 2 at time 3 samples y = 23, so the karts do not move in step.
			go.transform.GetChild(0).localPosition = new Vector3(Mathf.PerlinNoise(0, Time.time + index * noiseOffset) * noiseExtend, 0, 0);
			index++;
		}
	}

	private IEnumerator WaitUntilFreezeFrameCo() {
		yield return StartCoroutine(AnimationSequence());
		// After the intro sequence, a positive delay such as 3 waits three seconds and then stops
		// the animation automatically.
		if(secondsUntilFreezeframe > 0f){
			yield return new WaitForSeconds(secondsUntilFreezeframe);
			Debug.Log("STOPPED FROM WITHIN WAITUNTILFREEZEFRAME");
			StopAnimation();
		}
	}


	public void PlayStartAnimation(System.Action frameFreezedCallback = null) {
		RacerVisualSetup setup = new RacerVisualSetup() {
			kartType = KartTypes.baseKart
		};
		// SetupRacer removes each type it picks, so every active parent gets a different racer,
		// and at most six active parents can be served from this list.
		racerTypes.Add(RacerTypes.boy);
		racerTypes.Add(RacerTypes.girl);
		racerTypes.Add(RacerTypes.migo);
		racerTypes.Add(RacerTypes.robot);
		racerTypes.Add(RacerTypes.princess);
		racerTypes.Add(RacerTypes.panda);
		//get the parent racers seated with a randomly selected racer
        foreach (GameObject parentGO in parentGOs) {
			if (parentGO.activeSelf) {
                SetupRacer(parentGO, setup);
			}
        }
		foreach (Animator animator in extraAnimators) {
			animator.SetTrigger(triggerNameForParentGOs);
		}

		StartCoroutine(WaitUntilFreezeFrameCo());

		StartCoroutine(StartMusicCo());

		StartCoroutine(StartButtonAnimationCo());
	}

	private IEnumerator StartMusicCo() {
		// Retries once per frame until the SoundManager accepts the music change.
		while (SoundManager.instance.ChangeMusic(Sounds.Music.startScene) == false) {
			yield return null;
		}
	}

	private IEnumerator StartButtonAnimationCo(){
		RectTransform tr = logoImage.GetComponent<RectTransform>();
		Vector3 logoTargetPos = logoImage.transform.position;

		// Puts the logo just past the right screen edge so it can slide back to its saved
		// position.
		logoImage.transform.position = new Vector3(Screen.width + tr.rect.width, logoTargetPos.y, logoTargetPos.z);

		Image startBtImg = startButton.GetComponent<Image>();
		// Zero-duration tweens make the button invisible and zero-sized at once, before the first
		// visible frame of the intro.
		startBtImg.DOFade(0, 0);
		startBtImg.transform.DOScale(new Vector3(0,0), 0);
		
		yield return new WaitForSeconds(0.5f);

		// After the half-second wait the logo slides in over 0.4 seconds, overshooting by
		// amplitude 1.25 before settling.
		Tween _tweenL = logoImage.transform.DOMoveX(logoTargetPos.x , 0.4f).SetEase(Ease.OutBack);
		_tweenL.easeOvershootOrAmplitude = 1.25f;

		startBtImg.DOFade(1, 0.3f).SetEase(Ease.OutQuad);
		Tween _tweenF = startBtImg.transform.DOScale(new Vector3(1,1), 0.3f).SetEase(Ease.InOutCirc).SetDelay(0.35f);

		// The endless pulse starts at 0.65 seconds, once the 0.35 second delay and the 0.3 second
		// scale-in have run, and each loop lasts 0.525 seconds.
		startButton.transform.DOPunchScale(new Vector3(0.15f, 0.15f), 0.35f * 1.5f, 1, 0.3f).SetDelay(0.35f + 0.3f).SetLoops(-1, LoopType.Restart);
	}

	// Creates a random racer and positions it on the main start kart
	private void SetupRacer(GameObject parentGO, RacerVisualSetup setup) {
		int index = Random.Range(0, racerTypes.Count);
		setup.racerType = racerTypes[index];
		racerTypes.RemoveAt(index);

		Transform racer = RacerFactory.instance.GetNewRacerVisuals(setup).transform;

		// The racer is placed under the parent's child named Anchor with a zeroed local position
		// and rotation, so it sits exactly on that anchor.
		racer.parent = parentGO.transform.FindChild("Anchor");
		racer.localPosition = Vector3.zero;
		racer.localRotation = Quaternion.identity;

		//collecting the kart wheels

		Transform[] wheels = racer.GetComponent<RacerAnimationManager_Kart>().wheelTransforms;
		for (int z = 0; z < wheels.Length; z++) {
			allWheels.Add(wheels[z].GetChild(0));
		}
		RacerAnimationManager raceAni = racer.GetComponent<RacerAnimationManager>();
		raceAni.Init();
		raceAni.menuStartScreen();
		raceAni.UpdateAnimations(500f, 0f, false, 0f);
		((RacerAnimationManager_Kart)raceAni).stopBrakeEffects();
		allAnimators.Add(raceAni);
		allKartAnimators.Add((RacerAnimationManager_Kart)raceAni);

		// The driver's own animator, found under the kart's seatCenter, is set up the same way and
		// also added to allAnimators, so FreezeFrameCo boosts both kart and driver.
		raceAni = ((RacerAnimationManager_Kart)raceAni).seatCenter.GetComponentInChildren<RacerAnimationManager>();
		raceAni.Init();
		raceAni.menuStartScreen();
		raceAni.UpdateAnimations(500f, 0f, false, 0f);
		allAnimators.Add(raceAni);

		//playing engine sound
		RacerSoundManager racerSoundManager = racer.GetComponent<RacerSoundManager>();
		racerSoundManager.PlayEngineSound(1f, 1f, 0f);
		soundManagers.Add(racerSoundManager);

		// The engine sound is started and then every AudioSource on the racer is disabled.
		AudioSource[] audios = racer.GetComponentsInChildren<AudioSource>();
		foreach (AudioSource audio in audios) {
			audio.enabled = false;
		}

		AudioSource[] audios2 = racer.GetComponents<AudioSource>();
		foreach (AudioSource audio in audios2) {
			audio.enabled = false;
		}
	}


	public void StopAnimation() {
		if(animStoped){return;}
		animStoped = true;
		// Completes the looping punch tween, so the button ends up at its final scale before the
		// new punch starts.
		startButton.transform.DOKill(true);

		StartCoroutine(AnimateLogoCo());
		if (freezeFrameSound != null) {
			GetComponent<AudioSource>().PlayOneShot(freezeFrameSound);
		}
		StartCoroutine(FreezeFrameCo());
	}

	private IEnumerator AnimateLogoCo(){
		float t = 0f;
		float dur = 0.25f;

		SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.start);

		Transform playButton = startButton.transform;
		playButton.DOPunchScale(new Vector3(0.6f, 0.6f), 0.6f, 1, 0.3f);
		CanvasGroup cg = playButton.GetComponent<CanvasGroup>();
		yield break;
	}

	private IEnumerator FreezeFrameCo() {
		foreach (RacerAnimationManager anim in allAnimators) {
			anim.startBoost();
		}

		float t = 0f;
		float dur = 1f;
		float startSpeed = camRotator.angularVelocity;
		float startRacerSpeed = racerRotator.angularVelocity;

		GameObject bgCanvasObj = GameObject.Find("Background_Canvas");
		if (bgCanvasObj == null) {
			bgCanvasObj = GameObject.Find("Background_Canvas (1)");
		}
		if (bgCanvasObj != null) {
			ParallaxScrolling[] bgs = bgCanvasObj.GetComponentsInChildren<ParallaxScrolling>();
			foreach (ParallaxScrolling bg in bgs) {
				bg.SlowDown(dur);
			}
		}


		// Over one second, t/dur goes from 0 to 1: the camera spin eases to zero while the racer
		// spin rises to three times its start speed.
		while (t < dur) {
			yield return null;
			t += Time.deltaTime;
			camRotator.UpdateAngularVelocity(Mathf.Lerp(startSpeed, 0f, t/dur));
			racerRotator.UpdateAngularVelocity(Mathf.Lerp(startRacerSpeed, startRacerSpeed * 3f, t / dur));
		}

		SoundManager.instance.FadeOutMusic(0.45f);
		// The scene load is started here. After 0.8 seconds the racer spin is set to zero.
		AutoFade.LoadScenePredefinedColorFade("MainMenu", 0.5f, 1.5f, AutoFade.LoadingScreenType.StandardLoadingScreen);
		yield return new WaitForSeconds(0.8f);
		racerRotator.UpdateAngularVelocity(0f);
	}

	private void StopAllRaceSounds() {
		foreach (RacerSoundManager soundManager in soundManagers) {
			soundManager.MuteAudio(true);
		}
	}

	private IEnumerator AnimationSequence() {
		yield break;
	}
}
