/*
 * Watches each touch from start to end and turns a mostly vertical move into one of four swipe
 * events, chosen by up or down and by the screen half where the touch began. Update keeps the
 * start position and unscaled start time per finger id, and EndTouch converts the move to inches
 * using the screen dpi, or 160 when there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ralrenix
{
    public class TouchInputManager : MonoBehaviour
    {
        /// <summary>
        /// Shortest vertical move, in inch, that counts as a swipe.
        /// </summary>
        const float MinSwipeInch = 0.2f;
        /// <summary>
        /// Used when the screen reports no dpi.
        /// </summary>
        const float DefaultDpi = 160f;

        static TouchInputManager _instance;

        /// <summary>
        /// Handlers get (direction, distanceInInch, inchPerSecond).
        /// </summary>
        public event Action<Vector2, float, float> swipeUpLeftScreenHalf;
        public event Action<Vector2, float, float> swipeDownLeftScreenHalf;
        public event Action<Vector2, float, float> swipeUpRightScreenHalf;
        public event Action<Vector2, float, float> swipeDownRightScreenHalf;

        /// <summary>
        /// Filled when a touch begins and cleared when it ends or is cancelled; a touch whose start
        /// was not seen is ignored.
        /// </summary>
        Dictionary<int, Vector2> startPositions = new Dictionary<int, Vector2>();
        Dictionary<int, float> startTimes = new Dictionary<int, float>();

        /// <summary>
        /// The manager in the scene; one is made when there is none.
        /// </summary>
        public static TouchInputManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("TouchInputManager").AddComponent<TouchInputManager>();
                }
                return _instance;
            }
        }

        void Awake()
        {
            // The most recently awakened manager replaces any earlier one as the instance.
            _instance = this;
        }

        void Update()
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    startPositions[touch.fingerId] = touch.position;
                    startTimes[touch.fingerId] = Time.unscaledTime;
                }
                else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && startPositions.ContainsKey(touch.fingerId))
                {
                    // Duration is in unscaled time, so a paused or slowed game does not change the
                    // reported speed.
                    EndTouch(startPositions[touch.fingerId], touch.position, Time.unscaledTime - startTimes[touch.fingerId]);
                    startPositions.Remove(touch.fingerId);
                    startTimes.Remove(touch.fingerId);
                }
            }
        }

        void EndTouch(Vector2 start, Vector2 end, float duration)
        {
            Vector2 move = end - start;
            float dpi = Screen.dpi > 0f ? Screen.dpi : DefaultDpi;
            float inch = move.magnitude / dpi;
            // Skips moves that are more sideways than vertical, or whose vertical part is under
            // 0.2 inch; at 160 dpi, for example, a 30 pixel rise is about 0.19 inch and is
            // dropped.
            if (Mathf.Abs(move.y) <= Mathf.Abs(move.x) || Mathf.Abs(move.y) / dpi < MinSwipeInch)
            {
                return;
            }
            bool left = start.x < Screen.width / 2f;
            Action<Vector2, float, float> swipe = move.y > 0f
                ? (left ? swipeUpLeftScreenHalf : swipeUpRightScreenHalf)
                : (left ? swipeDownLeftScreenHalf : swipeDownRightScreenHalf);
            if (swipe != null)
            {
                // Speed is in inch per second; the duration is floored at 1 ms so a zero-length
                // touch does not divide by zero.
                swipe(move.normalized, inch, inch / Mathf.Max(duration, 0.001f));
            }
        }
    }
}
