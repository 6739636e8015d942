/*
 * Runs the in-app shop screen: it lays out panels, shows whether ad removal was bought, spins coin
 * icons and turns button actions into purchase requests. Awake parents and positions the panels,
 * then CheckFunc sets the remove-ads button and labels from the purchase state. Each time the
 * object is enabled, the scroll position is reset and the shared coin count is written through
 * PlayerPrefsX when the key exists. Pressing Escape closes the shop: a sound plays, the screen
 * slides away with input off, and ShopOff hides it a second later. Closing also reads coins back
 * from storage into the main, level and score labels.
 */
using UnityEngine;

public class ScrollViewInApp : MonoBehaviour {
	public Camera camera;
	public GameObject[] scrollScreen;
	Vector3 startTouchPos;
	Vector3 sourcePos;
	Vector3 diff;
	public Transform rectTrans;
	public Rect touchRect;
	
	public PRIDALIN.PRIDALINAnimationCurve curve;
	public float animLength = 0.5f;
	bool isLast01;
	bool isLast02;
	public bool isHorizontal;
	public bool isVertical;
	
	public float screenWidth;
	public float screenHeight;
	
	float xVal;
	float yVal;
	public float distBetweenScreen = 5;
	Vector3 temporaryPos;
	public float x_dist_from_origin;
	public float y_dist_from_origin;
	
	public Vector3 leftTerminationPointDuringSwipe;
	public Vector3 rightTerminationPointDuringSwipe;

	public Transform RemoveAdBtn;
	public GameObject Adprice, Adpurchased;
	public Transform[] Coins;

	/// <summary>
	/// instance is assigned in the constructor rather than Awake, so it is set as soon as the
	/// object is created.
	/// </summary>
	ScrollViewInApp(){ instance = this; }
	
	public static ScrollViewInApp instance;
	public TextMesh CoinValueTxt;

	int tempcoin;
	
	void Awake()
	{
		// Vertical panels stack downward: y_dist_from_origin - i*distBetweenScreen, e.g. 0, -5,
		// -10. Horizontal panels go rightward; z is 0 either way.
		for(int i = 0; i< scrollScreen.Length; i++)
		{
			scrollScreen[i].transform.parent = this.transform;
			scrollScreen[i].transform.localScale = new Vector3(screenWidth, screenHeight, 1.270289f);
			if(isHorizontal)
			{
				
				scrollScreen[i].transform.localPosition= new Vector3(x_dist_from_origin + xVal, y_dist_from_origin ,0);
				xVal += distBetweenScreen;
			}
			if(isVertical)
			{
				scrollScreen[i].transform.localPosition= new Vector3(x_dist_from_origin, y_dist_from_origin - yVal,0);
				yVal +=distBetweenScreen;
			}			
		}
		Invoke("DelayAdCode",0.7f);
		// Purchase state is applied in Awake, so it needs PRIDALINInAppManager.Instance to exist
		// already.
		CheckFunc();
	}
	void CheckFunc()
	{
		// Bought: ads are off and flagged removed, the button's collider is disabled so it can't
		// be tapped, and the price label is swapped for the purchased one. Otherwise the button
		// and price are restored.
		if(PRIDALIN.PRIDALINInAppManager.Instance.IsBought(PRIDALINInAppConstants.ads))
		{
			PRIDALIN.PRIDALINAdManager.ShowAds(false);
			PRIDALIN.PRIDALINAdManager.isAdRemoved =true;
			RemoveAdBtn.GetComponent<Collider>().enabled = false;
			Adprice.SetActive(false);
			Adpurchased.SetActive(true);
		}
		else
		{
			RemoveAdBtn.GetComponent<Collider>().enabled = true;
			Adprice.SetActive(true);
			Adpurchased.SetActive(false);
		}
	}
	void OnEnable()
	{
		// Each opening starts at local (0, 0, -5), dropping any previous scroll offset.
		transform.localPosition = new Vector3(0f,0f,-5f);
		// Only when the key already exists is the in-memory count saved and shown; without the key
		// nothing is written or displayed.
		if(PlayerPrefs.HasKey("CoinValue"))
		{
			PRIDALIN.PlayerPrefsX.SetInt("CoinValue",MainScreenScript.CoinValueInt);
			PRIDALIN.PlayerPrefsX.Save();
			CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
		}
	}
	void DelayAdCode()
	{
	}
	// Use this for initialization
	void Start () 
	{
		Input.multiTouchEnabled = false;
		// touchRect is computed once here and isn't refreshed if rectTrans or the camera moves
		// later.
		touchRect = PRIDALIN.UI.FindRectFromQuad(rectTrans, camera);
	}
	
