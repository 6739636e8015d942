/*
 * Runs one level of a ring-toss round, from the level popup through play to the completed, failed
 * and pause screens, and keeps the score, the elapsed time, the coin count and the booster stock
 * on screen. OnEnable reloads booster and coin counts from PlayerPrefsX, and Start shows the level
 * popup. Play then goes through Action_PlayBtn and Action_ReplayBtn to PlayAreaOn and TimerOn
 * three seconds later; TimerOn starts a one-second ScoreUpdate that takes 2 points per tick and
 * fails the level at -5000. Update turns touches into Action_butt calls, sends Escape to whichever
 * screen flag is set, and sets LevelComplete once the ring counts meet the level's rule. Most
 * screen changes are chained with Invoke delays and share state through static counters and other
 * scripts' singletons.
 */
using System;
using UnityEngine;

public class ScoreCounter : MonoBehaviour
{
    /// <summary>
    /// While true, Update adds frame time to countdown and ScoreUpdate subtracts points. Pausing,
    /// CommonRingReset, completion and failure all clear it.
    /// </summary>
    public bool timing;
    /// <summary>
    /// Elapsed seconds, shown with one decimal by the "f1" format, so 12.34 displays as "12.3".
    /// </summary>
    public float countdown;
    public TextMesh time_count;
    public TextMesh Score_counter;
    /// <summary>
    /// Starts at 0 after each reset and is lowered by 2 on each ScoreUpdate tick. At -5000 it is
    /// clamped there and the level fails.
    /// </summary>
    public int Score;
    /// <summary>
    /// Set true by AddForceNow 0.1 s after a button press and back to false 0.3 s later by
    /// stop_applying. Action_ReplayBtn also clears it.
    /// </summary>
    public bool Applyforce;
    public Camera main_ui_cam;
    /// <summary>
    /// Holds the index last passed to Action_butt: 0 for the named button, 1 for any other hit.
    /// </summary>
    public int direction;
    /// <summary>
    /// Entry 0 plays for button index 0 and entry 1 for index 1. The bomb booster loops both for
    /// its duration.
    /// </summary>
    public ParticleSystem[] PipeBubble;
    /// <summary>
    /// Shared across instances and emptied by CommonRingReset on every ring reset.
    /// </summary>
    public static string RingsInsideNames=string.Empty;
    public GameObject LevelPopUp;
    public GameObject PlayArea;
    public GameObject DarkBg;
    public PRIDALIN.PRIDALINAnimationCurve animCurve;
    public PRIDALIN.PRIDALINAnimationCurve animSimple;
    public PRIDALIN.PRIDALINAnimationCurve animCurveStars;
    public GameObject PauseMenu;
    public Transform PauseScreenBg;
    /// <summary>
    /// Rings and RingsPos are parallel arrays. RingsPos holds the start positions that
    /// CommonRingReset writes back into Rings.
    /// </summary>
    public Transform[] Rings;
    public Vector3[] RingsPos;
    public TextMesh LevelNoText;
    public Transform PowerPanel;
    /// <summary>
    /// Tracks whether the power panel is in its open pose, so Action_PowerBtn knows which way to
    /// animate.
    /// </summary>
    public bool PanelOn;
    /// <summary>
    /// Static ring count that Update compares with BGLoaderScript.RingsInTheLevel for the current
    /// level. It is zeroed on play, replay, reset and end-game.
    /// </summary>
    public static int RingsInsideCounter;
    /// <summary>
    /// Inspector toggle that OnDrawGizmos consumes once to capture the ring start positions.
    /// </summary>
    public bool RingPosStart;
    public TextMesh[] pointstext;
    public BGLoader BGLoaderScript;
    public bool LevelComplete;
    public bool LevelFailed;
    /// <summary>
    /// Per-pin ring counts with three entries. The completion rules in Update read them, and every
    /// reset path zeroes all three.
    /// </summary>
    public int[] RingInsidePin;
    public GameObject BoostersLevelScreen;
    public StarSystem StarSystemScript;
    public GameObject[] StarsForPopUp;
    public Transform LevelStartPopUp;
    public TextMesh DetailPopUp;
    public TextMesh AvoidBlackPopUp;
    public TextMesh AvoidFishPopUp;
    public GameObject LevelFailedObjs;
    public GameObject PlayBtn_PopUp;
    public GameObject StarShadowPopUp;
    public GameObject WaterShaderObj;
    public GameObject LevelCompletedObjs;
    public TextMesh RingsInsideCounterTxt;
    public TextMesh HighScoreTxt;
    public TextMesh CurrentScoreTxt;
    /// <summary>
    /// Static copy of the last button index pressed in Action_butt.
    /// </summary>
    public static int IndexBtn;
    public bool BombUsed;
    public bool MagnetUsed;
    public bool ThunderUsed;
    public bool RetryBool;
    /// <summary>
    /// Stock for the three boosters in the order bomb, magnet, thunder. Each change is written to
    /// the matching BombValue, MagnetValue or ThunderValue key.
    /// </summary>
    public int[] PowersValue;
    public GameObject MainPlayArea;
    public GameObject MainUIArea;
    public LevelScreenScript LevelScript;
    public TextMesh[] PowerTxts;
    public TextMesh[] PowerAddTxts;
    public Material[] AddBoosterMat;
    public Material[] AddedBoostersMat;
    public GameObject[] BoosterGO;
    public TextMesh CoinValueTxt;
    public Transform AddBoosterPopUp;
    public static ScoreCounter instance;
    public Transform CongoTxts;
    public TextMesh BoosterValueTxt;
    public Transform[] PowerPanelBtns;
    public Material[] PlayAreaMat;
    public GameObject LogoutBtn;
    /// <summary>
    /// Filled by the GetInt call in CallLevelComplete. It is 0 until the level-10 bonus has been
    /// granted.
    /// </summary>
    int boosterUnlockReached;
    public GameObject SelfProPic;
    public Transform FbBtnTrans;
    public TextMesh[] BoosterSelectionValues;
    /// <summary>
    /// True only during the one-second gap between BombEffectEnd and LerpEffectEnd.
    /// </summary>
    public bool BombEffectEnded;
    public GameObject HelpIndication;
    /// <summary>
    /// Screen-state flags for the Escape handler in Update. It checks them in declaration order and
    /// acts on the first true one, so at most one handler runs per key press.
    /// </summary>
    public bool LevelPopUpScreen,BoosterSelectionScreen,PlayAreaScreen,PauseScreen,EndPopUpScreen;

