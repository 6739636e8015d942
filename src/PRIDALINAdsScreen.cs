/*
 * A modal dialog drawn with three quads and its own camera, with a centred rectangle ad between
 * the title row and the OK/Cancel row. Start registers the static Instance, copies the colours to
 * statics, attaches a PRIDALINButtonCallBack to each button and hides the dialog. ShowDialog
 * disables InputX and asks the bridge for the screen size. In that callback it lays out the quads,
 * activates the dialog and shows the rect ad; HideSelf undoes these steps. Update raycasts presses
 * and releases through assignedCamera and calls a button's configured method by name when both
 * land on it. Action_Ok schedules Application.Quit and Action_Cancel schedules HideSelf, each 0.1
 * s later.
 */
using Prime31;
using PRIDALIN;
using System;
using UnityEngine;

/// <summary>
/// Inspector entry for one button. On release, MethodToCall is called by name on Delegate through
/// MonoBehaviour.Invoke, so it must name a method of that component.
/// </summary>
[Serializable]
public class Buttons
{
    public GameObject BtnObj;
    public MonoBehaviour Delegate;
    public string MethodToCall;
    /// <summary>
    /// Filled in by Start with AddComponent on BtnObj; it receives the press and release
    /// notifications.
    /// </summary>
    [HideInInspector] public PRIDALINButtonCallBack buttonCallBack;
}

public class PRIDALINAdsScreen : MonoBehaviour
{
    public Transform TitleMessageQuad;
    public Transform AdsQuad;
    public Transform OkCanelQuad;
    public Camera assignedCamera;
    public Color NormalColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
    public Color ActiveColor = new Color(0.0f, 0.0f, 1.0f, 1.0f);
    /// <summary>
    /// Copied from the instance fields in Start and hold the default Color until then.
    /// </summary>
    public static Color _NormalColor;
    public static Color _ActiveColor;
    public Buttons[] buttons;

    public static PRIDALINAdsScreen Instance;
    private Vector2 ScreenSize;
    private bool canShowAds = true;
    private bool ShowBannerAdsAfterCancel;

    /// <summary>
    /// Collider name from the last press; compared with the release hit and cleared after every
    /// release.
    /// </summary>
    private string LastHittedObjectName = string.Empty;
    private PRIDALINButtonCallBack lastCallBack;