	// Update is called once per frame
	void Update () {
		if(PRIDALIN.InputX.GetKeyUp(KeyCode.Escape))
		{
			Action_CloseShop();
		}
		
		// Refreshed every frame for the bound checks in ComeToOriginalPos.
		temporaryPos = transform.localPosition;
		
		for(int i=0;i<Coins.Length;i++)
		{
			// Turns -2 degrees about y per frame, so spin speed depends on frame rate.
			Coins[i].Rotate(0f,-2f,0f);
		}
	}


	/// <summary>
	/// Same as the leaderboard scroller, except that vertical overshoot above y 9.4 snaps to the
	/// fixed point (0, 9.4, -5) rather than to the left limit.
	/// </summary>
	void ComeToOriginalPos()
	{
		if(isHorizontal)
		{
			if(diff.x > 0f && temporaryPos.x>0f)
			{
				PRIDALIN.Animation2D.DoAnimate(transform, leftTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
			if(diff.x < 0f && temporaryPos.x<rightTerminationPointDuringSwipe.x)
			{
				PRIDALIN.Animation2D.DoAnimate(transform, rightTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
		}
		if(isVertical)
		{
			if(diff.y > 0f && temporaryPos.y>9.4f)
			{
				PRIDALIN.Animation2D.DoAnimate(transform,new Vector3(0,9.4f,-5), PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
			if(diff.y < 0f && temporaryPos.y<rightTerminationPointDuringSwipe.y)
			{
				PRIDALIN.Animation2D.DoAnimate(transform, rightTerminationPointDuringSwipe, PRIDALIN.Animation2D.AnimationMode.LocalPosition, false, 0, curve, animLength, Vector3.one); 
			}
		}
	}
	
	void Action_CloseShop()
	{
		// Stopping and clearing loop first keeps a looping clip from continuing under the close
		// sound.
		AllSoundController.instance.UISource.Stop();
			AllSoundController.instance.UISource.loop = false;
			AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.CloseSound);
			MainScreenScript.instance.ShopBtnOn = false;
			// Slides the shop to world (0, 22, 0) over 2 s, while ShopOff hides it after 1 s;
			// InputX stays disabled from here until ShopOff.
			PRIDALIN.Animation2D.DoAnimate(MainScreenScript.instance.ShopScreen.transform, new Vector3(0,22,0), PRIDALIN.Animation2D.AnimationMode.Position, false, 0, MainScreenScript.instance.animCurve, 2f, new Vector3(1,1,1)); 
			Invoke("ShopOff",1f);
			PRIDALIN.InputX.enabled=false;
		// The stored value replaces the in-memory count, so all labels show what was saved;
		// ScoreCounter's label is updated only if that instance exists.
		if(PlayerPrefs.HasKey("CoinValue"))
		{
			PRIDALIN.PlayerPrefsX.GetInt("CoinValue",out tempcoin);
			MainScreenScript.CoinValueInt = tempcoin;
			
			PRIDALIN.PlayerPrefsX.Save();
			MainScreenScript.instance.CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
			MainScreenScript.instance.LevelScreenCoinTxt.text = MainScreenScript.CoinValueInt.ToString();
			if(ScoreCounter.instance)
			{
				ScoreCounter.instance.CoinValueTxt.text = MainScreenScript.CoinValueInt.ToString();
			}
		}
	}
	void ShopOff()
	{
		// Hides the shop camera along with the shop screen and turns input back on.
		camera.gameObject.SetActive(false);
		MainScreenScript.instance.ShopScreen.SetActive(false);
		PRIDALIN.InputX.enabled=true;
	}
	void Action_RemoveAd()
	{
		AllSoundController.instance.UISource.Stop();
		AllSoundController.instance.UISource.loop = false;
		AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
		PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.ads, 1);
	}
	/// <summary>
	/// Index to product: 1 coin10, 2 coin50, 3 coin100, 4 coin150, 5 coin200, 6 coin250, 7 coin500,
	/// 8 coin1000, 9 ads (as Action_RemoveAd). Any other value only plays the click sound.
	/// </summary>
	void Action_Butt(int index)
	{
		AllSoundController.instance.UISource.Stop();
		AllSoundController.instance.UISource.loop = false;
		AllSoundController.instance.UISource.PlayOneShot(AllSoundController.instance.PlayBtnAudio);
		if(index ==1)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.coin10, 1);
		}
		else if(index ==9)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.ads, 1);
		}
		else if(index ==2)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.coin50, 1);
		}
		else if(index ==3)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.coin100, 1);
		}
		else if(index ==4)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.coin150, 1);
		}
		else if(index ==5)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.coin200, 1);
		}
		else if(index ==6)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.coin250, 1);
		}
		else if(index ==7)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.coin500, 1);
		}
		else if(index ==8)
		{
			PRIDALIN.PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.coin1000, 1);
		}
	}

}
