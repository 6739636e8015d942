/*
 * Lets the player drag registered Transforms with the mouse or a single touch. The extension
 * methods forward to one TouchDragManager, which holds the list of draggable transforms, the
 * current target and the camera used for raycasts and screen-to-world conversion. In each Update
 * the manager either picks a target by raycasting on a press, or keeps a target set in code by one
 * of the Add…Dragging methods. While the button is held it moves a world target under the pointer,
 * and it eases the object toward that target every frame. A camera has to be set, or found through
 * Camera.main, because Update drops all listeners when it is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using PRIDALIN;

namespace PRIDALIN
{
	public class TouchDragListener : MonoBehaviour
	{
		
	}
	
	/// <summary>
	/// Lets a Transform register or unregister itself; each call goes through
	/// TouchDragManager.Instance, so the first call creates the manager.
	/// </summary>
	public static class TouchDragExtensions
	{
		public static void AddDragListener(this Transform transform)
		{
			TouchDragManager.Instance.AddListener(transform);
		}
		
		public static void RemoveDragListener(this Transform transform)
		{
			TouchDragManager.Instance.RemoveListener(transform);
		}
		
		public static void AddToCurrentlyDraggingObject(this Transform transform)
		{
			TouchDragManager.Instance.AddToCurrentlyDraggingObject(transform);
		}
		
		public static void AddListenerWithIsDraggingByDefault(this Transform transform)
		{
			TouchDragManager.Instance.AddListenerWithIsDraggingByDefault(transform);
		}
		
	}

	public class TouchDragManager : MonoBehaviour
    {
        #region Singleton
        static TouchDragManager instance;

        Camera uiCamera;
		
		public Camera UICamera{ get{ return uiCamera; } }

        /// <summary>
        /// Resets the filter to ~0, every layer, so a mask passed earlier to the other overload is
        /// dropped.
        /// </summary>
        public void SetCamera(Camera _camera)
        {
            uiCamera = _camera;
            layermaskFiltering = ~0;
        }

        public void SetCamera(Camera _camera, LayerMask layerMask)
        {
            uiCamera = _camera;
            layermaskFiltering = layerMask;
        }
        public static TouchDragManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // Prefers a manager already in the scene; only when none exists does it build
                    // a hidden object that survives scene loads and is not saved with the scene.
                    instance = FindObjectOfType(typeof(TouchDragManager)) as TouchDragManager;

                    if (instance == null)
                    {
                        instance = new GameObject("TouchDragManager").AddComponent<TouchDragManager>();
                        DontDestroyOnLoad(instance.gameObject);
                        instance.gameObject.hideFlags = HideFlags.HideAndDontSave;
                    }
                }
                return instance;
            }
        }

        #endregion

        /// <summary>
        /// True only after a press in Update picked a listener; the two Add…Dragging methods set a
        /// target without raising it.
        /// </summary>
        public bool isDraggingSomething = false;
        List<Transform> listOfListeners = new List<Transform>();
        public LayerMask layermaskFiltering = ~0;
        /// <summary>
        /// Area in fractions of the screen where presses and drags count; the default covers the
        /// whole screen.
        /// </summary>
        Rect drag2DRectNormalized = new Rect(0, 0, 1, 1);
        /// <summary>
        /// World z kept for the dragged object, so pointer moves change only x and y.
        /// </summary>
        public float LocalZPosition = 0;
        Vector2 LastMousePosition = new Vector2(-999, -999);
        public float ZDistance = 0;
        /// <summary>
        /// When true, button-up does not end the drag and presses do not raycast for a new target;
        /// cleared when a new listener is added or the target is removed.
        /// </summary>
        public bool isInAlwaysDrag = false;
        /// <summary>
        /// Static, so every reader sees the same value; it is reset to 0 whenever a drag ends.
        /// </summary>
        public static float LastFrameShakeSpeed = 0;
        float lastFrameShakeTimeStarted = 0;

        public void Empty(){
            listOfListeners.Clear();
        }
        /// <summary>
        /// Update calls this when the camera is gone, so a lost camera never leaves a half-started
        /// drag behind.
        /// </summary>
        public void RemoveAllDragListeners()
        {
			Empty();
            currentListenerTransform = null;
            someListenerExistToMove = false;
            isInAlwaysDrag = false;
            LastFrameShakeSpeed = 0;
            isDraggingSomething = false;
        }

        public void AddListener(Transform transform)
        {

			// Falls back to Camera.main when no camera is set.
			if (!instance.UICamera)
			{
				Debug.Log("UI Camera not assigned. Using Camera.main Instead. Use TouchDragManager.Instance.SetCamera(Camera c) to set camera");
				instance.uiCamera = Camera.main;
			}
			
            // A transform already in the list is ignored, and only a newly added one turns
            // always-drag mode off.
            if (!listOfListeners.Contains(transform))
            {
                listOfListeners.Add(transform);
                isInAlwaysDrag = false;
            }
        }

        /// <summary>
        /// Makes t the target at once in press-and-release mode: it follows the pointer while the
        /// button is held, and the next button-up releases it.
        /// </summary>
        public void AddListenerWithIsDraggingByDefault(Transform t)
        {

			if (!instance.UICamera)
			{
				Debug.Log("UI Camera not assigned. Using Camera.main Instead. Use TouchDragManager.Instance.SetCamera(Camera c) to set camera");
				instance.uiCamera = Camera.main;
			}
			
            AddListener(t);

            currentListenerTransform = t;
            someListenerExistToMove = true;
            isInAlwaysDrag = false;
            LocalZPosition = currentListenerTransform.position.z;
            // The drag starts where the object is, without the grab offset of an earlier press.
            TargetOfObjectIfAlwaysDrag = currentListenerTransform.position;
            ExtraOffset = Vector3.zero;

            {
                // Seeds the shake baseline, so the first speed is measured from this moment and
                // not from an older press.
                LastMousePosition = InputX.mousePosition;
                lastFrameShakeTimeStarted = Time.time;
            }
        }

        /// <summary>
        /// Like the method above but in always-drag mode: button-up no longer ends the drag, so t
        /// stays the target until it is removed and follows the pointer whenever the button is
        /// held.
        /// </summary>
        public void AddToCurrentlyDraggingObject(Transform t)
        {

			if (!instance.UICamera)
			{
				Debug.Log("UI Camera not assigned. Using Camera.main Instead. Use TouchDragManager.Instance.SetCamera(Camera c) to set camera");
				instance.uiCamera = Camera.main;
			}
			
            if (!listOfListeners.Contains(t))
            {
                listOfListeners.Add(t);
            }
            isInAlwaysDrag = true;

            currentListenerTransform = t;
            someListenerExistToMove = true;
            LocalZPosition = currentListenerTransform.position.z;
            // Starting the target at the object's own position, without the grab offset of an
            // earlier press, stops it from jumping before the first pointer move.
            TargetOfObjectIfAlwaysDrag = currentListenerTransform.position;
            ExtraOffset = Vector3.zero;

            {
                LastMousePosition = InputX.mousePosition;
                lastFrameShakeTimeStarted = Time.time;
            }
        }

        public void RemoveListener(Transform transform)
        {
            if (listOfListeners.Contains(transform))
            {
                // Drag state is cleared only when the removed transform is the current target;
                // removing any other listener leaves a running drag untouched.
                if (currentListenerTransform && transform == currentListenerTransform)
                {
                    currentListenerTransform = null;
                    someListenerExistToMove = false;
                    isInAlwaysDrag = false;
                    LastFrameShakeSpeed = 0;
                    isDraggingSomething = false;
                }
                listOfListeners.Remove(transform);
            }
        }

        public Rect Drag2DRectNormalized
        {
            get { return drag2DRectNormalized; }

            set
            {
                drag2DRectNormalized = value;
                // Only width and height are checked, and a value out of range is still stored
                // after the error is logged.
                if (drag2DRectNormalized.width > 1 || drag2DRectNormalized.height > 1)
                {
                    Debug.LogError("Drag2DRectNormalized must be normalized!!!");
                }
            }

        }

        public bool isInDragRect(Vector2 mousPos)
        {
            mousPos.x *= UI.inverseScreenWidth;
            mousPos.y *= UI.inverseScreenHeight;

            // Rect.Contains includes the minimum edges and excludes the maximum ones, so with the
            // default rect a pointer that scales to exactly x = 1 counts as outside.
            if (drag2DRectNormalized.Contains(mousPos))
            {
                return true;
            }

            return false;
        }

        void ProcessShakeSpeed()
        {

            Vector2 _mousePosition = InputX.mousePosition;
            float time = Time.time;

            // A second call at the same Time.time keeps the last speed instead of dividing by zero.
            if (time == lastFrameShakeTimeStarted)
            {
                return;
            }

            Vector2 _MouseDelta = _mousePosition - LastMousePosition;
            // Sum of normalized x and y movement times 10, divided by elapsed seconds. Example:
            // 108 px on a 1080-wide screen in 0.1 s gives (0.1*10)/0.1 = 10.
            LastFrameShakeSpeed = ((Mathf.Abs(_MouseDelta.x) * UI.inverseScreenWidth + Mathf.Abs(_MouseDelta.y) * UI.inverseScreenHeight) * 10) / (time - lastFrameShakeTimeStarted);

            LastMousePosition = _mousePosition;
            lastFrameShakeTimeStarted = time;
        }
		
		/// <summary>
		/// True while a target is set; it gates both the release on button-up and the following of
		/// the pointer.
		/// </summary>
		private bool someListenerExistToMove = false;
        private Transform currentListenerTransform = null;
		
		/// <summary>
		/// Fixed world offset added to the target every frame.
		/// </summary>
		public Vector3 Offset;
		/// <summary>
		/// Offset from the grab point to the object's centre at press time, so the object keeps its
		/// place relative to the pointer instead of jumping to centre on it.
		/// </summary>
		Vector3 ExtraOffset;
		
		/// <summary>
		/// World point the object eases toward in both modes; it is written only while the button
		/// is held inside the drag rect.
		/// </summary>
		public Vector3 TargetOfObjectIfAlwaysDrag;

		/// <summary>
		/// Lerp factor per second: at 60 fps, 1/60 × 20 ≈ 0.33 of the remaining distance per frame.
		/// Vector3.Lerp clamps t, so frames of 0.05 s or longer snap to the target.
		/// </summary>
		public int SpeedOfLerp = 20;
        public void Update()
        {

            // A second finger pauses all dragging: the method returns before any release, pick or
            // move is handled.
            if (listOfListeners.Count == 0 || Input.touchCount > 1)
            {
                return;
            }
            
            if (uiCamera == null)
            {
                RemoveAllDragListeners();
                return;
            }

            #region Update Depending On MouseClick
            if (!isInAlwaysDrag)
            {
                bool mouseButtonUp = InputX.GetMouseButtonUp(0);
                // Ends a press-and-release drag; returning here skips this frame's easing, and the
                // cleared target stops all further easing.
                if (someListenerExistToMove && mouseButtonUp)
                {
                    someListenerExistToMove = false;
                    currentListenerTransform = null;
                    LastFrameShakeSpeed = 0;
                    isDraggingSomething = false;
                    return;
                }

                bool mouseButtonDown = InputX.GetMouseButtonDown(0);
                // A new pick is tried only when no target is active, so holding one object never
                // switches to another on a later press.
                if (!someListenerExistToMove && mouseButtonDown)
                {


                    Vector3 _mousePosition = InputX.mousePosition;
                    if (isInDragRect(_mousePosition) == false)
                    {
                        return;
                    }

                    RaycastHit hit;
                    Ray ray = uiCamera.ScreenPointToRay(_mousePosition);
                    if (Physics.Raycast(ray, out hit, 1000, layermaskFiltering))//Little or hi mask flter the objects to be dragged
                    {
                        Transform objectGotten = hit.transform;
                        Vector3 hitPoint = hit.point;
                        Vector3 objectGottenPosition = objectGotten.position;
                        hitPoint.z = objectGottenPosition.z;
                        // Flattening the hit point onto the object's z keeps ExtraOffset in x and
                        // y only. Example: an object at (2,3,5) hit at (2.5,3,4) gives (-0.5,0,0).
                        ExtraOffset = objectGottenPosition - hitPoint;

                        if (listOfListeners.Contains(objectGotten))
                        {
                            currentListenerTransform = objectGotten;
                            someListenerExistToMove = true;
                            LocalZPosition = currentListenerTransform.position.z;

                            {
                                LastMousePosition = _mousePosition;
                                lastFrameShakeTimeStarted = Time.time;
                            }
                            isDraggingSomething = true;
                        }
                    }
                    // Returns even after a successful pick, so the frame of the press never moves
                    // the object.
                    return;
                }
            }
            #endregion

            if (someListenerExistToMove && InputX.GetMouseButton(0))
            {
                Vector3 _mousePosition = InputX.mousePosition;
                if (isInDragRect(_mousePosition) == false)
                {
                    // Leaving the drag rect freezes the target, but because the method returns
                    // here the object also stops easing for that frame.
                    return;
                }

                Vector3 mousePosition = uiCamera.ScreenToWorldPoint(_mousePosition);
                // The z from the camera conversion is replaced with the stored z, so only x and y
                // follow the pointer.
                mousePosition.z = LocalZPosition;
                TargetOfObjectIfAlwaysDrag = mousePosition ;

                ProcessShakeSpeed();
            }

            if (currentListenerTransform)
            {
                currentListenerTransform.position = Vector3.Lerp(currentListenerTransform.position, TargetOfObjectIfAlwaysDrag + Offset + ExtraOffset, Time.deltaTime * SpeedOfLerp);
            }
        }
    }
}
