/*
 * Adds a local splitscreen racer, either on the N key or one frame after starting splitscreen from
 * the main menu. Each added player gets the first racer type from a fixed list of six that no
 * connected player already uses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Debug_SplitscreenScreen : MonoBehaviour
{
	void Start ()
	{

	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.N)) {
			AddTestSplitscreenRacer ();
		}
	}

	public void StartSplitScreen ()
	{
		MainMenuManager.Instance.Click_Splitscreen ();
		StartCoroutine (WaitForNetwork ());
	}

	/// <summary>
	/// Yields one frame after the menu click before adding the racer.
	/// </summary>
	IEnumerator WaitForNetwork ()
	{
		yield return null;
		AddTestSplitscreenRacer ();
	}

	public void AddTestSplitscreenRacer ()
	{
		RacerPlayer splitscreenPlayer = (RacerPlayer)Racer_ServerManager.instance.AddNewPlayer (true);
		RacerVisualSetup racerVisualSetup = new RacerVisualSetup ();
		racerVisualSetup.racerType = GetFreeRacerVisuals ();

		splitscreenPlayer.ChangeVisualSetup (racerVisualSetup);
	}

	RacerTypes GetFreeRacerVisuals ()
	{
		List<RacerTypes> racerSelection = new List<RacerTypes> ();
		racerSelection.Add (RacerTypes.girl);
		racerSelection.Add (RacerTypes.boy);
		racerSelection.Add (RacerTypes.migo);
		racerSelection.Add (RacerTypes.panda);
		racerSelection.Add (RacerTypes.princess);
		racerSelection.Add (RacerTypes.robot);

		foreach (WK_NetworkPlayer networkPlayer in WK_NetworkInfo.AllPlayers) {
			RacerPlayer racePlayer = (RacerPlayer)networkPlayer;
			if (racePlayer.VisualSetup != null) {
				racerSelection.Remove (racePlayer.VisualSetup.racerType);
			} else {
				// A player without a visual setup is counted as using girl.
				racerSelection.Remove (RacerTypes.girl);
			}
		}
		// With all six types in use the list is empty and this index throws.
		return racerSelection [0];
	}
}
