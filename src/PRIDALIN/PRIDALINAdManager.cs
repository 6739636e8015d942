/*
 * Shows and hides banner and interstitial ads through PRIDALINAndroidNativeBridge, and skips or
 * hides them when a saved ad-removal flag is set. On Awake the component renames its GameObject,
 * initialises the bridge and saves the cached orientation to PlayerPrefs. It then keeps one static
 * Instance and destroys any later copy. The first surviving instance passes its IDs and banner
 * position to the bridge once, guarded by the static isAdCalled, and stays across scene loads. The
 * static interstitial and banner helpers check isAdRemoved, which reads PlayerPrefs on every
 * access.
 */
using UnityEngine;
using System.Collections;

namespace PRIDALIN
{
	public class PRIDALINAdManager:MonoBehaviour
	{
		public string AdMobID = "YOUR_ADMOB_ID";
		public string InterstitialID = "YOUR_ADMOB_ID";
		public enum AdPosition{TOP,BOTTOM}

		/// <summary>
		/// -1 means not read yet; GetOrientation replaces it with 0 or 1 the first time it runs.
		/// </summary>
		private static int orientation = -1;
		public AdPosition adPosition = AdPosition.BOTTOM;
		private static bool isAndroidAdsVisible = false;
		public static bool isAdCalled = false;
		private static string[] ListOfAllTestIds = new string[]{//Google Already Added
			"131f5395f99a86c6907475602485bab9",	//Htc Desire
			"a171247399bd5000005ddeb40d76217d",	//Google Nexus 7
			"8f6f8d090c1e79a46b14afac319c9f83",	//Google Nexus One
			"1d53ead9956005c468b4484964c86bb4",	//Samsung-SGH-I897
			"6379f48c297b38d1426434a50f6dff81",	//Samsung-GT-S5830
			"9a3ae4998c4799f058c80f232d6eedd5",	//LGE-P500
			"fd46f5433d14fd46ab968e58c9500b48",	//Motorola-MB860
			"8bd050424bc26c7c2d64c92cc20261d9",	//Motorola-ME501
			"8803f8161f66e7fc810a7ae74e4e8941",	//Sony-LT15i
			"655a13d6bdf475bfa045a57db897a9c2",	//Sony-LT15a
			"9e1812b0174b8f819f254756ae0ffd57",	//LGE-P990

			//Custom New Added
			"2d9b1e90f9224712fe2741622b9ba371",	//HTC_Desire_C
			"29e9060b68ab8ac2370e097dcfadd15d",	//Samsung_GT_I9100
			"9fb9a4da509efb2bb418c282a85f790f",	//stream

			"d08ee79738e030abb2f915b85182000b",	//Moto_G
			"1b2cc388f73dcc651ba0033ffbd31074",	//samsung_GT_N8000
			"ec1dc98545565f4464911f79aeafc9a1",	//samsung_SM_T530NU
			"1c2a3f17dce558dc798a5f0fc8900b32",	//samsung_SM_T310
			"71084807b6010841999491d128a64e60",	//Sony_Xperia_M4_Aqua

			"5c3163b99fbd38040639a67d1f907199",	//Sony_Xperia_T3
			"32f4c3bb012444cd222285802fa3209c",	//Sony_Xperia_Z4
			"7fb2e791e9cf07202948f62bc1706f51"	//Sony_Xperia_Z4_Tablet
		};

		/// <summary>
		/// Only the first call loads the resource text: one fixed value maps to 0 and any other
		/// text maps to 1. The result is cached in the static field, so later calls return without
		/// touching Resources.
		/// </summary>
		public static int GetOrientation()
		{
			if (orientation == -1)
			{
				TextAsset orientationAsset = Resources.Load<TextAsset> ("PRIDALINData/GameOrientation");
				if (orientationAsset.text == "MA==")
					orientation = 0;
				else
					orientation = 1;
				// Only the int is kept, so the text asset is released straight away.
				Resources.UnloadAsset (orientationAsset);
			}
			return orientation;
		}

