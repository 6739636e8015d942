/*
 * Drives the scene that Game.Start builds through the daily wheel, the coin shop, the sound button
 * and pause, and asserts on PlayerPrefs keys and scene objects. The helpers advance game time with
 * EngineDriver.Step between taps so each screen change finishes before the next tap or assertion.
 * Tests that need saved state across launches pass one directory from Fresh.Dir or Fresh.Engine to
 * every Game.Start, so a later launch reads what the earlier one saved. The purchase tests reset
 * Prime31.Store first, so a product succeeds only after MarkPaid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PRIDALIN;
using UnityEngine;
using Xunit;

// Daily wheel, coin shop and sound, each through the scene the start builds.
public class GameShopTests
{
	/// <summary>
	/// Reads with a default of -1, so a key that was never written cannot be mistaken for a saved
	/// 0.
	/// </summary>
	static int Pref(string key)
	{
		return PlayerPrefs.GetInt(key, -1);
	}

	/// <summary>
	/// Each tap gets 0.3 s of game time before the next name is tapped.
	/// </summary>
	static void Taps(Scene s, params string[] names)
	{
		foreach (string n in names)
		{
			s.Tap(n);
			EngineDriver.Step(0.3f);
		}
	}

	// The main screen after its start-up, with the shop open and input back.
	static void OpenWheel(Scene s)
	{
		EngineDriver.Step(3f);
		s.Tap("WheelBtn");
		// The wheel screen gets one second to open before the caller checks it.
		EngineDriver.Step(1f);
	}

	/// <summary>
	/// A spin is free when Rotate is on, the sorry object is hidden and DateComparison holds
	/// today's day of the month. Only the day number is compared, not the month.
	/// </summary>
	static void AssertSpinFree(Scene s)
	{
		Assert.True(s.Wheel.Rotate);
		Assert.False(s.Wheel.SorryObj.activeSelf);
		Assert.Equal(DateTime.Now.Day, Pref("DateComparison"));
	}

	static void OpenShop(Scene s)
	{
		EngineDriver.Step(3f);
		s.Tap("ShopBtn");
		// The shop gets 2.5 s after the tap, which covers its opening before coin texts and panels
		// are read.
		EngineDriver.Step(2.5f);
	}

	[Fact]
	public void WheelSpinPaysTheBandOfItsAngleAndUsesTheDay()
	{
		using (Scene s = Game.Start())
		{
			OpenWheel(s);
			AssertSpinFree(s);

			// Stopping acts at once: input is switched off, the close button is hidden and
			// BoolChecked becomes 1. The 8 s step then lets the wheel spin down and pay out.
			s.Tap("StopCollider");
			Assert.False(InputX.enabled);
			Assert.False(s.Wheel.CloseBtn.activeSelf);
			Assert.Equal(1, Pref("BoolChecked"));
			EngineDriver.Step(8f);

			Assert.False(s.Wheel.AutoRotate);
			Assert.True(InputX.enabled);
			Assert.True(s.Wheel.CloseBtn.activeSelf);
			Assert.True(s.Wheel.CongoThings.activeSelf);
			Assert.EndsWith("..!!", s.Wheel.WonBooster.text);
			// The range 1 to 3 covers the bands listed in WheelBandsPayTheirPrizes, from a single
			// item up to the Jackpot's three.
			int paid = Pref("BombValue") + Pref("MagnetValue") + Pref("ThunderValue") + Pref("CoinValue");
			Assert.InRange(paid, 1, 3);

			s.Tap("CloseBtn");
			Assert.False(s.Wheel.gameObject.activeSelf);
		}
	}

	[Fact]
	public void WheelBandsPayTheirPrizes()
	{
		using (Scene s = Game.Start())
		{
			OpenWheel(s);
			// angle, text, bomb, magnet, thunder, coin paid by that band
			var bands = new (float, string, int, int, int, int)[]
			{
				(20f, "Bomb..!!", 1, 0, 0, 0),
				(60f, "Magnet..!!", 0, 1, 0, 0),
				(110f, "Jackpot..!!", 1, 1, 1, 0),
				(150f, "Bomb..!!", 1, 0, 0, 0),
				(200f, "Magnet..!!", 0, 1, 0, 0),
				(240f, "Magnet+Thunder..!!", 0, 1, 1, 0),
				(290f, "Thunder..!!", 0, 0, 1, 0),
				(330f, "Coin..!!", 0, 0, 0, 1),
			};
			// Each band is checked as a difference from the counters read just before it, so
			// prizes paid by earlier bands in the loop do not matter.
			foreach (var b in bands)
			{
				int bomb = Pref("BombValue"), magnet = Pref("MagnetValue"), thunder = Pref("ThunderValue"), coin = Pref("CoinValue");
				// The wheel has spun down at this angle: the next frame pays out.
				s.Wheel.Rotate = false;
				s.Wheel.speed = 0;
				s.Wheel.WheelToBeRotated.localEulerAngles = new Vector3(0, 0, b.Item1);
				s.Wheel.AutoRotate = true;
				EngineDriver.Frame();

				Assert.False(s.Wheel.AutoRotate);
				Assert.Equal(b.Item2, s.Wheel.WonBooster.text);
				Assert.Equal(bomb + b.Item3, Pref("BombValue"));
				Assert.Equal(magnet + b.Item4, Pref("MagnetValue"));
				Assert.Equal(thunder + b.Item5, Pref("ThunderValue"));
				Assert.Equal(coin + b.Item6, Pref("CoinValue"));
			}
			// Of the eight bands, only the 330° band pays a coin, so after the loop both coin
			// labels read 1.
			Assert.Equal("1", s.Main.CoinValueTxt.text);
			Assert.Equal("1", s.Main.LevelScreenCoinTxt.text);
			// The won coin stays when the shop opens and saves the main screen's count.
			s.Tap("CloseBtn");
			OpenShop(s);
			Assert.Equal(1, Pref("CoinValue"));
			Assert.Equal("1", s.Shop.CoinValueTxt.text);
		}
	}

	[Fact]
	public void SecondSpinOnTheSameDayIsRefusedAndANewDaySpinsAgain()
	{
		// One directory serves all three launches, so the day saved by the first spin is still
		// there when the next launch starts.
		string dir = Fresh.Dir();
		using (Scene s = Game.Start(dir))
		{
			OpenWheel(s);
			s.Tap("StopCollider");
			EngineDriver.Step(8f);
			s.Tap("CloseBtn");
			EngineDriver.Step(0.5f);
			s.Tap("WheelBtn");
			EngineDriver.Step(1f);
			Assert.True(s.Wheel.SorryObj.activeSelf);
			Assert.False(s.Wheel.Rotate);
			// Once the spin is refused, StopCollider can no longer be tapped and Scene.Tap throws.
			Assert.Throws<ArgumentException>(() => s.Tap("StopCollider"));
		}
		using (Scene s = Game.Start(dir))
		{
			OpenWheel(s);
			Assert.True(s.Wheel.SorryObj.activeSelf);
			Assert.False(s.Main.StopCollider.gameObject.activeSelf);
			Assert.False(s.Main.StopCollider.GetComponent<Collider>().enabled);
			Assert.False(s.Wheel.Rotate);
			// The wheel's angle stays put.
			float angle = s.Wheel.WheelToBeRotated.localEulerAngles.z;
			EngineDriver.Step(1f);
			Assert.Equal(angle, s.Wheel.WheelToBeRotated.localEulerAngles.z);
			// This writes a day that differs from today, 2 when today is the 1st and 1 otherwise,
			// so the third launch counts as a new day and the spin is free again.
			PlayerPrefs.SetInt("DateComparison", DateTime.Now.Day == 1 ? 2 : 1);
			PlayerPrefs.Save();
		}
		using (Scene s = Game.Start(dir))
		{
			OpenWheel(s);
			AssertSpinFree(s);
			s.Tap("StopCollider");
			// Right after the tap AutoRotate is on, so the spin has started.
			Assert.True(s.Wheel.AutoRotate);
		}
	}

	[Fact]
	public void ShopLaysOutItsPanelsShowsSavedCoinsAndEscapeClosesIt()
	{
		string dir = Fresh.Dir();
		using (Scene s = Game.Start(dir))
		{
			// The first launch only saves 40 coins; the second launch in the same directory has to
			// show them.
			PlayerPrefsX.SetInt("CoinValue", 40);
			PlayerPrefsX.Save();
		}
		using (Scene s = Game.Start(dir))
		{
			Assert.Equal("40", s.Main.CoinValueTxt.text);
			OpenShop(s);
			Assert.True(s.Main.ShopBtnOn);
			Assert.True(s.ShopCamera.gameObject.activeSelf);
			Assert.Equal(new Vector3(0, 0, 0), s.Main.ShopScreen.transform.position);
			Assert.Equal("40", s.Shop.CoinValueTxt.text);
			for (int i = 0; i < s.Shop.scrollScreen.Length; i++)
			{
				Transform panel = s.Shop.scrollScreen[i].transform;
				Assert.Same(s.Shop.transform, panel.parent);
				// Panel i sits at y = 3.5 - 0.9·i, so panel 2 is at 1.7. Both sides are compared
				// as strings, so tiny float differences from the arithmetic disappear in the
				// formatting.
				Assert.Equal(new Vector3(0, 3.5f - 0.9f * i, 0).ToString(), panel.localPosition.ToString());
				Assert.Equal(new Vector3(8, 0.8f, 1.270289f), panel.localScale);
			}
			// Not bought: the price shows and the button can be tapped.
			Assert.True(s.Shop.Adprice.activeSelf);
			Assert.False(s.Shop.Adpurchased.activeSelf);
			Assert.True(s.Shop.RemoveAdBtn.GetComponent<Collider>().enabled);

			// Escape clears ShopBtnOn and blocks input at once; 1.2 s later input is back, and the
			// shop screen and its camera are hidden.
			s.Key("Escape", 0);
			Assert.False(s.Main.ShopBtnOn);
			Assert.False(InputX.enabled);
			EngineDriver.Step(1.2f);
			Assert.True(InputX.enabled);
			Assert.False(s.Main.ShopScreen.activeSelf);
			Assert.False(s.ShopCamera.gameObject.activeSelf);
			Assert.Equal("40", s.Main.LevelScreenCoinTxt.text);
		}
	}

	[Fact]
	public void UnpaidPurchasesGrantNothing()
	{
		// With the store reset, no product is paid, so every purchase is declined.
		Prime31.Store.Reset();
		List<string> log = new List<string>();
		Action<string> add = log.Add;
		EngineDriver.Logged += add;
		try
		{
			using (Scene s = Game.Start())
			{
				OpenShop(s);
				Taps(s, "Butt$1", "Butt$2", "Butt$3", "Butt$4", "Butt$5", "Butt$6", "Butt$7", "Butt$8", "Butt$9", "RemoveAd");
				// Ten declines: the nine coin buttons plus RemoveAd.
				Assert.Equal(10, log.FindAll(l => l.StartsWith("Purchase failed: Payment declined")).Count);
				Assert.Contains(log, l => l.Contains(PRIDALINInAppConstants.coin1000));
				// A declined purchase writes neither the coin key nor the ad key.
				Assert.False(PlayerPrefs.HasKey("CoinValue"));
				Assert.False(PlayerPrefs.HasKey("RemoveAd"));
				Assert.False(PRIDALINAdManager.isAdRemoved);
				Assert.False(PRIDALINInAppManager.Instance.IsBought(PRIDALINInAppConstants.ads));
				s.Tap("CloseShop");
				Assert.Equal("0", s.Main.CoinValueTxt.text);
			}
		}
		finally { EngineDriver.Logged -= add; }
	}

	[Fact]
	public void PaidCoinPackRaisesCoinsAndCloseReloadsEveryCoinText()
	{
		Prime31.Store.Reset();
		string dir = Fresh.Engine();
		// The coins are saved before the game starts, so the launch reads 7.
		PlayerPrefs.SetInt("CoinValue", 7);
		PlayerPrefs.Save();
		using (Scene s = Game.Start(dir))
		{
			OpenShop(s);
			Prime31.Store.MarkPaid(PRIDALINInAppConstants.coin100);
			// With coin100 marked paid, Butt$3 adds 100 to the saved 7, giving 107.
			s.Tap("Butt$3");
			Assert.Equal(107, Pref("CoinValue"));
			// The paid pack is used up: the same button again is unpaid.
			EngineDriver.Step(0.3f);
			s.Tap("Butt$3");
			Assert.Equal(107, Pref("CoinValue"));
			// The main screen label keeps the old 7 while the shop stays open.
			Assert.Equal("7", s.Main.CoinValueTxt.text);

			s.Tap("CloseShop");
			// Closing the shop reloads the static count and both coin labels from the saved 107.
			Assert.Equal(107, MainScreenScript.CoinValueInt);
			Assert.Equal("107", s.Main.CoinValueTxt.text);
			Assert.Equal("107", s.Main.LevelScreenCoinTxt.text);
			EngineDriver.Step(1.2f);
			Assert.False(s.Main.ShopScreen.activeSelf);
		}
	}

	[Fact]
	public void PaidAdRemovalIsKeptAndTheShopShowsItPurchased()
	{
		Prime31.Store.Reset();
		string dir = Fresh.Engine();
		try
		{
			// Bought on an earlier run.
			Prime31.Store.MarkPaid(PRIDALINInAppConstants.ads);
			// The ad removal is bought through the manager before any scene exists, and it saves
			// RemoveAd as 999.
			PRIDALINInAppManager.Instance.PurchaseProduct(PRIDALINInAppConstants.ads, 1);
			Assert.Equal(999, Pref("RemoveAd"));
			using (Scene s = Game.Start(dir))
			{
				// Read back on the next start, from what the setter saved.
				Assert.True(PRIDALINAdManager.isAdRemoved);
				OpenShop(s);
				// The bought state hides the price, shows the purchased mark and disables the
				// button's collider.
				Assert.False(s.Shop.Adprice.activeSelf);
				Assert.True(s.Shop.Adpurchased.activeSelf);
				Assert.False(s.Shop.RemoveAdBtn.GetComponent<Collider>().enabled);
			}
		}
		finally { Prime31.Store.Reset(); }
	}

	/// <summary>
	/// When muted, sound_save is 1, s.Sound.SoundOn is true, all three audio sources are muted and
	/// the button's first child shows the SoundOff material. When not muted, each of these is the
	/// opposite.
	/// </summary>
	static void AssertSound(Scene s, bool muted)
	{
		Assert.Equal(muted ? 1 : 0, Pref("sound_save"));
		Assert.Equal(muted, s.Sound.SoundOn);
		Assert.Equal(muted, s.Sound.UISource.mute);
		Assert.Equal(muted, s.Sound.PlayAreaSource.mute);
		Assert.Equal(muted, s.Sound.MainBGSource.mute);
		Assert.Same(muted ? s.Main.SoundOff : s.Main.SoundOn, s.Main.soundbtn.GetChild(0).GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void SoundButtonTogglesAndTheNextStartReadsItBack()
	{
		string dir = Fresh.Engine();
		// The sound state is saved as on before the first launch.
		PlayerPrefs.SetInt("sound_save", 0);
		PlayerPrefs.Save();
		using (Scene s = Game.Start(dir))
		{
			AssertSound(s, false);
			// The 3 s step lets start-up finish before the sound button is tapped.
			EngineDriver.Step(3f);
			s.Tap("SoundBtn");
			AssertSound(s, true);
		}
		using (Scene s = Game.Start(dir))
		{
			AssertSound(s, true);
			EngineDriver.Step(1f);
			s.Tap("SoundBtn");
			AssertSound(s, false);
		}
	}

	[Fact]
	public void PauseMutesAndResumeUnmutesDuringPlay()
	{
		using (Scene s = Game.Start())
		{
			// The script waits 3.5 s, which covers the main screen's start-up, before Play is
			// tapped.
			s.Run(new[] { "wait", "3.5" });
			s.Tap("PlayBtn");
			EngineDriver.Step(3f);
			s.Tap("Level$0");
			EngineDriver.Step(3f);
			Assert.True(s.Score.gameObject.activeInHierarchy);

			EngineDriver.Pause(true);
			AssertSound(s, true);
			// Stopping the music while paused means the isPlaying check after resume shows that
			// resuming starts it again.
			s.Sound.MainBGSource.Stop();
			EngineDriver.Pause(false);
			AssertSound(s, false);
			EngineDriver.Step(0.3f);
			Assert.True(s.Sound.MainBGSource.isPlaying);
		}
	}
}
