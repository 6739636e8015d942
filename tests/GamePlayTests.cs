using System;
using System.IO;
using System.Linq;
using PRIDALIN;
using UnityEngine;
using Xunit;

// Playing a level from the level popup with the real inputs and the engine stand-in's physics.
public class GamePlayTests
{
	static void Wait(float s) { EngineDriver.Step(s); }

	// From the start to the level popup of a level the map unlocks (saved progress picks the level).
	static Scene OpenLevel(int level, string dir = null)
	{
		// Each call without a folder gets its own new one, so tests that pass no dir share no
		// saved progress.
		dir = dir ?? Fresh.Dir();
		// Level 1 needs no seeding because the map opens it with no progress. For level N, N-1
		// levels are stored as completed; for example, 11 stores 10, which unlocks level 11 on the
		// map.
		if (level > 1)
		{
			// Resetting with dir first puts the prefs below in the folder that Game.Start then
			// opens. Prefs a test saved in that folder before calling are still read, as the
			// booster tests depend on.
			EngineDriver.Reset(dir);
			PlayerPrefs.SetInt("levelcompleted", level - 1);
			PlayerPrefs.Save();
		}
		Scene s = Game.Start(dir);
		// The waits cover the screen transitions: the start screen before PlayBtn, then the map
		// opening before a level button can be hit.
		Wait(3.5f);
		s.Tap("PlayBtn");
		Wait(3);
		// Level buttons are numbered from zero, so level 1 is "Level$0".
		s.Tap("Level$" + (level - 1));
		Wait(3);
		return s;
	}

	static Scene Play(int level, string dir = null)
	{
		Scene s = OpenLevel(level, dir);
		s.Tap("PlayBtn");
		Wait(4);
		return s;
	}

	/// <summary>
	/// Rings not active in the hierarchy are left out, so the array holds only the rings of the
	/// level being played (two on level 1).
	/// </summary>
	static GameObject[] ActiveRings(Scene s) { return s.Loader.Rings.Where(r => r.activeInHierarchy).ToArray(); }

	// Holds A to gather the rings at the left wall, W to raise them over the pin, D/A to bring their middle
	// over it, then lets go so they fall onto the rod.
	static void Drop(Transform pin, GameObject[] rings)
	{
		Hold(KeyCode.A, 1.5f);
		bool w = false, d = false, a = false;
		// w, d and a record which keys are held now, so Set presses or releases a key only when
		// the wanted state changes.
		for (int f = 0; f < 600; f++)
		{
			// x is the middle of the group and y its lowest ring, so the whole group must clear
			// the pin before it is steered sideways.
			float x = rings.Average(r => r.transform.position.x), y = rings.Min(r => r.transform.position.y);
			// dx aims ahead by 0.4 s of the first ring's drift. With the pin at x=2, the rings at
			// 1.5 and vx=0.5, dx=2-1.5-0.2=0.3, so D is held. At vx=1.5, dx=-0.1, so A is held to
			// brake.
			float vx = rings[0].GetComponent<Rigidbody>().velocity.x, dx = pin.position.x - x - 0.4f * vx;
			bool high = y > pin.position.y + 1f;
			// W is held below 1.3 above the pin, and sideways moves are allowed above 1.0, so
			// between the two heights the rings rise and move sideways at once.
			Set(KeyCode.W, ref w, y < pin.position.y + 1.3f);
			// The 0.03 dead band keeps D and A from being pressed in turn while the group is
			// almost over the pin.
			Set(KeyCode.D, ref d, high && dx > 0.03f);
			Set(KeyCode.A, ref a, high && dx < -0.03f);
			// Steering stops once the group is high, within 0.08 of the pin and slower than 0.2.
			// If 600 frames pass first, the rings are let go wherever they are.
			if (high && Mathf.Abs(pin.position.x - x) < 0.08f && Mathf.Abs(vx) < 0.2f) break;
			EngineDriver.Frame();
		}
		// Every held key is released so the rings fall. The 2.5 s wait gives them time to settle
		// on the rod and be counted.
		Set(KeyCode.W, ref w, false); Set(KeyCode.D, ref d, false); Set(KeyCode.A, ref a, false);
		Wait(2.5f);
	}

