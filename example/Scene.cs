using System;
using UnityEngine;

// The engine's part: builds the scene objects the scripts expect, as the engine would load them.
public partial class Scene
{
	public static Scene Load(string dataDir)
	{
		EngineDriver.Reset(dataDir);
		Scene s = new Scene();
		EngineDriver.Frame();
		return s;
	}

	public string Run(string[] w)
	{
		return "";
	}

	public void Close()
	{
	}
}
