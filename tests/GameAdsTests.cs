using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIDALIN;
using UnityEngine;
using Xunit;

// The ad manager, the bridge over the ad stand-in, the interstitial after the level map pan
// and the exit dialog through the scene the start builds; the bridge's screen size and share on a
// bare engine.
public class GameAdsTests
{
	// What the scripts and the ad service log while the body runs.
	static List<string> Logs(Action body)
	{
		List<string> lines = new List<string>();
		Action<string> add = lines.Add;
		EngineDriver.Logged += add;
		try { body(); }
		finally { EngineDriver.Logged -= add; }
		return lines;
	}

	// What the ad service logs (its events, banners shown and hidden) while the body runs.
	static string[] Ads(Action body)
	{
		return Logs(body).Where(l => l.StartsWith("ad service: ")).ToArray();
	}

	const string BannerShown = "ad service: SMART_BANNER banner shown";
	const string BannerHidden = "ad service: SMART_BANNER banner hidden";
	const string RectShown = "ad service: MEDIUM_RECTANGLE banner shown";
	const string RectHidden = "ad service: MEDIUM_RECTANGLE banner hidden";
	const string NotStarted = "Call PRIDALINAndroidNativeBridge.Instance.InitAdMobAds first before using Admob Functions";

	[Fact]
	public void AdManagerStartsAdsOnceAndKeepsTheFirstManager()
	{
		Scene s = null;
		// The banner and the exit dialog's rect ad load on the first frame; only the banner shows.
		Assert.Equal(new[] { BannerShown, "ad service: on_banner_ad_loaded", "ad service: on_banner_ad_loaded" }, Ads(() => s = Game.Start()));
		using (s)
		{
			Assert.Equal("PRIDALINAdManager", s.AdManager.name);
			Assert.Same(s.AdManager, PRIDALINAdManager.Instance);
			Assert.Equal(0, PlayerPrefs.GetInt("Orientation", -1));
			Assert.True(PRIDALINAdManager.isVisible);

			GameObject second = null;
			PRIDALINAdManager duplicate = null;
			Assert.Empty(Ads(() => {
				second = new GameObject("Another");
				duplicate = second.AddComponent<PRIDALINAdManager>();
				EngineDriver.Frame();
			}));
			Assert.True(second == null);
			Assert.True(duplicate == null);
			Assert.Same(s.AdManager, PRIDALINAdManager.Instance);
		}
	}

	[Fact]
	public void ShowAdsShowsAndHidesTheBanner()
	{
		using (Scene s = Game.Start())
		{
			EngineDriver.Frame();
			Assert.Equal(new[] { BannerHidden }, Ads(() => PRIDALINAdManager.ShowAds(false)));
			Assert.Equal(new[] { BannerShown }, Ads(() => PRIDALINAdManager.ShowAds(true)));
			// Removing the ads hides the banner at once, and asking for it again keeps it hidden.
			Assert.Equal(new[] { BannerHidden }, Ads(() => PRIDALINAdManager.isAdRemoved = true));
			Assert.Equal(new[] { BannerHidden }, Ads(() => PRIDALINAdManager.ShowAds(true)));
		}
	}

	[Fact]
	public void RemovedAdsAreNotStartedAndTheBridgeRefuses()
	{
		string dir = Fresh.Engine();
		PRIDALINAdManager.isAdRemoved = true;
		using (Scene s = Game.Start(dir))
		{
			Assert.Equal("PRIDALINAdManager", s.AdManager.name);
			List<string> log = Logs(() => PRIDALINAdManager.ShowAds(true));
			Assert.Contains(NotStarted, log);
			Assert.Contains(NotStarted, Logs(() => PRIDALINAndroidNativeBridge.Instance.LoadInterstitial()));
		}
	}

	[Fact]
	public void LevelMapLoadsTheInterstitialAndShowsItAfterThePan()
	{
		using (Scene s = Game.Start())
		{
			List<string> log = Logs(() => { s.Tap("PlayBtn"); EngineDriver.Step(0.5f); });
			// Loaded on opening the map and kept until it is asked for.
			Assert.Equal(new[] { "ad service: on_interstitial_ad_loaded" }, log.Where(l => l.Contains("interstitial")).ToArray());
			Assert.True(PRIDALINAndroidNativeBridge.Instance.interstialAdAvailableToLoad);
			// The pan ends a second after opening: CameraPos shows it.
			Assert.Equal(new[] { "ad service: on_interstitial_ad_opened", "ad service: on_interstitial_ad_closed" }, Ads(() => EngineDriver.Step(1f)));
			Assert.False(PRIDALINAndroidNativeBridge.Instance.interstialAdAvailableToLoad);
		}
	}

	[Fact]
	public void ExitDialogOpensOnEscapeAndCancelGivesTheBannerBack()
	{
		using (Scene s = Game.Start())
		{
			PRIDALINAdsScreen dialog = s.ExitDialog;
			s.Key("Escape", 0);
			Assert.False(dialog.gameObject.activeSelf);
			EngineDriver.Step(3f);
			Assert.Equal(new[] { RectShown, BannerHidden }, Ads(() => s.Key("Escape", 0)));
			Assert.True(dialog.gameObject.activeSelf);
			Assert.False(InputX.enabled);
			// The rect ad loaded at the start: the first opening makes room for 300x250 pixels of it,
			// the title right above it.
			Assert.Equal(10 * 250f / 720, dialog.AdsQuad.localScale.y, 4);
			Assert.Equal((dialog.AdsQuad.localScale.y + 1) / 2, dialog.TitleMessageQuad.localPosition.y, 4);
			Assert.Equal(10 * (1280f / 720) * 300 / 1280, dialog.TitleMessageQuad.localScale.x, 4);
			Assert.Equal(dialog.TitleMessageQuad.localScale.x, dialog.OkCanelQuad.localScale.x, 4);
			// Refused while open.
			Assert.DoesNotContain(Logs(() => dialog.ShowDialog(true)), l => l.Contains("WaitAndSendScreenSize"));

			Assert.Equal(new[] { RectHidden, BannerShown }, Ads(() => { s.Tap("Cancel"); EngineDriver.Step(0.1f); }));
			Assert.False(dialog.gameObject.activeSelf);
			Assert.True(InputX.enabled);
		}
	}

