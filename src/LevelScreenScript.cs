/*
 * Drives a scrolling level-select map of 200 level nodes. On start it restores saved coins and the
 * completed-level count from PlayerPrefsX, then unlocks nodes up to the current one, dims and
 * disables the rest, shows best-star counts and glides the profile picture beside the current
 * node. Dragging pans the UI camera, and LateUpdate keeps its x between -40 and 118.3. Choosing a
 * node plays a bubble effect, records LevelNo, and a second later swaps the UI area for the play
 * area. Back animates the camera to the main screen and turns this screen off two seconds later,
 * with input disabled for two seconds around both transitions.
 */
using UnityEngine;
using PRIDALIN;

public class LevelScreenScript : MonoBehaviour
{
    public Camera UICamera;
    public PRIDALINAnimationCurve animCurve;
    public PRIDALINAnimationCurve simpleanimcurve;
    /// <summary>
    /// Start replaces this default with 10 * UI.inverseScreenHeight before any drag is handled.
    /// </summary>
    private float movespeed = 2.2f;
    public GameObject MainScreen;
    public GameObject LevelScreen;
    public GameObject FBUI;
    public MainScreenScript MainScreenScriptCall;
    /// <summary>
    /// One-based number of the chosen level, set in Action_Level and read in StarsCalling to pick
    /// the side the profile picture sits on.
    /// </summary>
    public static int LevelNo;

    public Vector2 mouselastpos;
    /// <summary>
    /// Camera x at the moment a level is chosen, kept static so it is shared beyond this instance.
    /// </summary>
    public static float x;
    public Transform[] Levels;
    public bool LevelsDone;
    public Transform LevelParent;
    public ParticleSystem ParticleLevelBubbles;
    /// <summary>
    /// Zero-based index of the highest unlocked node: a value of 3 unlocks nodes 0 to 3 and locks 4
    /// to 199.
    /// </summary>
    public static int LevelCompleteInt;
    public StarSystem starsystemcall;
    public static LevelScreenScript Instance;
    public GameObject MainPlayArea;
    public GameObject MainUIArea;
    public BGLoader BgScript;
    public ScoreCounter ScoreScript;
    public Transform FishesParent;
    public Transform LevelCoin;


    /// <summary>
    /// Instance is set when the component is constructed, so it refers to the most recently
    /// constructed one.
    /// </summary>
    private LevelScreenScript()
    {
        Instance = this;
    }
    void OnEnable()
    {
        if (!PRIDALINInAppManager.Instance.IsBought(PRIDALINInAppConstants.ads))
        {
            load_ad();
        }
        // A zero-delay Invoke defers CameraPos instead of calling it directly.
        Invoke("CameraPos", 0f);
    }

    void Action_MoreBtn()
    {
    }

    public void Start()
    {
        if (PlayerPrefs.HasKey("CoinValue"))
        {
            int savedCoins;
            PlayerPrefsX.GetInt("CoinValue", out savedCoins);
            MainScreenScript.CoinValueInt = savedCoins;
            PlayerPrefsX.Save();
            MainScreenScript.instance.CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
            MainScreenScript.instance.LevelScreenCoinTxt.text = MainScreenScript.CoinValueInt.ToString();
        }

        movespeed = 10 * UI.inverseScreenHeight;
        
        // Timing: StarsCalling runs at 0.3 s, queues WaitAndGetData 0.5 s after that, and
        // Callthisfunction runs at 2 s.
        Invoke("Callthisfunction", 2f);
        Invoke("StarsCalling", 0.3f);
    }

    void load_ad()
    {
        PRIDALINAdManager.LoadGoogleInterstisialDelay();
    }

    void Callthisfunction()
    {
        LevelCoin.localPosition = new Vector3(LevelCoin.localPosition.x, LevelCoin.localPosition.y, 1);
        MainScreenScriptCall.BackBtnLevelGO.transform.localPosition = new Vector3(MainScreenScriptCall.BackBtnLevelGO.transform.localPosition.x, MainScreenScriptCall.BackBtnLevelGO.transform.localPosition.y, 1);
    }

