/*
 * Turns touch input on the in-race HUD into state that other code polls: braking, steering
 * direction, item use, personal boost and a drift direction started by a double tap. While the
 * component is enabled, handlers are attached to WK_TouchInputManager events. Swipes on the left
 * half start or stop the boost, and swipes on the right half fire an item forward or backward.
 * Touches on each half steer. The boost flags and the item-use flag are cleared when they are
 * read, so each gesture is reported once. A coroutine started in Start counts both double-tap
 * timers down every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameHUDController : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Time window, in seconds, in which a second press on the same side counts as a double tap.
    /// </summary>
    private const float doubleTapSpeed = 0.3f;

    private WK_TouchInputManager touchInput;
    private bool braking;

    private bool tryUsingItem;
    private bool tryUsingItemForward;

    private bool personalBoostWasUsed;
    private bool personalBoostWasStopped;

    private float steeringDir;

    private bool leftButtonIsPressed;
    private float leftDoubletapTimer;

    private bool rightButtonIsPressed;
    private float rightDoubletapTimer;

    private int previousDir;
    private int doubletapDriftDir;

    #endregion

    #region Private functions

    void OnEnable()
    {
        touchInput = GetComponent<WK_TouchInputManager>();

        touchInput.swipedUpLeftHalf += UsePersonalBoost;
        touchInput.swipedDownLeftHalf += StopPersonalBoost;

        touchInput.swipedUpRightHalf += UseItemForward;
        touchInput.swipedDownRightHalf += UseItemBackward;

        touchInput.touchDownLeftHalf += LeftButtonDown;
        touchInput.touchUpLeftHalf += LeftButtonUp;

        touchInput.touchDownRightHalf += RightButtonDown;
        touchInput.touchUpRightHalf += RightButtonUp;
    }

    void OnDisable()
    {
        touchInput.swipedUpLeftHalf -= UsePersonalBoost;
        touchInput.swipedDownLeftHalf -= StopPersonalBoost;

        touchInput.swipedUpRightHalf -= UseItemForward;
        touchInput.swipedDownRightHalf -= UseItemBackward;

        touchInput.touchDownLeftHalf -= LeftButtonDown;
        touchInput.touchUpLeftHalf -= LeftButtonUp;

        touchInput.touchDownRightHalf -= RightButtonDown;
        touchInput.touchUpRightHalf -= RightButtonUp;
    }

    private void Start()
    {
        StartCoroutine(DriftByDoubleTapCo());
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Gets the component itself, so it does not depend on touchInput having already been set.
    /// </summary>
    public void SetupTouchRect(Rect rect, Vector3 up, System.Func<Touch, bool> testForButton)
    {
        touchInput = GetComponent<WK_TouchInputManager>();
        touchInput.Init(rect, up, testForButton);
    }

    public void ClickPause()
    {
        Debug.Log("Clicked Pause");

        IngameHUDHandler.EnablePauseScreen(true);
    }

    #endregion

    #region Braking

    public bool Braking
    {
        get { return braking; }
    }

    public void StartBreak()
    {
        braking = true;
    }

    public void ReleaseBreak()
    {
        braking = false;
    }

    #endregion

    #region Shooting

    /// <summary>
    /// Reading this consumes the request: it returns true once after a request, then false until
    /// the next request.
    /// </summary>
    public bool TryUsingItem
    {
        get
        {
            if (tryUsingItem)
            {
                tryUsingItem = false;
                return true;
            }
            else
                return false;
        }
    }

    //only for SplitstreenGame with Touch
    public bool TryUsingItemForward
    {
        // Unlike TryUsingItem, reading this does not reset it; it keeps the direction of the last
        // request.
        get { return tryUsingItemForward; }
    }

    public void UseItemDown()
    {
        // In split-screen, these button calls are ignored, and item use comes only from the
        // right-half swipes.
        if (WK_NetworkInfo.isSplitscreenGame) return;

        tryUsingItem = true;
        tryUsingItemForward = true;
    }

    public void UseItemUp()
    {
        if (WK_NetworkInfo.isSplitscreenGame) return;

        // Releasing before the flag is read cancels the pending item use.
        tryUsingItem = false;
    }

    public void UseItemForward()
    {
        tryUsingItem = true;
        tryUsingItemForward = true;
    }

    private void UseItemBackward()
    {
        tryUsingItem = true;
        tryUsingItemForward = false;
    }

    #endregion

    #region PersonalBoost

    /// <summary>
    /// Consumed on read, like TryUsingItem.
    /// </summary>
    public bool PersonalBoostWasUsed
    {
        get
        {
            if (personalBoostWasUsed)
            {
                personalBoostWasUsed = false;
                return true;
            }
            else
                return false;
        }
    }


    private void UsePersonalBoost()
    {
        personalBoostWasUsed = true;
    }

    public bool PersonalBoostWasStoped
    {
        get
        {
            if (personalBoostWasStopped)
            {
                personalBoostWasStopped = false;
                return true;
            }
            else
                return false;
        }
    }

    private void StopPersonalBoost()
    {
        personalBoostWasStopped = true;
    }

    #endregion

    #region SteeringDir

    /// <returns>-1 left  1 right </returns>
    public float SteeringDir
    {
        get
        {
            // With tilt active, button steering is still tracked but reported as 0.
            if (EventSystemController.Instance.IsTiltActive)
            {
                // if tilting is on we don't want steering with buttons
                return 0;
            }
            return steeringDir;
        }
    }

    /// <summary>
    /// The most recent press sets the steering direction. If the left timer is still positive from
    /// an earlier press and no right drift is active, this press starts a left drift.
    /// </summary>
    public void LeftButtonDown()
    {
        leftButtonIsPressed = true;
        steeringDir = -1;

        if (!EventSystemController.Instance.IsTiltActive)
        {
            if (leftDoubletapTimer > 0 && doubletapDriftDir != 1)
            {
                doubletapDriftDir = -1;
            }
        }
        else // disable doubletap while tilting
        {
            // With tilt on, a single press sets the drift direction, so no second tap is needed.
            doubletapDriftDir = -1;
        }

        leftDoubletapTimer = doubleTapSpeed;
    }

    public void LeftButtonUp()
    {
        leftButtonIsPressed = false;

        // Steering falls back to the other button if it is still held. For example, hold right,
        // press left (-1), release left (1).
        if (rightButtonIsPressed)
            steeringDir = 1;
        else
            steeringDir = 0;


        // A short press restarts the window from the moment of release; a long press sets it to -1
        // so the next press cannot count as a double tap. Trace: press at 0 s (timer 0.3), release
        // at 0.1 s (timer 0.2, reset to 0.3), press at 0.3 s (timer 0.1 > 0), so drift becomes -1.
        if (doubletapDriftDir != 1 && leftDoubletapTimer > 0)
        {
            leftDoubletapTimer = doubleTapSpeed;
        }
        else
        {
            leftDoubletapTimer = -1;
        }
        // Releasing the left button ends a left drift.
        if (doubletapDriftDir == -1)
            doubletapDriftDir = 0;
    }

    /// <summary>
    /// Mirrors LeftButtonDown for the right side, with drift direction 1.
    /// </summary>
    public void RightButtonDown()
    {
        rightButtonIsPressed = true;

        steeringDir = 1;

        if (!EventSystemController.Instance.IsTiltActive)
        {
            if (rightDoubletapTimer > 0 && doubletapDriftDir != -1)
            {
                doubletapDriftDir = 1;
            }
        }
        else // disable doubletap while tilting
        {
            doubletapDriftDir = 1;
        }

        rightDoubletapTimer = doubleTapSpeed;
    }

    public void RightButtonUp()
    {
        rightButtonIsPressed = false;

        if (leftButtonIsPressed)
            steeringDir = -1;
        else
            steeringDir = 0;

        // Mirrors LeftButtonUp: the window is restarted only after a short press and while no left
        // drift is active.
        if (doubletapDriftDir != -1 && rightDoubletapTimer > 0)
        {
            rightDoubletapTimer = doubleTapSpeed;
        }
        else
        {
            rightDoubletapTimer = -1;
        }
        if (doubletapDriftDir == 1)
            doubletapDriftDir = 0;
    }

    /// <summary>
    /// -1 means drifting left, 1 means drifting right, 0 means no drift.
    /// </summary>
    public int DoubletapDriftDir
    {
        get { return doubletapDriftDir; }
    }

    /// <summary>
    /// Decrements both timers once per frame without a lower bound. Only whether a timer is above
    /// zero is ever checked.
    /// </summary>
    IEnumerator DriftByDoubleTapCo()
    {
        while (true)
        {
            yield return null;

            leftDoubletapTimer -= Time.deltaTime;
            rightDoubletapTimer -= Time.deltaTime;
        }
    }
    #endregion
}
