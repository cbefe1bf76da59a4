/*
 * Keeps at most one control-help panel visible, chosen by ControlInfoType. Switching hides the
 * previous panel and activates the new one. Both touch types share one panel, which is told
 * whether tilt is active. FindStartSetup chooses the panel from the current input state, and the
 * Select_ methods let UI buttons force a type. The static Instance points to the component while
 * it is enabled.
 */
using UnityEngine;

public class Menu_ControlInfoManager : MonoBehaviour {
	/// <summary>
	/// Set in OnEnable and set back to null in OnDisable, so Instance is null while this component
	/// is disabled.
	/// </summary>
	private static	Menu_ControlInfoManager 	_i;

	private 	ControlInfoType			currentInfoType;
	[SerializeField]
	private		GameObject				controlerSetup;
	[SerializeField]
	private		GameObject				amazonRemoteSetup;
	[SerializeField]
	private		GameObject				appleTVRemoteSetup_Swipe;
	[SerializeField]
	private		GameObject				appleTVRemoteSetup_Tilt;
	[SerializeField]
	private		GameObject				touchSetup;
	[SerializeField]
	private		MainMenuControlOverviewPanel		touchControlls;
	private		GameObject				currentObj;

	public enum 	ControlInfoType
	{
		none 				= 0,
		controller		 	= 1,
		amazonRemote 		= 2,
		appleTV_swipe		= 3,
		appleTV_tilt		= 4,
		touch_touch			= 5,
		touch_tilt			= 6
	}
	#region Accessors

	public static Menu_ControlInfoManager Instance {
		get {
			return _i;
		}
	}

	#endregion

	#region Monobehaviour
	
	void OnEnable ()
	{
		_i = this;
	}
	
	void OnDisable ()
	{
		_i = null;
		HideSetup();
	}

	#endregion

	#region Setup Infos

	/// <summary>
	/// Asking again for the type already shown is ignored unless it is none; a repeated none still
	/// runs and leaves nothing active. Switching between touch_tilt and touch_touch deactivates and
	/// reactivates the same touchSetup object after updating its panel.
	/// </summary>
	public void ShowNewSetup(ControlInfoType type)
	{
		if(currentInfoType != ControlInfoType.none && currentInfoType == type)
			return;

		currentInfoType = type;

		if(currentObj != null)
			currentObj.SetActive(false);
		
		switch(type)
		{
		case ControlInfoType.none:
			currentObj = null;
			break;
		case ControlInfoType.controller:
			currentObj = this.controlerSetup;
			break;
		case ControlInfoType.amazonRemote:
			currentObj = this.amazonRemoteSetup;
			break;
		case ControlInfoType.appleTV_swipe:
			currentObj = this.appleTVRemoteSetup_Swipe;
			break;
		case ControlInfoType.appleTV_tilt:
			currentObj = this.appleTVRemoteSetup_Tilt;
			break;
		case ControlInfoType.touch_tilt:
			touchControlls.updatePanel(true);
			currentObj = this.touchSetup;
			break;
		case ControlInfoType.touch_touch:
			touchControlls.updatePanel(false);
			currentObj = this.touchSetup;
			break;
		// currentObj is left as it was, so the panel just deactivated above is switched back on by
		// the final check.
		default:
			Debug.LogError("No controll setup screen defined for "+type.ToString());
			break;
		}

		if(currentObj != null)
			currentObj.SetActive(true);
	}

	/// <summary>
	/// With a gamepad, the controller panel is shown only while a remote is in use; otherwise the
	/// current panel stays. Without a gamepad, the tilt setting picks between the two touch panels.
	/// </summary>
	public void FindStartSetup()
	{

		if (EventSystemController.IsGamepad) 
		{
			if(EventSystemController.IsRemoteCurrentlyUsed)
			{
				ShowNewSetup(ControlInfoType.controller);
			}
		} else if (EventSystemController.Instance.IsTiltActive) 
		{
			ShowNewSetup(ControlInfoType.touch_tilt);
		}else {
			ShowNewSetup(ControlInfoType.touch_touch);
		}
		
	}
	
	public void HideSetup()
	{
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Entry points for UI buttons; each forces its type through ShowNewSetup.
	/// </summary>
	public void Select_Tilt()
	{
		ShowNewSetup(ControlInfoType.touch_tilt);
	}

	public void Select_Touch()
	{
		ShowNewSetup(ControlInfoType.touch_touch);
	}

	public void Select_Gamepad()
	{
		ShowNewSetup(ControlInfoType.controller);
	}

	#endregion
}
