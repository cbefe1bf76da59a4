/*
 * Touch button that triggers pause on touch start.
 */
using UnityEngine;

public class WK_IngameHUD_pauseButton : WK_IngameHUDTouchObject
{
	[SerializeField]
	private IngameHUDHandler controller;

	protected override void OnTouchStart()
	{
		controller.Click_Pause();
	}
}