		/// <summary>
		/// Polls every 10 seconds and ends once reachability is anything other than NotReachable.
		/// It must run through StartCoroutine for the waits to apply.
		/// </summary>
		public IEnumerator CheckInLoop()
		{
			while (Application.internetReachability == NetworkReachability.NotReachable)
				yield return new WaitForSeconds (10);
		}

		private static bool isRectAdsVisible = false;
		public void ShowRectAds()
		{
		}

		public void HideRectAds(bool showBannerAds)
		{
		}

		private static string _adMobBannerID;
		private static string _adMobIntertialID;
		private static AdPosition _adPosition;

		private static bool isBugReporterVisible = false;

		/// <summary>
		/// Does nothing once ads are removed; otherwise the bridge logs an error and returns if
		/// InitAdMobAds has not run yet.
		/// </summary>
		public static void LoadGoogleInterstisialDelay()
		{
			if (isAdRemoved)
				return;
			PRIDALINAndroidNativeBridge.Instance.LoadInterstitial ();
		}

		public static void ShowGoogleLoadGoogleInterstisial()
		{
			if (isAdRemoved)
				return;
			PRIDALINAndroidNativeBridge.Instance.ShowInterstitial ();
		}

		private void Awake()
		{
			print ("******1awake ad ");
			gameObject.name = "PRIDALINAdManager";
			PRIDALINAndroidNativeBridge.Instance.Init ();
			print ("******2awake ad init ");
			// Saves the 0/1 orientation so other code can read it from PlayerPrefs.
			PlayerPrefs.SetInt ("Orientation", GetOrientation ());
			PlayerPrefs.Save ();
			print ("******3awake ad init ");
			AwakeDelay ();
		}
		public static PRIDALINAdManager Instance;
		/// <summary>
		/// Singleton guard comes first, so a duplicate is destroyed before it can reach ad setup.
		/// </summary>
		private void AwakeDelay()
		{
			if (Instance == null)
				Instance = this;
			else if (Instance != this)
			{
				Destroy (gameObject);
				return;
			}
			// Static, so ads are initialised at most once per process even if Instance is later
			// replaced. When ads are removed, the method returns before DontDestroyOnLoad is
			// reached.
			if (isAdCalled)
				return;
			isAdCalled = true;
			if (isAdRemoved)
				return;

			Debug.Log ("*******Unity Calling Start");
			PRIDALINAndroidNativeBridge.Instance.InitAdMobAds (AdMobID, InterstitialID, adPosition == AdPosition.BOTTOM ? PRIDALINAndroidNativeBridge.ADBannerAlignment.BOTTOM : PRIDALINAndroidNativeBridge.ADBannerAlignment.TOP, true);
			isAndroidAdsVisible = true;
			DontDestroyOnLoad (gameObject);
		}

		public static bool isVisible
		{
			get{ return isAndroidAdsVisible;}
		}

		public static void ShowAds (bool doShow)
		{
			// Shows the banner only when asked and ads are not removed and isBugReporterVisible is
			// false; every other case hides it.
			if (doShow && !isAdRemoved && !isBugReporterVisible)
				PRIDALINAndroidNativeBridge.Instance.ShowBannerAd ();
			else
				PRIDALINAndroidNativeBridge.Instance.HideBannerAd ();
		}

		/// <summary>
		/// Removal is stored as the int 999. Any other value, including a missing key (read as 0),
		/// means ads are on. Setting true also hides the banner at once through ShowAds(false).
		/// </summary>
		public static bool isAdRemoved{
			get{ return PlayerPrefs.GetInt ("RemoveAd") == 999;}
			set {
				if (value)
				{
					PlayerPrefs.SetInt ("RemoveAd", 999);
					PlayerPrefs.Save ();
					ShowAds (false);
				}
				else
				{
					PlayerPrefs.SetInt ("RemoveAd", 0);
					PlayerPrefs.Save ();
				}
			}
		}
	}
}
