/*
 * Turns left-mouse presses and releases from InputX into SendMessage calls on the collider under
 * the pointer, and holds an optional click sound. On a press, ProcessInput raycasts up to 100
 * units and remembers the hit collider and pointer position. It then sends ButtonOnClickEnter to
 * that collider. On the release, it sends ButtonOnClickExit: true if the release lands on a
 * collider with the same name without moving far, false otherwise. The static fields are shared by
 * every caller, so one ProcessInput caller per frame keeps the press and release paired.
 */
using UnityEngine;

namespace PRIDALIN
{
    /// <summary>
    /// Payload of ButtonOnClickEnter: the MonoBehaviour that ran ProcessInput and a method name
    /// built as "Action_" plus the pressed collider's name.
    /// </summary>
    public struct ButtonClickAnimationData
    {
        public MonoBehaviour Caller;
        public string MethodToCall;

        public ButtonClickAnimationData(MonoBehaviour caller, string methodToCall)
        {
            Caller = caller;
            MethodToCall = methodToCall;
        }
    }
    public static class ButtonXExtension
    {
        static float volume;
        private static AudioClip btnClickSound = null;

        /// <summary>
        /// Setting a different clip destroys the previous one, and the new clip is kept across
        /// scene loads. Passing the clip already set returns early and also keeps the old volume.
        /// </summary>
        public static void SetButtonClickSound(AudioClip clip, float _volume)
        {
            if (btnClickSound)
            {
                if (btnClickSound == clip) { return; }
                MonoBehaviour.Destroy(btnClickSound);
            }
            btnClickSound = clip;
            MonoBehaviour.DontDestroyOnLoad(btnClickSound);
            volume = _volume;
        }

        /// <summary>
        /// Does nothing until SetButtonClickSound has supplied a clip.
        /// </summary>
        public static void PlayButtonClickSound()
        {
            if (btnClickSound)
            {
                SoundPlayer.Play2DSound(btnClickSound, volume);
            }
        }

        private static Vector2 pointWhenMouseDown;
        private static Collider objectHitted;
        static RaycastHit hitObject;
        public static bool DoLog = false;

        /// <summary>
        /// Result of the latest raycast from either the press branch or the release branch of
        /// ProcessInput.
        /// </summary>
        public static RaycastHit lastHitInfo
        {
            get
            {
                return hitObject;
            }
        }

        public static Ray clickRay;
        public static void ProcessInput(this MonoBehaviour reference, Camera cam)
        {
            if (DoLog)
            {
                Debug.Log("ProcessInput From : " + reference.name);
            }
            // A release is handled only in frames without a press, so a press and a release in the
            // same frame leave the press pending until a later release.
            bool foundMouseUp = InputX.GetMouseButtonUp(0);

            if (InputX.GetMouseButtonDown(0))
            {
                Ray clickRay = cam.ScreenPointToRay(InputX.mousePosition);
                if (Physics.Raycast(clickRay, out hitObject, 100))
                {
                    pointWhenMouseDown = InputX.mousePosition;
                    objectHitted = hitObject.collider;
                    objectHitted.SendMessage("ButtonOnClickEnter", new ButtonClickAnimationData(reference, "Action_" + objectHitted.name), SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (foundMouseUp)
            {
                Vector2 mouseUp = InputX.mousePosition;
                Ray clickRay = cam.ScreenPointToRay(mouseUp);
                if (Physics.Raycast(clickRay, out hitObject, 100))
                {
                    Collider curObj = hitObject.collider;
                    // Matches by name, so a different collider with the same name also completes
                    // the click.
                    if (objectHitted && curObj.name == objectHitted.name)
                    {
                        // The drag is measured as a fraction of the screen. On a 1000-pixel-wide
                        // screen, a 15-pixel move gives 0.015 and still counts as a click, and a
                        // 25-pixel move gives 0.025 and cancels it.
                        Vector2 offset = mouseUp - pointWhenMouseDown;
                        offset.x *= UI.inverseScreenWidth;
                        offset.y *= UI.inverseScreenHeight;
                        if (Mathf.Abs(offset.x) > 0.02f || Mathf.Abs(offset.y) > 0.02f)
                        {
                            objectHitted.SendMessage("ButtonOnClickExit", false, SendMessageOptions.DontRequireReceiver);
                        }
                        else
                            objectHitted.SendMessage("ButtonOnClickExit", true, SendMessageOptions.DontRequireReceiver);
                    }
                    else if (objectHitted)
                    {
                        objectHitted.SendMessage("ButtonOnClickExit", false, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else if (objectHitted)
                {
                    objectHitted.SendMessage("ButtonOnClickExit", false, SendMessageOptions.DontRequireReceiver);
                }
                // Cleared on every release, so a later release with no fresh press sends nothing.
                objectHitted = null;
            }
        }
    }
}