	[Fact]
	public void RemovedAdsShowNoAdInTheExitDialog()
	{
		Prime31.Store.Reset();
		try
		{
			using (Scene s = Game.Start())
			{
				EngineDriver.Step(3f);
				s.Tap("ShopBtn");
				EngineDriver.Step(2.5f);
				Prime31.Store.MarkPaid(PRIDALINInAppConstants.ads);
				s.Tap("RemoveAd");
				s.Tap("CloseShop");
				EngineDriver.Step(1.2f);
				Assert.Empty(Ads(() => s.Key("Escape", 0)));
				Assert.True(s.ExitDialog.gameObject.activeSelf);
				Assert.Equal(new[] { RectHidden }, Ads(() => { s.Tap("Cancel"); EngineDriver.Step(0.1f); }));
				Assert.False(s.ExitDialog.gameObject.activeSelf);
			}
		}
		finally { Prime31.Store.Reset(); }
	}

	[Fact]
	public void ExitDialogOkQuits()
	{
		using (Scene s = Game.Start())
		{
			EngineDriver.Step(3f);
			s.Key("Escape", 0);
			s.Tap("Ok");
			EngineDriver.Step(0.1f);
			Assert.True(EngineDriver.QuitRequested);
		}
	}

	[Fact]
	public void ExitDialogButtonsColourWhileHeldAndFireOnlyOnTheSameButton()
	{
		using (Scene s = Game.Start())
		{
			EngineDriver.Step(3f);
			s.Key("Escape", 0);
			Material ok = s.ExitDialog.buttons[0].BtnObj.GetComponent<Renderer>().material;
			EngineDriver.MouseDown(Scene.ScreenPoint("Ok"));
			EngineDriver.Frame();
			Assert.Equal(s.ExitDialog.ActiveColor, ok.color);
			// Released over Cancel: Ok goes back to normal and neither button acts.
			EngineDriver.MouseUp(Scene.ScreenPoint("Cancel"));
			EngineDriver.Step(0.5f);
			Assert.Equal(s.ExitDialog.NormalColor, ok.color);
			Assert.True(s.ExitDialog.gameObject.activeSelf);
			Assert.False(EngineDriver.QuitRequested);
		}
	}

	[Fact]
	public void BannerWaitsToBeShownWhenAskedNotToShowOnLoad()
	{
		Fresh.Engine();
		PRIDALINAndroidNativeBridge.Instance.InitAdMobAds("banner", "interstitial", PRIDALINAndroidNativeBridge.ADBannerAlignment.BOTTOM, false);
		Assert.Equal(new[] { "ad service: on_banner_ad_loaded", "ad service: on_banner_ad_loaded" }, Ads(() => EngineDriver.Frame()));
	}

	[Fact]
	public void DeviceCallsOfTheBridgeReachItsJavaClass()
	{
		Fresh.Engine();
		EngineDriver.SetPlatform(RuntimePlatform.Android);
		PRIDALINAndroidNativeBridge bridge = PRIDALINAndroidNativeBridge.Instance;
		bridge.gameObject.AddComponent<GUIText>();
		bridge.InstallApk(new byte[] { 1 });
		bridge.ShowGalleryPicker();
		bridge.ShowCameraPicker();
		bridge.checkMyIntOnJava("READY");
		Assert.StartsWith("My Int: ", bridge.GetComponent<GUIText>().text);
	}

	[Fact]
	public void ScreenSizeComesFromTheScreenAndClearsTheRectAdSize()
	{
		Fresh.Engine();
		EngineDriver.SetScreen(800, 480);
		Vector2 got = new Vector2(0, 0);
		PRIDALINAndroidNativeBridge.Instance.GetAndroidScreenSize((w, h) => got = new Vector2(w, h));
		Assert.Equal(new Vector2(800, 480), got);
		Assert.Equal(0, PRIDALINAndroidNativeBridge.rectAdsWidth);
		Assert.Equal(0, PRIDALINAndroidNativeBridge.rectAdsHeight);
	}

	[Fact]
	public void ShareReadsTheScreenshotThatOnlyADeviceTakes()
	{
		Fresh.Engine();
		string img = Path.Combine(Application.persistentDataPath, "img.png");
		// Off the device the screenshot is not taken, so there is nothing to share.
		PRIDALINAndroidNativeBridge.Instance.TakeScreenShotToShare();
		Assert.False(File.Exists(img));
		Assert.Throws<FileNotFoundException>(() => PRIDALINAndroidNativeBridge.Instance.ShareIntentImage("Look"));

		File.WriteAllBytes(img, new Texture2D(4, 4).EncodeToPNG());
		PRIDALINAndroidNativeBridge.Instance.ShareIntentImage("Look");
	}
}