	static void Set(KeyCode k, ref bool held, bool want)
	{
		// A repeated wish sends nothing, so holding a key across frames is one KeyDown rather than
		// one per frame.
		if (want == held) return;
		if (want) EngineDriver.KeyDown(k); else EngineDriver.KeyUp(k);
		held = want;
	}

	static void Hold(KeyCode k, float s)
	{
		EngineDriver.KeyDown(k);
		Wait(s);
		EngineDriver.KeyUp(k);
		// One frame after KeyUp lets the scripts see the release before the caller reads positions
		// or presses the next key.
		EngineDriver.Frame();
	}


	static int Pref(string key) { return PlayerPrefs.GetInt(key); }

	[Fact]
	public void PlayAndWinLevelOneSavesStarsAndProgress()
	{
		string dir = Fresh.Dir();
		int stars;
		using (Scene s = Play(1, dir))
		{
			Assert.True(s.Score.timing && s.Score.PlayAreaScreen);
			Assert.False(s.Score.PowerPanelBtns[0].GetComponent<Collider>().enabled); // boosters locked below 11
			GameObject[] rings = ActiveRings(s);
			Assert.Equal(2, rings.Length);
			Drop(s.Loader.Pin[0], rings);
			// Both rings of level 1 count as inside once they rest on the rod.
			Assert.Equal(2, ScoreCounter.RingsInsideCounter);
			Assert.True(s.Score.LevelComplete);
			Assert.False(s.Score.timing);
			Assert.InRange(s.Score.Score, 100, 199); // 100 a ring, less the drain
			Wait(2);
			Assert.True(s.Score.LevelCompletedObjs.activeSelf);
			stars = s.Stars.Stars;
			// As this test checks it, level 1 gives three stars above 140 points and two
			// otherwise; for example, 150 gives 3 and 130 gives 2.
			Assert.Equal(s.Score.Score > 140 ? 3 : 2, stars);
			Assert.Equal(1, Pref("levelcompleted"));
			DemoAllStarConditions best = s.Stars.AllData.MainClass[0];
			Assert.Equal(s.Score.Score, best.BestScore);
			Assert.Equal(stars, best.BestStars);
			// The best result is stored as JSON text under one PlayerPrefs key, which the next
			// launch reads back.
			Assert.Contains("\"BestScore\":" + best.BestScore, PlayerPrefs.GetString("LevelStarsPlayerPref"));
		}
		// A second launch recounts the stars from the best score with the editor-filled ring counts.
		using (Scene s = Game.Start(dir))
		{
			// Index 0 is level 1 and index 199 is level 200.
			Assert.Equal(2, s.Stars.RingsInLevel[0]);
			Assert.Equal(7, s.Stars.RingsInLevel[199]);
			Wait(1);
			Assert.Equal(1, LevelScreenScript.LevelCompleteInt);
			Assert.Equal(stars, s.Stars.AllData.MainClass[0].BestStars);
		}
	}

	[Fact]
	public void PipeTapsAndTiltPushRings()
	{
		using (Scene s = Play(1))
		{
			Transform ring = s.Loader.Rings[0].transform;
			float y = ring.position.y;
			s.Tap("butt$1");
			Assert.True(s.Score.PipeBubble[0].isPlaying);
			Wait(0.3f);
			Assert.True(ring.position.y > y + 0.5f);
			// Waiting 2 s lets the ring sink back before the tilt is measured.
			Wait(2);
			float x = ring.position.x;
			// Tilt is the device acceleration: x of 0.6 held for half a second pushes the ring
			// right. It is then set back to zero so nothing later is tilted.
			EngineDriver.SetAcceleration(new Vector3(0.6f, 0, 0));
			Wait(0.5f);
			EngineDriver.SetAcceleration(Vector3.zero);
			Assert.True(ring.position.x > x + 0.3f);
			s.Tap("butt$2");
			Assert.True(s.Score.PipeBubble[1].isPlaying);
			// The second pipe sets direction to 1.
			Assert.Equal(1, s.Score.direction);
		}
	}

