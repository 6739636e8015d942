using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PRIDALIN;
using UnityEngine;
using Xunit;

// The leaderboard and sharing through the scene: the player "fb-pat" (online: level 1 best 700,
// level number 2), friends Ann (level 3, 900 on level 1), Bob (level 5, 400) and Cy (level 3, 600), and
// "fb-new" (no score online), as Scene.Load sets them on the sign-in and game-server stand-ins.
public class GameSocialTests : IDisposable
{
	Scene s;
	readonly List<string> errors = new List<string>();

	public GameSocialTests()
	{
		FB.Host.Reset();
		s = Game.Start();
		EngineDriver.Logged += Log;
	}

	public void Dispose()
	{
		EngineDriver.Logged -= Log;
		s.Dispose();
		FB.Host.Reset();
	}

	void Log(string text) { if (text.Contains("Exception")) errors.Add(text); }

	static PRIDALINMultiplayerSocialManager Social { get { return PRIDALINMultiplayerSocialManager.Instance; } }

	// Game time that lets the game server answer in between (WWW finishes in real time).
	static void Wait(float seconds)
	{
		double end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end) { EngineDriver.Frame(); Thread.Sleep(1); }
	}

	static string HudText() { return Hud().StatusTextMesh.text; }
	static PRIDALINHud Hud() { return PRIDALINHud.Instance; }
	static GameObject Marker(int level) { return EngineDriver.Objects.First(o => o.name == "Friend$" + level); }
	static Color Pixel(Renderer r) { return ((Texture2D)r.material.mainTexture).GetPixels32()[0]; }

	// Ready (ServerDetails fetched), then the main screen's login button; the flow ends 5 s later.
	void Login()
	{
		Wait(4);
		s.Tap("LoginBtn");
		Wait(5.5f);
	}

	string OnlineScore(string user)
	{
		string score = null;
		Social.LoadScoresGeneric(user, (t, ok) => score = ok ? t : "none");
		for (int i = 0; i < 5000 && score == null; i++) { EngineDriver.Frame(); Thread.Sleep(1); }
		return score;
	}

	void OpenLevel1()
	{
		s.Tap("PlayBtn");
		Wait(3);
		s.Tap("Level$0");
		Wait(3);
	}

	[Fact]
	public void LoginFromTheMainScreenSyncsAndPlacesFriends()
	{
		Wait(4);
		Assert.Equal(LeaderBoard.GameIndexID, Social.GameIndexID);
		Assert.Equal("127.0.0.1\n127.0.0.1", PlayerPrefs.GetString("ServerDetails"));
		s.Tap("LoginBtn");
		Assert.Equal("Processing..", HudText());
		Assert.False(InputX.enabled);
		Wait(2.1f);
		Assert.Equal("Successfully Logged In", HudText());
		Wait(3.1f);
		Assert.False(Hud().gameObject.activeSelf);
		Assert.True(InputX.enabled);

		// The online profile: level 1's best score, the level number, saved.
		Assert.Equal(700, s.Stars.AllData.MainClass[0].BestScore);
		Assert.Equal(2, LevelScreenScript.LevelNo);
		Assert.Equal(2, PlayerPrefs.GetInt("levelcompleted"));
		Assert.Equal("fb-pat", PlayerPrefs.GetString("currentLoggedInUser"));
		Assert.True(s.Main.LogoutBtn.activeSelf);

		// Friends on the marker of the level they reached; two on level 3 take turns.
		Assert.Equal(new[] { 3, 5 }, Enumerable.Range(0, 200).Where(i => Marker(i).activeSelf));
		ProfilePic three = Marker(3).GetComponent<ProfilePic>();
		Assert.Equal(2, three.pics.Count);
		Color first = Pixel(three.GetComponent<Renderer>());
		Wait(2.1f);
		Assert.NotEqual(first, Pixel(three.GetComponent<Renderer>()));
		Assert.Equal(new Color(0, 0, 1, 1), Pixel(Marker(5).GetComponent<Renderer>()));
		Assert.Equal(new Color(0, 1, 0, 1), Pixel(s.Board.ProfilePic.GetComponent<Renderer>()));
		Assert.Empty(errors);
	}

	[Fact]
	public void SyncKeepsTheHigherBestScoreAndUploadsTheMerge()
	{
		Wait(4);
		s.Tap("LoginBtn");
		Wait(2.5f);
		// The friends' data has replaced the local scores; then a level is won before the sync.
		Assert.Equal(700, s.Stars.AllData.MainClass[0].BestScore);
		s.Stars.AllData.MainClass[0].BestScore = 950;
		s.Stars.AllData.MainClass[3].BestScore = 50;
		Wait(3);
		int[] online = s.Stars.DeserializeScore(OnlineScore("fb-pat")).s;
		Assert.Equal(201, online.Length);
		Assert.Equal(new[] { 950, 0, 0, 50 }, online.Take(4));
		Assert.Equal(2, online[200]);
	}

	[Fact]
	public void SamePlayersHigherLocalScoresAndProgressSurviveTheLogin()
	{
		PlayerPrefsX.SetString("currentLoggedInUser", "fb-pat");
		PlayerPrefsX.SetInt("levelcompleted", 3);
		for (int i = 0; i < 3; i++) s.Stars.AllData.MainClass[i].BestScore = new[] { 950, 650, 300 }[i];
		Login();
		Assert.Equal(new[] { 950, 650, 300 }, s.Stars.AllData.MainClass.Take(3).Select(c => c.BestScore));
		Assert.Equal(3, PlayerPrefs.GetInt("levelcompleted"));
		int[] online = s.Stars.DeserializeScore(OnlineScore("fb-pat")).s;
		Assert.Equal(new[] { 950, 650, 300, 3 }, online.Take(3).Append(online[200]));
	}

	[Fact]
	public void APlayerWithNoScoreOnlineSignsIn()
	{
		FB.Host.LoginUser = "fb-new";
		Login();
		Assert.True(s.Main.LogoutBtn.activeSelf);
		Assert.Equal(new Color(1, 0, 1, 1), Pixel(s.Board.ProfilePic.GetComponent<Renderer>()));
		Assert.Empty(errors);
	}

	[Fact]
	public void ARelaunchAfterALoginStartsSignedIn()
	{
		Login();
		string dir = Application.persistentDataPath;
		s.Dispose();
		FB.Host.Reset(); // a new process: the sign-in service's memory is gone
		s = Game.Start(dir);
		Wait(3);
		Assert.True(s.Main.LogoutBtn.activeSelf);
		Assert.Equal(new[] { 3, 5 }, Enumerable.Range(0, 200).Where(i => Marker(i).activeSelf));
	}

	[Fact]
	public void ReplayingAnOldLevelUploadsTheProgress()
	{
		EngineDriver.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Login();
		OpenLevel1();
		s.Tap("PlayBtn");
		Wait(4);
		s.Score.LevelComplete = true; // won, as the pin's trigger then reports it
		s.Score.LevelCompleted();
		Wait(3);
		Assert.True(s.Score.LevelCompletedObjs.activeSelf);
		Assert.Equal(2, s.Stars.DeserializeScore(OnlineScore("fb-pat")).s[200]);
	}

	[Fact]
	public void AnotherUsersLoginDiscardsLocalStars()
	{
		PlayerPrefsX.SetString("currentLoggedInUser", "fb-old");
		s.Stars.AllData.MainClass[5].BestStars = 3;
		PlayerPrefsX.SetString("LevelStarsPlayerPref", Newtonsoft.Json.JsonConvert.SerializeObject(s.Stars.AllData));
		Login();
		Assert.Equal("fb-pat", PlayerPrefs.GetString("currentLoggedInUser"));
		Assert.Equal(700, s.Stars.AllData.MainClass[0].BestScore);

		// The next launch has the new user's stars only.
		string dir = Application.persistentDataPath;
		s.Dispose();
		s = Game.Start(dir);
		Assert.Equal(0, s.Stars.AllData.MainClass[5].BestStars);
		Assert.Equal(700, s.Stars.AllData.MainClass[0].BestScore);
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void LevelPopupShowsTopTenAndSwipesTheStrip()
	{
		Login();
		OpenLevel1();
		Assert.Equal(new[] { "Ann", "Cy", "Bob" }, s.TopTen.NameTextMesh.Take(3).Select(t => t.text));
		Assert.Equal(new[] { "900", "600", "400" }, s.TopTen.ScoreTextMesh.Take(3).Select(t => t.text));
		Assert.Equal(new Color(1, 0, 0, 1), Pixel(s.TopTen.ProfilePhotoRender[0]));
		Assert.Equal(new[] { true, true, true, false }, s.Strip.scrollScreen.Take(4).Select(p => p.activeSelf));

		// Dragged left, the strip follows (twice the finger); released, it snaps back to its stop.
		Wait(0.5f); // the strip measures its touch area 2.1 s after it shows
		Vector3 rest = s.Strip.transform.localPosition;
		Vector2 p0 = Scene.ScreenPoint("StripForeground");
		EngineDriver.MouseDown(p0);
		EngineDriver.Frame();
		for (int i = 1; i <= 10; i++) { EngineDriver.MouseMove(p0 + new Vector2(-20 * i, 0)); EngineDriver.Frame(); }
		Wait(0.4f);
		Assert.True(s.Strip.transform.localPosition.x < rest.x - 0.5f);
		EngineDriver.MouseUp(p0 + new Vector2(-200, 0));
		Wait(0.8f);
		Assert.Equal(rest, s.Strip.transform.localPosition);
	}

	[Fact]
	public void TopTenIsSortedAndCappedAtTen()
	{
		string[] ids = Enumerable.Range(0, 12).Select(i => "fb-f" + i).ToArray();
		for (int i = 0; i < ids.Length; i++)
		{
			s.Server.AddAccount(ids[i], "F" + i + " Doe", null, "4", "{\"s\":[" + i * 100 + ",1]}");
			FB.Host.AddUser(ids[i], "F" + i + " Doe", null);
		}
		FB.Host.SetFriends("fb-pat", ids);
		Login();
		FriendsScoreDataOfLevel[] top = s.BoardController.GetTop10FriendsDataOfLevel(0);
		Assert.Equal(10, top.Length);
		Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(k => k * 100), top.Select(f => f.bestScore));
		OpenLevel1();
		Assert.True(s.Strip.scrollScreen.All(p => p.activeSelf));
		Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(k => "F" + k), s.TopTen.NameTextMesh.Select(t => t.text));
		Assert.Equal(-5.43f, s.Strip.rightTerminationPointDuringSwipe.x); // the strip scrolls on to the last panels
	}

	[Fact]
	public void FourFriendsGiveTheStripItsScrollRange()
	{
		FB.Host.SetFriends("fb-pat", "fb-ann", "fb-bob", "fb-cy", "fb-new");
		Login();
		OpenLevel1();
		Assert.Equal(-3f, s.Strip.rightTerminationPointDuringSwipe.x);
	}

	[Fact]
	public void ShareShowsDoneCancelledOrFailed()
	{
		Login();
		OpenLevel1();
		s.Tap("FbBtn");
		Assert.Equal("Done", HudText());
		Assert.Contains("\"caption\":\"My High Score 700\"", Assert.Single(FB.Host.Posts));
		Wait(3.2f);
		Assert.False(Hud().gameObject.activeSelf);
		FB.Host.DialogOutcome = FB.Host.Outcome.Cancel;
		s.Tap("FbBtn");
		Assert.Equal("Cancelled", HudText());
		Wait(3.2f);
		FB.Host.DialogOutcome = FB.Host.Outcome.Error;
		s.Tap("FbBtn");
		Assert.Equal("Failed", HudText());
		Assert.Single(FB.Host.Posts);
	}

	[Fact]
	public void ShareLoggedOutWaitsForTheLogin()
	{
		Login();
		OpenLevel1();
		FB.Logout(); // the session ends outside the game (the popup still shows the button)
		s.Tap("FbBtn");
		Assert.Empty(FB.Host.Posts);
		s.Board.LateCall2();
		Assert.Contains("\"from\":\"fb-pat\"", Assert.Single(FB.Host.Posts));
		Wait(3.1f);
		Assert.False(Hud().gameObject.activeSelf);
	}

	[Fact]
	public void LogoutTakesThePlayerAndFriendsOffTheMap()
	{
		Login();
		s.Tap("LogoutBtn");
		Assert.False(FB.IsLoggedIn);
		Assert.False(Social.isLoggedIn);
		Assert.False(s.Main.LogoutBtn.activeSelf);
		Assert.DoesNotContain(Enumerable.Range(0, 200), i => Marker(i).activeSelf);
		Assert.Same(s.Board.SimpleFb, s.Board.ProfilePic.GetComponent<Renderer>().material);
	}

	[Fact]
	public void LoginErrors()
	{
		// Cancelled and failed dialogs both end the processing HUD with an error.
		Wait(4);
		foreach (FB.Host.Outcome outcome in new[] { FB.Host.Outcome.Cancel, FB.Host.Outcome.Error })
		{
			FB.Host.LoginOutcome = outcome;
			s.Tap("LoginBtn");
			Assert.Equal("Processing..", HudText());
			Wait(2.1f);
			Assert.Equal("Cancelled", HudText());
			Wait(3.1f);
			Assert.True(InputX.enabled);
			Assert.False(Social.isLoggedIn);
		}

		// The game server down: signed in, friends (with no level known) on the first marker.
		FB.Host.LoginOutcome = FB.Host.Outcome.Success;
		s.Server.Stop();
		s.Tap("LoginBtn");
		Wait(5.5f);
		Assert.True(Social.isLoggedIn);
		Assert.True(Marker(0).activeSelf);
		Assert.Equal(3, Marker(0).GetComponent<ProfilePic>().pics.Count);
		Assert.Equal(0, s.Stars.AllData.MainClass[0].BestScore);
	}
}
