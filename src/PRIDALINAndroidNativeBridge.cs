using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using PRIDALIN;

public class PRIDALINAndroidNativeBridge : MonoBehaviour
{
	public enum ADBannerAlignment{
		TOP,BOTTOM
	}
	public delegate void EventOnBannerAdClosed();
	public delegate void EventOnBannerAdFailedToLoad();
	public delegate void EventOnBannerAdLoaded();
	public delegate void EventOnBannerAdOpened();
	public delegate void EventOnInterstitialAdClosed();
	public delegate void EventOnInterstitialAdFailedToLoad();
	public delegate void EventOnInterstitialAdLoaded();
	public delegate void EventOnInterstitialAdOpened();
	public delegate void DidImageReceivedFromPicker(string path);

	private static AndroidJavaObject deviceIDBridge;
	private static string _TestAdID;
	public static string TestAdID {get{ return _TestAdID;}}
	private static bool testIDFetched = false;
	private static volatile bool testAdsProcess = false;
	private static bool lastInputXEnabled = true;
	public static float ScreenDensity = 1;

	private static void CallAndroidNativeBridgeCustom(string methodName, params object[] args)
	{
		testIDFetched = true;

		AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		
		if (deviceIDBridge == null) 
			deviceIDBridge = new AndroidJavaObject("com.androidnative.AN_Bridge");
		
		testAdsProcess = false;
		currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		{
			try{
				deviceIDBridge.CallStatic(methodName, args);
				_TestAdID = deviceIDBridge.GetStatic<string> ("theDeviceID");
				Debug.Log ("--------------- GetDeviceIdForAds Sucess From Unity " + _TestAdID + "------------------");
			}
			finally{
				testAdsProcess = true;
			}
		}));
		while (!testAdsProcess) { }
	}

	public static void GetDeviceIdForAds()
	{
		if(testIDFetched)
			return;
		if(Application.platform != RuntimePlatform.Android)
			return;
		try{
			CallAndroidNativeBridgeCustom ("GetDeviceIdForAds");
		}
		catch(Exception e)
		{
			Debug.Log ("--------------- GetDeviceIdForAds Failed From Unity " + e.Message + "," + e.StackTrace + "------------------");
		}
	}


	private static PRIDALINAndroidNativeBridge instance;
	private static bool rectAdsSizeFetched = false;
	public static float rectAdsWidth = 300;
	public static float rectAdsHeight = 250;
	private AndroidJavaClass androidClass;

	public static PRIDALINAndroidNativeBridge Instance
	{
		get
		{
			if (instance == null) {
				GameObject obj = new GameObject ("PRIDALINAndroidNativeBridge");
				obj.hideFlags = HideFlags.HideInHierarchy;
				instance = obj.AddComponent<PRIDALINAndroidNativeBridge> ();
				instance.SendMessage("StartCall");
			}
			return instance;
		}
	}

	public void Init()
	{
		float h = PRIDALIN.UI.screenHeight;
		float w = PRIDALIN.UI.screenWidth;
	}

	private void StartCall(){
		if(Application.platform == RuntimePlatform.Android)
			androidClass = new AndroidJavaClass("com.androidnative.AN_Bridge");
	}

	private static bool notificationShown = false;
	public void SetGameNotification(string title, string message)
	{
		if (notificationShown)
			return;
		notificationShown = true;
		SetNotificationOnTime (title, message, DateTime.Now.AddMinutes (1));
	}

	private void SetNotificationOnTime (string title, string message, DateTime onTime)
	{
	}


	/////////////////////////////////////////////////////////////////////////////////////////
	//Ad Mob Methods
	/////////////////////////////////////////////////////////////////////////////////////////

	private static bool adsInitDone = false; 
	private bool AdMobInitError()
	{
		if(!adsInitDone)
		{
			Debug.LogError("Call PRIDALINAndroidNativeBridge.Instance.InitAdMobAds first before using Admob Functions");
			return true;
		}
		return false;
	}
	/// <summary>
	/// Inits the ad mob ads.
	/// </summary> 
	public void InitAdMobAds(string bannerID,string interstitialID,ADBannerAlignment adbannerAlignment,bool showBannerAdOnLoad)
	{
		InitAds (bannerID, interstitialID, adbannerAlignment, showBannerAdOnLoad);
		adsInitDone = true;
	}
	private static GoogleMobileAdBanner adBannerPlgnin;
	private static GoogleMobileAdBanner adRectPlgnin;
	public void RequestBanner()
	{
		if (AdMobInitError())
			return;

	}


	public void SetTestIds(string[] testIds)
	{
	}
	/// <summary>
	/// Shows the banner ad.
	/// </summary>
	public void ShowBannerAd()
	{
		if (AdMobInitError())
			return;
		adBannerPlgnin.Show();

	}
	/// <summary>
	/// Hides the banner ad.
	/// </summary>
	public void HideBannerAd()
	{
		if (AdMobInitError())
			return;
		adBannerPlgnin.Hide();
	}

	public void ShowRectAds()
	{
		if (AdMobInitError())
			return;
		if (PRIDALINAdManager.isAdRemoved)
			return;
		adRectPlgnin.Show();
		adBannerPlgnin.Hide();
	}

	// A rect ad is there to show once one has loaded (the exit dialog sizes itself before showing it).
	public bool isRectAdsVisible
	{
		get{
			return adRectPlgnin != null && adRectPlgnin.IsLoaded;
		}
	}

	public void HideRectAds(bool showBannerAds)
	{
		if (AdMobInitError())
			return;
		adRectPlgnin.Hide();
		if (showBannerAds && !PRIDALINAdManager.isAdRemoved)
			adBannerPlgnin.Show();
	}

	public void LoadInterstitial()
	{
		if (AdMobInitError())
			return;
		AndroidAdMobController.instance.LoadInterstitialAd ();
	}
	public void ShowInterstitial()
	{
		if (AdMobInitError())
			return;
		AndroidAdMobController.instance.ShowInterstitialAd ();
	}

	/// <summary>
	/// Inits the ads.
	/// </summary>
	/// <param name="bannerID">Banner I.</param>
	/// <param name="intertisialID">Intertisial I.</param>
	private void InitAds(string bannerID,string intertisialID,ADBannerAlignment adbannerAlignment,bool showBannerAdOnLoad)
	{
		AndroidAdMobController.instance.Init(bannerID,intertisialID);
		AndroidAdMobController.instance.AddTestDevice(PRIDALINAndroidNativeBridge.TestAdID);
		AndroidAdMobController.instance.AddTestDevice(PRIDALINAndroidNativeBridge.TestAdID);
		adBannerPlgnin = AndroidAdMobController.instance.
			CreateAdBanner(adbannerAlignment==ADBannerAlignment.BOTTOM?TextAnchor.LowerCenter:TextAnchor.UpperCenter,GADBannerSize.SMART_BANNER);
		adBannerPlgnin.ShowOnLoad = showBannerAdOnLoad;
		adRectPlgnin = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.MiddleCenter,GADBannerSize.MEDIUM_RECTANGLE);

		AndroidAdMobController.instance.addEventListener("on_interstitial_ad_loaded",OnInterstisialsLoaded);
		AndroidAdMobController.instance.addEventListener("on_interstitial_ad_opened",OnInterstisialsOpen);
		AndroidAdMobController.instance.addEventListener("on_interstitial_ad_closed",OnInterstitialAdClosed);
		AndroidAdMobController.instance.addEventListener("on_interstitial_ad_failed_loading",OnInterstitialAdFailedToLoad);
		AndroidAdMobController.instance.addEventListener("on_banner_ad_loaded",OnBannerAdLoaded);
		AndroidAdMobController.instance.addEventListener("on_banner_ad_closed",OnBannerAdClosed);
		AndroidAdMobController.instance.addEventListener("on_banner_ad_failed_loading",OnBannerAdFailedToLoad);
		AndroidAdMobController.instance.addEventListener("on_banner_ad_opened",OnBannerAdOpened);
	}

	public delegate void OnGotScreenSize(float width,float height);
	public void GetAndroidScreenSize(OnGotScreenSize onGotScreenSize)
	{
		StartCoroutine(WaitAndSendScreenSize(onGotScreenSize));
	}

	private IEnumerator WaitAndSendScreenSize(OnGotScreenSize onGotScreenSize)
	{
		print("*****WaitAndSendScreenSize(OnGotScreenSize onGotScreenSize)");
		rectAdsWidth = 0;
		rectAdsHeight = 0;
		rectAdsSizeFetched = false;
		print ("*-*-*-*-rectAdsSize : " + rectAdsWidth + "," + rectAdsHeight + ":: rectAdsSizeFetched : " + rectAdsSizeFetched + " :: isRectAdsVisible : " + isRectAdsVisible);
		onGotScreenSize (PRIDALIN.UI.screenWidth,PRIDALIN.UI.screenHeight);
		yield break;
	}

	public void InstallApk(byte[] data)
	{
		androidClass.CallStatic("InstallApk", data);
	}

	private void OnInterstisialsLoaded()
	{
		IsInterstisialsAdReady = true;
		OnInterstitialAdLoaded ();
	}
	
	private void OnInterstisialsOpen ()
	{
		IsInterstisialsAdReady = false;
		OnInterstitialAdOpened ();
	}
	
	private static bool IsInterstisialsAdReady;
	/// <summary>
	/// Whether an interstitial ad is ready.
	/// </summary>
	/// <value><c>true</c> if an interstitial ad is ready; otherwise, <c>false</c>.</value>
	public bool interstialAdAvailableToLoad
	{
		get{ return IsInterstisialsAdReady;}
	}

	public EventOnBannerAdLoaded eventOnBannerAdLoaded;
	public EventOnBannerAdClosed eventOnBannerAdClosed;
	public EventOnBannerAdFailedToLoad eventOnBannerAdFailedToLoad;
	public EventOnBannerAdOpened eventOnBannerAdOpened;

	public EventOnInterstitialAdClosed eventOnInterstitialAdClosed;
	public EventOnInterstitialAdFailedToLoad eventOnInterstitialAdFailedToLoad;
	public EventOnInterstitialAdLoaded eventOnInterstitialAdLoaded;
	public EventOnInterstitialAdOpened eventOnInterstitialAdOpened;


	private void OnBannerAdLoaded ()
	{
		Debug.Log ("Ad Loaded");
		if (eventOnBannerAdLoaded == null)
			return;
		eventOnBannerAdLoaded.Invoke ();
	}

	private void OnBannerAdClosed ()
	{
		if (eventOnBannerAdClosed == null)
			return;
		eventOnBannerAdClosed.Invoke ();
	}

	private void OnBannerAdFailedToLoad ()
	{
		if (eventOnBannerAdFailedToLoad == null)
			return;
		eventOnBannerAdFailedToLoad.Invoke ();
	}

	private void OnBannerAdOpened ()
	{
		if (eventOnBannerAdOpened == null)
			return;
		eventOnBannerAdOpened.Invoke ();
	}


	void OnInterstitialAdClosed ()
	{
		if (eventOnInterstitialAdClosed != null)
			eventOnInterstitialAdClosed.Invoke ();
	}

	void OnInterstitialAdFailedToLoad ()
	{
		if (eventOnInterstitialAdFailedToLoad == null)
			return;
		eventOnInterstitialAdFailedToLoad.Invoke ();
	}

	void OnInterstitialAdLoaded ()
	{
		if (eventOnInterstitialAdLoaded == null)
			return;
		eventOnInterstitialAdLoaded.Invoke ();
	}

	void OnInterstitialAdOpened ()
	{
		if (eventOnInterstitialAdOpened == null)
			return;
		eventOnInterstitialAdOpened.Invoke ();
	}

	public void checkMyIntOnJava(string message)
	{
		// Message "READY" is sent from the java plugin once it is ready
		if (message == "READY") {
			string s = androidClass.CallStatic<int>("getMyInt").ToString();
			GetComponent<GUIText>().text = "My Int: " + s;
		}
	}

	public void TakeScreenShotToShare()
	{
		string path = "/mnt/sdcard/img.png";
		#if UNITY_EDITOR
		#elif UNITY_ANDROID || UNITY_WP8 || UNITY_IOS
		Application.CaptureScreenshot ("img.png");
		#endif
	}

	public void ShareIntentImage(string messageToShow)
	{
		string path = Application.persistentDataPath + "/img.png";

		Texture2D image = new Texture2D (1,1,TextureFormat.ARGB32,false);
		byte[] fileData = File.ReadAllBytes (path);
		image.LoadImage (fileData);
		fileData = null;
		Destroy (image);
		Resources.UnloadUnusedAssets();
		System.GC.Collect ();
	}

	public DidImageReceivedFromPicker didImageReceivedFromPicker;
	private void ImageReceivedFromPicker(string path)
	{
		didImageReceivedFromPicker.Invoke (path);
	}

	public void ShowGalleryPicker()
	{
		androidClass.CallStatic ("ShowGallery");

	}

	public void ShowCameraPicker()
	{
		androidClass.CallStatic ("ShowCamera");
	}

	public void ShowInWebView(string url)
	{
	}

	public void DestroyWebView()
	{
	}
}
