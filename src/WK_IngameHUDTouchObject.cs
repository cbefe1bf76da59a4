/*
 * Follows one touch per object by its finger id. TouchStart latches a touch and fires
 * OnTouchStart. Update fires OnTouchEnd once that finger ends, is cancelled or disappears from
 * Input.touches.
 */
using UnityEngine;

public class WK_IngameHUDTouchObject : MonoBehaviour 
{
	private Touch touch;
	private bool touchActive = false;

	private void Update()
	{
		if (!touchActive) return;

		bool found = false;
		for (int i = 0; i < Input.touches.Length; i++) 
		{
			if(Input.touches[i].fingerId != touch.fingerId) continue;
			found = true;
			if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled) TouchEnd();
			break;
		}
		// A finger missing from this frame's touches also ends the press, so the button cannot
		// stay held.
		if (!found) TouchEnd();
	}
	
	public void TouchStart(Touch touch)
	{
		// A second finger is ignored while one is held.
		if (touchActive) return;
		touchActive = true;
		this.touch = touch;
		OnTouchStart();
	}
	protected virtual void OnTouchStart() {}

	public void TouchEnd()
	{
		if (!touchActive) return;
		touchActive = false;
		OnTouchEnd();
	}

	protected virtual void OnTouchEnd() {}
}
