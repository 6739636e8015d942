using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine stand-in afresh in its own data folder.
public static class Fresh
{
	// A new data folder of the engine's, under the temp folder.
	public static string Dir()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	public static string Engine()
	{
		string dir = Dir();
		EngineDriver.RandomSeed = 7;
		EngineDriver.Reset(dir);
		PRIDALIN.InputX.enabled = true; // the game's input gate as a fresh start has it
		return dir;
	}
}

public static class Game
{
	// The scene as the start loads it, in a fresh data folder (or the given one, to start again).
	public static Scene Start(string dir = null)
	{
		EngineDriver.RandomSeed = 7;
		ResetStatics();
		return Scene.Load(dir ?? Fresh.Dir());
	}

	// The game's static state as a new process has it: tests start several scenes in one process.
	static void ResetStatics()
	{
		LevelScreenScript.LevelNo = 0;
		LevelScreenScript.LevelCompleteInt = 0;
		LevelScreenScript.x = 0;
		ScoreCounter.RingsInsideCounter = 0;
		ScoreCounter.RingsInsideNames = string.Empty;
		MainScreenScript.CoinValueInt = 0;
		PRIDALIN.PRIDALINAdManager.isAdCalled = false;
		// The ad bridge's state of the last run (ads started, its banners) goes with the engine's objects.
		foreach (string f in new[] { "adsInitDone", "adBannerPlgnin", "adRectPlgnin", "IsInterstisialsAdReady" })
			typeof(PRIDALINAndroidNativeBridge).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		PRIDALIN.InputX.enabled = true;
	}
}
