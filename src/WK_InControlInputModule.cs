/*
 * Extends InControl's UI input module with a build-number check at startup. It adds a helper that
 * decides whether a pointer over a new object clears the current UI selection, keeping the
 * selection when the target is a locked WK_UIButton.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using InControl;

public class WK_InControlInputModule : InControlInputModule 
{
	protected override void Awake()
	{
		base.Awake();

		if(InControl.InputManager.Version.Build != 6556)
		{
			Debug.LogError("InControl BUILD version has changed. Disable compiler directives in ShouldActivateModule and add shouldActivate |= Input.touchCount > 0;".Black());
		}
	}

	protected bool DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
	{
		var selectHandlerGameObject = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
		// Returns true when the selection is unchanged or was cleared. Returns false when nothing
		// selectable is under the pointer, or when a locked button kept the selection after
		// showing its alert.
		if (selectHandlerGameObject != eventSystem.currentSelectedGameObject)
		{
			if (selectHandlerGameObject == null)
			{
				return false;
			}

			WK_UIButton button = selectHandlerGameObject.GetComponent<WK_UIButton>();

			if(button == null)
			{
				Debug.Log("Deselecting Button in WK_InControlInputModule");
				eventSystem.SetSelectedGameObject(null, pointerEvent);
				return true;
			}
			else
			{
				if(button.IsLocked())
				{
					button.ShowAlertView();
					return false;
				}
				else
				{
					Debug.Log("Deselecting Button in WK_InControlInputModule");
					eventSystem.SetSelectedGameObject(null, pointerEvent);
					return true;
				}
			}
		}
		return true;
	}
}
