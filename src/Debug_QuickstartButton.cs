/*
 * Activates the assigned button on start. Clicking it initializes the network, starts a local
 * server and begins a singleplayer single-match round on the first course of cup 0, with speed
 * ccm100 and one lap.
 */
using UnityEngine;

public class Debug_QuickstartButton : MonoBehaviour
{
	public GameObject button;

	private void Start ()
	{
		button.SetActive (true);
	}

	public void Click_Start ()
	{
		WK_NetworkHandler.instance.InitializeNetwork ();
		WK_NetworkHandler.instance.StartLocalServer ();

		RaceManager.instance.raceSetupVO.networkType = WK_NetworkInfo.NetworkTypes.singleplayer;
		RaceSetupVO setupVO = new RaceSetupVO ();
		setupVO.cupID = 0;
		setupVO.raceTrack = setupVO.cup.courses [0];
		setupVO.gameMode = RaceSetupVO.GameMode.SingleMatch;
		setupVO.raceSpeed = RaceSpeed.ccm100;
		setupVO.raceTrack.lapCount = 1;
		RaceManager.instance.raceSetupVO = setupVO;
		WK_NetworkHandler.instance.StartGameround (setupVO);
	}
}
