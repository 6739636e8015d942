/*
 * Screen helpers: screen size and aspect values, a screenshot routine, and transform extensions.
 * The extensions size a quad to its texture, find a quad's pixel rect under an orthographic
 * camera, and turn a screen rect into a UV scale-and-offset vector. The inverse sizes, aspect
 * ratio and ideal aspect ratio are computed on first read and cached, so they keep their first
 * values even if the resolution later changes.
 */
using UnityEngine;

namespace PRIDALIN
{
    public static class UI
    {

        // =========================================================================
        public static float screenWidth
        {
            get { return Screen.width; }
        }
        public static float screenHeight
        {
            get { return Screen.height; }
        }

        public static Vector2 screenSize
        {
            get { return new Vector2(Screen.width, Screen.height); }
        }

        static float _inverseScreenHeight = 0;
        public static float inverseScreenHeight
        {
            get
            {
                if (_inverseScreenHeight == 0)
                    _inverseScreenHeight = 1.0f / Screen.height;
                return _inverseScreenHeight;
            }
        }

        static float _inverseScreenWidth = 0;
        public static float inverseScreenWidth
        {
            get
            {
                if (_inverseScreenWidth == 0)
                    _inverseScreenWidth = 1.0f / Screen.width;
                return _inverseScreenWidth;
            }
        }
        static float _aspectRatio = 0;
        public static float aspectRatio
        {
            get
            {
                // A 1920x1080 screen gives about 1.78; once non-zero, the value is not recomputed.
                if (_aspectRatio == 0)
                    _aspectRatio = ((float)Screen.width) / Screen.height;
                return _aspectRatio;
            }
        }



        public static bool isLandScape
        {
            get
            {
                // A square screen (ratio 1) counts as landscape.
                if (aspectRatio < 1)
                    return false;
                return true;
            }
        }


        // =========================================================================
        static float _idealAspectRatio = -1;
        public static float idealAspectRatio
        {
            get
            {
                // -1 marks an unread value. The resource holds a Base64 integer, where 0 yields
                // 0.75 and any other number yields 1.3333333.
                if (_idealAspectRatio == -1)
                {
                    TextAsset gameOrientationAsset = Resources.Load<TextAsset>("PRIDALINData/GameOrientation");
                    string tempText = gameOrientationAsset.text;
                    Resources.UnloadAsset(gameOrientationAsset);
                    _idealAspectRatio = (int.Parse(StringExtended.DecodeFrom64(tempText)) == 0 ? 0.75f : 1.3333333f);
                }
                return _idealAspectRatio;
            }
        }
        //Extension Methods
        // =========================================================================
        public static Texture2D TakeScreenShot(Camera _camera)
        {
            // The camera renders into a temporary target of screen size. Its target is cleared
            // before the pixels are read from the active render texture, and the render texture is
            // destroyed afterwards. The caller owns the returned texture.
            RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            Camera camera = _camera;
            camera.targetTexture = rt;
            camera.Render();
            camera.targetTexture = null;
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenShot.Apply();
            RenderTexture.active = null;
            GameObject.Destroy(rt);
            return screenShot;
        }
        // =========================================================================
        public static void PixelPerfectQuad(this Transform transform, float defaultScale = 1)
        {

            // Sets the x scale to the texture's width over height: a 512x256 texture with
            // defaultScale 2 gives a scale of (4, 2, 2). A missing renderer, material or texture
            // only logs a warning.
            if (transform.GetComponent<Renderer>())
            {
                if (transform.GetComponent<Renderer>().sharedMaterial)
                {
                    if (transform.GetComponent<Renderer>().sharedMaterial.mainTexture)
                    {
                        Texture2D t = transform.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D;
                        transform.localScale = new Vector3(((float)t.width) / t.height, 1, 1) * defaultScale;
                    }
                    else
                    {
                        Debug.LogWarning("No Texture Attached in " + transform.name + " [from:PixelPerfectQuad] ");
                    }
                }
                else
                {
                    Debug.LogWarning("No Material Attached in " + transform.name + " [from:PixelPerfectQuad] ");
                }
            }
            else
            {
                Debug.LogWarning("No Renderer Attached in " + transform.name + " [from:PixelPerfectQuad] ");
            }

        }
        // =========================================================================
        public static Rect FindRectFromQuad(this Transform transform, Camera cameraAssigned)
        {
            // Relies on an orthographic camera, whose view spans 2 × orthographicSize world units
            // vertically. With orthographicSize 5 on a 1000-pixel-high screen, a quad of world
            // width 2 is 200 pixels wide.
            Transform myT = transform;
            Vector3 glbScale = myT.lossyScale;//Get absolute scale the world
            float wToSOrthosize = cameraAssigned.orthographicSize;//Get world dimension from orthosize of the camera
            Vector3 centerOnScreenSpace = cameraAssigned.WorldToScreenPoint(myT.position);//The position of the center of the rect

            Rect r = new Rect(0, 0, 0, 0);
            r.y = centerOnScreenSpace.y;
            r.width = (glbScale.x / (2.0f * wToSOrthosize)) * screenHeight;//Get Width of rect
            r.height = (glbScale.y / (2.0f * wToSOrthosize)) * screenHeight;//Get Height Of Rect
            r.x = centerOnScreenSpace.x - r.width * 0.5f;//Set Topleft corner coordinate-x
            r.y = centerOnScreenSpace.y - r.height * 0.5f;//Set Topleft corner coordinate-y

            // A Z rotation nearest a quarter turn (90 or 270 degrees) swaps width and height; one
            // nearest a half turn keeps them.
            if ((int)(transform.eulerAngles.z / 90 + 0.5f) % 2 == 1)
            {
                float tempRectSwapHolder = r.width;
                r.width = r.height;
                r.height = tempRectSwapHolder;
                r.x = centerOnScreenSpace.x - r.width * 0.5f;//Set Topleft corner coordinate-x
                r.y = centerOnScreenSpace.y - r.height * 0.5f;//Set Topleft corner coordinate-y
            }

            return r;
        }

        /// <summary>
        /// Normalizes the rect to screen fractions using the cached inverse sizes, then returns
        /// (1/w, 1/h, -x/w, -y/h), so that uv*scale+offset maps the rect onto 0..1. A rect from
        /// 0.25 to 0.75 across gives scale 2 and offset -0.5.
        /// </summary>
        public static Vector4 RectToUVVector(this Rect r)
        {
            r.x *= inverseScreenWidth;
            r.y *= inverseScreenHeight;
            r.width *= inverseScreenWidth;
            r.height *= inverseScreenHeight;

            return new Vector4(1 / r.width, 1 / r.height, -r.x * 1 / r.width, -r.y * 1 / r.height);
        }

    }

}
