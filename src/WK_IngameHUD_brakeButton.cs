/*
 * Touch button that brakes from touch start until the touch ends.
 */
using UnityEngine;

public class WK_IngameHUD_brakeButton : WK_IngameHUDTouchObject
{
	[SerializeField]
	private IngameHUDController controller;

	protected override void OnTouchStart()
	{
		controller.StartBreak();
	}
	
	protected override void OnTouchEnd()
	{
		controller.ReleaseBreak();
	}
}
