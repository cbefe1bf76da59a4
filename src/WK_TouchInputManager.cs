using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// This class handles the detection of new touches on the touch-screen and the resulting actions
/// </summary>
public class WK_TouchInputManager : MonoBehaviour {
	//ACTIONS
	public System.Action swipedUpLeftHalf;
	public System.Action swipedUpRightHalf;
	public System.Action swipedDownLeftHalf;
	public System.Action swipedDownRightHalf;
	public System.Action touchDownLeftHalf;
	public System.Action touchDownRightHalf;
	public System.Action touchUpLeftHalf;
	public System.Action touchUpRightHalf;
	
	/// <summary>
	/// This class holds a new registered touch and additional data to it
	/// </summary>
	public class TouchHolder{
		public float touchDuration;
		public Vector2 startPos;
		public Vector2 endPos;
		public bool leftHalf;	//is true if it is the left touch screen half relative to the direction
	}

	private System.Func<Touch, bool> shouldTouchBeEaten;
	
	
	Vector3 relativeUp = Vector3.up;
	/// <summary>
	/// Keyed by fingerId. Only touches that began inside the screen area and passed the filter are
	/// tracked.
	/// </summary>
	Dictionary<int, TouchHolder> idToTouch = new Dictionary<int, TouchHolder>();

	Rect screenArea;
	bool _initfinished = false;
	Vector3 swipeMovement;

	private void Update () {
		if(!_initfinished){return;}
		foreach(Touch touch in Input.touches){
			// An untracked touch is considered only in its Began phase, so fingers that slide into
			// the area later are ignored.
			if(!idToTouch.ContainsKey(touch.fingerId)){
				if(touch.phase == TouchPhase.Began){
					if(IsInMyScreenArea(touch)){
						// If the optional filter returns true, the touch is dropped and never
						// tracked.
						if(shouldTouchBeEaten != null && shouldTouchBeEaten(touch)){
							Debug.Log("TouchInput: Not in correct screenhalf");
							continue;
						}
						idToTouch.Add(touch.fingerId, CreateNewTouch(touch));
					}else{
						Debug.Log("TouchInput: Not in correct screenhalf");
					}
				}
			}else{
				// When UpdateTouch returns false, the end events fire first, then the touch is
				// removed so its fingerId can be reused.
				if(!UpdateTouch(idToTouch[touch.fingerId], touch)){
					EndTouch(idToTouch[touch.fingerId]);
					idToTouch.Remove(touch.fingerId);
				}
			}
		}
	}

	/// <summary>
	/// Initialise this TouchInput instance
	/// </summary>
	/// <param name="screenArea">Your desired area of the screen you want to observe</param>
	/// <param name="up">Relative up. Will determine between left and right half of the screen</param>
	public void Init(Rect screenArea, Vector3 up, System.Func<Touch, bool> shouldTouchBeEaten = null){
		relativeUp = up;
		this.screenArea = screenArea;
		this.shouldTouchBeEaten = shouldTouchBeEaten;
		float frame = 0f;
		// The frame is 5% of the area's width when up has a horizontal component, otherwise 5% of
		// its height. For example, a 1000 px high area gives a 50 px frame.
		if(up.x != 0){
			float width;
			screenArea.width = width = screenArea.width * 0.05f;
			frame = width;
		}else{
			frame = screenArea.height * 0.05f;
		}
		if(up.x == 1){
			screenArea.width -= frame;
			screenArea.x += frame;
		}else if(up.x == -1){
			screenArea.width -= frame;
			screenArea.x -= frame;
		}else{
			screenArea.height -= frame;
			screenArea.y += frame; 
		}
		_initfinished = true;
	}

	/// <summary>
	/// Is the current position of the touch inside the screen area?
	/// </summary>
	/// <returns><c>true</c>, if it is <c>false</c>.</returns>
	/// <param name="touch">Touch.</param>
	bool IsInMyScreenArea(Touch touch){
		if(touch.position.x < screenArea.x || touch.position.x > screenArea.x + screenArea.width){return false;}
		if(touch.position.y < screenArea.y || touch.position.y > screenArea.y + screenArea.height){return false;}
		return true;
	}

