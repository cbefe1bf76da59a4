/*
 * Declares the racer's actions and combines pairs of them into steering, drift and throw axes. It
 * also holds the drift and steering styles that the mapper sets for the current device.
 */
using InControl;
public class TR_Racer_PlayerActionSet : PlayerActionSet
{
	public PlayerAction Start;
	public PlayerAction Pause;
	public PlayerAction Boost;
	public PlayerAction BoostStop;
	public PlayerAction Break;
	public PlayerAction DriftLeft;
	public PlayerAction DriftRight;
	public PlayerAction Left;
	public PlayerAction Right;
	public PlayerAction Recover;
	public PlayerOneAxisAction Steer;
	public PlayerAction ThrowForward;
	public PlayerAction ThrowBackward;
	public PlayerAction ThrowItem;
	public PlayerOneAxisAction ThrowDirection;
	public PlayerOneAxisAction DriftDirection;

	/// <summary>
	/// Starts as doubleTap, the first enum member, until SetControlStyles runs.
	/// </summary>
	private DriftStyles _driftStyle;
	public enum DriftStyles
	{
		doubleTap,
		button
	}

	/// <summary>
	/// Starts as buttons until SetControlStyles runs.
	/// </summary>
	private SteeringStyles _steeringStyle = SteeringStyles.buttons;
	public enum SteeringStyles
	{
		axis,
		buttons
	}

	/// <summary>
	/// Exposes control style of drifts.
	/// </summary>
	public DriftStyles DriftStyle
	{
		get
		{
			return _driftStyle;
		}
	}

	/// <summary>
	/// Exposes control style of steering.
	/// </summary>
	public SteeringStyles SteeringStyle
	{
		get
		{
			return _steeringStyle;
		}
	}

	/// <summary>
	/// TR_Racer_ActionMapper calls this after binding; readers get the styles through DriftStyle
	/// and SteeringStyle.
	/// </summary>
	public void SetControlStyles(DriftStyles drift, SteeringStyles steering)
	{
		_driftStyle = drift;
		_steeringStyle = steering;
	}

	public TR_Racer_PlayerActionSet()
	{
		// Lets binding listening accept unrecognised controllers.
		ListenOptions = new BindingListenOptions()
		{
			IncludeUnknownControllers = true,
		};

		Start = CreatePlayerAction("Start");
		Pause = CreatePlayerAction("Pause");

		Boost = CreatePlayerAction("Boost");
		BoostStop = CreatePlayerAction("BoostStop");
		Break = CreatePlayerAction("Break");
		Recover = CreatePlayerAction("Recover");
		Left = CreatePlayerAction("Move Left");
		Right = CreatePlayerAction("Move Right");
		// One-axis actions take the negative action first, so Left gives -1 and Right gives +1.
		Steer = CreateOneAxisPlayerAction(Left, Right);
		DriftLeft = CreatePlayerAction("DriftLeft");
		DriftRight = CreatePlayerAction("DriftRight");
		DriftDirection = CreateOneAxisPlayerAction(DriftLeft, DriftRight);
		ThrowForward = CreatePlayerAction("ThrowForward");
		ThrowBackward = CreatePlayerAction("ThrowBackward");
		ThrowItem = CreatePlayerAction("ThrowItem");
		// ThrowBackward is the negative side and ThrowForward the positive side.
		ThrowDirection = CreateOneAxisPlayerAction(ThrowBackward, ThrowForward);
	}
}
