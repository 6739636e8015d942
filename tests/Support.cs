using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine stand-in afresh in its own data folder.
public static class Fresh
{
	public static string Engine()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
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
		return Scene.Load(dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
	}
}
