/*
 * Touch button that uses the item forward on each touch start.
 */
using UnityEngine;

public class WK_IngameHUD_itemButton : WK_IngameHUDTouchObject
{
	[SerializeField]
	private IngameHUDController controller;

	protected override void OnTouchStart()
	{
		controller.UseItemForward();
	}
}
