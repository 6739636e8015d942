using System.Collections;
using UnityEngine;
using PRIDALIN;

/// <summary>
/// The main screen: loads the saved coins, hands each tap to the script of the screen that is
/// showing (main screen, daily wheel, level map, play area, shop), and runs the main-screen
/// buttons. Each button undoes what its counterpart elsewhere does. It must sit on an object that
/// stays active while the other screens show.
/// </summary>
public class MainScreenScript : MonoBehaviour
{
	public static MainScreenScript instance;
	public static int CoinValueInt;

	public TextMesh CoinValueTxt;
	public TextMesh LevelScreenCoinTxt;
	public GameObject BackBtnLevelGO;
	public GameObject ShopScreen;
	public PRIDALINAnimationCurve animCurve;
	public bool ShopBtnOn;
	public Transform soundbtn;
	public Material SoundOn;
	public Material SoundOff;
	public GameObject WheelScreen;
	public Transform StopCollider;
	public GameObject LogoutBtn;

	bool LevelScreenOn;
	bool WheelOn;
	Vector3 ShopScreenPos;

	/// <summary>
	/// Instance is set on construction, because WheelRotator and AllSoundController reach it in
	/// their Awake.
	/// </summary>
	private MainScreenScript()
	{
		instance = this;
	}

	void Awake()
	{
		// The shop's place on screen; it slides in from y = 22 to here, where Action_CloseShop
		// slides it back out.
		ShopScreenPos = ShopScreen.transform.position;
	}

	void Start()
	{
		if (PlayerPrefs.HasKey("CoinValue"))
		{
			int savedCoins;
			PlayerPrefsX.GetInt("CoinValue", out savedCoins);
			CoinValueInt = savedCoins;
			CoinValueTxt.text = CoinValueInt.ToString();
			LevelScreenCoinTxt.text = CoinValueInt.ToString();
		}
	}

	/// <summary>
	/// One screen gets the taps each frame, in this order: shop, play area (its popups answer on
	/// ScoreCounter too), level map, and the main screen with the wheel over it. Escape on the main
	/// screen asks to quit; the other screens handle their own Escape.
	/// </summary>
	void Update()
	{
		if (ShopBtnOn)
		{
			ScrollViewInApp.instance.ProcessInput(ScrollViewInApp.instance.camera);
		}
		else if (LevelScreenScript.Instance.MainPlayArea.activeSelf)
		{
			ScoreCounter.instance.ProcessInput(ScoreCounter.instance.main_ui_cam);
		}
		else if (LevelScreenOn)
		{
			LevelScreenScript.Instance.ProcessInput(LevelScreenScript.Instance.UICamera);
		}
		else
		{
			this.ProcessInput(LevelScreenScript.Instance.UICamera);
			if (!WheelOn && InputX.GetKeyUp(KeyCode.Escape))
			{
				PRIDALINAdsScreen.Instance.ShowDialog(true);
			}
		}
	}

	void PlayButtonSound(AudioClip clip)
	{
		AllSoundController.instance.UISource.Stop();
		AllSoundController.instance.UISource.loop = false;
		AllSoundController.instance.UISource.PlayOneShot(clip);
	}

	void InputEnable()
	{
		InputX.enabled = true;
	}

	/// <summary>
	/// Opens the level map, the reverse of LevelScreenScript.Action_BackBtnLevel: the map comes on
	/// at once (its OnEnable pans the camera down to the player's level) and the main screen goes
	/// off two seconds later.
	/// </summary>
	void Action_PlayBtn()
	{
		PlayButtonSound(AllSoundController.instance.PlayBtnAudio);
		InputX.enabled = false;
		Invoke("InputEnable", 2f);
		LevelScreenOn = true;
		LevelScreenScript.Instance.LevelScreen.SetActive(true);
		BackBtnLevelGO.SetActive(true);
		LevelScreenScript.Instance.LevelCoin.gameObject.SetActive(true);
		Invoke("MainScreenOff", 2f);
	}

	void MainScreenOff()
	{
		LevelScreenScript.Instance.MainScreen.SetActive(false);
	}

	/// <summary>
	/// Called by Action_BackBtnLevel: taps go to the main screen again once both camera pans (two
	/// seconds) are done.
	/// </summary>
	public void CoroutineCalling()
	{
		StartCoroutine(MainScreenOn());
	}

	IEnumerator MainScreenOn()
	{
		yield return new WaitForSeconds(2f);
		LevelScreenOn = false;
	}

