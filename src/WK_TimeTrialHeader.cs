using UnityEngine;
using UnityEngine.UI;

public class WK_TimeTrialHeader : MonoBehaviour
{

  #region " Insepector Fields "

  [SerializeField]
  private Text raceTitle;

  [SerializeField]
  private Text raceCaption;

	[SerializeField]
	private Text gameModeTitle;

  #endregion

  #region " Set Labels "
  
  /// <summary>
  /// Sets the title, caption and game mode labels.
  /// </summary>
  /// <param name="trackTitle">Track title.</param>
  /// <param name="speed">Speed.</param>
  public void SetLabels(string trackTitle, RaceSpeed speed)
  {
    // Expects at least one space: the part before the first space becomes the title, the rest the
    // caption. Without a space IndexOf gives -1 and Remove throws.
    raceTitle.text = trackTitle.Remove(trackTitle.IndexOf(" ")).ToUpper();
    raceCaption.text = trackTitle.Substring(trackTitle.IndexOf(" ") + 1).ToUpper();
    gameModeTitle.text = RacerVSetup.raceSpeedName(speed);

  }

  #endregion
}
