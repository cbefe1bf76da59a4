/*
 * Acts like a normal Button, but after the base selection handling it writes the error-level log
 * "ButtonSelected" on every selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButton : Button {

	#region

	public override void OnSelect (BaseEventData eventData)
	{
		base.OnSelect (eventData);
		Debug.LogError("ButtonSelected");
	}

	#endregion

}
