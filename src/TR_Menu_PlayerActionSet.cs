/*
 * Defines the menu's named actions plus a two-axis Move built from the four directions.
 */
using InControl;

public class TR_Menu_PlayerActionSet : PlayerActionSet
{
	// Navigation
	public PlayerAction Submit;
	public PlayerAction Cancel;
	public PlayerAction Left;
	public PlayerAction Right;
	public PlayerAction Up;
	public PlayerAction Down;

	public PlayerTwoAxisAction Move;

	public TR_Menu_PlayerActionSet()
	{
		// Lets binding listening accept controllers that InControl does not recognise.
		ListenOptions = new BindingListenOptions()
		{
			IncludeUnknownControllers = true,
		};

		// Navigation.
		Submit = CreatePlayerAction("Submit");
		Cancel = CreatePlayerAction("Cancel");
		Left = CreatePlayerAction("Move Left");
		Right = CreatePlayerAction("Move Right");
		Up = CreatePlayerAction("Move Up");
		Down = CreatePlayerAction("Move Down");

		// The arguments are negative x, positive x, negative y and positive y, so Down is the
		// negative vertical side.
		Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
	}
}