    void StarsCalling()
    {
        LeaderBoard.Instance.RefreshFriendData();
        // On first run the key is seeded with 0, so only the first node is unlocked.
        if(!PlayerPrefs.HasKey("levelcompleted"))
        {
            LevelCompleteInt = 0;
            PlayerPrefsX.SetInt("levelcompleted", 0);
            PlayerPrefsX.Save();

        }
        else
        {
            if(PlayerPrefsX.GetInt("levelcompleted",out savedLevelCompleted))
            {
                LevelCompleteInt = savedLevelCompleted;
            }
        }
        // The bound is inclusive of LevelCompleteInt. Each unlocked node gets opaque children 0
        // and 1, a visible child 1, three opaque star renderers under child 2, and an enabled
        // collider so taps reach it.
        for (int i = 0; i < LevelCompleteInt+1; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                Levels[i].GetChild(j).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);

                for (int k = 0; k < 3; k++)
                {
                    Levels[i].GetChild(1).gameObject.SetActive(true);
                    Levels[i].GetChild(2).transform.GetChild(k).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                }
            }
            Levels[i].GetComponent<Collider>().enabled = true;
        }
        // Nodes after the current one get half-transparent children, a hidden child 1, fully
        // transparent stars and a disabled collider.
        if (LevelCompleteInt < 200)
        {
            for (int i = LevelCompleteInt + 1; i < 200; i++)
            {
                if (LevelCompleteInt > 199)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        Levels[199].GetChild(j).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);

                        for (int k = 0; k < 3; k++)
                        {
                            Levels[i].GetChild(1).gameObject.SetActive(true);
                            Levels[i].GetChild(2).gameObject.SetActive(true);
                            Levels[i].GetChild(2).transform.GetChild(k).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                        }
                    }
                    Levels[199].GetComponent<Collider>().enabled = true;
                }
                else
                {
                    for (int j = 0; j < 2; j++)
                    {
                        Levels[i].GetChild(j).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);

                        for (int k = 0; k < 3; k++)
                        {
                            Levels[i].GetChild(2).transform.GetChild(k).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
                            Levels[i].GetChild(1).gameObject.SetActive(false);
                        }
                    }
                    Levels[i].GetComponent<Collider>().enabled = false;
                }
            }
        }
        // WaitAndGetData runs after the star pass below and blanks the stars of the current node
        // and every locked node again.
        Invoke("WaitAndGetData", 0.5f);
        // For each node, the first BestStars of its three stars become opaque and the rest
        // transparent. For example, BestStars 2 shows stars 0 and 1 and hides star 2.
        for (int level = 0; level < 200; level++)
        {
            int _bestStar = starsystemcall.AllData.MainClass[level].BestStars;

            for (int i = 0; i < _bestStar; i++)
            {
                Levels[level].GetChild(2).transform.GetChild(i).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
            }
            for (int i = _bestStar; i < 3; i++)
            {
                Levels[level].GetChild(2).transform.GetChild(i).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
            }
        }
        // When LevelNo is 0 (nothing chosen yet) or 1, the picture moves to the right of the
        // current node (+0.58 in x). Otherwise it moves to the left, in both cases over 0.5 s and
        // shrunk to 0.4 scale.
        if(LevelNo == 0 || LevelNo == 1)
        {
            Animation2D.DoAnimate(LeaderBoard.Instance.ProfilePic, new Vector3(Levels[LevelCompleteInt].position.x + 0.58f, Levels[LevelCompleteInt].position.y + 0.28f, Levels[LevelCompleteInt].position.z - 0.46f), Animation2D.AnimationMode.Position, false, 0f, simpleanimcurve, 0.5f, new Vector3(1f, 1f, 1f));
            LeaderBoard.Instance.ProfilePic.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }
        else
        {
            Animation2D.DoAnimate(LeaderBoard.Instance.ProfilePic, new Vector3(Levels[LevelCompleteInt].position.x - 0.58f, Levels[LevelCompleteInt].position.y + 0.28f, Levels[LevelCompleteInt].position.z - 0.46f), Animation2D.AnimationMode.Position, false, 0f, simpleanimcurve, 0.5f, new Vector3(1f, 1f, 1f));
            LeaderBoard.Instance.ProfilePic.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        }
    }

    /// <summary>
    /// Clears the stars from the current node through node 199, so only completed nodes show a star
    /// rating.
    /// </summary>
    public void WaitAndGetData()
    {
        for (int level = LevelCompleteInt; level < 200; level++)
        {
            for (int i = 0; i < 3; i++)
            {
                Levels[level].GetChild(2).transform.GetChild(i).GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
            }
        }
    }
    void CameraPos()
    {
        // The camera glides for 1 s to the profile picture's x at that moment, with y -12 and z
        // -10. One second later the interstitial is shown.
        Animation2D.DoAnimate(UICamera.transform, new Vector3(LeaderBoard.Instance.ProfilePic.transform.position.x, -12, -10), Animation2D.AnimationMode.Position, false, 0, simpleanimcurve, 1f, new Vector3(1f, 1f, 1f));
        DoAnimateExtended.Instance.WaitAndCall(1, delegate
        {
            PRIDALINAdManager.ShowGoogleLoadGoogleInterstisial();
        });
        

    }

    void
    Update()
    {
        
        // Escape acts the same as the back button.
        if (InputX.GetKeyUp(KeyCode.Escape))
        {
            Action_BackBtnLevel();
        }
        // On press the anchor is reset, so the first drag frame does not jump by the distance
        // since the last touch.
        if (InputX.GetMouseButtonDown(0))
        {
            mouselastpos = InputX.mousePosition;
        }

        if (InputX.GetMouseButton(0))
        {  
            Vector3 temppos = UICamera.transform.position;
            // The camera moves opposite the finger: dragging left by 10 pixels pushes it right by
            // 10 * movespeed.
            temppos += (new Vector3(mouselastpos.x - InputX.mousePosition.x, 0f, 0f) * movespeed);
            UICamera.transform.position = temppos;
            
        }
        // Updating the anchor every frame makes each frame move the camera only by that frame's
        // pointer delta.
        mouselastpos = InputX.mousePosition;
    }
    private void LateUpdate()
    {
        // Clamping also snaps y and z back to -12 and -10.
        if (UICamera.transform.position.x < -40f)
            UICamera.transform.position = new Vector3(-40f, -12, -10);
        else
            if (UICamera.transform.position.x > 118.3f)
            UICamera.transform.position = new Vector3(118.3f, -12, -10);
    }

    /// <summary>
    /// Editor helper: ticking LevelsDone in the inspector fills Levels from LevelParent's children,
    /// then clears the flag so it runs once.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (LevelsDone)
        {
            LevelTransformFetching(LevelParent);
            LevelsDone = false;
        }
    }

    void LevelTransformFetching(Transform t)
    {
        // Levels must already be at least childCount long, because entries are assigned by index.
        int count = t.childCount;
        for (int i = 0; i < count; i++)
            Levels[i] = t.GetChild(i);
    }
    int savedLevelCompleted, temp;

    public void Action_Level(int index)
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
        // Taps are blocked for two seconds; inputenabled turns them back on.
        InputX.enabled = false;
        Invoke("inputenabled", 2f);

        Vector3 pos = InputX.mousePosition;
        // The bubble particles are placed at the touch point in world space.
        pos = UICamera.ScreenToWorldPoint(pos);

        ParticleLevelBubbles.transform.position = pos;
        ParticleLevelBubbles.Play();
        LevelNo = index + 1;
        FishesParent.position = new Vector3(0, 0, 0);
        // The chosen node is hidden during the effect and shown again in CallScenePlayArea one
        // second later.
        Levels[LevelNo - 1].gameObject.SetActive(false);
        DontDestroyOnLoad(FBUI);
        x = UICamera.transform.position.x;
        Invoke("CallScenePlayArea",1f);
        LeaderBoard.Instance.RefreshFriendData();
    }

    /// <summary>
    /// Switches to the play area and restarts the background and score scripts by calling their
    /// Start methods directly.
    /// </summary>
    void CallScenePlayArea()
    {
        MainPlayArea.SetActive(true);
        MainUIArea.SetActive(false);
        Levels[LevelNo - 1].gameObject.SetActive(true);
        BgScript.Start();
        ScoreScript.Start();
        ScoreScript.BoostersLevelScreen.SetActive(true);
    }
    public void Action_BackBtnLevel()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        FishesParent.position = new Vector3(-40, 0, 0);
        // Reactivates the first five children of FishesParent.
        for (int i = 0; i < 5; i++)
        {
            FishesParent.GetChild(i).gameObject.SetActive(true);
        }
        InputX.enabled = false;
        Invoke("inputenabled", 2f);
        MainScreenScriptCall.BackBtnLevelGO.SetActive(false);
        LevelCoin.gameObject.SetActive(false);
        // The two camera animations differ in target y (-12, then 0) and in their fifth argument
        // (0, then 1).
        Animation2D.DoAnimate(UICamera.transform, new Vector3(-40, -12, -10), Animation2D.AnimationMode.Position, false, 0, simpleanimcurve, 1f, new Vector3(1f, 1f, 1f));
        Animation2D.DoAnimate(UICamera.transform, new Vector3(-40, 0, -10), Animation2D.AnimationMode.Position, false, 1, simpleanimcurve, 1f, new Vector3(1f, 1f, 1f));

        MainScreen.SetActive(true);
        
        MainScreenScriptCall.CoroutineCalling();
        // The level screen is deactivated after two seconds, once the camera animations have
        // finished.
        Invoke("levelscreenoff",2f);
        
    }

    void inputenabled()
    {
        InputX.enabled = true;
    }
    void levelscreenoff()
    {
        LevelScreen.SetActive(false);
    }
}
