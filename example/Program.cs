using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The start: does the engine's part (builds the scene the scripts expect, runs frames, feeds input)
// and reads one command a line from standard input.
public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(Path.GetTempPath(), "game-data");
		EngineDriver.LogToConsole = true;
		Scene scene = Scene.Load(data);
		Console.WriteLine("ready");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			if (w[0] == "quit") break;
			try
			{
				Console.WriteLine("> " + line.Trim());
				Console.WriteLine(scene.Run(w));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
			if (EngineDriver.QuitRequested) { Console.WriteLine("application quit"); break; }
		}
		scene.Close();
		return 0;
	}
}