	/// <summary>
	/// Creates a new TouchHolder around the touch
	/// </summary>
	/// <returns>The new touch.</returns>
	/// <param name="touch">Touch.</param>
	TouchHolder CreateNewTouch(Touch touch){
		TouchHolder holder = new TouchHolder();
		holder.startPos = touch.position;

		// When up is mostly vertical, the halves split along x. Otherwise they split along y, and
		// the sign of up.x decides which half counts as left.
		if(Mathf.Abs(relativeUp.y) > Mathf.Abs(relativeUp.x)){
			if(touch.position.x - screenArea.x < screenArea.width / 2){//left
				holder.leftHalf = true;
			}else{
				holder.leftHalf = false;
			}
		}else{
			if(touch.position.y - screenArea.y < screenArea.height / 2){
				holder.leftHalf = relativeUp.x < 0? true : false;
			}else{
				holder.leftHalf = relativeUp.x < 0? false : true;
			}
		}
		
		if(holder.leftHalf){
			if(touchDownLeftHalf != null){
				touchDownLeftHalf();
			}
		}else{
			if(touchDownRightHalf != null){
				touchDownRightHalf();
			}
		}
		
		Debug.Log("TouchInput: new touch registered. Finger-ID: "+touch.fingerId+" | Left screen half: "+ holder.leftHalf +" | position: "+ holder.startPos);
		return holder;
	}

	/// <summary>
	/// Updates a given touch (TouchHolder)
	/// </summary>
	/// <returns><c>true</c>, if touch should be tracked, <c>false</c> otherwise.</returns>
	/// <param name="holder">Touch Holder.</param>
	/// <param name="touch">Touch.</param>
	bool UpdateTouch(TouchHolder holder, Touch touch){
		holder.touchDuration += Time.deltaTime;
		holder.endPos = touch.position;
		// With tilt active, a touch ends as soon as it moves past the swipe threshold, so the
		// swipe fires without waiting for release.
		if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled || (EventSystemController.Instance.IsTiltActive && WasThisMovedTooFarForTouch(holder))){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Ends a given touch. Will do after-touch actions and so forth
	/// </summary>
	/// <param name="holder">Touch holder of the touch</param>
	void EndTouch(TouchHolder holder){
		if(holder.leftHalf){
			if(touchUpLeftHalf != null){
				touchUpLeftHalf();
			}
		}else{
			if(touchUpRightHalf != null){
				touchUpRightHalf();
			}
		}
		
		// The touch-up callback always fires before any swipe callback for the same touch.
		int i = WasThisADrag(holder);
		if(i != 0){
			if(i == -1){
				if(holder.leftHalf){
					//swiped down on left screenhalf
					if(swipedDownLeftHalf != null){
						swipedDownLeftHalf();
					}
				}else{
					//swiped down on right screenhalf
					if(swipedDownRightHalf != null){
						swipedDownRightHalf();
					}
				}	
			}else{
				if(holder.leftHalf){
					//swiped up on left screenhalf
					if(swipedUpLeftHalf != null){
						swipedUpLeftHalf();
					}
				}else{
					//swiped up on right screenhalf
					if(swipedUpRightHalf != null){
						swipedUpRightHalf();
					}
				}
			}
		}
	}

	/// <summary>
	/// Checks if the touch was intended as drag
	/// </summary>
	/// <returns>1=swipe up, -1=swipe down, 0 = no drag</returns>
	/// <param name="holder">Touch holder to check</param>
	int WasThisADrag(TouchHolder holder){
		// Only touches lasting at most 0.2 s can count as swipes.
		if(holder.touchDuration > 0.2f){
			Debug.Log("touch duration too long");
			return 0;
		}
		
		if(!WasThisMovedTooFarForTouch(holder)){
			return 0;
		}
		
		// Only movement along relativeUp counts. The sign of the dot product picks up or down, and
		// near-zero movement has already been rejected.
		swipeMovement = Vector3.Project(holder.endPos - holder.startPos, relativeUp);
		if(Vector3.Dot(relativeUp.normalized, swipeMovement.normalized) > 0){
			//swipe up
			Debug.Log("swipe up");
			return 1;
		}else{
			//swipe down
			Debug.Log("swipe down");
			return -1;
		}
	}

	/// <summary>
	/// Checks if this movement was reasoned as move
	/// </summary>
	/// <returns><c>true</c>, if this movement was reasoned as move, <c>false</c> otherwise.</returns>
	/// <param name="holder">Touch holder containing the information</param>
	bool WasThisMovedTooFarForTouch(TouchHolder holder){
		swipeMovement = Vector3.Project(holder.endPos - holder.startPos, relativeUp);
		// Both axes are divided by the screen height, so the threshold scales with the screen. For
		// example, 0.05 on a 1080 px high screen is 54 px.
		swipeMovement.x /= Screen.height;
		swipeMovement.y /= Screen.height;
		if(swipeMovement.magnitude < 0.05f){
			Debug.Log("swipe too short");
			return false;//drag was too short
		}
		return true;
	}
}