	/// <summary>
	/// Opens the shop, the reverse of ScrollViewInApp.Action_CloseShop: shop camera and screen on,
	/// the screen slides in from y = 22 over two seconds, input comes back after one.
	/// </summary>
	void Action_ShopBtn()
	{
		PlayButtonSound(AllSoundController.instance.PlayBtnAudio);
		ShopBtnOn = true;
		ScrollViewInApp.instance.camera.gameObject.SetActive(true);
		ShopScreen.transform.position = new Vector3(0, 22, 0);
		ShopScreen.SetActive(true);
		Animation2D.DoAnimate(ShopScreen.transform, ShopScreenPos, Animation2D.AnimationMode.Position, false, 0, animCurve, 2f, new Vector3(1, 1, 1));
		InputX.enabled = false;
		Invoke("InputEnable", 1f);
	}

	/// <summary>
	/// Sound on or off, saved as "sound_save" (0 on, 1 off) the way AllSoundController reads it at
	/// start. AllSoundController.SoundOn is true while muted.
	/// </summary>
	void Action_SoundBtn()
	{
		if (AllSoundController.instance.SoundOn)
		{
			PlayerPrefsX.SetInt("sound_save", 0);
			PlayerPrefsX.Save();
			soundbtn.GetChild(0).GetComponent<Renderer>().material = SoundOn;
			AllSoundController.instance.UISource.mute = false;
			AllSoundController.instance.PlayAreaSource.mute = false;
			AllSoundController.instance.SoundOn = false;
			AllSoundController.instance.MainBGSource.mute = false;
		}
		else
		{
			PlayerPrefsX.SetInt("sound_save", 1);
			PlayerPrefsX.Save();
			soundbtn.GetChild(0).GetComponent<Renderer>().material = SoundOff;
			AllSoundController.instance.UISource.mute = true;
			AllSoundController.instance.PlayAreaSource.mute = true;
			AllSoundController.instance.SoundOn = true;
			AllSoundController.instance.MainBGSource.mute = true;
		}
		PlayButtonSound(AllSoundController.instance.PlayBtnAudio);
	}

	/// <summary>
	/// Opens the daily wheel; WheelRotator.OnEnable decides whether today's spin is still free.
	/// </summary>
	void Action_WheelBtn()
	{
		PlayButtonSound(AllSoundController.instance.PlayBtnAudio);
		WheelOn = true;
		WheelScreen.SetActive(true);
	}

	/// <summary>
	/// The wheel's CloseBtn, the reverse of Action_WheelBtn.
	/// </summary>
	void Action_CloseBtn()
	{
		PlayButtonSound(AllSoundController.instance.CloseSound);
		WheelOn = false;
		WheelScreen.SetActive(false);
	}

	/// <summary>
	/// Stops the wheel: today's spin is marked used ("BoolChecked" 1, which WheelRotator.OnEnable
	/// reads), the stop button goes, and the wheel spins down until GiveBooster pays out and gives
	/// back input and the close button.
	/// </summary>
	void Action_StopCollider()
	{
		PlayButtonSound(AllSoundController.instance.PlayBtnAudio);
		InputX.enabled = false;
		WheelRotator.instance.CloseBtn.SetActive(false);
		StopCollider.GetComponent<Collider>().enabled = false;
		StopCollider.gameObject.SetActive(false);
		PlayerPrefsX.SetInt("BoolChecked", 1);
		PlayerPrefsX.Save();
		WheelRotator.instance.Rotate = false;
		WheelRotator.instance.AutoRotate = true;
	}

	/// <summary>
	/// Facebook login; LeaderBoard shows the HUD and handles the answer.
	/// </summary>
	void Action_LoginBtn()
	{
		PlayButtonSound(AllSoundController.instance.PlayBtnAudio);
		LeaderBoard.Instance.LateCall2();
	}

	/// <summary>
	/// The reverse of a login: logs out, takes the player's photo and the friends off the map and
	/// hides this button.
	/// </summary>
	void Action_LogoutBtn()
	{
		PlayButtonSound(AllSoundController.instance.PlayBtnAudio);
		PRIDALINMultiplayerSocialManager.Instance.Logout(delegate(bool success)
		{
			LeaderBoard.Instance.ProfilePic.GetComponent<Renderer>().material = LeaderBoard.Instance.SimpleFb;
			for (int i = 0; i < LeaderBoardController.Instance.MyFriend.Length; i++)
			{
				LeaderBoardController.Instance.MyFriend[i].gameObject.SetActive(false);
			}
			OnInitComplete();
		});
	}

	/// <summary>
	/// Shows the logout button only while logged in, as ScoreCounter does for its own.
	/// </summary>
	public void OnInitComplete()
	{
		if (FB.IsLoggedIn)
		{
			LogoutBtn.SetActive(true);
		}
		else
		{
			LogoutBtn.SetActive(false);
		}
	}
}