	[Fact]
	public void WinRuleOfEachLevelBand()
	{
		using (Scene s = Play(1))
		{
			// level, rings in the level, one-pin target, rings on pins 0..2, won
			int[][] cases =
			{
				new[] { 5, 2, 0, 2, 0, 0, 1 }, new[] { 55, 3, 0, 1, 1, 1, 1 }, new[] { 75, 3, 0, 0, 0, 0, 1 },
				new[] { 25, 4, 4, 0, 4, 0, 1 }, new[] { 25, 4, 4, 2, 2, 0, 0 },
				new[] { 35, 3, 0, 2, 1, 0, 1 }, new[] { 35, 3, 0, 3, 0, 0, 0 }, new[] { 85, 3, 0, 1, 2, 0, 1 },
				new[] { 42, 4, 4, 4, 0, 0, 1 }, new[] { 47, 4, 4, 4, 0, 0, 0 }, new[] { 47, 4, 4, 0, 4, 0, 1 },
				new[] { 62, 3, 3, 3, 0, 0, 1 }, new[] { 66, 5, 5, 5, 0, 0, 0 }, new[] { 93, 3, 3, 3, 0, 0, 1 },
				new[] { 97, 3, 3, 0, 3, 0, 1 }, new[] { 105, 4, 4, 0, 0, 4, 1 }, new[] { 155, 5, 5, 0, 5, 0, 1 },
				new[] { 165, 6, 6, 1, 5, 0, 0 }, new[] { 112, 4, 4, 4, 0, 0, 0 }, new[] { 112, 4, 4, 0, 4, 0, 1 },
				new[] { 118, 5, 5, 5, 0, 0, 1 }, new[] { 125, 3, 0, 1, 1, 1, 1 }, new[] { 135, 4, 0, 2, 2, 0, 0 },
				new[] { 185, 3, 0, 1, 1, 1, 1 }, new[] { 143, 3, 3, 0, 3, 0, 1 }, new[] { 148, 5, 5, 0, 5, 0, 0 },
				new[] { 178, 5, 5, 0, 0, 5, 1 }, new[] { 173, 5, 5, 0, 0, 5, 0 }, new[] { 193, 5, 5, 5, 0, 0, 1 },
				new[] { 198, 5, 5, 0, 0, 5, 1 }, new[] { 198, 5, 5, 5, 0, 0, 0 },
			};
			// Clearing timing stops the score drain, as the pause test shows, so the drain does
			// not run while the cases are set up.
			s.Score.timing = false;
			foreach (int[] c in cases)
			{
				// Each case rewrites the loader's and the score's fields directly, then one frame
				// lets the score script judge them.
				LevelScreenScript.LevelNo = c[0];
				s.Loader.RingsInTheLevel[c[0] - 1] = c[1];
				s.Loader.RingCounterForOnlyOnePin = c[2];
				for (int i = 0; i < 3; i++) s.Score.RingInsidePin[i] = c[3 + i];
				// The counter is set to the level's full ring count, so every case passes the
				// all-inside check and only the split across pins decides. For example, level 25
				// with 4 rings and a one-pin target of 4 wins with 0,4,0 and loses with 2,2,0.
				ScoreCounter.RingsInsideCounter = c[1];
				// Resetting before the frame makes the assertion see that frame's verdict, not the
				// previous case's win.
				s.Score.LevelComplete = false;
				EngineDriver.Frame();
				Assert.True((c[6] == 1) == s.Score.LevelComplete, "level " + c[0]);
			}
			// Not every ring inside: no win whatever the pins hold.
			s.Score.LevelComplete = false;
			ScoreCounter.RingsInsideCounter = 1;
			EngineDriver.Frame();
			Assert.False(s.Score.LevelComplete);
		}
	}

