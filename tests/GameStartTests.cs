/*
 * Checks what the game applies at start from saved PlayerPrefs, how the level map shows progress,
 * and what tapping a level opens. SavedGame writes a state with muted sound, 25 coins and three
 * levels done on a fresh engine and returns its directory, which Game.Start then loads; the other
 * tests start with nothing saved. Each test steps game time, 3.5 s for start-up and about 3 s per
 * screen change, before it asserts.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PRIDALIN;
using UnityEngine;
using Xunit;

// The saved state applied at start, the level map, and starting a level.
public class GameStartTests
{
	// What a player left behind, saved on a fresh engine: muted sound, coins, three levels done.
	static string SavedGame()
	{
		string dir = Fresh.Engine();
		// There are 200 empty level entries; the first three get score 150 and three stars, and
		// the whole set is saved as JSON under LevelStarsPlayerPref.
		DemoFinalStars saved = new DemoFinalStars { MainClass = Enumerable.Range(0, 200).Select(i => new DemoAllStarConditions()).ToArray() };
		for (int i = 0; i < 3; i++) { saved.MainClass[i].BestScore = 150; saved.MainClass[i].BestStars = 3; }
		PlayerPrefs.SetInt("sound_save", 1);
		PlayerPrefs.SetInt("CoinValue", 25);
		PlayerPrefs.SetInt("levelcompleted", 3);
		PlayerPrefs.SetString("LevelStarsPlayerPref", JsonConvert.SerializeObject(saved));
		PlayerPrefs.Save();
		return dir;
	}

	/// <summary>
	/// The alpha of the renderer's material colour. The map uses 1 for a shown level and 0.5 for a
	/// dimmed one.
	/// </summary>
	static float Alpha(Transform t) { return t.GetComponent<Renderer>().material.color.a; }

	[Fact]
	public void StartAppliesSavedSoundCoinsAndStars()
	{
		using (Scene s = Game.Start(SavedGame()))
		{
			EngineDriver.Step(1f);
			Assert.True(s.Sound.UISource.mute && s.Sound.PlayAreaSource.mute && s.Sound.MainBGSource.mute);
			Assert.Equal("SoundOff", s.Main.soundbtn.GetChild(0).GetComponent<Renderer>().material.name);
			Assert.Equal("25", s.Main.CoinValueTxt.text);
			Assert.Equal(150, s.Stars.AllData.MainClass[2].BestScore);
			// Level index 3 was never saved, so it keeps 0 stars.
			Assert.Equal(0, s.Stars.AllData.MainClass[3].BestStars);
		}
	}

	[Fact]
	public void FirstStartKeepsSoundOnAndLocksAllButTheFirstLevel()
	{
		using (Scene s = Game.Start())
		{
			EngineDriver.Step(3.5f);
			Assert.False(s.Sound.UISource.mute);
			s.Tap("PlayBtn");
			EngineDriver.Step(3f);
			Assert.True(s.LevelMap.Levels[0].GetComponent<Collider>().enabled);
			Assert.False(s.LevelMap.Levels[1].GetComponent<Collider>().enabled);
			// A first launch saves levelcompleted as 0.
			Assert.Equal("0", PlayerPrefs.GetInt("levelcompleted").ToString());
		}
	}

	[Fact]
	public void LevelMapShowsProgressStarsAndCoins()
	{
		using (Scene s = Game.Start(SavedGame()))
		{
			EngineDriver.Step(3.5f);
			s.Tap("PlayBtn");
			EngineDriver.Step(3f);
			Assert.False(s.LevelMap.MainScreen.activeSelf);
			Assert.Equal("25", s.Main.LevelScreenCoinTxt.text);
			// With levelcompleted at 3, indexes 0 to 3 are open, meaning the three finished levels
			// plus the next one, while index 4 is dimmed and cannot be tapped.
			for (int i = 0; i <= 3; i++)
			{
				Assert.Equal(1f, Alpha(s.LevelMap.Levels[i].GetChild(0)));
				Assert.True(s.LevelMap.Levels[i].GetComponent<Collider>().enabled);
			}
			Assert.Equal(0.5f, Alpha(s.LevelMap.Levels[4].GetChild(0)));
			Assert.False(s.LevelMap.Levels[4].GetComponent<Collider>().enabled);
			Assert.False(s.LevelMap.Levels[4].GetChild(1).gameObject.activeSelf);
			// The third child holds the star icons: level 2, with three stars, shows its third
			// star at full alpha, and level 3, with none, shows its first star at 0.
			Assert.Equal(1f, Alpha(s.LevelMap.Levels[2].GetChild(2).GetChild(2)));
			Assert.Equal(0f, Alpha(s.LevelMap.Levels[3].GetChild(2).GetChild(0)));
		}
	}

	[Fact]
	public void DraggingTheMapMovesTheCameraWithinItsBounds()
	{
		using (Scene s = Game.Start(SavedGame()))
		{
			EngineDriver.Step(3.5f);
			s.Tap("PlayBtn");
			EngineDriver.Step(3f);
			float x = s.UICamera.transform.position.x;
			s.Drag("Level$1", -200, 0);
			Assert.True(s.UICamera.transform.position.x > x + 1f);
			s.Drag("Level$1", 2000, 0);
			// A long drag to the right stops the camera at its left bound of -40.
			Assert.Equal(-40f, s.UICamera.transform.position.x);
			// Forty leftward swipes of 1100 px each push the camera to its right bound of 118.3.
			for (int i = 0; i < 40; i++) { EngineDriver.MouseDown(new Vector2(1200, 100)); EngineDriver.Frame(); EngineDriver.MouseMove(new Vector2(100, 100)); EngineDriver.Frame(); EngineDriver.MouseUp(new Vector2(100, 100)); EngineDriver.Frame(); }
			Assert.Equal(118.3f, s.UICamera.transform.position.x);
		}
	}

	[Fact]
	public void EscapeOrBackButtonReturnsToTheMainScreen()
	{
		using (Scene s = Game.Start())
		{
			EngineDriver.Step(3.5f);
			s.Tap("PlayBtn");
			EngineDriver.Step(3f);
			s.Key("Escape", 0);
			EngineDriver.Step(2.5f);
			Assert.True(s.LevelMap.MainScreen.activeSelf);
			Assert.False(s.LevelMap.LevelScreen.activeSelf);
			// Going back also returns the camera to its start position of (-40, 0, -10).
			Assert.Equal(new Vector3(-40, 0, -10), s.UICamera.transform.position);
			s.Tap("PlayBtn");
			EngineDriver.Step(3f);
			s.Tap("BackBtnLevel");
			EngineDriver.Step(2.5f);
			Assert.False(s.LevelMap.LevelScreen.activeSelf);
		}
	}

	[Fact]
	public void TappingTheFirstLevelOpensItsPopupWithBestStarsAndScore()
	{
		using (Scene s = Game.Start(SavedGame()))
		{
			EngineDriver.Step(3.5f);
			s.Tap("PlayBtn");
			EngineDriver.Step(3f);
			s.Tap("Level$0");
			EngineDriver.Step(3f);
			Assert.True(s.Score.MainPlayArea.activeSelf);
			Assert.False(s.Score.MainUIArea.activeSelf);
			Assert.Equal(1, LevelScreenScript.LevelNo);
			// Level 1 uses two rings: the first two are shown and the third is hidden, which
			// matches the popup text.
			Assert.Equal(new[] { true, true, false }, s.Loader.Rings.Take(3).Select(r => r.activeSelf));
			Assert.True(s.Loader.Pin[0].gameObject.activeSelf);
			Assert.False(s.Loader.Pin[1].gameObject.activeSelf);
			Assert.Equal(s.Loader.position_p1[0], s.Loader.Pin[0].position);
			Assert.Equal("Pour 2 rings in the Pin...!", s.Score.DetailPopUp.text);
			Assert.Equal("1", s.Score.LevelNoText.text);
			// The saved best score of 150 and three stars appear in the popup.
			Assert.Equal("150", s.Score.CurrentScoreTxt.text);
			Assert.Equal(3, s.Score.StarsForPopUp.Count(g => g.activeSelf));
			Assert.Equal(new Vector3(-16.5f, 0, 2), s.Score.LevelPopUp.transform.localPosition);
		}
	}

	[Fact]
	public void AButtonsVerticalAnchorKeepsItsHorizontalAnchorInTheEditor()
	{
		using (Scene s = Game.Start())
		{
			// With editor mode and an editor platform set, DrawGizmos runs the button's layout
			// code.
			EngineDriver.EditorMode = true;
			EngineDriver.SetPlatform(RuntimePlatform.WindowsEditor);
			ButtonX b = GameObject.Find("PlayBtn").GetComponent<ButtonX>();
			Transform child = b.transform.GetChild(0);
			child.GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture2D(256, 128);
			b.horizontalAnchor = ButtonX.HorizontalAnchor.Left;
			EngineDriver.DrawGizmos();
			b.verticalAnchor = ButtonX.VerticalAnchor.Up;
			EngineDriver.DrawGizmos();
			// With a 2:1 texture and a left anchor, the child ends at (1, -0.5). Setting the
			// vertical anchor to Up keeps the x that the left anchor gave, and the collider centre
			// and the target follow the child.
			Assert.Equal(new Vector3(1, -0.5f, 0), child.localPosition);
			Assert.Equal(child.localPosition, b.GetComponent<BoxCollider>().center);
			Assert.Equal(child.localPosition, b.Target.LocalPosition);
		}
	}
}
