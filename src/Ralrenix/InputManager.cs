/*
 * Routes touch-screen input to TouchObject components and to global events. Each frame with at
 * least one touch, the pointer position is converted through a view camera and an optional HUD
 * camera. Colliders under the pointer are hit-tested with the HUD layer first, and the hit
 * TouchObjects are kept in touchable so later frames can send them drag and exit calls. A drag
 * starts only after the finger has moved a set distance, and two-finger input switches to a pinch
 * mode that blocks single-touch handling until a touch ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ralrenix
{
    public class InputManager : TouchObject
    {
        public event System.Action UserActivity = delegate { };
        public event System.Action Touched = delegate { };
        public event System.Action Dragged = delegate { };
        public event System.Action Released = delegate { };

        /// <summary>
        /// Mask with only the HUDControllerLayer bit set, so the first hit test sees HUD colliders
        /// alone.
        /// </summary>
        private int hudLayer = 1 << LayerMask.NameToLayer("HUDControllerLayer");

        public event System.Func<Vector3, bool> TouchEnterEvent = delegate (Vector3 one) { return false; };
        public event System.Action<Vector3> TouchDragEvent = delegate (Vector3 a) { };
        public event System.Action<Vector3> TouchExitEvent = delegate (Vector3 a) { };
        public event System.Action<Vector3, Vector3, bool> TwoFingerTouchEvent = delegate (Vector3 a, Vector3 b, bool c) { };

        private const bool DEBUG = false;

        private Camera currentCamera;
        private Camera viewCamera;
        private Camera hudCamera;

        private static int maxColliders = 10;

        /// <summary>
        /// Hit buffer reused for every touch; OverlapPointNonAlloc reports at most this many
        /// colliders per test.
        /// </summary>
        private Collider2D[] result = new Collider2D[maxColliders];
        private List<TouchObject> touchable = new List<TouchObject>();
        private Vector3 fingerPosition;

        private Vector3 mouseGameCameraWorldPosition;
        private Vector3 mouseHUDCameraWorldPosition;
        private Vector3 mouseViewPortLastPosition;
        private Vector3 mouseViewPortPos;
        private float dragDistance;
        private bool wasDrag;
        private bool wasPinch;
        private bool startedEmpty;

        public Camera Camera { get { return viewCamera; } }

        /// <summary>
        /// Measured in viewport units, where the screen spans 0 to 1, so 0.05 is five percent of
        /// the screen size.
        /// </summary>
        private static float triggerDragDistance = 0.05f;

        static InputManager i;
        public static InputManager I
        {
            get
            {
                if (i == null)
                    Initialize();
                return i;
            }
            private set
            {
                i = value;
            }
        }

        private static void Initialize()
        {
            GameObject g = new GameObject("InputManager");
            i = g.AddComponent<InputManager>();
        }

        /// <summary>
        /// Needs a scene object named Main Camera; the HUD camera falls back to it when Main Camera
        /// 1 is absent. Both should be orthographic because the pointer is converted at screen
        /// depth zero, which on a perspective camera puts every point at the camera's position.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            viewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
            if (!viewCamera.orthographic)
                Debug.LogWarning("Camera Input won't work on perspective camera, please set to orthographic");

            GameObject nextCam = GameObject.Find("Main Camera 1");
            this.hudCamera = nextCam != null ? nextCam.GetComponent<Camera>() : viewCamera;
            if (!hudCamera.orthographic)
                Debug.LogWarning("Camera Input won't work on perspective camera, please set to orthographic");
        }

        /// <summary>
        /// Does nothing without touches; otherwise it fires UserActivity and routes by the first
        /// touch's phase: began; ended or canceled (also when the second touch ends); moved or
        /// stationary; or anything else.
        /// </summary>
        private void Update()
        {
            if (Input.touchCount == 0)
            {
                return;
            }
            UserActivity();

            mouseViewPortPos = viewCamera.ScreenToViewportPoint(Input.mousePosition);
            mouseGameCameraWorldPosition = viewCamera.ScreenToWorldPoint(Input.mousePosition);
            mouseHUDCameraWorldPosition = (hudCamera.ScreenToWorldPoint(Input.mousePosition));

            fingerPosition = mouseGameCameraWorldPosition;
            fingerPosition.z = transformTouchObject.position.z;
            if (Input.touchCount > 1)
            {
                HandleMultiTouch();
            }

            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // While in pinch mode a touch start is ignored; the flag clears on the next
                // release frame.
                if (wasPinch) { return; }
                mouseViewPortLastPosition = mouseViewPortPos;

                dragDistance = 0;
                Touched();

                // HUD colliders win: world colliders are tested only when nothing on the HUD layer
                // is under the pointer, and with no hit at all only the global enter event fires
                // and the touch is marked as starting on empty space.
                int c = Physics2D.OverlapPointNonAlloc(mouseHUDCameraWorldPosition, result, hudLayer);
                if (c > 0)
                {
                    HandleRaycastResults(c);
                }
                else if ((c = Physics2D.OverlapPointNonAlloc(mouseGameCameraWorldPosition, result)) > 0)
                {
                    HandleRaycastResults(c);
                }
                else
                {
                    TouchEnterEvent(mouseGameCameraWorldPosition);
                    startedEmpty = true;
                }

            }
            else if (Input.GetTouch(0).phase == (TouchPhase.Ended) || Input.GetTouch(0).phase == (TouchPhase.Canceled) ||
                (Input.touchCount >= 2 && (Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Canceled)))
            {
                if (wasPinch) { wasPinch = false; }
                Released();


                if (touchable == null)
                {
                    if (!startedEmpty)
                    {
                        return;
                    }

                    TouchExitEvent(mouseGameCameraWorldPosition);
                    return;
                }
                // The global exit fires first, then each held object gets a drag exit if the touch
                // turned into a drag, or a plain exit otherwise.
                TouchExitEvent(mouseGameCameraWorldPosition);
                foreach (TouchObject touch in touchable)
                {
                    if (wasDrag)
                    {
                        touch.HandleTouchDragExit(mouseGameCameraWorldPosition);
                    }
                    else
                    {
                        touch.HandleTouchExit(mouseGameCameraWorldPosition);

                    }
                }
                touchable.Clear();
                if (Input.touchCount == 1) { wasDrag = false; }
            }
            else if (Input.GetTouch(0).phase == (TouchPhase.Moved) || Input.GetTouch(0).phase == (TouchPhase.Stationary))
            {
                if (wasPinch) { return; }
                // Movement is summed frame to frame until the threshold. Example: moves of 0.02
                // and then 0.04 give 0.06, which passes 0.05, so the second frame sets wasDrag and
                // drag events start that same frame; after that the sum stops growing.
                if (dragDistance < triggerDragDistance)
                {

                    if (mouseViewPortLastPosition != mouseViewPortPos)
                    {
                        dragDistance += Vector2.Distance(mouseViewPortLastPosition, mouseViewPortPos);
                        mouseViewPortLastPosition = mouseViewPortPos;
                        if (dragDistance >= triggerDragDistance) { wasDrag = true; }
                    }
                }
                if (!wasDrag) { return; }
                Dragged();
                if (touchable == null || touchable.Count == 0)
                {
                    // Drag events carry the viewport position, not the world position used for
                    // enter and exit.
                    TouchDragEvent(mouseViewPortPos);
                    return;
                }
                TouchDragEvent(mouseViewPortPos);
                foreach (TouchObject touch in touchable)
                {
                    touch.HandleTouchDrag(mouseViewPortPos);
                }

            }
            else
            {
                TouchObject.HandleNoTouch();
            }

        }

        /// <summary>
        /// For each hit collider, its own and child TouchObjects that have their own Collider2D are
        /// added to touchable and told the touch entered. If any returns true, later hits are
        /// skipped, so a consuming object keeps the touch from colliders behind it. The global
        /// enter event gets the game-camera world point even for HUD hits.
        /// </summary>
        private void HandleRaycastResults(int hits)
        {
            startedEmpty = false;
            bool wasConsumed = false;
            TouchEnterEvent(mouseGameCameraWorldPosition);
            for (int i = 0; i < hits; i++)
            {
                TouchObject[] behaviours= result[i].GetComponentsInChildren<TouchObject>();
                if (behaviours.Length == 0)
                {
                    continue;
                }
                // GetComponentsInChildren lists the hit object's own components first, so this
                // passes only when the collider object itself has a TouchObject.
                if(result[i].gameObject != behaviours[0].gameObject)//Zum Raycasten einfach das RAcastscript in Eine Eltern-ebene setzen! //
                {
                    continue;
                }
                for (int j = 0; j < behaviours.Length; j++)
                {
                    if (behaviours[j].GetComponent<Collider2D>() == null)
                    {
                        continue;
                    }
                    touchable.Add(behaviours[j]);
                    if (behaviours[j].HandleTouchEnter(mouseGameCameraWorldPosition))
                    {
                        wasConsumed = true;
                    }
                }

                if (wasConsumed)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// ExitTouch and ExitTouchDrag let an object leave the current touch early; it is told only
        /// if it was held, and it then gets no call on release.
        /// </summary>
        public void ExitTouch(TouchObject touchobject)
        {
            if (touchable.Remove(touchobject))
            {
                touchobject.HandleTouchExit(mouseGameCameraWorldPosition);
            }
        }

        public void ExitTouchDrag(TouchObject touchobject)
        {
            if (touchable.Remove(touchobject))
            {
                touchobject.HandleTouchDragExit(mouseGameCameraWorldPosition);
            }
        }

        /// <summary>
        /// An ending second or first touch raises the global exit at that finger's world point.
        /// Otherwise, with exactly two touches, pinch mode starts and TwoFingerTouchEvent gets both
        /// screen positions and whether any touch began this frame; with three or more touches
        /// nothing is raised here.
        /// </summary>
        void HandleMultiTouch()
        {
            if (Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Canceled)
            {
                TouchExitEvent(viewCamera.ScreenToWorldPoint(new Vector3(Input.GetTouch(1).position.x, Input.GetTouch(1).position.y)));
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                TouchExitEvent(viewCamera.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y)));
            }
            else
            {
                bool hasBegan = false;
                foreach (var touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        hasBegan = true;
                    }
                }
                if (Input.touchCount == 2)
                {
                    wasPinch = true;
                    TwoFingerTouchEvent(Input.GetTouch(0).position, Input.GetTouch(1).position, hasBegan);
                }
            }
        }
    }
}