	[Fact]
	public void ScoreDrainFailsTheLevelAndRetryBringsThePopupBack()
	{
		using (Scene s = Play(1))
		{
			Wait(3);
			Assert.InRange(s.Score.Score, -8, -4); // -2 a second
			// From -4996, 2 s of drain at 2 a second removes 4 points. So the 2.1 s wait reaches
			// -5000, where the level fails and the score stops.
			s.Score.Score = -4996;
			Wait(2.1f);
			Assert.Equal(-5000, s.Score.Score);
			Assert.True(s.Score.LevelFailed && !s.Score.timing);
			Assert.True(s.Score.LevelFailedObjs.activeSelf && s.Score.LevelPopUpScreen);
			// Failing hides the popup's play button; only Retry brings it back.
			Assert.False(s.Score.PlayBtn_PopUp.activeSelf);
			Wait(2);
			s.Tap("RetryBtn");
			Wait(1.5f);
			Assert.True(s.Score.PlayBtn_PopUp.activeSelf && s.Score.BoostersLevelScreen.activeSelf);
			Assert.False(s.Score.LevelFailedObjs.activeSelf);
			s.Tap("PlayBtn");
			Wait(4);
			Assert.True(s.Score.timing);
			// The new attempt starts its score from zero again.
			Assert.InRange(s.Score.Score, -2, 0);
		}
	}

	[Fact]
	public void PauseResumeAndEndGameDialog()
	{
		using (Scene s = Play(1))
		{
			s.Tap("PauseBtn");
			Wait(1.2f);
			Assert.True(s.Score.PauseScreen && !s.Score.timing && s.Score.PauseMenu.activeSelf);
			int score = s.Score.Score;
			Wait(3);
			Assert.Equal(score, s.Score.Score); // no drain while paused
			s.Tap("CloseBtnPauseScreen");
			Wait(1.2f);
			Assert.True(s.Score.timing && s.Score.PlayArea.activeSelf && s.Score.PlayAreaScreen);
			s.Tap("PauseBtn");
			Wait(1.2f);
			s.Tap("EndGameBtn");
			Assert.True(s.Score.EndPopUpScreen);
			// The right button of the end dialog goes back to the pause screen and removes the
			// dialog object. The left button leaves the level for the main menu.
			s.Tap("ManualPopUp_Right");
			Assert.True(s.Score.PauseScreen && !s.Score.EndPopUpScreen);
			Assert.False(GameObject.Find("ManualPopUp"));
			s.Tap("EndGameBtn");
			s.Tap("ManualPopUp_Left");
			Wait(1.5f);
			Assert.False(s.Score.MainPlayArea.activeSelf);
			Assert.True(s.Score.MainUIArea.activeSelf);
			// Leaving the level clears the static ring counter, which keeps its value across
			// scenes.
			Assert.Equal(0, ScoreCounter.RingsInsideCounter);
		}
	}

	[Fact]
	public void EscapeActsOnEachScreenFlag()
	{
		using (Scene s = Play(1))
		{
			s.Key("Escape", 0); // play area -> pause
			Wait(1.2f);
			Assert.True(s.Score.PauseScreen && s.Score.PauseMenu.activeSelf);
			s.Tap("EndGameBtn");
			s.Key("Escape", 0); // end dialog -> pause
			Assert.True(s.Score.PauseScreen && !s.Score.EndPopUpScreen);
			s.Key("Escape", 0); // pause -> play
			Wait(1.2f);
			Assert.True(s.Score.PlayAreaScreen && s.Score.timing);
		}
		using (Scene s = OpenLevel(1))
		{
			// The booster dialog opens from the level popup, before playing.
			s.Tap("BombBtnSelection");
			Wait(2.5f);
			Assert.True(s.Score.BoosterSelectionScreen);
			s.Key("Escape", 0); // booster dialog -> level popup
			Assert.True(s.Score.LevelPopUpScreen && !s.Score.BoosterSelectionScreen);
			Wait(1.5f);
			s.Key("Escape", 0); // level popup -> level map
			Wait(1.5f);
			Assert.False(s.Score.MainPlayArea.activeSelf);
			Assert.True(s.LevelMap.gameObject.activeInHierarchy);
		}
	}

