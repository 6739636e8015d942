/*
 * Runs a drag-to-scroll strip of UI elements. Each frame, Update hands input to ButtonXExtension,
 * eases the AllElements container toward a private target point, and then ScrollProcess turns a
 * pointer drag inside a screen-space rect into new target coordinates. A SINGLE view moves the
 * target along x between a fixed start value and endOfScrollX; a BOX view moves it along y between
 * 0 and endOfScrollX. FindRect must run, at Start or through RecalulateBounds, before drags are
 * detected, and it needs BGRenderer and _UICamera assigned. The static CreateScrollView builds the
 * child hierarchy the component expects, and OnDrawGizmos keeps the foreground aligned with the
 * background in the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PRIDALIN
{
    /// <summary>
    /// Adds basic PRIDALIN ScrollView element into scene. You can select the mode of PRIDALINScrollView by using the drop down menu of InspectorMode
    /// </summary>
    public class PRIDALINScrollView : MonoBehaviour
    {

        #region temp variables
        public bool OverrideButtonClickSound;
        public bool lastOverrideButtonClickSound;

        /// <summary>
        /// Set by ButtonDownDone and cleared by ButtonUpDone, or by ScrollProcess once it has sent
        /// the touch-down message, so one press yields at most one message.
        /// </summary>
        public bool isBtnInDownState = false;
        public int indexOfLastBtnDown = 0;
        /// <summary>
        /// Must be assigned whenever the touch-down message can fire: ScrollProcess reads its
        /// Renderer and takes its parent as LastHittedScrollElement.
        /// </summary>
        public Transform LastHittedIfBtnDown;
        public enum Mode
        {
            HORIZONTAL
            , VERTICAL
        }
        public enum Type
        {
            SINGLE
            , BOX
        }

        public Texture2D[] TexturesOfElements;
        [HideInInspector]
        public GameObject[] ScrollElements;
        [HideInInspector]
        public GameObject[] ScrollLocks;
        [HideInInspector]
        public Texture2D textureOfLock;
        [HideInInspector]
        public Material lockMaterial;
        [HideInInspector]
        public bool[] Individual_DoGetButtonDownEvent;
        [HideInInspector]
        public string lastIndividual_DoGetButtonDownEventSaveData;
        [HideInInspector]
        public Texture2D[] IconOfElements;
        [HideInInspector]
        public Material BackGroundMaterial;
        [HideInInspector]
        public Renderer BGRenderer;
        [HideInInspector]
        public bool SortScrollByIndexNumber = false;

        [HideInInspector]
        public int LockSinceIndex = 1; //Starting from element 1
        [HideInInspector]
        public int tempLockSinceIndex = 1; //Starting from element 1
        [HideInInspector]
        public float LockScale = 1f;
        [HideInInspector]
        public float tempLockScale = 1f;
        [HideInInspector]
        public float XYFactorOfScaleOfParentOfLock = 1f;
        [HideInInspector]
        public Vector2 LockLocalPosition = new Vector2(-0.5f, 0f);
        [HideInInspector]
        public Vector2 tempLockLocalPosition = new Vector2(-0.5f, 0f);
        [HideInInspector]
        public float MinCarouselScale = 1f;
        [HideInInspector]
        public string MethodName = "ScrollElement";
        [HideInInspector]
        public string LastMethodName = "ScrollElement";
        [HideInInspector]
        public float HeightOfScrollView = 1.624954f;

        public int BoxSize_X = 2;
        public int BoxSize_Y = 2;
        [HideInInspector]
        public bool doGetTouchDownEvent = false;
        [HideInInspector]
        public bool lastdoGetTouchDownEvent = false;
        public float ContentSize = 1f;
        /// <summary>
        /// Destination that AllElements eases toward. Its start equals the local position
        /// CreateScrollView gives AllElements, so a fresh view does not move. SINGLE views drive
        /// only x and BOX views only y.
        /// </summary>
        private Vector3 TargetPoint = new Vector3(-3.405421f, 0f, -0.07000577f);

        public GameObject LastHittedScrollElement;
        [HideInInspector]
        public Type currentScrollViewType = Type.SINGLE;
        public float ScrollLowerLimitIfBoxType;
        public Mode currentMode = Mode.HORIZONTAL;
        public Mode lastMode = Mode.VERTICAL;
        public MonoBehaviour EventDelegate;
        public Camera _UICamera;
        private float SpeedOfScroll = 5f;
        public Renderer LastHittedRenderer;
        public Transform AllElements;
        [HideInInspector]
        public float endOfScrollX;

        [HideInInspector]
        public float endScrollXGeneral;

        [HideInInspector]
        public Transform ForeGround;
        /// <summary>
        /// Screen-pixel area, in the camera's WorldToScreenPoint space, in which drags are tracked.
        /// It goes stale after the background moves or scales, until FindRect runs again.
        /// </summary>
        public Rect ScrollRect;
        private float CenterXOfScrollLocal = 0f;
        private Vector2 lastMousePosition;
        /// <summary>
        /// Overwritten on every processed drag frame, so after the first sample it holds the time
        /// of the previous sample rather than of the initial press.
        /// </summary>
        private float timeWhenTouchStarted;
        /// <summary>
        /// True from a press until release or until the pointer leaves ScrollRect; a drag is only
        /// tracked while this is set.
        /// </summary>
        private bool previousTouchExist = false;
        private bool isScrolling = false;

        /// <summary>
        /// Offset of the container from its target, refreshed after each ease step; ScrollProcess
        /// uses it to tell whether the scroll has settled.
        /// </summary>
        private Vector3 lerpDifference;

        #endregion

        /// <summary>
        /// Records the pressed element's index for the touch-down message that ScrollProcess may
        /// send later.
        /// </summary>
        void ButtonDownDone(int _indexOfLastBtnDown)
        {
            isBtnInDownState = true;
            indexOfLastBtnDown = _indexOfLastBtnDown;
        }


        void ButtonUpDone()
        {
            isBtnInDownState = false;
        }




        /// <summary>
        /// Example with three elements, LockSinceIndex 1 and doEnable true: lock 0 is hidden and
        /// its element stays clickable, while locks 1 and 2 show and their elements' colliders are
        /// disabled. ScrollElements must be at least as long as ScrollLocks.
        /// </summary>
        public void Locks(bool doEnable)
        {
            for (int i = 0; i < ScrollLocks.Length; i++)
            {
                if (i >= LockSinceIndex)
                {
                    ScrollLocks[i].SetActive(doEnable);
                }
                else
                {
                    ScrollLocks[i].SetActive(false);
                }

                // Uses activeInHierarchy, so a lock under an inactive parent counts as hidden and
                // leaves its element's collider enabled.
                ScrollElements[i].GetComponent<Collider>().enabled = !ScrollLocks[i].activeInHierarchy;
            }
        }




        /// <summary>
        /// [IMPORTANT]
        /// Recalculates the ScrollView's touch area bounds. This is called only on Start() by default.
        /// Please call this function, whenever you change position or scale of ScrollView.
        /// Because.. it is more resource efficient to calculate these stuff less number of times.
        /// </summary>
        void FindRect()
        {
            Transform BGTransform = BGRenderer.transform;
            Vector3 scale = BGTransform.lossyScale;
            float camOrthoSize = _UICamera.orthographicSize;
            Vector3 position = _UICamera.WorldToScreenPoint(BGTransform.position);
            ScrollRect = new Rect(0, 0, 0, 0);


            ScrollRect.y = position.y;
            // Screen width cancels out, so both sides scale by screen height. Example: scale
            // 7.13749 by 1.624954, orthographic size 5, height 1080 gives about 770.9 by 175.5
            // pixels.
            ScrollRect.width = scale.x / (2 * camOrthoSize) * UI.screenWidth * UI.screenHeight / UI.screenWidth;
            ScrollRect.height = scale.y / (2 * camOrthoSize) * UI.screenHeight;
            ScrollRect.x = position.x - (ScrollRect.width * 0.5f);
            ScrollRect.y = position.y - (ScrollRect.height * 0.5f);


            // A z rotation nearest a quarter turn (90 or 270 degrees) swaps width and height, and
            // the rect is centred on the background again; one nearest a half turn keeps them.
            if ((int)(BGRenderer.transform.eulerAngles.z / 90 + 0.5f) % 2 == 1)
            {
                float tempWidth = ScrollRect.width;
                ScrollRect.width = ScrollRect.height;
                ScrollRect.height = tempWidth;
                ScrollRect.x = position.x - (ScrollRect.width * 0.5f);
                ScrollRect.y = position.y - (ScrollRect.height * 0.5f);
            }
        }




        /// <summary>
        /// [IMPORTANT]
        /// Recalculates the ScrollView's touch area bounds. This is called only on Start() by default.
        /// Please call this function, whenever you change position or scale of ScrollView.
        /// If you do not call this.. The ScrollView may not be able to detect touchs if there is a position or scale change
        /// Because.. it is less resource-efficient to calculate these stuff many number of times.
        /// </summary>
        public void RecalulateBounds()
        {
            // Call after any move, scale or rotation of the background, otherwise ScrollRect keeps
            // the old screen area.
            FindRect();
        }








        void Start()
        {
            CenterXOfScrollLocal = 0f;

            FindRect(); //Initialize the ScrollView's touch event boundary
        }

        void OnEnable()
        {
            // Only resets the target, so re-enabling eases the strip back over several frames
            // rather than jumping.
            BounceToStart();
        }



        /// <summary>
        /// Tweens the ScrollView to the starting point
        /// </summary>
        public void BounceToStart()
        {
            if (currentScrollViewType == Type.BOX)
            {
                // BOX views scroll vertically, and y 0 is their start.
                TargetPoint.y = 0;
            }
            else
            {
                TargetPoint.x = -3.405421f;
            }
        }



        /// <summary>
        /// Tweens the ScrollView to the ending point. For BOX cases, it tweens back to the top.
        /// </summary>
        public void BounceToEnd()
        {
            if (currentScrollViewType == Type.BOX)
            {
                TargetPoint.y = 0;
            }
            else
            {
                // For BOX views the end target is also y 0, the same as BounceToStart.
                TargetPoint.x = endOfScrollX;
            }
        }








        /// <summary>
        /// Does the fullscroll animation of this Scroll View
        /// <param name="startDelay">Pass the time reference in seconds at which this 'FullScrollAnimation' should take place</param>
        /// </summary>
        public void FullScrollAnimation(float startDelay)
        {
            StartCoroutine(FullScrollAnimationActual(startDelay));
        }

        IEnumerator FullScrollAnimationActual(float startDelay)
        {
            // A zero or negative delay starts the animation in the same frame.
            if (startDelay > 0)
                yield return new WaitForSeconds(startDelay);

            // At speed 2 the ease keeps roughly e^-4, about 2%, of the gap after each 2-second
            // leg, so the strip nearly reaches each end before turning back.
            SpeedOfScroll = 2f;
            BounceToEnd();
            yield return new WaitForSeconds(2f);

            BounceToStart();
            yield return new WaitForSeconds(2f);

            SpeedOfScroll = 5f;
        }








        // Update is called once per frame
        void Update()
        {
            ButtonXExtension.ProcessInput(EventDelegate, _UICamera);

            // Exponential ease. At 60 fps with speed 5, t is about 0.083, so each frame closes
            // about 8% of the remaining gap.
            AllElements.localPosition = Vector3.Lerp(AllElements.localPosition, TargetPoint, Time.deltaTime * SpeedOfScroll);
            // Computed after the ease step so ScrollProcess sees this frame's remaining distance.
            lerpDifference = AllElements.localPosition - TargetPoint;

            // Runs after the ease, so target changes made here take effect from the next frame.
            ScrollProcess();
        }










        void ScrollProcess()
        {
            #region mouse or touch up - so dont do the event
            bool mouseButtonOrTouchUp = InputX.GetMouseButtonUp(0);

            // Release ends tracking but leaves isScrolling as it was, so the last drag direction
            // still gates the next touch-down message.
            if (mouseButtonOrTouchUp)
            {
                previousTouchExist = false;
                return;
            }
            #endregion

            #region if mouse in button down or touch in button down
            if ((previousTouchExist && InputX.GetMouseButton(0)))
            {


                #region mouse in button down or touch in button down
                Vector2 pos = (InputX.mousePosition);

                // Leaving the rect ends the drag. If the press was a tap rather than a scroll, it
                // can still produce the touch-down message here.
                if (!ScrollRect.Contains(pos))
                {
                    float currentTargetPointDiff = currentMode == Mode.HORIZONTAL ? Mathf.Abs(lerpDifference.x) : Mathf.Abs(lerpDifference.y);

                    // Fires only for a SINGLE view with a pending press, touch-down events on, no
                    // scroll in progress, and the strip within 0.1 units of its target on the
                    // scroll axis.
                    if (currentScrollViewType == PRIDALIN.PRIDALINScrollView.Type.SINGLE && isBtnInDownState && doGetTouchDownEvent && isScrolling == false && currentTargetPointDiff <= 0.1f)
                    {
                        isBtnInDownState = false;
                        LastHittedRenderer = LastHittedIfBtnDown.GetComponent<Renderer>();
                        LastHittedScrollElement = LastHittedIfBtnDown.transform.parent.gameObject;
                        // With the default MethodName this sends Action_ScrollElement_TouchDown to
                        // EventDelegate, passing the pressed index.
                        EventDelegate.SendMessage("Action_" + MethodName + "_TouchDown", indexOfLastBtnDown);
                    }

                    previousTouchExist = false; //the next touch is important, so compare only with the next touch
                    return;
                }
                #endregion

                #region mouse in not in button down or touch in not in button down
                float differenceOfPosition = 0;

                if (currentMode == Mode.HORIZONTAL && currentScrollViewType != PRIDALIN.PRIDALINScrollView.Type.BOX)
                {
                    differenceOfPosition = pos.x - lastMousePosition.x;

                    // A mostly vertical move in a horizontal strip is treated as not scrolling and
                    // ignored, so a nested vertical gesture is not taken as a scroll.
                    if (Mathf.Abs(differenceOfPosition) < Mathf.Abs(pos.y - lastMousePosition.y))
                    {
                        isScrolling = false;
                        // Returns before lastMousePosition is updated, so the next frame compares
                        // against the last accepted sample.
                        return;
                    }
                    else
                    {
                        isScrolling = true;
                    }
                }
                else
                {
                    // Reversed subtraction so that dragging up gives a positive value, which the
                    // BOX branch subtracts from y.
                    differenceOfPosition = lastMousePosition.y - pos.y;

                    if (Mathf.Abs(differenceOfPosition) < Mathf.Abs(pos.x - lastMousePosition.x))
                    {
                        isScrolling = false;
                        return;
                    }
                    else
                    {
                        isScrolling = true;
                    }
                }

                differenceOfPosition *= UI.inverseScreenWidth; //divide by screen width
                float currentRealSinceStartup = Time.realtimeSinceStartup;
                float timePassed = currentRealSinceStartup - timeWhenTouchStarted;
                timeWhenTouchStarted = currentRealSinceStartup;



                // Turns the move into a speed. Example: 40 pixels on a 1920-wide screen over 0.02
                // s gives 40/1920/0.02*0.5, about 0.52 units added to the target.
                differenceOfPosition = differenceOfPosition / timePassed * 0.5f;


                if (currentScrollViewType == Type.BOX)
                {
                    TargetPoint.y -= differenceOfPosition;

                    // Clamps y into the range 0 to endOfScrollX.
                    if (TargetPoint.y < 0)
                    {
                        TargetPoint.y = 0;
                    }

                    if (TargetPoint.y > endOfScrollX)
                    {
                        TargetPoint.y = endOfScrollX;
                    }
                }
                else
                {
                    TargetPoint.x += differenceOfPosition;

                    // Clamps x between endOfScrollX and the start value, the same value
                    // BounceToStart uses.
                    if (TargetPoint.x > (-3.405421f))
                    {
                        TargetPoint.x = -3.405421f;
                    }

                    if (TargetPoint.x < endOfScrollX)
                    {
                        TargetPoint.x = endOfScrollX;
                    }
                }

                lastMousePosition = pos;
                #endregion
            }
            else if ((InputX.GetMouseButtonDown(0))) //INITIAL TOUCH on button down or touch down
            {
                // Only the first press frame arms tracking; the movement delta is measured from
                // the next frame onward.
                previousTouchExist = true;
                Vector2 pos = (InputX.mousePosition);
                lastMousePosition = pos;
                timeWhenTouchStarted = Time.realtimeSinceStartup;
            }
            #endregion
        }




        /// <summary>
        /// Adds foreground colliders to the ScrollView - Maybe needed if you have a scrollview as a child of another scrollview
        /// </summary>
        public void AddForeGroundColliders(string key)
        {
            // Logs an error and adds nothing unless the exact expected key string is passed.
            if (key != "YOUR_ACCESS_KEY")
            {
                Debug.LogError("You are not allowed to use AddForeGroundColliders");
                return;
            }

            BoxCollider fgColA = ForeGround.gameObject.AddComponent<BoxCollider>();
            // Each collider spans 1000 units, and their centres at plus and minus 500.5 put the
            // inner edges at plus and minus 0.5. That flanks the foreground's own unit-wide local
            // span and leaves it open.
            fgColA.center = new Vector3(500.5f, 0, -0.01f);
            fgColA.size = new Vector3(1000.0f, 1, 0.01f);

            BoxCollider fgColB = ForeGround.gameObject.AddComponent<BoxCollider>();
            fgColB.center = new Vector3(-500.5f, 0, -0.01f);
            fgColB.size = new Vector3(1000.0f, 1, 0.01f);
        }




        /// <summary>
        /// Use this to spawn a Scroll View element into your scene
        /// </summary>
        public static void CreateScrollView(string key)
        {
            if (key != "YOUR_ACCESS_KEY")
            {
                Debug.LogError("You are not allowed to use CreateScrollView");
                return;
            }

            //MAIN PARENT
            GameObject myScrollView = new GameObject("ScrollView");
            // Builds ScrollView, then FullParent, then BG, ForeGround and MainParent, with
            // AllElements and a sample Element under MainParent. OnDrawGizmos later finds BG and
            // ForeGround by these names.
            PRIDALINScrollView ScrollView = myScrollView.AddComponent<PRIDALINScrollView>();

            //Parent for scrollview hierarchy
            GameObject FullParent = new GameObject("FullParent");
            FullParent.transform.parent = myScrollView.transform;
            FullParent.transform.localPosition = new Vector3(0f, 0f, -0.06986117f);

            //for the background
            GameObject BG = GameObject.CreatePrimitive(PrimitiveType.Cube);
            BG.name = "BG";
            BG.transform.parent = FullParent.transform;
            // The z offset cancels FullParent's negative z, so the background sits at the root's
            // depth.
            BG.transform.localPosition = new Vector3(3.568745f, 0, 0.06986117f);
            BG.transform.localScale = new Vector3(7.13749f, 1.624954f, 1f);
            DestroyImmediate(BG.GetComponent<Collider>()); //Destroy the default mesh collider
            BoxCollider bg_BoxCol = (BG.AddComponent<BoxCollider>());
            // A thin box replaces the cube's default collider so the background can still be hit.
            bg_BoxCol.size = new Vector3(1f, 1f, 0.01f);
            ScrollView.BGRenderer = BG.GetComponent<Renderer>();
            //END- for the background


            //for the foreground
            GameObject ForeGround = GameObject.CreatePrimitive(PrimitiveType.Cube);
            ForeGround.name = "ForeGround";
            ForeGround.transform.parent = FullParent.transform;
            ForeGround.transform.localPosition = new Vector3(3.568745f, 0, -0.1590052f);
            ForeGround.transform.localScale = new Vector3(7.13749f, 1.624954f, 1f);
            DestroyImmediate(ForeGround.GetComponent<Collider>()); //Destroy the default mesh collider
            ScrollView.ForeGround = ForeGround.transform;
            Material BackgroundMat = Resources.Load("PRIDALINData/Materials/scrollBG", typeof(Material)) as Material;
            // Sets the shader on the loaded shared material asset, which changes every renderer
            // using that material.
            BackgroundMat.shader = Shader.Find("PRIDALIN/Predefined/ScrollView_Background");
            BG.GetComponent<Renderer>().sharedMaterial = BackgroundMat;
            ForeGround.GetComponent<Renderer>().sharedMaterial = (Resources.Load("PRIDALINData/Materials/scrollForeground", typeof(Material)) as Material);
            ForeGround.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("PRIDALIN/Predefined/ScrollView_Foreground");
            //END- for the foreground


            //For the collider activation and deactivation
            GameObject MainParent = new GameObject("MainParent");
            MainParent.transform.parent = FullParent.transform;
            MainParent.transform.localPosition = new Vector3(3.568745f, 0f, 0.06986117f);
            //END - For the collider activation and deactivation

            GameObject AllElements = new GameObject("AllElements");
            AllElements.transform.parent = MainParent.transform;
            // Matches the initial TargetPoint, so Update does not move the container at start.
            AllElements.transform.localPosition = new Vector3(-3.405421f, 0, -0.07000577f);
            AllElements.transform.localScale = Vector3.one * 0.84f;
            ScrollView.AllElements = AllElements.transform;
            // Takes the main camera; FindRect uses its orthographic size, so a perspective main
            // camera gives a wrong rect.
            ScrollView._UICamera = Camera.main;

            GameObject SingleElementSample = new GameObject("Element");
            Mesh quadMesh = Resources.Load("PRIDALINData/Models/Plane_LeftAnchor", typeof(Mesh)) as Mesh;
            SingleElementSample.AddComponent<MeshFilter>().sharedMesh = quadMesh;
            SingleElementSample.AddComponent<MeshRenderer>();
            SingleElementSample.name = "Element";
            SingleElementSample.transform.parent = AllElements.transform;
            SingleElementSample.transform.localPosition = new Vector3(0f, 0f, 0f);
            SingleElementSample.transform.localEulerAngles = new Vector3(0f, 180f, 0);
            SingleElementSample.transform.localScale = new Vector3(1.344876f, 1.344876f, 1f);

            SingleElementSample.GetComponent<Renderer>().sharedMaterial = (Resources.Load("PRIDALINData/Materials/scrollElement", typeof(Material)) as Material);
            SingleElementSample.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("PRIDALIN/Predefined/ScrollView_Btns");
            // The sample element is hidden and serves only as a template.
            SingleElementSample.GetComponent<Renderer>().enabled = false;
        }











        void OnDrawGizmos()
        {
            // Restores missing references by child name, which requires the FullParent/ForeGround
            // and FullParent/BG hierarchy that CreateScrollView builds.
            if (!ForeGround)
            {
                ForeGround = transform.FindChild("FullParent").FindChild("ForeGround");
            }

            if (!BGRenderer)
            {
                BGRenderer = transform.FindChild("FullParent").FindChild("BG").GetComponent<Renderer>();
            }

            // Range with int arguments excludes 50, so about one call in 50 copies the
            // background's x, y and scale onto the foreground while keeping the foreground's own
            // z.
            if (UnityEngine.Random.Range(0, 50) == 0)
            {
                Vector3 rendererPos = BGRenderer.transform.localPosition;
                rendererPos.z = ForeGround.localPosition.z;
                ForeGround.localPosition = rendererPos;
                ForeGround.transform.localScale = BGRenderer.transform.localScale;
            }
        }
    } //END OF CLASS
} //END OF NAMESPACE
