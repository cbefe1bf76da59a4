/*
 * Resets a menu action set to fixed gamepad navigation bindings and returns the same instance.
 */
using InControl;

public static class TR_Menu_ActionMapper
{
	public static TR_Menu_PlayerActionSet MapActionsMenu(TR_Menu_PlayerActionSet actions)
	{
		foreach(PlayerAction action in actions.Actions)
		{
			action.ClearBindings();
		}

		MapToDefaultNavigation(actions);
		
		return actions;
	}

	private static void MapToDefaultNavigation(TR_Menu_PlayerActionSet actions)
	{
		actions.Submit.AddDefaultBinding(InputControlType.Action1);

		// Each direction gets both the D-pad and the left stick, so either one drives navigation.
		actions.Up.AddDefaultBinding(InputControlType.DPadUp);
		actions.Down.AddDefaultBinding(InputControlType.DPadDown);
		actions.Left.AddDefaultBinding(InputControlType.DPadLeft);
		actions.Right.AddDefaultBinding(InputControlType.DPadRight);

		actions.Up.AddDefaultBinding(InputControlType.LeftStickUp);
		actions.Down.AddDefaultBinding(InputControlType.LeftStickDown);
		actions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
		actions.Right.AddDefaultBinding(InputControlType.LeftStickRight);

		// Cancel responds to three controls: the second action button, Back and Menu.
		actions.Cancel.AddDefaultBinding(InputControlType.Action2);
		actions.Cancel.AddDefaultBinding(InputControlType.Back);
		actions.Cancel.AddDefaultBinding(InputControlType.Menu);
	}
}
