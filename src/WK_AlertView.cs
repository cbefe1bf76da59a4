/*
 * Configures a general-purpose alert popup. Setup tints the background and plays a sound according
 * to the alert type, shows or hides the cancel button and hides the input-mode buttons. It then
 * fills in the title, body and optional achievement and subline texts, and starts an endless
 * rotation of the background. On a gamepad, the continue button is selected after a short delay.
 * While the alert is shown, the cancel input goes to the cancel button when it is visible and to
 * the continue button otherwise.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class WK_AlertView : WK_BasicHUDMenu
{

    public enum Type
    {
        General,
        Achievement,
        Error,
        Success,
    }

    /// <summary>
    /// Alpha passed to Toolbox.ToColor32 together with each type's color value.
    /// </summary>
    private const int ALPHA = 160;

    [SerializeField]
    private GameObject textBody;

    [SerializeField]
    private GameObject textAchievement;

    [SerializeField]
    private GameObject textSubline;

    [SerializeField]
    private GameObject textTitle;

    [SerializeField]
    public GameObject btContinue;

    [SerializeField]
    public GameObject btCancel;

    [SerializeField]
    public GameObject btTilt;

    [SerializeField]
    public GameObject btTouch;

    [SerializeField]
    public GameObject btGamepad;

    [SerializeField]
    public GameObject btSiriTilt;

    [SerializeField]
    public GameObject btSiriTouch;

    [SerializeField]
    private GameObject imageContentBackground;


    /// <summary>
    /// The btCancel parameter hides the field of the same name, so the field is reached below
    /// through this.btCancel.
    /// </summary>
    public void Setup(string title, string body, string achievement, string subline, bool btCancel, string btContinueString, Type type)
    {
        switch (type)
        {
            case Type.Achievement:
                SetAchievement();
                break;
            case Type.Error:
                SetError();
                break;
            case Type.Success:
                SetSuccess();
                break;
            default:
                SetElse();
                break;
        }

        this.btCancel.SetActive(btCancel);

        btSiriTilt.SetActive(false);
        btSiriTouch.SetActive(false);
        btGamepad.SetActive(false);
        btTouch.SetActive(false);
        btTilt.SetActive(false);

        // The background only reacts to clicks when there is no cancel button offered.
        imageContentBackground.GetComponent<Button>().interactable = !btCancel;

        btContinue.SetActive(true);

        // The trimmed text is assigned back, so whitespace-only text counts as empty and hides the
        // field, and shown text has no surrounding spaces.
        if(!string.IsNullOrEmpty(achievement = achievement.Trim()))
        {
            textAchievement.SetActive(true);

            textAchievement.GetComponent<Text>().text = achievement;
        }
        else
        {
            textAchievement.SetActive(false);
        }

        if (!string.IsNullOrEmpty(subline = subline.Trim()))
        {
            textSubline.SetActive(true);

            textSubline.GetComponent<Text>().text = subline;
        }
        else
        {
            textSubline.SetActive(false);
        }

        textBody.GetComponent<Text>().text = body;

        textTitle.GetComponent<Text>().text = title.ToUpper();

        if (imageContentBackground != null)
        {
            // Kills any rotation left from an earlier Setup so tweens don't stack, then tweens
            // toward a z rotation of 360 over 20 seconds with infinite loops.
            imageContentBackground.transform.DOKill();
            imageContentBackground.transform.DORotate(new Vector3(0, 0, 360), 20).SetLoops(-1);
        }


        if (EventSystemController.IsGamepad)
        {
            StartCoroutine(HighlightButtonCo(btContinue));
        }
    }

    private void SetAchievement()
    {
        imageContentBackground.GetComponent<Image>().color = Toolbox.ToColor32(4826367, ALPHA);

        // The achievement jingle is not restarted if it is already playing, while the other types
        // always play their sound.
        if (!SoundManager.instance.IsMenuSoundPlaying(Sounds.MenuSounds.alertAchieved))
        {
            SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.alertAchieved);
        }
    }

    private void SetError()
    {
        imageContentBackground.GetComponent<Image>().color = Toolbox.ToColor32(16720901, ALPHA);

        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.alertError);
    }

    private void SetSuccess()
    {
        imageContentBackground.GetComponent<Image>().color = Toolbox.ToColor32(2078207, ALPHA);

        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.alertSuccess);
    }

    /// <summary>
    /// Used for General and any type not matched above. It reuses the success sound with its own
    /// tint.
    /// </summary>
    private void SetElse()
    {
        imageContentBackground.GetComponent<Image>().color = Toolbox.ToColor32(16719735, ALPHA);

        SoundManager.instance.PlayMenuSound(Sounds.MenuSounds.alertSuccess);
    }


    public IEnumerator HighlightButtonCo(GameObject _button)
    {
        // Waits 0.1 seconds before selecting the button.
        yield return new WaitForSeconds(0.1f);

        HighlightButton(_button);
    }

    public void HighlightButton(GameObject _button)
    {
        EventSystemController.SelectButton(_button);
    }

    private void Update()
    {
        if (!EventSystemController.Instance.MenuActions.Cancel.WasPressed)
        {
            return;
        }

        // Uses activeInHierarchy, so a cancel button hidden by Setup or by an inactive parent
        // falls through to continue.
        if (btCancel.activeInHierarchy)
        {
            btCancel.GetComponent<Button>().onClick.Invoke();
        }
        else
        {
            btContinue.GetComponent<Button>().onClick.Invoke();
        }
    }
}
