/*
 * Turns one split command line into EngineDriver calls and returns the text to print. Run picks a
 * command by its first word and parses the later words. Tap and Drag find a named object on screen
 * through ScreenPoint before sending mouse events, and Key sends key events. Show and Prefs only
 * report state. Numbers use the invariant culture, so "0.5" reads the same on any locale, and bad
 * or missing words throw to the caller.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

// The typed commands of the start: input as a player gives it, and what the screen shows.
public partial class Scene
{
	/// <summary>
	/// Text that is not a number, such as "abc", throws FormatException.
	/// </summary>
	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// w must hold at least one word. A command missing an argument throws
	/// IndexOutOfRangeException: "hold Space" reads w[2]. Extra words are ignored.
	/// </summary>
	public string Run(string[] w)
	{
		switch (w[0])
		{
			case "tap": return Tap(w[1]);
			case "key": return Key(w[1], 0);
			case "hold": return Key(w[1], Num(w[2]));
			case "drag": return Drag(w[1], Num(w[2]), Num(w[3]));
			// Reports Time.time with two decimals after the step, e.g. "t=3.25".
			case "wait": EngineDriver.Step(Num(w[1])); return "t=" + Time.time.ToString("f2", CultureInfo.InvariantCulture);
			case "show": return Show(w[1]);
			case "prefs": return Prefs();
			default: return "commands: tap NAME, key KEY, hold KEY SECONDS, drag NAME DX DY, wait SECONDS, show NAME, prefs, quit";
		}
	}

	// The active object of that name whose collider a camera shows, and its point on the screen.
	public static Vector2 ScreenPoint(string name)
	{
		// Objects are tried in EngineDriver.Objects order, and for each one every enabled camera
		// on an active object. The first projection in front of a camera (z > 0) and inside
		// 0..Screen.width by 0..Screen.height wins. So when two active objects share a name, the
		// first one found on screen is used.
		foreach (GameObject go in EngineDriver.Objects.Where(o => o.name == name && o.activeInHierarchy))
		{
			Collider c = go.GetComponent<Collider>();
			// An object without a collider is aimed at its transform position.
			Vector3 centre = c ? c.bounds.center : go.transform.position;
			foreach (Camera cam in EngineDriver.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(k => k && k.enabled))
			{
				Vector3 p = cam.WorldToScreenPoint(centre);
				if (p.z > 0 && p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height) return new Vector2(p.x, p.y);
			}
		}
		// Thrown both when no active object has the name and when none projects inside any
		// camera's screen.
		throw new ArgumentException(name + " is not on the screen");
	}

	public string Tap(string name)
	{
		Vector2 p = ScreenPoint(name);
		EngineDriver.MouseDown(p);
		// The press and the release are split by a frame, so scripts see them in different frames.
		EngineDriver.Frame();
		EngineDriver.MouseUp(p);
		EngineDriver.Step(0.1f);
		return "tapped " + name;
	}

	public string Key(string key, float seconds)
	{
		// The name is matched ignoring case, so "space" gives KeyCode.Space. An unknown name
		// throws ArgumentException, and numeric text is also accepted by Enum.Parse.
		KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), key, true);
		EngineDriver.KeyDown(k);
		EngineDriver.Frame();
		// With seconds 0 ("key"), the key is released after a single frame.
		if (seconds > 0) EngineDriver.Step(seconds);
		EngineDriver.KeyUp(k);
		EngineDriver.Step(0.1f);
		return (seconds > 0 ? "held " : "pressed ") + k;
	}

	public string Drag(string name, float dx, float dy)
	{
		Vector2 p = ScreenPoint(name);
		EngineDriver.MouseDown(p);
		EngineDriver.Frame();
		// Ten moves one frame apart reach the full offset. With dx = 50 the pointer is 5, 10, … 50
		// pixels from the start.
		for (int i = 1; i <= 10; i++)
		{
			EngineDriver.MouseMove(p + new Vector2(dx, dy) * (i / 10f));
			EngineDriver.Frame();
		}
		EngineDriver.MouseUp(p + new Vector2(dx, dy));
		EngineDriver.Step(0.1f);
		return "dragged " + name;
	}

	public string Show(string name)
	{
		StringBuilder b = new StringBuilder();
		GameObject[] named = EngineDriver.Objects.Where(o => o.name == name).ToArray();
		GameObject[] shown = named.Where(o => o.activeInHierarchy).ToArray();
		// Every active object with the name is listed. If none is active, only the first inactive
		// one is reported, so a hidden object still shows up once.
		foreach (GameObject go in shown.Length > 0 ? shown : named.Take(1))
		{
			Vector3 p = go.transform.position;
			b.AppendFormat(CultureInfo.InvariantCulture, "{0}: {1} at ({2:f2}, {3:f2}, {4:f2})", name, go.activeInHierarchy ? "shown" : "hidden", p.x, p.y, p.z);
			TextMesh t = go.GetComponent<TextMesh>();
			if (t) b.Append(" text \"" + t.text + "\"");
			Collider c = go.GetComponent<Collider>();
			if (c) b.Append(c.enabled ? " tappable" : " not tappable");
			AudioSource a = go.GetComponent<AudioSource>();
			if (a) b.Append(a.mute ? " muted" : " sound on");
			Renderer r = go.GetComponent<Renderer>();
			if (r && r.material) b.AppendFormat(CultureInfo.InvariantCulture, " material {0} alpha {1:f1}", r.material.name, r.material.color.a);
			b.AppendLine();
		}
		// An empty builder means no object at all had the name.
		return b.Length == 0 ? "no object " + name : b.ToString().TrimEnd();
	}

	public string Prefs()
	{
		// Returns the raw JSON file from persistentDataPath, or "{}" when the file does not exist
		// yet.
		string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		return File.Exists(file) ? File.ReadAllText(file) : "{}";
	}
}