	[Fact]
	public void BoostersAreBoughtWithCoinsAndUsed()
	{
		string dir = Fresh.Engine();
		// The three purchases together take 12 of the 13 coins, leaving 1, which is too few for a
		// fourth.
		PlayerPrefs.SetInt("CoinValue", 13);
		PlayerPrefs.Save();
		// Level 11 is used because boosters are locked below it, as the collider checks in the
		// first test and below show.
		using (Scene s = OpenLevel(11, dir))
		{
			s.Tap("BombBtnSelection");
			Wait(2.5f);
			foreach (string b in new[] { "AddBombBtn", "AddMagnetBtn", "AddThunderBtn" }) { s.Tap(b); Wait(2.5f); }
			Assert.Equal(1, Pref("CoinValue"));
			s.Tap("AddBombBtn"); // too few coins
			Wait(1.5f);
			Assert.Equal(1, Pref("CoinValue"));
			Assert.Equal(new[] { 1, 1, 1 }, new[] { Pref("BombValue"), Pref("MagnetValue"), Pref("ThunderValue") });
			Assert.Equal("X1", s.Score.BoosterSelectionValues[0].text);
			s.Tap("CloseBtnAddBooster");
			Wait(1.5f);
			s.Tap("PlayBtn");
			Wait(4);
			Assert.True(s.Score.PowerPanelBtns[0].GetComponent<Collider>().enabled);

			// Thunder holds the drain for a few seconds and uses up the one thunder bought.
			s.Tap("ThunderBtn");
			Assert.True(s.Score.ThunderUsed);
			int score = s.Score.Score;
			Wait(3);
			Assert.Equal(score, s.Score.Score); // the drain is held
			Assert.Equal(0, Pref("ThunderValue"));
			Wait(2.5f);
			Assert.False(s.Score.ThunderUsed);

			Transform ring = s.Loader.Rings[0].transform;
			float y = ring.position.y;
			s.Tap("BombBtn");
			// The bomb sets the first pipe's bubbles looping, which lifts the ring more than 1
			// unit in a second.
			Assert.True(s.Score.BombUsed && s.Score.PipeBubble[0].loop);
			Wait(1);
			Assert.True(ring.position.y > y + 1);
			Assert.Equal(0, Pref("BombValue"));
			Wait(2.5f);
			Assert.True(!s.Score.BombUsed && s.Score.BombEffectEnded);
			Wait(1);

			// the magnet pulls a loose ring sideways toward the point over the nearest shown pin
			Transform loose = ActiveRings(s).First(r => !r.GetComponent<AquaPhysics>().IsRingInside).transform;
			// The nearest shown pin is chosen by distance to a point 0.5 left of and 2 above it.
			// gap is the horizontal distance from the ring to that point's x.
			Transform pin = s.Loader.Pin.Where(p => p.gameObject.activeSelf).OrderBy(p => Vector3.Distance(p.position + new Vector3(-0.5f, 2, 0), loose.position)).First();
			Func<float> gap = () => Mathf.Abs(pin.position.x - 0.5f - loose.position.x);
			float far = gap();
			s.Tap("MagnetBtn");
			Assert.True(s.Score.MagnetUsed);
			Wait(1);
			// Either the ring reached a pin or the gap shrank by at least 30% in a second; for
			// example, a gap of 2 must fall below 1.4.
			Assert.True(loose.GetComponent<AquaPhysics>().IsRingInside || gap() < far * 0.7f);
			Assert.Equal(0, Pref("MagnetValue"));
			Wait(1.5f);
			Assert.False(s.Score.MagnetUsed);
		}
	}

