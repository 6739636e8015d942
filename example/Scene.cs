/*
 * Builds by hand the object tree the game scripts read: managers, the main menu with its daily
 * wheel and level map, the play tank, the shop and the exit dialog. Build then links the scripts
 * to one another. Load keeps a fixed order: reset the driver, start the local game server, publish
 * its URL, create accounts, build, then run one frame. Script<T> fills null public fields as a
 * scene load would, and the builders then overwrite the fields each script uses. Close stops the
 * server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PRIDALIN;
using UnityEngine;

// The engine's part: builds the scene objects the scripts expect, with their fields wired as the
// engine would load them from the scene file. Art is blank.
public partial class Scene : IDisposable
{
	/// <summary>
	/// Handles to the built objects. They are set during Build and stay null until Load returns.
	/// </summary>
	public Camera UICamera, PlayCamera, ShopCamera, AdsCamera;
	public MainScreenScript Main;
	public AllSoundController Sound;
	public StarSystem Stars;
	public LevelScreenScript LevelMap;
	public ScoreCounter Score;
	public BGLoader Loader;
	public WheelRotator Wheel;
	public ScrollViewInApp Shop;
	public LeaderBoard Board;
	public LeaderBoardController BoardController;
	public DemoLeaderBoard TopTen;
	public ScrollView Strip;
	public PRIDALINAdsScreen ExitDialog;
	public PRIDALINAdManager AdManager;
	public GameServer.SoapServer Server;
	public GameObject Hud;

	public static Scene Load(string dataDir)
	{
		// Reset runs before anything is created, so objects from an earlier scene do not remain in
		// EngineDriver.Objects.
		EngineDriver.Reset(dataDir);
		EngineDriver.TouchMode = true;
		Scene s = new Scene();
		s.Server = new GameServer.SoapServer();
		s.Server.Start();
		// The server must be started before its ServiceUrl is read. SignInAccounts also reads
		// Server.BaseUrl for the photo links.
		PRIDALINMultiplayerSocialManager.WebServiceURL = s.Server.ServiceUrl;
		s.SignInAccounts();
		s.Build();
		// One frame after the whole tree exists, so the first frame the scripts run in already
		// sees every reference wired.
		EngineDriver.Frame();
		return s;
	}

	// The sign-in service's accounts on this device: the player "fb-pat" (who signs in at the login
	// dialog) and three friends, their photos served by the game server, their scores on it.
	void SignInAccounts()
	{
		// Each row is an account id, a display name and a photo colour as "r,g,b" with values
		// 0..1.
		string[][] people = { new[] { "fb-pat", "Pat Player", "0,1,0" }, new[] { "fb-ann", "Ann Lee", "1,0,0" },
			new[] { "fb-bob", "Bob Ray", "0,0,1" }, new[] { "fb-cy", "Cy Fox", "1,1,0" }, new[] { "fb-new", "Nia New", "1,0,1" } };
		// Row i belongs to people[i]. The first number is the level reached and the rest are best
		// scores from level 0 on. null means the server has no score for that account.
		int[][] scores = { new[] { 2, 700 }, new[] { 3, 900, 500 }, new[] { 5, 400, 300, 200, 100 }, new[] { 3, 600, 800 }, null };
		for (int i = 0; i < people.Length; i++)
		{
			float[] c = people[i][2].Split(',').Select(float.Parse).ToArray();
			Texture2D photo = new Texture2D(8, 8, TextureFormat.ARGB32, false);
			for (int x = 0; x < 8; x++) for (int y = 0; y < 8; y++) photo.SetPixel(x, y, new Color(c[0], c[1], c[2], 1));
			// 201 slots: 200 level scores, then the level number in the last slot. For {3, 900,
			// 500} this gives s[0] = 900, s[1] = 500 and s[200] = 3, with every other slot 0.
			int[] s = new int[201];
			if (scores[i] != null)
			{
				Array.Copy(scores[i], 1, s, 0, scores[i].Length - 1);
				s[200] = scores[i][0];
			}
			// An account without a score row is stored with null score JSON rather than an
			// all-zero list.
			Server.AddAccount(people[i][0], people[i][1], photo.EncodeToPNG(), LeaderBoard.GameIndexID.ToString(), scores[i] == null ? null : Newtonsoft.Json.JsonConvert.SerializeObject(new DummyFinalScore { s = s }));
			// The photo link is BaseUrl + "photos/" + id + ".png", the same id passed to
			// AddAccount with the PNG bytes.
			FB.Host.AddUser(people[i][0], people[i][1], Server.BaseUrl + "photos/" + people[i][0] + ".png");
		}
		// The first id gets the next three as friends. The last account is left out of the friend
		// list.
		FB.Host.SetFriends("fb-pat", "fb-ann", "fb-bob", "fb-cy");
		// SIGN_IN_AS names another account for the login dialog, e.g. "fb-new", whom the server has no score for.
		if (FB.Host.LoginUser == null) FB.Host.LoginUser = Environment.GetEnvironmentVariable("SIGN_IN_AS") ?? "fb-pat";
	}

	public void Close()
	{
		Server.Stop();
	}

	/// <summary>
	/// Dispose only calls Close, so it stops the server the same way.
	/// </summary>
	public void Dispose() { Close(); }

	// ---- building blocks -------------------------------------------------------------------

	static GameObject Obj(string name, Transform parent, Vector3 localPos, bool active = true)
	{
		GameObject go = new GameObject(name);
		// Parenting happens only for a non-null parent. A null parent makes a root object.
		if (parent) go.transform.parent = parent;
		// Set after parenting, so the position is relative to the parent.
		go.transform.localPosition = localPos;
		// A child created inactive, or under an inactive parent, is not activeInHierarchy.
		// ScreenPoint and Show treat such objects as hidden.
		go.SetActive(active);
		return go;
	}

	static Renderer Quad(string name, Transform parent, Vector3 localPos, float size = 1f)
	{
		GameObject go = Obj(name, parent, localPos);
		// Scaling here also scales every child added to the quad later.
		go.transform.localScale = Vector3.one * size;
		go.AddComponent<MeshFilter>();
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.material = new Material(Shader.Find("Unlit/Transparent"));
		return r;
	}

	static TextMesh Text(string name, Transform parent, Vector3 localPos, string text = "")
	{
		TextMesh t = Obj(name, parent, localPos).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	// A tappable object: a collider, a ButtonX and its "_AnimationChild" drawing.
	static GameObject Button(string name, Transform parent, Vector3 localPos, float size = 1f, bool active = true)
	{
		GameObject go = Obj(name, parent, localPos, active);
		// The collider depth of 0.2 is fixed. Only x and y follow size.
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(size, size, 0.2f);
		// The drawing is the first child, so GetChild(0) on a button returns this quad.
		Quad("_AnimationChild", go.transform, Vector3.zero, size);
		ButtonX b = Script<ButtonX>(go);
		// Target is read right after Script<T>. That call is what creates null public fields of
		// [Serializable] class type.
		b.Target.LocalScale = Vector3.one * 0.9f;
		return go;
	}

	static Material Mat(string name)
	{
		Material m = new Material(Shader.Find("Unlit/Transparent"));
		m.name = name;
		return m;
	}

	static ParticleSystem Particles(string name, Transform parent)
	{
		return Obj(name, parent, Vector3.zero).AddComponent<ParticleSystem>();
	}

	static AudioClip Clip(string name)
	{
		AudioClip a = new AudioClip();
		a.name = name;
		return a;
	}

	// Adds a script and gives its serialized fields the values the engine's loader gives them:
	// serializable class fields and arrays are created, never left null.
	static T Script<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// Readonly fields and fields already holding a value, such as those with initialisers,
			// keep what they have.
			if (f.IsInitOnly || f.GetValue(c) != null) continue;
			Type ft = f.FieldType;
			// The rules are tried in order. Only public instance fields are filled, and fields of
			// other types, including UnityEngine.Object references, stay null until a builder sets
			// them.
			if (ft == typeof(string)) f.SetValue(c, "");
			else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
			else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
			else if (ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
				f.SetValue(c, Activator.CreateInstance(ft));
		}
		return c;
	}

	static T[] Many<T>(int count, Func<int, T> make)
	{
		T[] a = new T[count];
		// make runs in index order 0..count-1, so objects created inside it are made and named in
		// that order.
		for (int i = 0; i < count; i++) a[i] = make(i);
		return a;
	}

	static Camera MakeCamera(string name, Transform parent, Vector3 pos, bool active = true)
	{
		GameObject go = Obj(name, parent, Vector3.zero, active);
		// The world position is set after parenting, unlike Obj, which uses a local position.
		go.transform.position = pos;
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		// An orthographic size of 5 shows 10 world units of height, from y - 5 to y + 5 around the
		// camera.
		cam.orthographicSize = 5;
		// Every camera starts tagged MainCamera. The shop and ad cameras later clear the tag, so
		// only the UI and play cameras keep it.
		go.tag = "MainCamera";
		return cam;
	}

	// ---- the scene ------------------------------------------------------------------------

	void Build()
	{
		// Managers that stay on all the time.
		Transform managers = Obj("Managers", null, Vector3.zero).transform;
		Main = Script<MainScreenScript>(Obj("MainScreenScript", managers, Vector3.zero));
		// Replaces whatever Script<T> left in animCurve with a fresh curve.
		Main.animCurve = new PRIDALINAnimationCurve();
		Sound = Script<AllSoundController>(Obj("AllSoundController", managers, Vector3.zero));
		Sound.UISource = Obj("UISource", Sound.transform, Vector3.zero).AddComponent<AudioSource>();
		Sound.PlayAreaSource = Obj("PlayAreaSource", Sound.transform, Vector3.zero).AddComponent<AudioSource>();
		Sound.MainBGSource = Obj("MainBGSource", Sound.transform, Vector3.zero).AddComponent<AudioSource>();
		Sound.MainBGSource.clip = Clip("BackgroundMusic");
		Sound.MainBGSource.Play();
		// Each public AudioClip field gets a clip named after the field itself.
		foreach (FieldInfo f in typeof(AllSoundController).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(Sound, Clip(f.Name));
		Sound.MainScript = Main;
		Stars = Script<StarSystem>(Obj("StarSystem", managers, Vector3.zero));
		Stars.AllData = new DemoFinalStars();
		// 200 condition entries, one per level, matching the other 200-long tables.
		Stars.AllData.MainClass = Many(200, i => new DemoAllStarConditions());
		Stars.RingsInLevel = new int[200];
		AdManager = Script<PRIDALINAdManager>(Obj("AdManager", managers, Vector3.zero));
		Hud = BuildHud();
		// Registers the HUD under this resource path, so a load of that path receives this
		// inactive object.
		EngineDriver.RegisterResource("PRIDALINData/Textures/Hud/Hud", Hud);

		// BuildMainUI must run before BuildPlayArea. BuildPlayArea's cross references use LevelMap
		// and UICamera, and its rings need Score set first.
		BuildMainUI(managers);
		BuildPlayArea();
		BuildShop();
		BuildExitDialog();

		// Cross references.
		LevelMap.MainPlayArea = Score.MainPlayArea = Score.transform.parent.gameObject;
		// MainUIArea is the camera's parent, the MainUIArea root made in BuildMainUI.
		LevelMap.MainUIArea = Score.MainUIArea = UICamera.transform.parent.gameObject;
		LevelMap.BgScript = Loader;
		LevelMap.ScoreScript = Score;
		LevelMap.starsystemcall = Stars;
		Stars.ScoreCounterScript = Score;
		Stars.BgScript = Loader;
		Loader.MainScreen = Main;
		Score.LevelScript = LevelMap;
		Score.StarSystemScript = Stars;

		// Per-level tables come from the loader's own editor helpers, as the editor made them, and
		// the exit dialog's helper fills its references from its children's names.
		GameObject area = Score.MainPlayArea;
		// The play area is switched on for the editor passes and off again afterwards, so play
		// starts hidden.
		area.SetActive(true);
		EngineDriver.EditorMode = true;
		Loader.InstantiateOff = true;
		Loader.RandomColor = true;
		Score.RingPosStart = true;
		// Each DrawGizmos pass runs with the flags set so far. The first sees InstantiateOff,
		// RandomColor and RingPosStart, the second also sees isExecute, and the third also sees
		// RingsInLevelsBool. Reordering the lines changes what each pass sees.
		EngineDriver.DrawGizmos();
		Loader.isExecute = true;
		EngineDriver.DrawGizmos();
		Stars.RingsInLevelsBool = true;
		EngineDriver.DrawGizmos();
		// The level number goes back to 0 after the passes, before play starts.
		LevelScreenScript.LevelNo = 0;
		EngineDriver.EditorMode = false;
		area.SetActive(false);
	}

	GameObject BuildHud()
	{
		// The HUD is an inactive root and is reached only through the registered resource path.
		GameObject hud = Obj("Hud", null, Vector3.zero, false);
		Quad("StatusImg", hud.transform, Vector3.zero);
		Text("StatusText", hud.transform, new Vector3(0, -1, 0));
		hud.AddComponent<PRIDALINHud>();
		return hud;
	}

	void BuildMainUI(Transform managers)
	{
		Transform ui = Obj("MainUIArea", null, Vector3.zero).transform;
		// The camera shares the main screen's x of -40 and sits 10 units in front of it, so the
		// main screen is centred in view.
		UICamera = MakeCamera("UICamera", ui, new Vector3(-40, 0, -10));

		// Main screen around x = -40, y = 0.
		GameObject mainScreen = Obj("MainScreen", ui, new Vector3(-40, 0, 0));
		Transform m = mainScreen.transform;
		Button("PlayBtn", m, new Vector3(0, 0, 0), 1.5f);
		Button("ShopBtn", m, new Vector3(-4, -3, 0));
		Main.soundbtn = Button("SoundBtn", m, new Vector3(4, -3, 0)).transform;
		Main.SoundOn = Mat("SoundOn");
		Main.SoundOff = Mat("SoundOff");
		Button("WheelBtn", m, new Vector3(-4, 3, 0));
		Button("LoginBtn", m, new Vector3(4, 3, 0));
		// The logout button starts inactive and is hidden to ScreenPoint until a script shows it.
		Main.LogoutBtn = Button("LogoutBtn", m, new Vector3(6, 3, 0), 1f, false);
		Main.CoinValueTxt = Text("CoinValueTxt", m, new Vector3(0, 4, 0), "0");

		// Daily wheel over the main screen.
		GameObject wheelScreen = Obj("WheelScreen", m, new Vector3(0, 0, -2), false);
		Main.WheelScreen = wheelScreen;
		Wheel = Script<WheelRotator>(wheelScreen);
		// The wheel quad is 4 units across, and its transform is what WheelRotator turns.
		Wheel.WheelToBeRotated = Quad("Wheel", wheelScreen.transform, Vector3.zero, 4).transform;
		Wheel.speed = 300;
		Wheel.PowerValues = new int[3];
		Wheel.CongoThings = Obj("CongoThings", wheelScreen.transform, Vector3.zero);
		Wheel.WonBooster = Text("WonBooster", Wheel.CongoThings.transform, new Vector3(0, 2.5f, -1));
		Wheel.Congo = Particles("Congo", wheelScreen.transform);
		Wheel.SorryObj = Quad("SorryObj", wheelScreen.transform, new Vector3(0, -2.5f, -1)).gameObject;
		Wheel.CloseBtn = Button("CloseBtn", wheelScreen.transform, new Vector3(5, 3.5f, -1));
		Main.StopCollider = Button("StopCollider", wheelScreen.transform, new Vector3(0, -3.5f, -1)).transform;

		// Main-screen fishes (the level map parks them off screen).
		Transform fishes = Obj("FishesParent", ui, new Vector3(-40, 0, 0)).transform;
		// Five fish from x = -4 to 4 in steps of 2, at y = -3 below the buttons.
		for (int i = 0; i < 5; i++) Quad("MapFish" + i, fishes, new Vector3(-4 + 2 * i, -3, 1), 0.5f);

		// Level map along y = -12, x from -40 to 118.3.
		GameObject levelScreen = Obj("LevelScreen", ui, Vector3.zero, false);
		LevelMap = Script<LevelScreenScript>(levelScreen);
		LevelMap.UICamera = UICamera;
		LevelMap.MainScreen = mainScreen;
		LevelMap.LevelScreen = levelScreen;
		LevelMap.MainScreenScriptCall = Main;
		LevelMap.FishesParent = fishes;
		Transform levels = Obj("Levels", levelScreen.transform, Vector3.zero).transform;
		LevelMap.LevelParent = levels;
		LevelMap.Levels = Many(200, i =>
		{
			// Levels zigzag around y = -12. Level 0 is at (-44, -13), level 1 at (-43.2, -11) and
			// level 199 at (115.2, -11).
			GameObject level = Obj("Level$" + i, levels, new Vector3(-44 + 0.8f * i, -12 + (i % 2 == 0 ? -1 : 1), 0));
			BoxCollider c = level.AddComponent<BoxCollider>();
			c.size = new Vector3(0.7f, 0.7f, 0.2f);
			// Level colliders start disabled, so a level cannot be tapped until a script enables
			// it.
			c.enabled = false;
			Quad("_AnimationChild", level.transform, Vector3.zero, 0.7f);
			Quad("Number", level.transform, new Vector3(0, 0, -0.1f), 0.3f);
			Transform stars = Obj("Stars", level.transform, new Vector3(0, 0.5f, 0)).transform;
			for (int k = 0; k < 3; k++) Quad("Star" + k, stars, new Vector3(-0.25f + 0.25f * k, 0, 0), 0.2f);
			ButtonX b = Script<ButtonX>(level);
			// Level buttons are set to call by index. Their names end in "$" and the level number.
			b.CallFunctionByIndex = true;
			b.Target.LocalScale = Vector3.one * 0.9f;
			return level.transform;
		});
		// The back button and the level coin hang under UICamera at local z 10. They follow the
		// camera and sit 10 units in front of it.
		Main.BackBtnLevelGO = Button("BackBtnLevel", UICamera.transform, new Vector3(-7, 4, 10), 1f, false);
		LevelMap.LevelCoin = Obj("LevelCoin", UICamera.transform, new Vector3(6, 4, 10), false).transform;
		Main.LevelScreenCoinTxt = Text("LevelScreenCoinTxt", LevelMap.LevelCoin, Vector3.zero, "0");
		LevelMap.ParticleLevelBubbles = Particles("ParticleLevelBubbles", levelScreen.transform);

		// Leaderboard on the map: the player's photo and a friend marker per level.
		GameObject fbui = Obj("FBUI", levelScreen.transform, Vector3.zero);
		LevelMap.FBUI = fbui;
		Board = Script<LeaderBoard>(Obj("LeaderBoard", managers, Vector3.zero));
		// The photo starts at level 0's area of the map, (-40, -12).
		Board.ProfilePic = Quad("ProfilePic", fbui.transform, new Vector3(-40, -12, -0.5f), 0.4f).transform;
		Board.SimpleFb = Mat("SimpleFb");
		Board.PhotoShader = Shader.Find("Unlit/Texture");
		Board.VisibalGamename = Text("VisibalGamename", fbui.transform, Vector3.zero);
		Board.DataNotRetrive = Obj("DataNotRetrive", fbui.transform, Vector3.zero, false);
		BoardController = Script<LeaderBoardController>(Obj("LeaderBoardController", managers, Vector3.zero));
		BoardController.MyFriend = Many(200, i =>
		{
			// Levels and FBUI both sit at the origin under LevelScreen, so a level's local
			// position places its friend marker 0.6 below it.
			Renderer r = Quad("Friend$" + i, fbui.transform, LevelMap.Levels[i].localPosition + new Vector3(0, -0.6f, -0.5f), 0.35f);
			Script<ProfilePic>(r.gameObject);
			// Markers are hidden after Script<ProfilePic> is added, so the script is attached
			// while the object is still active.
			r.gameObject.SetActive(false);
			return r.transform;
		});
	}

	void BuildPlayArea()
	{
		Transform area = Obj("MainPlayArea", null, Vector3.zero, false).transform;
		// The play camera looks at the tank from z = -10 and sees y -5..5.
		PlayCamera = MakeCamera("PlayCamera", area, new Vector3(0, 0, -10));
		// The play UI sits at x = 16.5 in front of the tank, so its popups slide about local x = -16.5.
		GameObject scoreGo = Obj("ScoreCounter", area, new Vector3(16.5f, 0, -5));
		Transform ui = scoreGo.transform;
		Loader = Script<BGLoader>(Obj("BGLoader", area, Vector3.zero));
		// Loader exists before Score, and each is handed the other straight away.
		Score = Script<ScoreCounter>(scoreGo);
		Loader.ScoreScript = Score;
		Score.BGLoaderScript = Loader;
		Score.main_ui_cam = PlayCamera;

		// Water tank: floor, walls and front and back glass keep the rings in the play plane, and the pipes push them.
		GameObject floor = Obj("Floor", area, new Vector3(0, -4.5f, 0));
		// The floor top is at y = -4.2, just under the rings' base at -3.9 - 0.25 = -4.15.
		floor.AddComponent<BoxCollider>().size = new Vector3(12, 0.6f, 4);
		foreach (int side in new[] { -1, 1 })
		{
			Obj("Wall" + side, area, new Vector3(side * 4.2f, 0, 0)).AddComponent<BoxCollider>().size = new Vector3(0.4f, 12, 4);
			// The glass panes at z = ±0.4, each 0.2 thick, leave a 0.6 gap between their inner
			// faces for the 0.5 ring colliders. The walls' inner faces are at x = ±4.0.
			Obj("Glass" + side, area, new Vector3(0, 0, side * 0.4f)).AddComponent<BoxCollider>().size = new Vector3(12, 12, 0.2f);
		}
		Obj("Ceiling", area, new Vector3(0, 4.6f, 0)).AddComponent<BoxCollider>().size = new Vector3(12, 0.4f, 4);
		// The pipes answer touches on layer 11 (ScoreCounter.Update), not ProcessInput.
		foreach (string pipe in new[] { "butt$1", "butt$2" })
		{
			// butt$1 is at x = -3 and butt$2 at x = 3, both at z = -1.5, in front of the tank.
			GameObject pipeGo = Quad(pipe, area, new Vector3(pipe == "butt$1" ? -3 : 3, -4, -1.5f)).gameObject;
			pipeGo.AddComponent<BoxCollider>();
			pipeGo.layer = 11;
		}
		Score.PipeBubble = Many(2, i => Particles("PipeBubble" + i, area));

		// Pins: a trigger along the rod, tagged Pin1..Pin3, and a base the rings rest on.
		Loader.Pin = Many(3, i =>
		{
			// Pins stand at x = -1.5, 0 and 1.5, named and tagged Pin1 to Pin3.
			GameObject pin = Obj("Pin" + (i + 1), area, new Vector3(-1.5f + 1.5f * i, 0, 0));
			pin.tag = "Pin" + (i + 1);
			pin.AddComponent<MeshFilter>();
			pin.AddComponent<MeshRenderer>().material = Mat("Pin");
			BoxCollider rod = pin.AddComponent<BoxCollider>();
			rod.isTrigger = true;
			// The rod trigger spans local y 0 to -2.5. The base just under it spans -2.6 to -2.8.
			rod.center = new Vector3(0, -1.25f, 0);
			rod.size = new Vector3(0.3f, 2.5f, 1);
			Obj("Base", pin.transform, new Vector3(0, -2.7f, 0)).AddComponent<BoxCollider>().size = new Vector3(1f, 0.2f, 1);
			return pin.transform;
		});
		Loader.PinToLoad = Many(7, i => Mat("PinColor" + i));
		// Per-level tables with 200 entries, filled by the editor passes in Build.
		Loader.Pin1Color = new int[200];
		Loader.Pin2Color = new int[200];
		Loader.Pin3Color = new int[200];
		Loader.RingsInTheLevel = new int[200];
		Loader.position_p1 = new Vector3[200];
		Loader.position_p2 = new Vector3[200];
		Loader.p1 = Obj("p1", area, Vector3.zero);
		Loader.p2 = Obj("p2", area, Vector3.zero);
		// PinPlace has no parent, so it stays active while MainPlayArea is hidden.
		Loader.temp = Obj("PinPlace", null, Vector3.zero);

		// Rings rest on the floor in a row.
		Loader.Rings = Many(7, i => Ring("Ring" + i, area, new Vector3(-3 + i, -3.9f, 0)));
		// Seven inactive sets, each a copy of the seven-ring row at the same positions.
		Loader.ExtraRings = Many(7, c =>
		{
			GameObject set = Obj("ExtraRings" + c, area, Vector3.zero, false);
			for (int i = 0; i < 7; i++) Ring("Ring" + i, set.transform, new Vector3(-3 + i, -3.9f, 0));
			return set;
		});
		Loader.RingToLerp = Many(7, i => Obj("RingToLerp" + i, area, Vector3.zero, false));
		Loader.BlackRing = Ring("BlackRing", area, new Vector3(3.5f, -3.9f, 0));
		Loader.BlackRing.tag = "BlackRing";
		Loader.ExtraBlackRing = Ring("ExtraBlackRing", area, new Vector3(-3.5f, -3.9f, 0));
		// Both black rings carry the BlackRing tag. They start at x = 3.5 and x = -3.5, just
		// outside the row of rings.
		Loader.ExtraBlackRing.tag = "BlackRing";
		Loader.BlackLerp = Obj("BlackLerp", area, Vector3.zero, false);
		Loader.ExtraBlackRingLerp = Obj("ExtraBlackRingLerp", area, Vector3.zero, false);
		// The starting spots of the black rings, recorded here in local coordinates.
		Loader.BlackPos = Loader.BlackRing.transform.localPosition;
		Loader.ExtraBlackPos = Loader.ExtraBlackRing.transform.localPosition;
		// Score and Loader share the same seven ring transforms.
		Score.Rings = Many(7, i => Loader.Rings[i].transform);
		Score.RingsPos = new Vector3[7];
		// Eight backgrounds 10 units across, stacked at z = 5 behind the tank.
		Loader.BGToLoad = Many(8, i => Quad("BG" + i, area, new Vector3(0, 0, 5), 10).gameObject);
		Loader.Fishes = Many(5, i =>
		{
			Transform holder = Obj("FishHolder" + i, area, Vector3.zero).transform;
			return Quad("Fish" + i, holder, new Vector3(0, -2 + i, -0.74f), 0.5f).transform;
		});

		// Play-area texts and the power panel.
		Score.time_count = Text("time_count", ui, new Vector3(-19, 4, 0));
		// The ScoreCounter object sits at x = 16.5, so local x values near -16.5 land near world x
		// 0. For example, -14 lands at 2.5.
		Score.Score_counter = Text("Score_counter", ui, new Vector3(-14, 4, 0));
		Score.RingsInsideCounterTxt = Text("RingsInsideCounterTxt", ui, new Vector3(-18.5f, -6, 0));
		Score.pointstext = Many(3, i => Text("points" + i, ui, new Vector3(-17, -6, 0), "+100"));
		Score.CoinValueTxt = Text("CoinValueTxt", ui, new Vector3(-13, 4, -3), "0");
		Score.PlayArea = Obj("PlayArea", ui, Vector3.zero);
		Button("PauseBtn", Score.PlayArea.transform, new Vector3(-20, 4, -3));
		Score.PowerPanel = Obj("PowerPanel", Score.PlayArea.transform, new Vector3(-1.158443f, -0.3173423f, 0.1162109f)).transform;
		Button("PowerBtn", Score.PlayArea.transform, new Vector3(-20.5f, -4, -3));
		// The three power buttons sit at local x -19, -18 and -17, all named after their booster.
		Score.PowerPanelBtns = new[] { "BombBtn", "MagnetBtn", "ThunderBtn" }.Select((n, i) => Button(n, Score.PlayArea.transform, new Vector3(-19 + i, -4, -3)).transform).ToArray();
		// GetChild(0) is the "_AnimationChild" quad that Button creates first. PowerTxt is added
		// later as child 1, so the index does not shift.
		Score.AddedBoostersMat = Many(3, i => Score.PowerPanelBtns[i].GetChild(0).GetComponent<Renderer>().material);
		Score.PowerTxts = Many(3, i => Text("PowerTxt" + i, Score.PowerPanelBtns[i], new Vector3(0, 0.5f, 0)));
		// Popups at local y 10 or 20 sit above the play camera's view of -5..5 until a script
		// moves them.
		Score.HelpIndication = Obj("HelpIndication", ui, new Vector3(-16.5f, 10, -0.89f), false);
		Score.WaterShaderObj = Obj("WaterShaderObj", area, Vector3.zero, false);
		Score.DarkBg = Quad("DarkBg", ui, new Vector3(-16.5f, 0, 3), 12).gameObject;
		Score.LevelStartPopUp = Obj("LevelStartPopUp", ui, new Vector3(-16.5f, 10, -4)).transform;
		Score.DetailPopUp = Text("DetailPopUp", Score.LevelStartPopUp, Vector3.zero);
		Score.AvoidBlackPopUp = Text("AvoidBlackPopUp", Score.LevelStartPopUp, new Vector3(0, -1, 0));
		Score.AvoidFishPopUp = Text("AvoidFishPopUp", Score.LevelStartPopUp, new Vector3(0, -2, 0));
		Score.CongoTxts = Obj("CongoTxts", ui, new Vector3(-16.5f, 10, 0)).transform;

		// The level popup: stars, best score, play / retry / close, boosters and the friends strip.
		GameObject popUp = Obj("LevelPopUp", ui, new Vector3(-16.5f, 20, 2));
		Transform p = popUp.transform;
		Score.LevelPopUp = popUp;
		Score.LevelNoText = Text("LevelNoText", p, new Vector3(0, 3.5f, -1));
		Score.CurrentScoreTxt = Text("CurrentScoreTxt", p, new Vector3(0, 1, -1));
		Score.HighScoreTxt = Text("HighScoreTxt", p, new Vector3(0, 0.5f, -1));
		Score.StarShadowPopUp = Obj("StarShadowPopUp", p, new Vector3(0, 2, -1));
		Score.StarsForPopUp = Many(3, i => Quad("PopUpStar" + i, p, new Vector3(-1.2f + 1.2f * i, 2, -1.2f), 0.8f).gameObject);
		// This button is also named "PlayBtn", like the one on the main screen. "tap PlayBtn" hits
		// whichever active one a camera shows first.
		Score.PlayBtn_PopUp = Button("PlayBtn", p, new Vector3(0, -1.5f, -1));
		Button("CloseBtn", p, new Vector3(3, 3.5f, -1), 0.8f);
		Score.LevelFailedObjs = Obj("LevelFailedObjs", p, Vector3.zero, false);
		Button("RetryBtn", Score.LevelFailedObjs.transform, new Vector3(0, -1.5f, -1));
		Score.LevelCompletedObjs = Obj("LevelCompletedObjs", p, Vector3.zero, false);
		Score.FbBtnTrans = Button("FbBtn", p, new Vector3(1.51598f, -3.30167f, -3.71701f), 0.8f).transform;
		Score.SelfProPic = Quad("SelfProPic", p, new Vector3(-3, 3.5f, -1), 0.6f).gameObject;
		// PlayLogoutBtn is a plain object with no collider or ButtonX.
		Score.LogoutBtn = Obj("PlayLogoutBtn", p, new Vector3(-3, -3.5f, -1));
		Score.BoostersLevelScreen = Obj("BoostersLevelScreen", p, new Vector3(0, -3, -1));
		Transform boosters = Score.BoostersLevelScreen.transform;
		string[] kinds = { "Bomb", "Magnet", "Thunder" };
		// Booster choices sit at local x -2, 0 and 2 under BoostersLevelScreen.
		Score.BoosterGO = Many(3, i => Button(kinds[i] + "BtnSelection", boosters, new Vector3(-2 + 2 * i, 0, 0), 0.9f));
		Score.BoosterSelectionValues = Many(3, i => Text("BoosterSelectionValue" + i, Score.BoosterGO[i].transform, new Vector3(0, -0.6f, 0)));
		Score.PowerAddTxts = Many(3, i => Text("PowerAddTxt" + i, Score.BoosterGO[i].transform, new Vector3(0.4f, 0.4f, 0)));
		Score.AddBoosterMat = Many(3, i => Mat("Add" + kinds[i]));
		Score.PlayAreaMat = Many(3, i => Mat(kinds[i]));
		Score.PowersValue = new int[3];
		Score.RingInsidePin = new int[3];
		Score.AddBoosterPopUp = Obj("AddBoosterPopUp", ui, new Vector3(-16.5f, 10, -3)).transform;
		Score.BoosterValueTxt = Text("BoosterValueTxt", Score.AddBoosterPopUp, new Vector3(0, 3, 0));
		for (int i = 0; i < 3; i++) Button("Add" + kinds[i] + "Btn", Score.AddBoosterPopUp, new Vector3(-2 + 2 * i, -3.5f, 0), 0.8f);
		Button("CloseBtnAddBooster", Score.AddBoosterPopUp, new Vector3(4, -3.5f, 0), 0.6f);

		GameObject top = Obj("TopTen", p, new Vector3(-4, -4.5f, -1));
		TopTen = Script<DemoLeaderBoard>(top);
		Strip = Script<ScrollView>(Obj("FriendsStrip", p, new Vector3(0, -4.5f, -1)));
		Strip.camera = PlayCamera;
		Strip.curve = new PRIDALINAnimationCurve();
		Strip.isHorizontal = true;
		// A strip page 1 unit wide, with pages 1.1 apart.
		Strip.screenWidth = Strip.screenHeight = 1;
		Strip.distBetweenScreen = 1.1f;
		// Both swipe limits equal the starting position.
		Strip.leftTerminationPointDuringSwipe = Strip.rightTerminationPointDuringSwipe = Strip.transform.localPosition;
		Strip.forground = Quad("StripForeground", p, new Vector3(0, -4.5f, -0.5f), 1).transform;
		Strip.forground.localScale = new Vector3(9, 1, 1);
		// The ten pages are children of TopTen, not of the strip object.
		Strip.scrollScreen = Many(10, i => Obj("Friend" + i, top.transform, Vector3.zero));
		TopTen.ProfilePhotoRender = Many(10, i => Quad("Photo", Strip.scrollScreen[i].transform, Vector3.zero, 0.8f));
		TopTen.NameTextMesh = Many(10, i => Text("Name", Strip.scrollScreen[i].transform, new Vector3(0, -0.4f, 0)));
		// Each page gets a photo, a name below it and a score above it, so ten rows of entries.
		TopTen.ScoreTextMesh = Many(10, i => Text("Score", Strip.scrollScreen[i].transform, new Vector3(0, 0.4f, 0)));

		// The pause menu.
		Score.PauseMenu = Obj("PauseMenu", ui, new Vector3(-16.5f, 20, -2.5f), false);
		// The pause background is a child of the play UI, not of PauseMenu, so hiding the menu
		// leaves it in place at y = 20.
		Score.PauseScreenBg = Quad("PauseScreenBg", ui, new Vector3(-16.5f, 20, -1), 8).transform;
		Button("CloseBtnPauseScreen", Score.PauseMenu.transform, new Vector3(0, 1, -1));
		Button("EndGameBtn", Score.PauseMenu.transform, new Vector3(0, -1, -1));
		Button("ReplayBtn", Score.PauseMenu.transform, new Vector3(-2, -1, -1));
		Button("WhatIsToBeDone", Score.PauseMenu.transform, new Vector3(2, -1, -1));
		Score.animCurve = new PRIDALINAnimationCurve();
		Score.animSimple = new PRIDALINAnimationCurve();
		Score.animCurveStars = new PRIDALINAnimationCurve();
	}

	GameObject Ring(string name, Transform parent, Vector3 localPos)
	{
		GameObject ring = Obj(name, parent, localPos);
		ring.AddComponent<MeshFilter>();
		ring.AddComponent<MeshRenderer>().material = Mat("Ring");
		// Rings are 0.5 cubes with a mass of 0.4, and each carries AquaPhysics.
		ring.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		Rigidbody body = ring.AddComponent<Rigidbody>();
		body.mass = 0.4f;
		AquaPhysics aqua = Script<AquaPhysics>(ring);
		// Score must already be set when a ring is made. BuildPlayArea assigns it before its first
		// Ring call.
		aqua.ScoreScript = Score;
		return ring;
	}

	void BuildShop()
	{
		// The shop root and its camera both start inactive.
		GameObject shopScreen = Obj("ShopScreen", null, new Vector3(0, 0, 0), false);
		Main.ShopScreen = shopScreen;
		ShopCamera = MakeCamera("ShopCamera", null, new Vector3(0, 0, -10), false);
		// Clearing the tag keeps MainCamera on the UI and play cameras only.
		ShopCamera.tag = "Untagged";
		Shop = Script<ScrollViewInApp>(Obj("ScrollViewInApp", shopScreen.transform, new Vector3(0, 0, -5)));
		Shop.camera = ShopCamera;
		Shop.curve = new PRIDALINAnimationCurve();
		Shop.isVertical = true;
		Shop.screenWidth = 8;
		Shop.screenHeight = 0.8f;
		Shop.distBetweenScreen = 0.9f;
		Shop.y_dist_from_origin = 3.5f;
		Shop.rectTrans = Quad("ShopRect", shopScreen.transform, new Vector3(0, 0, 1), 1).transform;
		// The scroll rectangle is scaled to 8 × 9 units.
		Shop.rectTrans.localScale = new Vector3(8, 9, 1);
		Shop.CoinValueTxt = Text("ShopCoinValueTxt", shopScreen.transform, new Vector3(0, 4.5f, -6), "0");
		Shop.scrollScreen = Many(10, i =>
		{
			GameObject panel = Obj("Panel" + i, shopScreen.transform, Vector3.zero);
			Quad("PanelBg", panel.transform, new Vector3(0, 0, 0.1f));
			return panel;
		});
		// Butt$1 to Butt$9 go into panels 0 to 8. For i = 1 the button lands in panel 0, which
		// leaves panel 9 for RemoveAd.
		for (int i = 1; i <= 9; i++)
		{
			GameObject buy = Button("Butt$" + i, Shop.scrollScreen[i - 1].transform, new Vector3(0.3f, 0, -0.1f), 0.5f);
			buy.GetComponent<ButtonX>().CallFunctionByIndex = true;
		}
		Shop.RemoveAdBtn = Button("RemoveAd", Shop.scrollScreen[9].transform, new Vector3(0.3f, 0, -0.1f), 0.5f).transform;
		Shop.Adprice = Text("Adprice", Shop.RemoveAdBtn, new Vector3(0, -0.5f, 0), "price").gameObject;
		// The price and purchased texts share one spot under RemoveAd.
		Shop.Adpurchased = Text("Adpurchased", Shop.RemoveAdBtn, new Vector3(0, -0.5f, 0), "purchased").gameObject;
		// Nine coins, one for each of panels 0 to 8.
		Shop.Coins = Many(9, i => Quad("Coin", Shop.scrollScreen[i].transform, new Vector3(-0.35f, 0, -0.1f), 0.3f).transform);
		Button("CloseShop", shopScreen.transform, new Vector3(3.5f, 4.5f, -6), 0.6f);
	}

	void BuildExitDialog()
	{
		// The dialog sits far out at x = 300, so only its own camera at the same x shows it.
		GameObject dialog = Obj("PRIDALINAdsScreen", null, new Vector3(300, 0, 0));
		ExitDialog = Script<PRIDALINAdsScreen>(dialog);
		AdsCamera = MakeCamera("__PRIDALIN_AdScreenCamera", dialog.transform, new Vector3(300, 0, -10));
		AdsCamera.tag = "Untagged";
		Text("TitleMessage", Quad("1_TitleQuad", dialog.transform, new Vector3(0, 2, 1.282602f)).transform, new Vector3(0, 0, -0.1f), "Quit the game?");
		Quad("2_AdsQuad", dialog.transform, new Vector3(0, 0, 1.282602f));
		Transform okCancel = Obj("3_OkCancelQuad", dialog.transform, new Vector3(0, -2, 1.282602f)).transform;
		GameObject ok = Quad("Ok", okCancel, new Vector3(-1, 0, -0.1f)).gameObject;
		// Ok and Cancel get colliders but no ButtonX. Clicks reach them through the buttons table
		// below.
		ok.AddComponent<BoxCollider>();
		GameObject cancel = Quad("Cancel", okCancel, new Vector3(1, 0, -0.1f)).gameObject;
		cancel.AddComponent<BoxCollider>();
		// Each entry names the method to call on ExitDialog as a string, so renaming a method
		// breaks the link without a compile error.
		ExitDialog.buttons = new[]
		{
			new Buttons { BtnObj = ok, Delegate = ExitDialog, MethodToCall = "Action_Ok" },
			new Buttons { BtnObj = cancel, Delegate = ExitDialog, MethodToCall = "Action_Cancel" },
		};
	}
}