    /// <summary>
    /// Runs when the editor draws gizmos. It fills any unassigned camera or quad reference from the
    /// child with the matching fixed name.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!assignedCamera)
        {
            Transform cameraChild = transform.FindChild("__PRIDALIN_AdScreenCamera");
            if (cameraChild)
                assignedCamera = cameraChild.GetComponent<Camera>();
        }
        if (!TitleMessageQuad)
            TitleMessageQuad = this.transform.FindChild("1_TitleQuad");
        if (!AdsQuad)
            AdsQuad = this.transform.FindChild("2_AdsQuad");
        if (!OkCanelQuad)
            OkCanelQuad = this.transform.FindChild("3_OkCancelQuad");
    }

    // Use this for initialization
    void Start()
    {
        Instance = this;
        _NormalColor = NormalColor;
        _ActiveColor = ActiveColor;

        // Each BtnObj must be set; a null one throws here, and Start stops before the dialog hides
        // itself.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].buttonCallBack = buttons[i].BtnObj.AddComponent<PRIDALINButtonCallBack>();
        }
        // Disabling the component stops Update from running while the dialog is hidden.
        this.enabled = false;
        this.gameObject.SetActive(false);
    }

    void Action_Cancel()
    {
        Invoke("HideSelf" , 0.1f);
    }

    void Action_Ok()
    {
        Invoke("QuitApp" , 0.1f);
    }

    void QuitApp()
    {
        Application.Quit();
    }

    void FindScreenSize()
    {
        ScreenSize = new Vector2(Screen.width , Screen.height);
    }

    /// <summary>
    /// Detaches the first child, sets the parent's x scale and reattaches it, so the child keeps
    /// its world scale and only the parent stretches. The parent needs at least one child, or
    /// GetChild(0) throws.
    /// </summary>
    void OnlyParentXScale(Transform p , float xScale)
    {
        Transform child = p.GetChild(0);
        child.parent = null;
        Vector3 s = p.localScale;
        s.x = xScale;
        p.localScale = s;
        child.parent = p;
    }

    public void ShowDialog(bool showBannerAdsAfterCancel)
    {
        // Ignored during the first 3 seconds of real time and while the dialog is already active.
        if (Time.realtimeSinceStartup < 3 || this.gameObject.activeInHierarchy)
            return;
        // Game input stays off until HideSelf turns it back on.
        InputX.enabled = false;
        PRIDALINAndroidNativeBridge.Instance.GetAndroidScreenSize(delegate(float width , float height) {
            float ratio = 0;
            float reverseWidthRatio = 0;
            // The rect ad needs a 300×250 area and a loaded ad; otherwise the ad area shrinks to a
            // thin band. Example: for 1080×1920 with the ad loaded, ratio = 250/1920 ≈ 0.130, so
            // AdsQuad height = 1.30. reverseWidthRatio = 300/1080 ≈ 0.278, so with a camera aspect
            // of 0.5625 the width is at least 1.5625.
            if (width < 300 || height < 250 || !PRIDALINAndroidNativeBridge.Instance.isRectAdsVisible)
            {
                canShowAds = false;
                ratio = 10 / height;
                reverseWidthRatio = 0;
            }
            else
            {
                ratio = 250 / height;
                reverseWidthRatio = 300 / width;
            }
            Vector3 s = TitleMessageQuad.localScale;
            s.x = Mathf.Max(s.x , 10 * assignedCamera.aspect * reverseWidthRatio);
            AdsQuad.localScale = new Vector3(s.x , 10 * ratio , 1);
            Vector3 titlePosition = new Vector3(0 , 0 , 1.282602f);
            // Stacks the title directly above the ad area: the centres are half of each height
            // apart. For example, ad height 1.30 and title height 1 give y = 1.15; the buttons
            // mirror this below.
            titlePosition.y = (AdsQuad.localScale.y + TitleMessageQuad.localScale.y) * 0.5f;
            TitleMessageQuad.transform.localPosition = titlePosition;
            Vector3 buttonsPosition = new Vector3(0 , 0 , 1.282602f);
            buttonsPosition.y = -1 * (AdsQuad.localScale.y + OkCanelQuad.localScale.y) * 0.5f;
            OkCanelQuad.localPosition = buttonsPosition;
            // Stretches the title and button rows to the same width as AdsQuad, keeping their
            // children's world scale.
            OnlyParentXScale(TitleMessageQuad , s.x);
            OnlyParentXScale(OkCanelQuad , s.x);
            this.enabled = true;
            this.gameObject.SetActive(true);
            // HideSelf later passes this to HideRectAds to decide whether the banner comes back.
            ShowBannerAdsAfterCancel = showBannerAdsAfterCancel;
            PRIDALINAndroidNativeBridge.Instance.ShowRectAds();
        });
    }

    void Update()
    {
        // Frames with more than one touch are skipped entirely.
        if (Input.touches.Length > 1)
            return;

        if (Input.GetMouseButtonUp(0))
        {
            // The button pressed earlier gets its release callback first, wherever the release
            // lands.
            if (lastCallBack)
            {
                lastCallBack.C_OnMouseUp();
                lastCallBack = null;
            }
            Vector3 vInput = Input.mousePosition;
            Ray ray = assignedCamera.ScreenPointToRay(vInput);
            RaycastHit hit;
            if (Physics.Raycast(ray , out hit , 100))
            {
                string hittedObjectName = hit.collider.name;
                // A button fires only when press and release hit the same collider name. The name
                // is cleared after every release.
                if (LastHittedObjectName == hittedObjectName)
                {
                    bool hitOccured = false;
                    // Stops at the first button whose name matches, so with duplicate names the
                    // earliest entry wins.
                    for (int i = 0; i < buttons.Length && !hitOccured; i++)
                    {
                        if (LastHittedObjectName == buttons[i].BtnObj.name)
                        {
                            buttons[i].Delegate.Invoke(buttons[i].MethodToCall , 0);
                            hitOccured = true;
                        }
                    }
                }
            }
            LastHittedObjectName = string.Empty;
        }
        else if (Input.GetMouseButtonDown(0))
        {
            Vector3 vInput = Input.mousePosition;
            Ray ray = assignedCamera.ScreenPointToRay(vInput);
            RaycastHit hit;
            if (Physics.Raycast(ray , out hit , 100))
            {
                string hittedObjectName = hit.collider.name;
                bool hitOccured = false;
                for (int i = 0; i < buttons.Length && !hitOccured; i++)
                {
                    if (hittedObjectName == buttons[i].BtnObj.name)
                    {
                        buttons[i].buttonCallBack.C_OnMouseDown();
                        lastCallBack = buttons[i].buttonCallBack;
                        hitOccured = true;
                    }
                }
                // Recorded even for a non-button collider; the release then matches no button and
                // nothing fires.
                LastHittedObjectName = hittedObjectName;
            }
        }
    }

    /// <summary>
    /// Hides the rect ad, restoring the banner if ShowDialog asked for it, then deactivates the
    /// dialog and re-enables InputX.
    /// </summary>
    void HideSelf()
    {
        PRIDALINAndroidNativeBridge.Instance.HideRectAds(ShowBannerAdsAfterCancel);
        this.enabled = false;
        this.gameObject.SetActive(false);
        InputX.enabled = true;
    }
}