	[Fact]
	public void ARingOnThePinStaysOnWhenAnotherTriggerLeavesIt()
	{
		using (Scene s = Play(1))
		{
			GameObject[] rings = ActiveRings(s);
			Drop(s.Loader.Pin[0], rings);
			AquaPhysics ring = rings[0].GetComponent<AquaPhysics>();
			Assert.True(ring.IsRingInside);
			// the bounds' trigger passes over the resting ring and leaves it
			GameObject bounds = new GameObject("Bounds");
			// A bare trigger with no game script on it: entering and leaving the ring must not
			// change the ring's state.
			bounds.AddComponent<BoxCollider>().isTrigger = true;
			bounds.transform.position = ring.transform.position;
			Wait(0.1f);
			// Moving the trigger 10 units up takes it off the ring, so the next steps see it
			// leave.
			bounds.transform.position += new Vector3(0, 10, 0);
			Wait(0.1f);
			Assert.True(ring.IsRingInside);
		}
	}

	[Fact]
	public void RingsStayInTheTankAfterABombAndTheLevelIsWon()
	{
		string dir = Fresh.Engine();
		// One bomb is given without buying it; level 12 is past the level-11 booster lock.
		PlayerPrefs.SetInt("BombValue", 1);
		PlayerPrefs.Save();
		using (Scene s = Play(12, dir))
		{
			s.Tap("BombBtn");
			// Even steps tap the first pipe and odd steps the second, 15 taps over 1.5 s while the
			// bomb acts.
			for (int i = 0; i < 15; i++) { s.Tap(i % 2 == 0 ? "butt$1" : "butt$2"); Wait(0.1f); } // the pipes too
			Wait(3);
			GameObject[] rings = ActiveRings(s);
			foreach (GameObject r in rings)
			{
				Assert.InRange(r.transform.position.y, -4.2f, 4.4f); // under the ceiling
				Assert.InRange(r.transform.position.z, -0.45f, 0.55f); // in the plane of the pins' triggers
			}
			Drop(s.Loader.Pin[0], rings);
			// The rings, still in the plane of the pins, can be dropped on the first pin and win
			// the level.
			Assert.True(s.Score.LevelComplete);
		}
	}

	[Fact]
	public void FishLevelSwitchesOnMovingFishes()
	{
		using (Scene s = OpenLevel(1))
		{
			s.Tap("CloseBtn"); // back to the map, then level 75 as its tap handler picks it
			Wait(2);
			// 74 is the zero-based index of level 75.
			s.LevelMap.Action_Level(74);
			Wait(3);
			s.Tap("PlayBtn");
			Wait(4);
			// Level 75 shows the first two fishes and hides the third.
			Assert.True(s.Loader.Fishes[0].gameObject.activeSelf && s.Loader.Fishes[1].gameObject.activeSelf);
			Assert.False(s.Loader.Fishes[2].gameObject.activeSelf);
			Vector3 at = s.Loader.Fishes[0].position;
			Wait(2.5f);
			Assert.NotEqual(at, s.Loader.Fishes[0].position);
		}
	}

	[Fact]
	public void LevelTenBonusIsPaidOnce()
	{
		string dir = Fresh.Dir();
		// Both runs use the same folder, so the second run starts from what the first saved.
		// OpenLevel sets progress back to 9, which lets level 10 be won again.
		for (int run = 0; run < 2; run++)
			using (Scene s = Play(10, dir))
			{
				Drop(s.Loader.Pin[0], ActiveRings(s));
				Assert.True(s.Score.LevelComplete);
				Wait(2);
				// The coin count is 50 after both runs, so the second win adds nothing, and
				// BoosterUnlockReached stays 1.
				Assert.Equal(50, Pref("CoinValue"));
				Assert.Equal(1, Pref("BoosterUnlockReached"));
				Assert.Equal(10, Pref("levelcompleted"));
			}
	}
}