    void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently awakened instance is
        // the one other scripts reach.
        instance = this;
    }
    /// <summary>
    /// Driven by the editor's gizmo drawing. Ticking RingPosStart copies the ring positions once,
    /// and clearing the flag stops the copy from repeating on every repaint.
    /// </summary>
    void OnDrawGizmos()
    {
        if(RingPosStart)
        {
            GetRingPos();
            RingPosStart = false;
        }
    }
    /// <summary>
    /// RingsPos must have at least Rings.Length entries, or the loop throws
    /// IndexOutOfRangeException. The positions stored here are what CommonRingReset restores.
    /// </summary>
    void GetRingPos()
    {
        for(int i = 0; i < Rings.Length; i++)
        {
            RingsPos[i] = Rings[i].transform.position;
        }
    }
    /// <summary>
    /// On pause, mutes the UI, play-area and background sources, stores sound_save 1 and gives the
    /// sound button its SoundOff material. Resume reverses each step and schedules background
    /// playback 0.2 s later through SoundOnSound.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            PRIDALIN.PlayerPrefsX.SetInt("sound_save", 1);
            // Save is called right after SetInt so the flag is written while the app is still
            // pausing.
            PRIDALIN.PlayerPrefsX.Save();
            MainScreenScript.instance.soundbtn.GetChild(0).GetComponent<Renderer>().material = MainScreenScript.instance.SoundOff;

            AllSoundController.instance.UISource.mute = true;
            AllSoundController.instance.PlayAreaSource.mute = true;
            AllSoundController.instance.SoundOn = true;
            AllSoundController.instance.MainBGSource.mute = true;
        }
        else
        {
            // The delayed call restarts MainBGSource with Play after the unmute below has run.
            Invoke("SoundOnSound", 0.2f);
            PRIDALIN.PlayerPrefsX.SetInt("sound_save", 0);
            PRIDALIN.PlayerPrefsX.Save();
            MainScreenScript.instance.soundbtn.GetChild(0).GetComponent<Renderer>().material = MainScreenScript.instance.SoundOn;
            AllSoundController.instance.UISource.mute = false;
            AllSoundController.instance.PlayAreaSource.mute = false;
            AllSoundController.instance.SoundOn = false;
            AllSoundController.instance.MainBGSource.mute = false;
        }
    }
    /// <summary>
    /// After a resume the background music plays again.
    /// </summary>
    void SoundOnSound()
    {
        AllSoundController.instance.MainBGSource.Play();
    }
    /// <summary>
    /// Runs every time the object is enabled, and before Start on the first enable. Touch input is
    /// blocked for 2 s while the popup settles.
    /// </summary>
    void OnEnable()
    {
        LevelPopUpScreen = true;
        PRIDALIN.InputX.enabled = false;
        Invoke("InputEnable", 2f);
      
        WaterShaderObj.SetActive(false);
        int BombValue = 0, MagnetValue = 0, ThunderValue = 0;

        // Each booster block follows the same rule. If a stored key exists, its value goes into
        // PowersValue, both labels and the selection text, and the booster gets PlayAreaMat when
        // the count is above zero or AddBoosterMat at zero. For example, BombValue 3 gives "3",
        // "X3" and a visible badge.
        if (PlayerPrefs.HasKey("BombValue"))
        {
            PRIDALIN.PlayerPrefsX.GetInt("BombValue", out BombValue);
            PowersValue[0] = BombValue;
            PRIDALIN.PlayerPrefsX.Save();
            PowerTxts[0].text = "" + BombValue;
            PowerAddTxts[0].text = "" + BombValue;
            if (BombValue>0)
            {
                BoosterGO[0].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = PlayAreaMat[0];
                PowerAddTxts[0].gameObject.SetActive(true);
                BoosterSelectionValues[0].text = "X" + BombValue;
            }
            else
            {
                BoosterGO[0].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = AddBoosterMat[0];
                PowerAddTxts[0].gameObject.SetActive(false);
                BoosterSelectionValues[0].text = "X0";
            }
        }
        else
        {
            // With no stored key, PowersValue[0], PowerTxts[0] and the booster material keep
            // whatever they already held. Only the selection label, the badge and a stored 0 are
            // set.
            BoosterSelectionValues[0].text = "X0";
            PRIDALIN.PlayerPrefsX.SetInt("BombValue", 0);
            PRIDALIN.PlayerPrefsX.Save();
            PowerAddTxts[0].gameObject.SetActive(false);

        }
        // Same steps as the bomb block, on index 1 and the MagnetValue key.
        if (PlayerPrefs.HasKey("MagnetValue"))
        {
            PRIDALIN.PlayerPrefsX.GetInt("MagnetValue", out MagnetValue);
            PowersValue[1] = MagnetValue;
            PRIDALIN.PlayerPrefsX.Save();
            PowerTxts[1].text = "" + MagnetValue;
            PowerAddTxts[1].text = "" + MagnetValue;
            if (MagnetValue > 0)
            {
                BoosterGO[1].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = PlayAreaMat[1];
                PowerAddTxts[1].gameObject.SetActive(true);
                BoosterSelectionValues[1].text = "X" + MagnetValue;
            }
            else
            {
                BoosterGO[1].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = AddBoosterMat[1];
                PowerAddTxts[1].gameObject.SetActive(false);
                BoosterSelectionValues[1].text = "X0";
            }
        }
        else
        {
            BoosterSelectionValues[1].text = "X0";
            PRIDALIN.PlayerPrefsX.SetInt("MagnetValue", 0);
            PRIDALIN.PlayerPrefsX.Save();
            PowerAddTxts[1].gameObject.SetActive(false);

        }
        // Same steps as the bomb block, on index 2 and the ThunderValue key.
        if (PlayerPrefs.HasKey("ThunderValue"))
        {
            PRIDALIN.PlayerPrefsX.GetInt("ThunderValue", out ThunderValue);
            PowersValue[2] = ThunderValue;
            PRIDALIN.PlayerPrefsX.Save();
            PowerTxts[2].text = "" + ThunderValue;
            PowerAddTxts[2].text = "" + ThunderValue;
            if (ThunderValue > 0)
            {
                BoosterGO[2].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = PlayAreaMat[2];
                PowerAddTxts[2].gameObject.SetActive(true);
                BoosterSelectionValues[2].text = "X" + ThunderValue;
            }
            else
            {
                BoosterGO[2].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = AddBoosterMat[2];
                PowerAddTxts[2].gameObject.SetActive(false);
                BoosterSelectionValues[2].text = "X0";

            }
        }
        else
        {
            BoosterSelectionValues[2].text = "X0";
            PRIDALIN.PlayerPrefsX.SetInt("ThunderValue", 0);
            PRIDALIN.PlayerPrefsX.Save();
            PowerAddTxts[2].gameObject.SetActive(false);

        }
        // Coins go into the static MainScreenScript.CoinValueInt shared with the main screen.
        // Without the key, both the value and the label keep what they had.
        if (PlayerPrefs.HasKey("CoinValue"))
        {
            int coins;
            PRIDALIN.PlayerPrefsX.GetInt("CoinValue", out coins);
            MainScreenScript.CoinValueInt = coins;
            PRIDALIN.PlayerPrefsX.Save();
            CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
        }
        // On levels 1 to 10 the three booster buttons lose their colliders and their materials are
        // tinted 0.5 grey. From level 11 on, both are restored to enabled and white. The tint is
        // set on material assets, so every renderer sharing those materials changes too.
        if(LevelScreenScript.LevelNo<11)
        {
            PowerPanelBtns[0].GetComponent<Collider>().enabled = false;
            PowerPanelBtns[1].GetComponent<Collider>().enabled = false;
            PowerPanelBtns[2].GetComponent<Collider>().enabled = false;

            AddedBoostersMat[0].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            AddedBoostersMat[1].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            AddedBoostersMat[2].color = new Color(0.5f, 0.5f, 0.5f, 1f);

        }
        else
        {
            PowerPanelBtns[0].GetComponent<Collider>().enabled = true;
            PowerPanelBtns[1].GetComponent<Collider>().enabled = true;
            PowerPanelBtns[2].GetComponent<Collider>().enabled = true;
            AddedBoostersMat[0].color = new Color(1f, 1f, 1f, 1f);
            AddedBoostersMat[1].color = new Color(1f, 1f, 1f, 1f);
            AddedBoostersMat[2].color = new Color(1f, 1f, 1f, 1f);
        }
        // Makes sure the key exists with 0, because the level-10 coin bonus in CallLevelComplete
        // checks HasKey first. An existing value is left untouched.
        if (PlayerPrefs.HasKey("BoosterUnlockReached"))
        {

        }
        else
        {
            PRIDALIN.PlayerPrefsX.SetInt("BoosterUnlockReached", 0);
            PRIDALIN.PlayerPrefsX.Save();
        }
        // When logged in, the share button is shown at the higher spot and the self picture uses
        // the social profile texture. Otherwise the button is hidden and moved lower, both
        // pictures fall back to LeaderBoard's SimpleFb material, and the logout button is hidden.
        if(FB.IsLoggedIn)
        {
            FbBtnTrans.gameObject.SetActive(true);
            FbBtnTrans.localPosition = new Vector3(1.51598f, -1.468895f, -3.71701f);
            SelfProPic.GetComponent<Renderer>().material.mainTexture = PRIDALINMultiplayerSocialManager.Instance.Self.ProfilePicture;
        }
        else
        {
            FbBtnTrans.gameObject.SetActive(false);
            FbBtnTrans.localPosition = new Vector3(1.51598f, -3.30167f, -3.71701f);
            SelfProPic.GetComponent<Renderer>().material = LeaderBoard.Instance.SimpleFb;
            LeaderBoard.Instance.ProfilePic.GetComponent<Renderer>().material = LeaderBoard.Instance.SimpleFb;
            LogoutBtn.SetActive(false);
        }
    }
    /// <summary>
    /// Resets score, flags and result objects, then snaps the power panel to its closed pose with a
    /// 0.1 s animation. It shows the stored best stars and slides the level popup in after a 0.5 s
    /// delay.
    /// </summary>
    public void Start()
    {
        timing = false;
        Score = 0;
        Score_counter.text = "" + Score;
        DarkBg.SetActive(true);
        BombUsed = false;
        LevelComplete = false;
        LevelFailed = false;
        LevelCompletedObjs.SetActive(false);
        LevelFailedObjs.SetActive(false);
        PanelOn = false;
        // Closed pose is rotation z 275 plus this local position. Action_PowerBtn animates between
        // this pose and the open pose at zero rotation.
        PRIDALIN.Animation2D.DoAnimate(PowerPanel, new Vector3(0f, 0f, 275f), PRIDALIN.Animation2D.AnimationMode.LocalEulerAngles, false, 0f, animSimple, 0.1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(PowerPanel, new Vector3(-1.158443f, -0.3173423f, 0.1162109f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animSimple, 0.1f, Vector3.one);
        StarShadowPopUp.SetActive(true);
        // On pass i, star i is hidden and then stars 0 to BestStars-1 are shown again. With
        // BestStars 2, stars 0 and 1 end active and star 2 inactive. A BestStars above 3 would
        // index past the three-star array.
        for (int i=0; i < 3; i++)
        {
            StarsForPopUp[i].SetActive(false);
            // LevelNo is 1-based, so the per-level data is read at LevelNo - 1. Level 1 reads
            // entry 0.
            for (int j = 0; j < StarSystemScript.AllData.MainClass[LevelScreenScript.LevelNo-1].BestStars; j++)
            {
                StarsForPopUp[j].SetActive(true);
            }
         }
        PlayBtn_PopUp.SetActive(true);

        
        PlayArea.SetActive(false);
        LevelNoText.text = "" + LevelScreenScript.LevelNo;
        LevelPopUp.SetActive(true);
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 0f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);
        CurrentScoreTxt.text = "" + StarSystemScript.AllData.MainClass[LevelScreenScript.LevelNo - 1].BestScore;
    }
    void Update()
    {
        // Touch and Escape handling are skipped while the shop is open. The timer and completion
        // checks below run regardless.
        if (!MainScreenScript.instance.ShopBtnOn)
        {
            
            // Touch data is read from InputX, while the count check uses Unity's Input.touchCount.
            Touch[] touches = PRIDALIN.InputX.touches;
            if (Input.touchCount > 0)
            {
                foreach (Touch touch in touches)
                {
                    RaycastHit hit;
                    // Only the Began phase casts a ray, so a held finger does not repeat the
                    // press.
                    if (touch.phase == TouchPhase.Began)
                    {
                        // The ray reaches at most 20 units, and the mask 1 << 11 (2048) limits
                        // hits to layer 11.
                        if (Physics.Raycast(main_ui_cam.ScreenPointToRay(touch.position), out hit, 20, 1 << 11))
                        {
                            Transform objectHit = hit.transform;
                            string hitName = objectHit.name;
                            // A hit object with exactly this name maps to index 0. Any other hit
                            // on layer 11 maps to index 1.
                            if (hitName == "butt$1")
                            {
                                Action_butt(0);
                            }
                            else
                            {
                                Action_butt(1);
                            }
                        }
                    }
                }
            }
            if (PRIDALIN.InputX.GetKeyUp(KeyCode.Escape))
            {
                // The flags are set by the screen transitions, so Escape closes the level popup,
                // leaves booster selection, pauses play, resumes from pause, or dismisses the
                // end-game popup.
                if (LevelPopUpScreen)
                {
                    Action_CloseBtn();
                }
                else if (BoosterSelectionScreen)
                {
                    Action_CloseBtnAddBooster();
                }
                else if (PlayAreaScreen)
                {
                    Action_PauseBtn();
                }
                else if (PauseScreen)
                {
                    Action_CloseBtnPauseScreen();
                }
                else if (EndPopUpScreen)
                {
                    ManualPopUp_RightButtonEvent();
                }
                
            }

        }
        // countdown grows only while timing is set. The help indicator is shown on level 1 during
        // play and hidden whenever the timer is off.
        if (timing)
        {
            countdown += Time.deltaTime;
            time_count.text = countdown.ToString("f1");
            if (LevelScreenScript.LevelNo == 1)
            {
                HelpIndication.SetActive(true);
            }
        }
        else
        {
            HelpIndication.SetActive(false); 
        }
        // The first condition is that the ring counter equals the level's total ring count. Each
        // level range then adds a per-pin rule, and levels 1 to 20, 51 to 60 and 71 to 80 fall
        // through to the final else. This block only sets the flags, and it sets them again every
        // frame while the counts still match.
        if (BGLoaderScript.RingsInTheLevel[LevelScreenScript.LevelNo - 1] == RingsInsideCounter)
        {
            // Levels 21 to 30 complete when any one of the three pins holds exactly
            // RingCounterForOnlyOnePin rings.
            if (LevelScreenScript.LevelNo > 20 && LevelScreenScript.LevelNo < 31)
            {
                if (BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[0] || BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[1] || BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[2])
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 30 && LevelScreenScript.LevelNo < 41)
            {
                // Levels 31 to 40 need at least one ring on each of the first two pins.
                if (RingInsidePin[0] >= 1 && RingInsidePin[1] >= 1)
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 40 && LevelScreenScript.LevelNo < 51)
            {
                // Levels 41 to 44 test pin 0 against RingCounterForOnlyOnePin, and levels 45 to 50
                // test pin 1.
                if (LevelScreenScript.LevelNo < 45)
                {
                    if (BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[0]) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
                else
                {
                    if (BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[1]) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
            }
            else if (LevelScreenScript.LevelNo > 60 && LevelScreenScript.LevelNo < 71)
            {
                if (LevelScreenScript.LevelNo < 65)
                {
                    if (RingInsidePin[0] == BGLoaderScript.RingCounterForOnlyOnePin)
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
                else 
                {
                    if (RingInsidePin[1] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
            }
            else if (LevelScreenScript.LevelNo > 80 && LevelScreenScript.LevelNo < 91)
            {
                if (RingInsidePin[0] >= 1 && RingInsidePin[1] >= 1)
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 90 && LevelScreenScript.LevelNo < 101)
            {
                if (LevelScreenScript.LevelNo < 96)
                {
                    if (RingInsidePin[0] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
                else
                {
                    if (RingInsidePin[1] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
            }
            else if (LevelScreenScript.LevelNo > 100 && LevelScreenScript.LevelNo < 111)
            {
                if (BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[0] || BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[1] || BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[2])
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 110 && LevelScreenScript.LevelNo < 121)
            {
                if (LevelScreenScript.LevelNo < 116)
                {
                    if (RingInsidePin[1] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
                else
                {
                    if (RingInsidePin[0] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
            }
            else if (LevelScreenScript.LevelNo > 120 && LevelScreenScript.LevelNo < 131)
            {
                if (RingInsidePin[0] >= 1 && RingInsidePin[1] >= 1 && RingInsidePin[2] >= 1)
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 130 && LevelScreenScript.LevelNo < 141)
            {
                if (RingInsidePin[0] >= 1 && RingInsidePin[1] >= 1 && RingInsidePin[2] >= 1)
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 140 && LevelScreenScript.LevelNo < 151)
            {
                if (LevelScreenScript.LevelNo < 146)
                {
                    if (RingInsidePin[1] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
                else
                {
                    if (RingInsidePin[2] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
            }
            else if (LevelScreenScript.LevelNo > 150 && LevelScreenScript.LevelNo < 161)
            {
                if (BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[0] || BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[1] || BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[2])
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 160 && LevelScreenScript.LevelNo < 171)
            {
                if (BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[0] || BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[1] || BGLoaderScript.RingCounterForOnlyOnePin == RingInsidePin[2])
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 170 && LevelScreenScript.LevelNo < 181)
            {
                if (LevelScreenScript.LevelNo < 176)
                {
                    if (RingInsidePin[1] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
                else
                {
                    if (RingInsidePin[2] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
            }
            else if (LevelScreenScript.LevelNo > 180 && LevelScreenScript.LevelNo < 191)
            {
                if (RingInsidePin[0] >= 1 && RingInsidePin[1] >= 1 && RingInsidePin[2] >= 1)
                {
                    timing = false;
                    LevelComplete = true;
                }
            }
            else if (LevelScreenScript.LevelNo > 190)
            {
                if (LevelScreenScript.LevelNo < 196)
                {
                    if (RingInsidePin[0] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
                else
                {
                    if (RingInsidePin[2] == BGLoaderScript.RingCounterForOnlyOnePin) 
                    {
                        timing = false;
                        LevelComplete = true;
                    }
                }
            }
            else
            {
                // Levels with no per-pin rule finish as soon as the total ring count matches.
                timing = false;
                LevelComplete = true;
            }
        }
    }
    /// <summary>
    /// Hides the play area at once and fills the result popup 2 s later through CallLevelComplete.
    /// The pause menu and its background slide away only when the level was completed.
    /// </summary>
    public void LevelCompleted()
    {
        PlayArea.SetActive(false);
        PlayAreaScreen = false;
        Invoke("CallLevelComplete", 2);
        if (LevelComplete)
        {
            PRIDALIN.Animation2D.DoAnimate(PauseMenu.transform, new Vector3(-16.5f, 20f, -2.5f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(PauseScreenBg,       new Vector3(-16.5f, 20f, -1f),   PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        }
    }
    /// <summary>
    /// Rebuilds the level popup for the result. When LevelComplete is still set, it runs the star
    /// scoring, records progress, plays the star reveal and shows the best score.
    /// </summary>
    void CallLevelComplete()
    {
        LevelPopUpScreen = true;
        DarkBg.SetActive(true);
        LevelPopUp.SetActive(true);
        LevelNoText.text = "" + LevelScreenScript.LevelNo;
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 0f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);

        BoostersLevelScreen.SetActive(false);
        if (LevelComplete)
        {
            LevelCompletedObjs.SetActive(true);
            StarSystemScript.Execute();

            int LevelCompleteIndex;
            // Progress advances only when the stored count is below the current level. For
            // example, with 5 stored, replaying level 3 keeps LevelCompleteInt unchanged, while
            // finishing level 6 raises it by one. LevelCompleteInt is then written back either
            // way.
            PRIDALIN.PlayerPrefsX.GetInt("levelcompleted", out LevelCompleteIndex);
            if (LevelCompleteIndex < LevelScreenScript.LevelNo)
            {
                LevelCompleteIndex++;
                LevelScreenScript.LevelCompleteInt++;
            }
            PRIDALIN.PlayerPrefsX.SetInt("levelcompleted", LevelScreenScript.LevelCompleteInt);
            PRIDALIN.PlayerPrefsX.Save();
            for (int i=0; i < 3; i++)
            {
                StarsForPopUp[i].SetActive(false);
            }
            // Input stays off until StarCompleteAnimation schedules InputEnable.
            PRIDALIN.InputX.enabled = false;
            // The three start positions are reset on every pass. Only earned stars, up to
            // StarSystemScript.Stars, get zero scale and are shown, and StarCompleteAnimation is
            // scheduled once, 1 s later.
            for (int i = 0; i < StarSystemScript.Stars; i++)
            {
                StarsForPopUp[0].transform.localPosition = new Vector3(-1.319372f, -6f, -3.519175f);
                StarsForPopUp[1].transform.localPosition = new Vector3(-0.06391335f, -6f, -3.519175f);
                StarsForPopUp[2].transform.localPosition = new Vector3(1.136945f, -6f, -3.519175f);
                StarsForPopUp[i].transform.localScale = new Vector3(0f, 0f, 0f);
                StarsForPopUp[i].SetActive(true);
                
                CancelInvoke("StarCompleteAnimation");
                Invoke("StarCompleteAnimation", 1f);
            }
            // Finishing level 10 grants 50 coins once. The first time, BoosterUnlockReached is 0,
            // so the coins are added and saved, and the flag is then set to 1 so later clears of
            // level 10 skip the bonus.
            if (LevelScreenScript.LevelNo == 10 && PlayerPrefs.HasKey("BoosterUnlockReached"))
            {
                if (PRIDALIN.PlayerPrefsX.GetInt("BoosterUnlockReached", out boosterUnlockReached) && boosterUnlockReached == 0)
                {
                    MainScreenScript.CoinValueInt += 50;
                    PRIDALIN.PlayerPrefsX.SetInt("CoinValue", MainScreenScript.CoinValueInt);
                    PRIDALIN.PlayerPrefsX.Save();
                    MainScreenScript.instance.CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
                    MainScreenScript.instance.LevelScreenCoinTxt.text = MainScreenScript.CoinValueInt.ToString();
                }
                PRIDALIN.PlayerPrefsX.SetInt("BoosterUnlockReached", 1);
                PRIDALIN.PlayerPrefsX.Save();
            }
            // Level 200 gets no play button on its result popup. Every other level shows it.
            if (LevelScreenScript.LevelNo == 200)
            {
                PlayBtn_PopUp.SetActive(false);
            }
            else
            {
                PlayBtn_PopUp.SetActive(true);
            }
            CurrentScoreTxt.text = "" + StarSystemScript.AllData.MainClass[LevelScreenScript.LevelNo - 1].BestScore;
            // Stops the repeating score penalty started by timer.
            CancelInvoke("ScoreUpdate");
        }
    }
    /// <summary>
    /// Schedules one star sound per earned star, at 0.5, 1 and 1.5 s, so 2 stars give two sounds.
    /// It then flies all three stars into place and grows them from zero scale.
    /// </summary>
    void StarCompleteAnimation()
    {
        if (StarSystemScript.Stars>0)
        {
            Invoke("StarSoundCall", 0.5f);
            if (StarSystemScript.Stars > 1)
            {
                Invoke("StarSoundCall", 1f);
                if (StarSystemScript.Stars > 2)
                {
                    Invoke("StarSoundCall", 1.5f);
                }
            }
        }
            // All three transforms are animated, but unearned stars stay inactive and unseen.
            // Start delays of 0, 0.2 and 0.4 s stagger the flights.
            PRIDALIN.Animation2D.DoAnimate(StarsForPopUp[0].transform, new Vector3(-1.319372f, 1.97406f, -4f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurveStars, 1.3f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(StarsForPopUp[1].transform, new Vector3(-0.06391335f, 2.26824f, -4f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.2f, animCurveStars, 1.3f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(StarsForPopUp[2].transform, new Vector3(1.136945f, 1.97406f, -4f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.4f, animCurveStars, 1.3f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(StarsForPopUp[0].transform, new Vector3(1.08f, 1.11f, 1.11f), PRIDALIN.Animation2D.AnimationMode.LocalScale, false, 0f, animSimple, 1f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(StarsForPopUp[1].transform, new Vector3(1.08f, 1.11f, 1.11f), PRIDALIN.Animation2D.AnimationMode.LocalScale, false, 0f, animSimple, 1f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(StarsForPopUp[2].transform, new Vector3(1.08f, 1.11f, 1.11f), PRIDALIN.Animation2D.AnimationMode.LocalScale, false, 0f, animSimple, 1f, Vector3.one);
        // The last star starts after 0.4 s and flies for 1.3 s, finishing at 1.7 s, which is when
        // input comes back.
        Invoke("InputEnable", 1.7f);
    }
    void StarSoundCall()
    {
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.StarSound);
    }
    void InputEnable()
    {
        PRIDALIN.InputX.enabled = true;
    }
    /// <summary>
    /// Runs once a second while timing is set and no thunder booster is active. From 0, the score
    /// reaches -5000 after 2500 ticks, about 2500 s, which clamps it and fails the level.
    /// </summary>
    void ScoreUpdate()
    {
        if (timing && ThunderUsed==false)
        {
            Score = Score - 2;
            if (Score <= -5000)
            {
                timing = false;
                Score = -5000;
                LevelFailedCall();
                LevelFailed = true;

            }
            Score_counter.text = "" + Score;
        }
    }
    /// <summary>
    /// Starts the timer from the given time, turns the water shader on and adds a repeating
    /// ScoreUpdate that first fires after 1 s. Each call adds another schedule, so callers cancel
    /// ScoreUpdate first, as TimerOn does.
    /// </summary>
    public void timer(float time = 0)
    {
        timing = true;
        WaterShaderObj.SetActive(true);
        countdown = time;
        if (timing)
        {
            InvokeRepeating("ScoreUpdate", 1, 1);
        }
    }
    /// <summary>
    /// Leaves the level popup. An unfinished level restarts through Action_ReplayBtn 0.1 s later,
    /// while a finished one stops the penalty and returns to the level screen after 1 s. Input is
    /// off for 1 s.
    /// </summary>
    public void Action_PlayBtn()
    {
        LevelPopUpScreen = false;
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        if (LevelComplete == false)
        {
            Invoke("Action_ReplayBtn", 0.1f);
        }
        else
        {
            CancelInvoke("ScoreUpdate");
            Invoke("Action_CloseBtn", 1f);

        }
        PRIDALIN.InputX.enabled = false;
        Invoke("InputEnable", 1f);
        timing = false;
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 20f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);

        // The ring and pin counters and the result flags are cleared here, before the delayed
        // replay or close runs.
        RingsInsideCounter = 0;
        for (int i = 0; i < 3; i++)
        {
            RingInsidePin[i] = 0;
        }
        LevelComplete = false;
        LevelFailed = false;
    }
    /// <summary>
    /// Each fish is switched on and given its own RandomMovement coroutine, started on
    /// BGLoaderScript so the coroutine runs on that object. BGLoaderScript.Fishes needs at least as
    /// many entries as the loop count: 2 here, 3 and 4 below.
    /// </summary>
    void FishesOnTwo()
    {
        for (int i = 0; i < 2; i++)
        {
            AvoidFishPopUp.gameObject.SetActive(true);
            BGLoaderScript.Fishes[i].gameObject.SetActive(true);
            BGLoaderScript.StartCoroutine(BGLoaderScript.RandomMovement(i));
        }
    }
    void FishesOnThree()
    {
        for (int i = 0; i < 3; i++)
        {
            AvoidFishPopUp.gameObject.SetActive(true);
            BGLoaderScript.Fishes[i].gameObject.SetActive(true);
            BGLoaderScript.StartCoroutine(BGLoaderScript.RandomMovement(i));
        }
    }
    void FishesOnFour()
    {
        for (int i = 0; i < 4; i++)
        {
            AvoidFishPopUp.gameObject.SetActive(true);
            BGLoaderScript.Fishes[i].gameObject.SetActive(true);
            BGLoaderScript.StartCoroutine(BGLoaderScript.RandomMovement(i));
        }
    }
    /// <summary>
    /// Switches from the popups to the play area and sets the fish count by level. For example,
    /// level 73 gets two fish, 78 three, 107 four, 145 three and 146 two. Levels up to 70 and 121
    /// to 130 get none.
    /// </summary>
    void PlayAreaOn()
    {
        PlayAreaScreen = true;
        if (LevelScreenScript.LevelNo == 1)
        {
            HelpIndication.SetActive(true);
            PRIDALIN.Animation2D.DoAnimate(HelpIndication.transform, new Vector3(-16.5f, 0f, -0.89f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        }
        else
        {
            HelpIndication.SetActive(false);
        }
        PRIDALIN.Animation2D.DoAnimate(LevelStartPopUp, new Vector3(-16.5f, 10f, -4f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        RetryBool = false;
        if (LevelScreenScript.LevelNo > 70 && LevelScreenScript.LevelNo < 81)
        {
            if (LevelScreenScript.LevelNo < 76)
            {
                FishesOnTwo();
            } else
            {
                FishesOnThree();
            }
        }
        else if (LevelScreenScript.LevelNo > 80 && LevelScreenScript.LevelNo < 91)
        {
            if (LevelScreenScript.LevelNo < 86)
            {
                FishesOnTwo();
            }
            else
            {
                FishesOnThree();
            }
        }
        else if (LevelScreenScript.LevelNo > 90 && LevelScreenScript.LevelNo < 101)
        {
            if (LevelScreenScript.LevelNo < 96)
            {
                FishesOnTwo();
            }
            else
            {
                FishesOnThree();
            }
        }
        else if (LevelScreenScript.LevelNo > 100 && LevelScreenScript.LevelNo < 111)
        {
            if (LevelScreenScript.LevelNo < 106)
            {
                FishesOnThree();
            }
            else
            {
                FishesOnFour();
            }
        }
        else if (LevelScreenScript.LevelNo > 110 && LevelScreenScript.LevelNo < 121 || LevelScreenScript.LevelNo > 130 && LevelScreenScript.LevelNo < 141 || LevelScreenScript.LevelNo > 160)
        {
            FishesOnFour();
        }
        else if (LevelScreenScript.LevelNo > 140 && LevelScreenScript.LevelNo < 151)
        {
            if (LevelScreenScript.LevelNo < 146)
            {
                FishesOnThree();
            }
            else
            {
                FishesOnTwo();
            }
        }
        else if (LevelScreenScript.LevelNo > 150 && LevelScreenScript.LevelNo < 161)
        {
            FishesOnThree();
        }
        DarkBg.SetActive(false);
        PlayArea.SetActive(true);
        LevelPopUp.SetActive(false);
        PauseMenu.SetActive(false);
    }
    /// <summary>
    /// Slides the level popup up and, 1 s later, returns to the main UI through CloseLevelPopUp.
    /// </summary>
    public void Action_CloseBtn()
    {
        LevelPopUpScreen = false;
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.CloseSound);
        LevelComplete = false;
        LevelFailed = false;
        Invoke("CloseLevelPopUp", 1);
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 20f, -2.5f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);

    }
    /// <summary>
    /// Swaps back to the main UI area and resets rings and score. It then reruns LevelScript.Start
    /// 0.1 s later so the level screen rebuilds.
    /// </summary>
    void CloseLevelPopUp()
    {
        MainPlayArea.SetActive(false);
        MainUIArea.SetActive(true);
        CommonRingReset();
        Invoke("StarCall", 0.1f);

    }
    void StarCall()
    {
        LevelScript.Start();
    }
    /// <summary>
    /// Resume from pause takes the same path as closing the pause screen.
    /// </summary>
    public void Action_PlayOnBtn()
    {
        Action_CloseBtnPauseScreen();
    }
    /// <summary>
    /// Hides the end-game popup, clears the pin and ring counters and the completion flag, then
    /// slides the pause menu away and returns to the main UI after 1 s.
    /// </summary>
    public void ManualPopUp_LeftButtonEvent()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
        EndPopUpScreen = false;
        PRIDALIN.ManualPopUpManager.Instance.HideManualPopUp();
        for (int i = 0; i < 3; i++)
        {
            RingInsidePin[i] = 0;
        }
        LevelComplete = false;
        RingsInsideCounter = 0;
        Invoke("CloseLevelPopUp", 1);
        PRIDALIN.Animation2D.DoAnimate(PauseMenu.transform, new Vector3(-16.5f, 20f, -2.5f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(PauseScreenBg, new Vector3(-16.5f, 20f, -1f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);

    }
    /// <summary>
    /// Hides the end-game popup and sets PauseScreen again without any animation, so the pause menu
    /// stays up and Escape goes back to resuming.
    /// </summary>
    public void ManualPopUp_RightButtonEvent()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
        PRIDALIN.ManualPopUpManager.Instance.HideManualPopUp();
        EndPopUpScreen = false;
        PauseScreen = true;
    }
    public void Action_EndGameBtn()
    {
        // The object's own name is passed along with the title, message and two button labels.
        PRIDALIN.ManualPopUpManager.Instance.ShowManualPopUp("End game", "Are You Sure You Want To Exit?", "Yes", "Cancel", gameObject.name);
        // Swapping the flags makes the next Escape dismiss the popup instead of resuming play.
        EndPopUpScreen = true;
        PauseScreen = false;
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
    }
    /// <summary>
    /// Clearing timing stops both the countdown and the score penalty, because ScoreUpdate checks
    /// timing while its schedule keeps running. PauseScreen is set only after the 1 s slide-in, so
    /// during that second no flag is set and Escape does nothing.
    /// </summary>
    public void Action_PauseBtn()
    {
        PlayAreaScreen = false;
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
        timing = false;
        PlayArea.SetActive(false);
        PauseMenu.SetActive(true);
        DarkBg.SetActive(true);
        PRIDALIN.Animation2D.DoAnimate(PauseScreenBg, new Vector3(-16.5f, 0f, -1f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(PauseMenu.transform, new Vector3(-16.5f, 0f, -2.5f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        Invoke("PauseScreenEnable", 1);
    }
    void PauseScreenEnable()
    {
        PauseScreen = true;
    }
    /// <summary>
    /// Slides the pause menu away and restores play after 1 s through ClosePauseScreen.
    /// </summary>
    public void Action_CloseBtnPauseScreen()
    {
        PauseScreen = false;
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.CloseSound);
        Invoke("ClosePauseScreen", 1);
        PRIDALIN.Animation2D.DoAnimate(PauseScreenBg, new Vector3(-16.5f, 20f, -1f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(PauseMenu.transform,       new Vector3(-16.5f, 20f, -2.5f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
    }
    /// <summary>
    /// Reruns PlayAreaOn, so the fish set-up and the start-popup animation run again on resume.
    /// Restoring timing lets the countdown continue from its paused value and the existing
    /// ScoreUpdate schedule resume.
    /// </summary>
    void ClosePauseScreen()
    {
        PlayAreaScreen = true;
        PlayAreaOn();
        PlayArea.SetActive(true);
        PauseMenu.SetActive(false);
        DarkBg.SetActive(false);
        timing = true;
    }
    /// <summary>
    /// Shows the level start popup, resets rings and score, and 3 s later shows the play area and
    /// starts the timer. The pause elements are moved away in the same step.
    /// </summary>
    public void Action_ReplayBtn()
    {
        PRIDALIN.Animation2D.DoAnimate(LevelStartPopUp, new Vector3(-16.5f, 0f, -4f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.2f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 20f, 0f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        CommonRingReset();
        Invoke("PlayAreaOn", 3f);
        Invoke("TimerOn", 3f);
        PRIDALIN.Animation2D.DoAnimate(PauseMenu.transform, new Vector3(-16.5f, 20f, -3f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(PauseScreenBg, new Vector3(-16.5f, 20f, -1f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);

        Applyforce = false;
    }
    /// <summary>
    /// Cancelling first keeps a single ScoreUpdate schedule. Without it, each replay would add
    /// another repeating call, and two schedules would take 4 points a second.
    /// </summary>
    void TimerOn()
    {
        CancelInvoke("ScoreUpdate");
        timer(0);
    }
    /// <summary>
    /// Puts a level back to its start state: it clears the counters, stops the pipe particles,
    /// returns every ring to its captured start position at x rotation 90, and zeroes the score and
    /// time labels.
    /// </summary>
    void CommonRingReset()
    {
        for (int i = 0; i < 3; i++)
        {
            RingInsidePin[i] = 0;
        }
        RingsInsideCounter = 0;
        timing = false;
        // Stop only halts emission, while Clear also removes particles already alive.
        PipeBubble[0].Stop();
        PipeBubble[0].Clear();
        PipeBubble[1].Stop();
        PipeBubble[1].Clear();
        LevelCompletedObjs.SetActive(false);
        for (int i = 0; i < Rings.Length; i++)
        {
            Rings[i].transform.position = RingsPos[i];
            Rings[i].transform.eulerAngles = new Vector3(90, 0, 0);
        }
        // The first loop aligns children 0 to 4 of the pin-1 and pin-2 colour sets. The second
        // then places children 0 to 6 of all three sets and renames them, so child 3 becomes
        // "Ring3". Rings needs at least 7 entries, and each ExtraRings entry at least 7 children.
        for (int i = 0; i < 5; i++)
        {
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin1Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).position = Rings[i].position;
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin1Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).eulerAngles = new Vector3(90, 0, 0);
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin2Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).position = Rings[i].position;
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin2Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).eulerAngles = new Vector3(90, 0, 0);
        }
        for (int i = 0; i < 7; i++)
        {
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin1Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).position = Rings[i].transform.position;
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin1Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).name = "Ring" + i;
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin2Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).position = Rings[i].transform.position;
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin2Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).name = "Ring" + i;
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin3Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).position = Rings[i].transform.position;
            BGLoaderScript.ExtraRings[BGLoaderScript.Pin3Color[LevelScreenScript.LevelNo - 1]].transform.GetChild(i).name = "Ring" + i;

        }
        // The black rings go back to the local positions stored in BGLoaderScript.
        BGLoaderScript.BlackRing.transform.localPosition = BGLoaderScript.BlackPos;
        BGLoaderScript.ExtraBlackRing.transform.localPosition = BGLoaderScript.ExtraBlackPos;
        RingsInsideNames = string.Empty;
        Score = 0;
        Score_counter.text = "" + Score;
        countdown = 0;
        time_count.text = countdown.ToString("f1");
    }
    /// <summary>
    /// Toggles the power panel between its open pose (zero rotation) and its closed pose (z 275),
    /// each animated over 1 s, and flips PanelOn to match.
    /// </summary>
    public void Action_PowerBtn()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        if (PanelOn == false)
        {
            PRIDALIN.Animation2D.DoAnimate(PowerPanel, Vector3.zero, PRIDALIN.Animation2D.AnimationMode.LocalEulerAngles, false, 0f, animSimple, 1f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(PowerPanel, new Vector3(0.8584134f, -0.3119926f, 0.1162109f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animSimple, 1f, Vector3.one);
            PanelOn = true;
        }
        else
        {
            PRIDALIN.Animation2D.DoAnimate(PowerPanel, new Vector3(0f, 0f, 275f), PRIDALIN.Animation2D.AnimationMode.LocalEulerAngles, false, 0f, animSimple, 1f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(PowerPanel, new Vector3(-1.158443f, -0.3173423f, 0.1162109f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animSimple, 1f, Vector3.one);
            PanelOn = false;
        }
    }
    /// <summary>
    /// Handles a press of button index 0 or 1. It plays that side's bubbles, records the direction,
    /// fails the level if the score already sits at the -5000 floor, and turns on force 0.1 s
    /// later.
    /// </summary>
    public void Action_butt(int index)
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;

        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
        IndexBtn = index;
        if (index == 1)
            PipeBubble[1].Play();
        else
            PipeBubble[0].Play();

        direction = index;
        // This repeats the ScoreUpdate floor check at press time, so a press made at the floor
        // fails the level at once.
        if (timing && Score <= -5000)
        {
            timing = false;
            Score = -5000;
            LevelFailedCall();
            LevelFailed = true;
        }
        Invoke("AddForceNow", 0.1f);
    }
    /// <summary>
    /// Cancelling the pending stop lets repeated presses extend the push. A press at t=0 gives
    /// force from 0.1 to 0.4 s; a second press at 0.2 s re-arms it at 0.3 s and moves the stop to
    /// 0.6 s.
    /// </summary>
    void AddForceNow()
    {
        Applyforce = true;
        CancelInvoke("stop_applying");
        Invoke("stop_applying", 0.3f);
    }
    /// <summary>
    /// Besides ending the push, this stops PlayAreaSource and clears its loop flag.
    /// </summary>
    void stop_applying()
    {
        Applyforce = false;
        AllSoundController.instance.PlayAreaSource.loop = false;
        AllSoundController.instance.PlayAreaSource.Stop();
    }
    /// <summary>
    /// Shows the failed version of the level popup: stars, shadow and play button hidden, failure
    /// objects shown, and the popup slid in. LevelPopUpScreen is set so Escape closes it.
    /// </summary>
    public void LevelFailedCall()
    {
        PlayAreaScreen = false;
        LevelPopUpScreen = true;
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.LevelFailed);
        StarShadowPopUp.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            StarsForPopUp[i].SetActive(false);
        }
        PlayBtn_PopUp.SetActive(false);
        PlayArea.SetActive(false);
        LevelFailedObjs.SetActive(true);
        DarkBg.SetActive(true);
        LevelPopUp.SetActive(true);
        LevelNoText.text = "" + LevelScreenScript.LevelNo;
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 0f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        BoostersLevelScreen.SetActive(false);

    }
    /// <summary>
    /// Bounces the popup up to y 10 and back down after a 1 s delay. RetryNw swaps its contents
    /// back to the pre-level view at the 1 s mark, and RetryBool stays set until PlayAreaOn clears
    /// it.
    /// </summary>
    public void Action_RetryBtn()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 10f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 0f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 1f, animCurve, 1f, Vector3.one);
        Invoke("RetryNw", 1);
        RetryBool = true;
    }
    /// <summary>
    /// Restores the star shadow, play button and booster row that LevelFailedCall hid.
    /// </summary>
    void RetryNw()
    {
        StarShadowPopUp.SetActive(true);
        PlayBtn_PopUp.SetActive(true);
        LevelFailedObjs.SetActive(false);
        BoostersLevelScreen.SetActive(true);
    }
    /// <summary>
    /// Blocks input for 4 s while the pause elements move aside and the level start popup shows
    /// from 0.2 s. At the 3 s delay everything moves back.
    /// </summary>
    public void Action_WhatIsToBeDone()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
        PRIDALIN.InputX.enabled = false;
        Invoke("InputEnable", 4f);
        PRIDALIN.Animation2D.DoAnimate(PauseScreenBg, new Vector3(-16.5f, 10f, -1f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(PauseMenu.transform, new Vector3(-16.5f, 10f, -2.5f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(LevelStartPopUp, new Vector3(-16.5f, 0f, -4f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.2f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(LevelStartPopUp, new Vector3(-16.5f, 10f, -4f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 3f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(PauseScreenBg,       new Vector3(-16.5f, 0f, -1f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 3f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(PauseMenu.transform, new Vector3(-16.5f, 0f, -2.5f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 3f, animCurve, 1f, Vector3.one);
    }
    /// <summary>
    /// Does nothing when no bombs are left. Otherwise it starts looping bubbles and sound for 3 s,
    /// disables and greys the button, and decrements and saves the stock at once, so leaving
    /// mid-effect does not refund it.
    /// </summary>
    public void Action_BombBtn()
    {
        if (PowersValue[0] > 0)
        {
            AllSoundController.instance.UISource.Stop();
            AllSoundController.instance.UISource.loop = false;
            AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BombAudio);
            AllSoundController.instance.PlayAreaSource.Stop();
            AllSoundController.instance.PlayAreaSource.loop = true;
            AllSoundController.instance.PlayAreaSource.PlayOneShot(AllSoundController.instance.BubblesSound);
            BombUsed = true;
            PipeBubble[0].Play();
            PipeBubble[0].loop = true;

            PowerPanelBtns[0].GetComponent<Collider>().enabled = false;
            AddedBoostersMat[0].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            PipeBubble[1].Play();
            PipeBubble[1].loop = true;
            Invoke("BombEffectEnd", 3f);
            PowersValue[0]--;
            PowerTxts[0].text = "" + PowersValue[0];
            PowerAddTxts[0].text = "" + PowersValue[0];
            PRIDALIN.PlayerPrefsX.SetInt("BombValue", PowersValue[0]);
            PRIDALIN.PlayerPrefsX.Save();
            BoosterSelectionValues[0].text = "X" + PowersValue[0]; 
        }
    }
    /// <summary>
    /// Stops the looping bubbles and sound and clears BombUsed. It keeps the button locked for one
    /// more second through LerpEffectEnd, so a bomb cycle lasts 4 s in total.
    /// </summary>
    void BombEffectEnd()
    {
        AllSoundController.instance.PlayAreaSource.loop = false;
        AllSoundController.instance.PlayAreaSource.Stop();
        PipeBubble[0].Stop();
        PipeBubble[0].loop = false;
        PipeBubble[1].Stop();
        PipeBubble[1].loop = false;
        BombUsed = false;
        BombEffectEnded = true;
        Invoke("LerpEffectEnd", 1f);
    }
    void LerpEffectEnd()
    {
        PowerPanelBtns[0].GetComponent<Collider>().enabled = true;
        AddedBoostersMat[0].color = new Color(1f, 1f, 1f, 1f);
        BombEffectEnded = false;
    }
    /// <summary>
    /// Same pattern as the bomb: needs stock above zero, sets MagnetUsed for 2 s, locks and greys
    /// the button, and saves the decremented count.
    /// </summary>
    public void Action_MagnetBtn()
    {
        if (PowersValue[1] > 0)
        {
            AllSoundController.instance.UISource.Stop();
            AllSoundController.instance.UISource.loop = false;
            AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.MagnetAudio);
            MagnetUsed = true;
            PowerPanelBtns[1].GetComponent<Collider>().enabled = false;
            AddedBoostersMat[1].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            Invoke("MagnetEffectEnd", 2f);
            PowersValue[1]--;
            PowerTxts[1].text = "" + PowersValue[1];
            PowerAddTxts[1].text = "" + PowersValue[1];
            PRIDALIN.PlayerPrefsX.SetInt("MagnetValue", PowersValue[1]);
            PRIDALIN.PlayerPrefsX.Save();
            BoosterSelectionValues[1].text = "X" + PowersValue[1]; 
        }
    }
    void MagnetEffectEnd()
    {
        MagnetUsed = false;
        PowerPanelBtns[1].GetComponent<Collider>().enabled = true;
        AddedBoostersMat[1].color = new Color(1f, 1f, 1f, 1f);
    }
    /// <summary>
    /// Same pattern as the bomb, for 5 s. While ThunderUsed is set, ScoreUpdate skips its 2-point
    /// penalty, so the score is frozen for those ticks.
    /// </summary>
    public void Action_ThunderBtn()
    {
        if (PowersValue[2] > 0)
        {
            AllSoundController.instance.UISource.Stop();
            AllSoundController.instance.UISource.loop = false;
            AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.ThunderAudio);
            ThunderUsed = true;
            PowerPanelBtns[2].GetComponent<Collider>().enabled = false;
            AddedBoostersMat[2].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            Invoke("ThunderEffectEnd", 5f);
            PowersValue[2]--;
            PowerTxts[2].text = "" + PowersValue[2];
            PowerAddTxts[2].text = "" + PowersValue[2];
            PRIDALIN.PlayerPrefsX.SetInt("ThunderValue", PowersValue[2]);
            PRIDALIN.PlayerPrefsX.Save();
            BoosterSelectionValues[2].text = "X" + PowersValue[2];

        }  
    }
    void ThunderEffectEnd()
    {
        ThunderUsed = false;
        PowerPanelBtns[2].GetComponent<Collider>().enabled = true;
        AddedBoostersMat[2].color = new Color(1f, 1f, 1f, 1f);
    }
    /// <summary>
    /// All three selection handlers do the same thing. They swap the level popup for the
    /// add-booster popup after a 0.5 s delay, set BoosterSelectionScreen for Escape, and block
    /// input for 2 s; which booster was chosen is not recorded.
    /// </summary>
    public void Action_BombBtnSelection()
    {
        LevelPopUpScreen = false;
        BoosterSelectionScreen = true;
        PRIDALIN.InputX.enabled = false;
        Invoke("InputEnable", 2f);
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 10f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(AddBoosterPopUp.transform, new Vector3(-16.5f, 0f, -3f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);
 
    }
    public void Action_MagnetBtnSelection()
    {
        LevelPopUpScreen = false;
        BoosterSelectionScreen = true;
        PRIDALIN.InputX.enabled = false;
        Invoke("InputEnable", 2f);
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 10f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(AddBoosterPopUp.transform, new Vector3(-16.5f, 0f, -3f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);

    }
    public void Action_ThunderBtnSelection()
    {
        LevelPopUpScreen = false;

        BoosterSelectionScreen = true;
        PRIDALIN.InputX.enabled = false;
        Invoke("InputEnable", 2f);
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 10f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(AddBoosterPopUp.transform, new Vector3(-16.5f, 0f, -3f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);

    }
    /// <summary>
    /// Adds one to the stock with no upper limit, refreshes all three labels, shows the badge,
    /// switches to the in-play material and saves the new count. The three adders differ only in
    /// index and key.
    /// </summary>
    public void BombValueAdder()
    {
        PowersValue[0]++;
        PowerTxts[0].text = "" + PowersValue[0];
        PowerAddTxts[0].text = "" + PowersValue[0];
        BoosterSelectionValues[0].text = "X" + PowersValue[0];
        PowerAddTxts[0].gameObject.SetActive(true);
        BoosterGO[0].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = PlayAreaMat[0];
        PRIDALIN.PlayerPrefsX.SetInt("BombValue", PowersValue[0]);
        PRIDALIN.PlayerPrefsX.Save();
    }
    public void MagnetValueAdder()
    {
        PowersValue[1]++;
        PowerTxts[1].text = "" + PowersValue[1];
        PowerAddTxts[1].text = "" + PowersValue[1];
        BoosterSelectionValues[1].text = "X" + PowersValue[1];
        PowerAddTxts[1].gameObject.SetActive(true);
        BoosterGO[1].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = PlayAreaMat[1];
        PRIDALIN.PlayerPrefsX.SetInt("MagnetValue", PowersValue[1]);
        PRIDALIN.PlayerPrefsX.Save();
    }
    public void ThunderValueAdder()
    {
        PowersValue[2]++;
        PowerTxts[2].text = "" + PowersValue[2];
        PowerAddTxts[2].text = "" + PowersValue[2];
        BoosterSelectionValues[2].text = "X" + PowersValue[2];
        PowerAddTxts[2].gameObject.SetActive(true);
        BoosterGO[2].transform.GetChild(0).gameObject.GetComponent<Renderer>().material = PlayAreaMat[2];
        PRIDALIN.PlayerPrefsX.SetInt("ThunderValue", PowersValue[2]);
        PRIDALIN.PlayerPrefsX.Save();
       
    }
    /// <summary>
    /// Costs 2 coins. For example, 5 coins buy a bomb and leave 3, which are saved and shown on all
    /// three coin labels. Below the cost, nothing is bought and input just pauses for 1 s.
    /// </summary>
    public void Action_AddBombBtn()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        if (MainScreenScript.CoinValueInt>=2)
        {
            PRIDALIN.Animation2D.DoAnimate(CongoTxts, new Vector3(-16.5f, 0f, -3.5f), PRIDALIN.Animation2D.AnimationMode.Position, false, 0f, animCurve, 1f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(CongoTxts, new Vector3(-16.5f, 10f, -3.5f), PRIDALIN.Animation2D.AnimationMode.Position, false, 2f, animCurve, 1f, Vector3.one);
            BoosterValueTxt.text =PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Bomb booster..!");
            BombValueAdder();
            MainScreenScript.CoinValueInt = MainScreenScript.CoinValueInt - 2;
            PRIDALIN.PlayerPrefsX.SetInt("CoinValue", MainScreenScript.CoinValueInt);
            PRIDALIN.PlayerPrefsX.Save();
            CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
            MainScreenScript.instance.CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
            MainScreenScript.instance.LevelScreenCoinTxt.text = MainScreenScript.CoinValueInt.ToString();
            PRIDALIN.InputX.enabled = false;
            Invoke("InputEnable", 2f);
        }
        else
        {
            PRIDALIN.InputX.enabled = false;
            Invoke("InputEnable", 1f);
        }
    }
    public void Action_AddMagnetBtn()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        // Same as the bomb purchase at a cost of 4 coins.
        if (MainScreenScript.CoinValueInt >=4)
        {
            PRIDALIN.Animation2D.DoAnimate(CongoTxts, new Vector3(-16.5f, 0f, -3.5f), PRIDALIN.Animation2D.AnimationMode.Position, false, 0f, animCurve, 1f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(CongoTxts, new Vector3(-16.5f, 10f, -3.5f), PRIDALIN.Animation2D.AnimationMode.Position, false, 2f, animCurve, 1f, Vector3.one);
            BoosterValueTxt.text =PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Magnet booster..!");
            MagnetValueAdder();
            MainScreenScript.CoinValueInt = MainScreenScript.CoinValueInt - 4;
            PRIDALIN.PlayerPrefsX.SetInt("CoinValue", MainScreenScript.CoinValueInt);
            PRIDALIN.PlayerPrefsX.Save();
            CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
            MainScreenScript.instance.CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
            MainScreenScript.instance.LevelScreenCoinTxt.text = MainScreenScript.CoinValueInt.ToString();
            PRIDALIN.InputX.enabled = false;
            Invoke("InputEnable", 2f);
        }
        else
        {
            PRIDALIN.InputX.enabled = false;
            Invoke("InputEnable", 1f);
        }
      
    }
    public void Action_AddThunderBtn()
    {
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
        // Same purchase flow at a cost of 6 coins, so 5 coins are not enough.
        if (MainScreenScript.CoinValueInt >= 6)
        {
            PRIDALIN.Animation2D.DoAnimate(CongoTxts, new Vector3(-16.5f, 0f, -3.5f), PRIDALIN.Animation2D.AnimationMode.Position, false, 0f, animCurve, 1f, Vector3.one);
            PRIDALIN.Animation2D.DoAnimate(CongoTxts, new Vector3(-16.5f, 10f, -3.5f), PRIDALIN.Animation2D.AnimationMode.Position, false, 2f, animCurve, 1f, Vector3.one);
            BoosterValueTxt.text =PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Thunder booster..!");
            ThunderValueAdder();
            MainScreenScript.CoinValueInt = MainScreenScript.CoinValueInt - 6;
            PRIDALIN.PlayerPrefsX.SetInt("CoinValue", MainScreenScript.CoinValueInt);
            PRIDALIN.PlayerPrefsX.Save();
            CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
            MainScreenScript.instance.CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
            MainScreenScript.instance.LevelScreenCoinTxt.text = MainScreenScript.CoinValueInt.ToString();
            PRIDALIN.InputX.enabled = false;
            Invoke("InputEnable", 2f);
        }
        else
        {
            PRIDALIN.InputX.enabled = false;
            Invoke("InputEnable", 1f);
        }
      
    }
    /// <summary>
    /// Returns from booster selection to the level popup and reloads the coin count from storage so
    /// the popup label shows the saved value.
    /// </summary>
    public void Action_CloseBtnAddBooster()
    {
        BoosterSelectionScreen = false;
        LevelPopUpScreen = true;
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.CloseSound);
        if (PlayerPrefs.HasKey("CoinValue"))
        {

            int coins;
            PRIDALIN.PlayerPrefsX.GetInt("CoinValue", out coins);
            MainScreenScript.CoinValueInt = coins;
            PRIDALIN.PlayerPrefsX.Save();
            CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
        }
        PRIDALIN.Animation2D.DoAnimate(LevelPopUp.transform, new Vector3(-16.5f, 0f, 2f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);
        PRIDALIN.Animation2D.DoAnimate(AddBoosterPopUp.transform, new Vector3(-16.5f, 10f, -3f), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0.5f, animCurve, 1f, Vector3.one);

        PRIDALIN.InputX.enabled = false;
        Invoke("InputEnable", 1f);
    }
    public void Action_FbBtn()
    {
        placefeed();
        AllSoundController.instance.UISource.Stop();
        AllSoundController.instance.UISource.loop = false;
        AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.BubbleButtonSound);
    }
    /// <summary>
    /// When logged in, posts a feed entry whose caption carries this level's best score, and posted
    /// handles the result. Otherwise it only registers loginCallback for a later successful login.
    /// </summary>
    void placefeed()
    {
        if (FB.IsLoggedIn)
        {
            string link;
            link = link_share();
            string LinkName;
            LinkName   = "Water Ringtoss 3D";
            string caption, description;
            caption     = PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("My High Score")+ " " + StarSystemScript.AllData.MainClass[LevelScreenScript.LevelNo - 1].BestScore;
            description = PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Relive your Childhood with this Amazing Game..!! :)");
            FB.Feed("", link, LinkName, caption, description, "", "", "", "", "", null, posted);
        }
        else
        {
            // Plain assignment replaces any callback registered earlier.
            PRIDALINMultiplayerSocialManager.Instance.onLoginSuccessfully=loginCallback;
        }
    }
    /// <summary>
    /// Places the share button by login state, using the same two positions as OnEnable, and shows
    /// or hides the logout buttons to match.
    /// </summary>
    private void OnInitComplete()
    {
        if (FB.IsLoggedIn)
        {
            FbBtnTrans.localPosition = new Vector3(1.51598f, -1.468895f, -3.71701f);
            MainScreenScript.instance.LogoutBtn.SetActive(true);
        }
        else
        {
            FbBtnTrans.localPosition = new Vector3(1.51598f, -3.30167f, -3.71701f);
            LogoutBtn.SetActive(false);
            MainScreenScript.instance.LogoutBtn.SetActive(false);
        }
    }
    /// <summary>
    /// Runs after a successful login and repeats the feed post from placefeed. If the session still
    /// is not logged in, it closes the HUD with a translated failure message.
    /// </summary>
    void loginCallback()
    {
        if (FB.IsLoggedIn)
        {
            string link;
            link = link_share();
            string LinkName;
            LinkName = "Water Ringtoss 3D";
            string caption, description;
            caption = PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("My High Score") + " " + StarSystemScript.AllData.MainClass[LevelScreenScript.LevelNo - 1].BestScore;
            description = PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Relive your Childhood with this Amazing Game..!! :)");
            FB.Feed("", link, LinkName, caption, description, "", "", "", "", "", null, posted);
        }
        else
        {
            PRIDALIN.PRIDALINHud.Instance.HideProcessingWithError(PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Failed"));
        }
    }
    /// <summary>
    /// Returns the fixed link string passed to FB.Feed as the post's link.
    /// </summary>
    string link_share()
    {
        return "https://play.google.com/store/apps/details?id=com.bralator.android.WaterRingtoss3d";
    }
    /// <summary>
    /// Logs the result text and error. It then closes the HUD as done when the text contains "id",
    /// as cancelled when the lowercased text contains the translated "cancelled", and as failed
    /// otherwise. A null text leaves the HUD untouched.
    /// </summary>
    void posted(FBResult result)
    {
        if (result.Text != null)
        { 
            Debug.Log("********" + result.Text);
        }
        if (result.Error != null)
        { 
            Debug.Log("********" + result.Error);
        }
        if (result.Text != null)
        {
            Debug.Log("----------" + result.Text);
            if (result.Text.Contains("id"))
            {
                PRIDALIN.PRIDALINHud.Instance.HideProcessingWithSuccess(PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Done"));
            }
            else if (result.Text.ToLower().Contains(PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("cancelled")))
            {
                PRIDALIN.PRIDALINHud.Instance.HideProcessingWithError(PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Cancelled"));
            }
            else
            {
                PRIDALIN.PRIDALINHud.Instance.HideProcessingWithError(PRIDALIN.PRIDALINLocalizationExtended.TranslateIfAvailable("Failed"));
            }
        }
    }
}
