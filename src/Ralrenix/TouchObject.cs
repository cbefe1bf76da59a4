/*
 * Gives a GameObject touch callbacks from InputManager, tracks the current touch in an InputData
 * record, and can drag the object with the finger. On enter it records the offset between the
 * object and the touch, so a drag keeps the grab point. On drag it converts viewport input to
 * world space, moves the object or its Rigidbody2D when dragable, and then calls the overridable
 * hooks. Objects flagged touchWithoutCollider subscribe to the manager's events themselves and use
 * no grab offset. A static registry lets HandleNoTouch reset the state of every live instance at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Ralrenix
{
	public class TouchObject : MonoBehaviour
	{
		#region Properties
		// Sprites setting helpers
		public const string DRAGABLE_NON_SIMPLE_SPRITE_TOUCH_BEGAN = "dragableNonSimpleSpriteTouchBegan";
		/// <summary>
		/// Set when the object subscribes directly to the manager's events; it makes
		/// HandleTouchEnter drop the grab offset.
		/// </summary>
		bool noCollider;

		[SerializeField] bool dragable;
		[SerializeField] bool touchWithoutCollider;
		/// <summary>
		/// Returned from HandleTouchEnter, even when touch is disabled.
		/// </summary>
		[SerializeField] bool swallowTouch;

		protected Transform transformTouchObject;
		protected InputManager inputManager;

		/// <summary>
		/// Object position minus touch position at enter, in world space, with z flattened to zero.
		/// </summary>
		Vector3 positionOffset;
		/// <summary>
		/// Viewport coordinates of the previous touch; HandleTouchDrag measures swipeDirection from
		/// this value.
		/// </summary>
		Vector3 touchViewPortLastPosition;

		InputData data = new InputData();

		public struct InputData
		{
			public int state; // 0 = none, 1 = touch entered, 2 = touch draged, 3 = exit. 4 = exit drag
			public Vector3 lastPos; // world space last position of input
			public Vector3 currentPos; // world space current position of input
			public Vector3 swipeDirection; // swipe direction from last to current;
		}

		protected InputData InputState
		{
			get{ return data; }
		}

		public bool touchEnabled = true;

		bool Init;
		#endregion

		#region Getters/Setters

        public Transform TransformTouchObject
        {
            get
            {
                return transformTouchObject;
            }
        }
		#endregion 

		#region Delegates
		public event Action OnTouch;
		#endregion

		protected virtual void Awake()
		{
			transformTouchObject = transform;
		}

		protected virtual void Start()
		{
			inputManager = InputManager.I;

			// The struct is copied into the list; HandleNoTouch resets this object's data through
			// touchObjects.
			dataList.Add(data);
			touchObjects.Add(this);

			Init = true;

			OnEnable ();
		}

		void OnDestroy()
		{
			touchObjects.Remove(this);
		}
		
		void OnEnable()
		{
			// Init guards this because Unity calls OnEnable before Start, while inputManager is
			// still unset; Start then calls OnEnable once itself.
			if (!Init)
				return;

			if (!touchWithoutCollider)
				return;

			noCollider = true;

			inputManager.TouchEnterEvent += HandleTouchEnter;
			inputManager.TouchExitEvent += HandleTouchExit;
			inputManager.TouchDragEvent += HandleTouchDrag;
		}

		void OnDisable()
		{
			if (!Init)
				return;

			if (!touchWithoutCollider)
				return;

			inputManager.TouchEnterEvent -= HandleTouchEnter;
			inputManager.TouchExitEvent -= HandleTouchExit;
			inputManager.TouchDragEvent -= HandleTouchDrag;
		}
		#region Handling Input

		[SerializeField]
		protected Vector2 touchAdditionalOffset = Vector2.zero;

		public bool HandleTouchEnter(Vector3 position)
		{
			if (!touchEnabled)
			{
				return swallowTouch;
			}

			// Enter receives a world position, which is kept in viewport space so it can be
			// compared with later drag positions.
			touchViewPortLastPosition = InputManager.I.Camera.WorldToViewportPoint(position);

			data.state = 1;

            // Calculate starting position.
            Vector3 touchableWorldPosition = transformTouchObject.position;
            // Copying the object's z makes the offset's z zero, so dragging never changes the
            // object's depth.
            position.z = touchableWorldPosition.z;
            positionOffset = transformTouchObject.position - position;

			if (noCollider) positionOffset = Vector3.zero;

			data.lastPos = data.currentPos = position + positionOffset + (Vector3)touchAdditionalOffset;

			if (OnTouch != null)
			{
				OnTouch();
			}

			TouchEnter();
            ReceiveInput();

			return swallowTouch;
		}

		public void HandleTouchDrag(Vector3 position)
		{
			if (!touchEnabled)
			{
				return;
			}

			data.state = 2;

			// Drag positions arrive in viewport space, so this direction is a viewport delta.
			data.swipeDirection = position - touchViewPortLastPosition;

			Vector3 touch = InputManager.I.Camera.ViewportToWorldPoint(position);
			touch.z = transformTouchObject.position.z;
			
			data.currentPos = touch + positionOffset + (Vector3)touchAdditionalOffset;

			ReceiveInput();

			if (dragable)
			{
				if (GetComponent<Rigidbody2D> () != null)
				{
					GetComponent<Rigidbody2D> ().position = data.currentPos;
				}
				else
				{
					transformTouchObject.position = data.currentPos;
				}
			}

			TouchDrag();

			// lastPos is updated only after TouchDrag, so overrides can compare lastPos with
			// currentPos for this step.
			data.lastPos = data.currentPos;

			touchViewPortLastPosition = position;
		}

		public void HandleTouchExit(Vector3 position)
		{
			if (!touchEnabled)
			{
				return;
			}

			data.state = 3;

			position.z = transformTouchObject.position.z;
			
			// Exit adds the grab offset but not touchAdditionalOffset.
			data.currentPos = position + positionOffset;

			TouchExit();

			ReceiveInput();
		}

		public void HandleTouchDragExit( Vector3 position )
		{
			if (!touchEnabled)
			{
				return;
			}

			data.state = 4;
			
 			position.z = transformTouchObject.position.z;
		 
			data.currentPos = position + positionOffset;

			TouchDragExit();

			ReceiveInput();
		}

		static List< InputData > dataList = new List< InputData >();
		static List< TouchObject > touchObjects = new List< TouchObject >();

		/// <summary>
		/// Zeroes the state for every instance still registered; instances remove themselves in
		/// OnDestroy.
		/// </summary>
		public static void HandleNoTouch()
		{
			for (int i = 0; i < dataList.Count; i++)
			{
				InputData d = dataList[ i ];
				d.state = 0;
				dataList[ i ] = d;
			}

			foreach (TouchObject touchObject in touchObjects)
			{
				touchObject.data.state = 0;
			}
		}
		#endregion
	
		#region Helpers
	
		// override these for derived classes
		protected virtual void TouchExit() {}
		protected virtual void TouchEnter() {}
		protected virtual void TouchDrag() {}
		protected virtual void TouchDragExit() {}

		protected virtual void OnZoomChange()
		{
			// A zoom change ends any drag by asking the manager to exit it for this object.
			ForceTouchDragExit();
		}

		protected void ReceiveInput()
		{

		}
		// Method for derived functions to call to force touch exit.
		protected void ForceTouchExit()
		{
			inputManager.ExitTouch(this);
		}

		protected void ForceTouchDragExit()
		{
			inputManager.ExitTouchDrag(this);
		}
		#endregion
	}
}
