using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;
using Account = PRIDALINMultiplayerSocialManager.Account;

// Every public call of the social manager against the game-server and sign-in stand-ins.
public class SocialTests : IDisposable
{
	readonly SoapServer server = new SoapServer();
	PRIDALINMultiplayerSocialManager m;
	readonly string dir;

	public SocialTests()
	{
		dir = Fresh.Engine();
		FB.Host.Reset();
		server.Start();
		// The URL is static, so a test that points it elsewhere has to restore it before calling
		// the server again.
		PRIDALINMultiplayerSocialManager.WebServiceURL = server.ServiceUrl;
		// Single-player mode is the default here; the device-token tests switch multiplayer on
		// themselves.
		PRIDALINMultiplayerSocialManager.isMultiplayerGame = false;
		m = PRIDALINMultiplayerSocialManager.Instance;
		EngineDriver.Frame();
	}

	public void Dispose()
	{
		server.Stop();
		FB.Host.Reset();
	}

	// Runs frames (WWW coroutines resume once the background request is done) until cond holds.
	static void Until(Func<bool> cond)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// The condition is checked once more after the loop, so running out of time fails with
		// "timed out" rather than returning quietly.
		while (!cond() && watch.ElapsedMilliseconds < 10000)
		{
			EngineDriver.Frame();
			Thread.Sleep(1);
		}
		Assert.True(cond(), "timed out");
	}

	// Lets every request in flight finish (a few frames of real time).
	static void Settle()
	{
		Stopwatch watch = Stopwatch.StartNew();
		// This has no condition: it waits out a fixed 300 ms for requests whose effects no
		// callback reports.
		while (watch.ElapsedMilliseconds < 300) { EngineDriver.Frame(); Thread.Sleep(1); }
	}

	void Register(string user, string password = "pw")
	{
		bool? ok = null;
		m.UserRegistration(user, char.ToUpper(user[0]) + user.Substring(1) + " Doe", user + "@mail.test", password, (msg, s) => ok = s);
		Until(() => ok != null);
		Assert.True(ok.Value);
	}

	void Login(string user, string password = "pw")
	{
		bool? ok = null;
		// Both listeners are replaced on each call, so results from an earlier login cannot end
		// this wait.
		m.onLoginSuccessfully = () => ok = true;
		m.onLoginFailed = e => ok = false;
		m.Login(Account.Eltetix, user, password);
		Until(() => ok != null);
		Assert.True(ok.Value);
		// Success comes before the profile loads, so the helper also waits until FullName is
		// filled.
		Until(() => m.Self.FullName != null);
	}

	void Logout()
	{
		bool? ok = null;
		m.Logout(s => ok = s);
		Until(() => ok != null);
	}

	void FbLogin(string id)
	{
		FB.Host.LoginUser = id;
		bool ok = false;
		m.onLoginSuccessfully = () => ok = true;
		m.Login(Account.Facebook);
		Assert.True(ok);
	}

	string PhotoFile(Color c)
	{
		// Writes a 4×4 single-colour PNG into the test directory and returns its file URI, which
		// FB.Host can serve as a profile photo.
		Texture2D t = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) t.SetPixel(x, y, c);
		string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".png");
		File.WriteAllBytes(path, t.EncodeToPNG());
		return new Uri(path).AbsoluteUri;
	}

	[Fact]
	public void InitFetchesServerDetails()
	{
		bool done = false;
		// The server's addresses are read back into the two static fields, and the game index is
		// kept.
		m.Init(7, "game", () => done = true, PRIDALINMultiplayerSocialManager.InvitationType.JustInvite);
		Until(() => done);
		Assert.Equal(7, m.GameIndexID);
		Assert.Equal("127.0.0.1", PRIDALINMultiplayerSocialManager.MasterServerAddress);
		Assert.Equal("127.0.0.1", PRIDALINMultiplayerSocialManager.FacilitatorAddress);
	}

	[Fact]
	public void RegistrationNewThenTaken()
	{
		Register("ann");
		string msg = null; bool? ok = null;
		// The same user name with a new email is refused.
		m.UserRegistration("ann", "Other", "x@mail.test", "pw", (t, s) => { msg = t; ok = s; });
		Until(() => ok != null);
		Assert.False(ok.Value);
		Assert.Equal("Username or email already in use.", msg);
	}

	[Fact]
	public void PasswordLoginRightAndWrongPassword()
	{
		Register("ann");
		string error = null;
		m.onLoginFailed = e => error = e;
		m.onLoginSuccessfully = () => { };
		// A wrong password reports the error and leaves the manager logged out.
		m.Login(Account.Eltetix, "ann", "bad");
		Until(() => error != null);
		Assert.Equal("Invalid username or password", error);
		Assert.False(m.isLoggedIn);

		Login("ann");
		Assert.True(m.isLoggedIn);
		Assert.Equal("ann", m.UserID);
		Assert.Equal("Ann Doe", m.Self.FullName);
		Assert.Equal("ann@mail.test", m.Self.Email);
		// Invitations go through the sign-in service only.
		bool? invited = null;
		// For a password account the invite answers false within the call.
		m.InviteFriends("Play", "Join me", s => invited = s);
		Assert.False(invited);
	}

	[Fact]
	public void DeviceTokenSentOnLoginAndDeletedOnMultiplayerLogout()
	{
		Register("ann");
		// SendMessage stands for the platform's token callback, which saves the token in
		// PlayerPrefs.
		m.SendMessage("OnAndroidDeviceTokenRegistered", "tok-1");
		Assert.Equal("tok-1", PlayerPrefs.GetString("DeviceToken"));
		PRIDALINMultiplayerSocialManager.isMultiplayerGame = true;
		Login("ann");
		Until(() => m.Self.DeviceToken == "tok-1");
		SoapServer.DeviceToken token = Assert.Single(server.DeviceTokens);
		Assert.Equal("ann", token.UserName);
		Assert.Equal("2", token.Platform);

		// The app restarts without a logout: another user on this device adds a token of their own.
		EngineDriver.Reset(dir);
		m = PRIDALINMultiplayerSocialManager.Instance;
		m.SendMessage("OnAndroidDeviceTokenRegistered", "tok-1");
		Register("bob");
		Login("bob");
		Until(() => m.Self.DeviceToken == "tok-1");
		Assert.Equal(new[] { "ann", "bob" }, server.DeviceTokens.Select(t => t.UserName));

		Logout();
		Assert.False(m.isLoggedIn);
		// Bob's logout deletes only his own token row and removes LastTokenSentData from
		// PlayerPrefs.
		Assert.Equal("ann", Assert.Single(server.DeviceTokens).UserName);
		Assert.False(PlayerPrefs.HasKey("LastTokenSentData"));
	}

	[Fact]
	public void MultiplayerLogoutAnswersWhatHappened()
	{
		PRIDALINMultiplayerSocialManager.isMultiplayerGame = true;
		Register("ann");
		m.SendMessage("OnAndroidDeviceTokenRegistered", "tok-1");
		Login("ann");
		Until(() => m.Self.DeviceToken == "tok-1");
		Logout();
		// The server was down at the next login, so its device token was never sent: logging out still logs out.
		FB.Host.AddUser("fb1", "Fay Bee", null);
		string up = PRIDALINMultiplayerSocialManager.WebServiceURL;
		// Port 1 does not answer, so this Facebook login never sends the token. The real URL is
		// restored before Logout, which still answers true.
		PRIDALINMultiplayerSocialManager.WebServiceURL = "http://127.0.0.1:1/Multiplayer.asmx";
		FbLogin("fb1");
		Settle();
		PRIDALINMultiplayerSocialManager.WebServiceURL = up;
		bool? ok = null;
		m.Logout(s => ok = s);
		Until(() => ok != null);
		Assert.True(ok.Value);
		Assert.False(m.isLoggedIn);

		// The device token was renewed since login, and the server holds none such to delete.
		Login("ann");
		Until(() => m.Self.DeviceToken == "tok-1");
		// The token is renewed to tok-2 while the server holds tok-1, so the delete finds nothing:
		// logout answers false and the session stays.
		m.SendMessage("OnAndroidDeviceTokenRegistered", "tok-2");
		ok = null;
		m.Logout(s => ok = s);
		Until(() => ok != null);
		Assert.False(ok.Value);
		Assert.True(m.isLoggedIn);
	}

	[Fact]
	public void SinglePlayerLogoutClearsSession()
	{
		Register("ann");
		Login("ann");
		bool? ok = null;
		m.Logout(s => ok = s);
		// Single-player logout answers within the call, so there is no wait.
		Assert.True(ok);
		Assert.False(m.isLoggedIn);
		Assert.Null(m.Self);
		Assert.Equal("", m.UserID);
	}

	[Fact]
	public void PasswordResetRequestAndChange()
	{
		Register("ann");
		bool? sent = null;
		m.SendPasswordResetRequest("ann@mail.test", s => sent = s);
		Until(() => sent != null);
		Assert.True(sent.Value);

		string msg = null; bool? ok = null;
		// An unknown token, "000", is refused.
		m.ChangePassword("ann@mail.test", "new", "000", (t, s) => { msg = t; ok = s; });
		Until(() => ok != null);
		Assert.Equal("Invalid token.", msg);

		ok = null;
		// The server's actual recovery token makes the change succeed, and the new password then
		// logs in.
		m.ChangePassword("ann@mail.test", "new", server.RecoveryToken("ann@mail.test"), (t, s) => { msg = t; ok = s; });
		Until(() => ok != null);
		Assert.True(ok.Value, msg);
		Login("ann", "new");
	}

	[Fact]
	public void ChangePasswordWhenLoggedIn()
	{
		Register("ann");
		Login("ann");
		bool? ok = null;
		// A wrong current password is refused.
		m.ChangePassword("bad", "new", s => ok = s);
		Until(() => ok != null);
		Assert.False(ok.Value);
		ok = null;
		m.ChangePassword("pw", "new", s => ok = s);
		Until(() => ok != null);
		Assert.True(ok.Value);
		Logout();
		Login("ann", "new");
	}

	[Fact]
	public void SearchAddAndRemoveFriends()
	{
		Register("bob");
		Register("ann");
		Login("ann");

		PRIDALINUserEnvelope[] found = null;
		m.SearchUsers("bo", list => found = list);
		Until(() => found != null);
		Assert.Equal("Bob Doe", Assert.Single(found).FullName);

		bool? ok = null;
		m.AddFriend("bob", s => ok = s);
		Until(() => ok != null);
		Assert.True(ok.Value);
		// isFriendLocalCheckOnly answers from the local friend list.
		Assert.True(m.isFriendLocalCheckOnly("bob"));

		found = null;
		m.SearchUsers("bo", list => found = list);
		Until(() => found != null);
		// The second search for "bo" finds nothing, because Bob is now a friend.
		Assert.Empty(found);

		ok = null;
		m.RemoveFriend("bob", s => ok = s);
		Until(() => ok != null);
		Assert.True(ok.Value);
		Assert.Empty(m.listOfFriends);
	}

	[Fact]
	public void UploadedPhotoIsServedBackToSelf()
	{
		Register("ann");
		Login("ann");
		// The uploaded photo is 30×20 and red.
		Texture2D photo = new Texture2D(30, 20, TextureFormat.ARGB32, false);
		for (int x = 0; x < 30; x++) for (int y = 0; y < 20; y++) photo.SetPixel(x, y, new Color(1, 0, 0, 1));
		bool? ok = null;
		m.UploadPhoto(photo, (t, s) => ok = s);
		Until(() => ok != null);
		Assert.True(ok.Value);
		Until(() => m.Self.profilePictureLoaded);
		Assert.Equal(100, m.Self.ProfilePicture.width);
		// The picture served back is 100 wide; pixel 50·100 + 50 is row 50, column 50, near the
		// middle, and it is still red.
		Assert.Equal(new Color(1, 0, 0, 1), (Color)m.Self.ProfilePicture.GetPixels32()[50 * 100 + 50]);
	}

	[Fact]
	public void UploadLoadAndRefreshScores()
	{
		Register("bob");
		Login("bob");
		bool? ok = null;
		m.UploadScore("{\"s\":[5,1]}", s => ok = s);
		Until(() => ok != null);
		Assert.True(ok.Value);
		Logout();

		Register("ann");
		Login("ann");
		ok = null;
		m.UploadScore("{\"s\":[9,1]}", s => ok = s);
		Until(() => ok != null);
		string score = null;
		m.LoadScores((t, s) => score = s ? t : "none");
		Until(() => score != null);
		// The score comes back as {s:[9,1]}, without the quotes around s that were uploaded.
		Assert.Equal("{s:[9,1]}", score);

		ok = null;
		m.AddFriend("bob", s => ok = s);
		Until(() => ok != null);
		// Both scores are cleared first, so the wait below can tell when the refresh has filled
		// them again.
		m.Self.Score = null;
		m.listOfFriends[0].Score = null;
		m.RefreshMyAndFriendsScores();
		Until(() => m.Self.Score != null && m.listOfFriends[0].Score != null);
		Assert.Equal("{s:[9,1]}", m.Self.Score);
		Assert.Equal("{s:[5,1]}", m.listOfFriends[0].Score);
	}

	[Fact]
	public void PasswordAccountLoadsFriendsData()
	{
		Register("bob");
		Register("ann");
		Login("ann");
		bool? ok = null;
		m.AddFriend("bob", s => ok = s);
		Until(() => ok != null);
		// The list is emptied so that LoadFriendsData has to refill it from the server.
		m.listOfFriends.Clear();

		ok = null;
		m.onLoadedFriendsData = s => ok = s;
		m.LoadFriendsData();
		Until(() => ok != null);
		Assert.True(ok.Value);
		Assert.Equal("bob", Assert.Single(m.listOfFriends).UserName);
		Until(() => m.listOfFriends[0].FullName == "Bob Doe");

		// Loaded again with no listener.
		m.listOfFriends.Clear();
		// With no listener set, loading still fills the list, and the log must show no
		// NullReferenceException.
		m.onLoadedFriendsData = null;
		List<string> log = new List<string>();
		Action<string> add = log.Add;
		EngineDriver.Logged += add;
		try
		{
			m.LoadFriendsData();
			Until(() => m.listOfFriends.Count == 1);
			Settle();
		}
		finally { EngineDriver.Logged -= add; }
		Assert.DoesNotContain(log, l => l.Contains("NullReferenceException"));
	}

	[Fact]
	public void GroupsCreateAddListAndLeave()
	{
		Register("bob"); Register("cy"); Register("ann");
		Login("ann");
		string msg = null;
		m.CreateGroup("Crew", (t, s) => msg = t);
		Until(() => msg != null);
		Assert.Equal("Group created", msg);
		PRIDALINGroupEnvelop crew = Groups();
		Assert.True(crew.isMainUserAdmin);
		// The creator starts as the only member.
		Until(() => crew.Members.Length == 1);
		foreach (string friend in new[] { "bob", "cy" })
		{
			bool? added = null;
			m.AddMemberToGroup(crew, new PRIDALINUserEnvelope(friend), s => added = s);
			Until(() => added != null);
			Assert.True(added.Value);
		}
		Logout();

		Login("bob");
		crew = Groups();
		Assert.False(crew.isMainUserAdmin);
		// Bob sees three members, and he is not the admin.
		Until(() => crew.Members.Length == 3);
		Assert.True(Leave(crew));
		Logout();

		// The admin leaving hands the group to the one member left.
		Login("ann");
		crew = Groups();
		Until(() => crew.Members.Length == 2);
		Assert.True(Leave(crew));
		Logout();

		Login("cy");
		crew = Groups();
		Assert.True(crew.isMainUserAdmin);
		// Cy is left as the only member and is now the admin.
		Until(() => crew.Members.Length == 1 && crew.Members[0].UserName == "cy");
	}

	[Fact]
	public void RefusedGroupCallsAnswerFailure()
	{
		Register("ann");
		Login("ann");
		string msg = null;
		m.CreateGroup("Crew", (t, s) => msg = t);
		Until(() => msg != null);
		PRIDALINGroupEnvelop crew = Groups();
		Until(() => crew.Members.Length == 1);
		Assert.True(Leave(crew));
		// The group went with its last member.
		Assert.False(Leave(crew));
		bool? added = null;
		// Adding someone to the group that no longer exists answers false.
		m.AddMemberToGroup(crew, new PRIDALINUserEnvelope("bob"), s => added = s);
		Until(() => added != null);
		Assert.False(added.Value);
	}

	/// <summary>
	/// Fetches the user's groups and asserts there is exactly one, which it returns.
	/// </summary>
	PRIDALINGroupEnvelop Groups()
	{
		bool? ok = null;
		m.GetAllGroupsIBelong(s => ok = s);
		Until(() => ok != null);
		Assert.True(ok.Value);
		return Assert.Single(m.ListOfGroups);
	}

	/// <summary>
	/// Leaves the group and returns the server's answer.
	/// </summary>
	bool Leave(PRIDALINGroupEnvelop group)
	{
		bool? left = null;
		m.LeaveGroup(group, s => left = s);
		Until(() => left != null);
		return left.Value;
	}

	[Fact]
	public void InviteNotificationNamesSenderAndKind()
	{
		bool done = false;
		// With the Challenge type, the message reads "<Name> challenged you.", and GameID carries
		// the index given to Init.
		m.Init(3, "game", () => done = true, PRIDALINMultiplayerSocialManager.InvitationType.Challenge);
		Until(() => done);
		Register("ann");
		Login("ann");
		m.SendInviteNotification(new[] { "bob", "cy" });
		Until(() => server.PlayRequests.Count == 1);
		// The recipients are sent as a single comma-joined string.
		Assert.Equal("bob,cy", server.PlayRequests[0].To);
		Assert.Equal("Ann challenged you.", server.PlayRequests[0].Message);
		Assert.Equal("ann", server.PlayRequests[0].SenderUserName);
		Assert.Equal("3", server.PlayRequests[0].GameID);
	}

	[Fact]
	public void FacebookLoginLoadsProfileAndRegisters()
	{
		FB.Host.AddUser("fb1", "Fay Bee", PhotoFile(new Color(0, 1, 0, 1)));
		FbLogin("fb1");
		Assert.True(m.isLoggedIn);
		Assert.Equal(Account.Facebook, m.Self.accountType);
		Until(() => m.Self.profilePictureLoaded);
		Assert.Equal("Fay Bee", m.Self.FullName);
		// Registration on the game server happens after the sign-in and ends with
		// AlreadyRegistered plus the user id set to 1.
		Until(() => PlayerPrefs.GetInt("AlreadyRegisteredfb1") == 1);

		// The registered account is found by the game server's search.
		Logout();
		Register("ann");
		Login("ann");
		PRIDALINUserEnvelope[] found = null;
		m.SearchUsers("fay", list => found = list);
		Until(() => found != null);
		Assert.Equal("fb1", Assert.Single(found).UserName);
	}

	[Fact]
	public void FacebookLoginCancelAndError()
	{
		FB.Host.AddUser("fb1", "Fay Bee", null);
		FB.Host.LoginUser = "fb1";
		bool cancelled = false; string error = null;
		m.onFBLoginCancelled = () => cancelled = true;
		m.onLoginFailed = e => error = e;
		m.onLoginSuccessfully = () => { };
		FB.Host.LoginOutcome = FB.Host.Outcome.Cancel;
		// A cancel reaches onFBLoginCancelled within the call; an error reaches onLoginFailed as
		// "Login failed".
		m.Login(Account.Facebook);
		Assert.True(cancelled);
		FB.Host.LoginOutcome = FB.Host.Outcome.Error;
		m.Login(Account.Facebook);
		Assert.Equal("Login failed", error);
		Assert.False(m.isLoggedIn);
	}

	[Fact]
	public void FacebookLoadFriendsData()
	{
		FB.Host.AddUser("fb1", "Fay Bee", null);
		FB.Host.AddUser("fb2", "Gus Lee", PhotoFile(new Color(0, 0, 1, 1)));
		FbLogin("fb1");
		bool? ok = null;
		m.onLoadedFriendsData = s => ok = s;
		// With no friends yet the answer has no paging section.
		m.LoadFriendsData();
		Until(() => ok != null);
		Assert.True(ok.Value);
		Assert.Empty(m.listOfFriends);

		// Once fb2 is a friend, the friend's name and blue photo load.
		FB.Host.SetFriends("fb1", "fb2");
		ok = null;
		m.LoadFriendsData();
		Until(() => ok != null);
		Assert.True(ok.Value);
		PRIDALINUserEnvelope friend = Assert.Single(m.listOfFriends);
		Until(() => friend.profilePictureLoaded);
		Assert.Equal("Gus Lee", friend.FullName);
		Assert.Equal(new Color(0, 0, 1, 1), (Color)friend.ProfilePicture.GetPixels32()[0]);
	}

	[Fact]
	public void CancelledSignInWithoutCancelListener()
	{
		// A sign-in cancelled with no cancel listener.
		FB.Host.AddUser("fb1", "Fay Bee", null);
		FB.Host.LoginUser = "fb1";
		FB.Host.LoginOutcome = FB.Host.Outcome.Cancel;
		// This passes if the cancelled sign-in throws nothing and leaves the manager logged out.
		m.Login(Account.Facebook);
		Assert.False(m.isLoggedIn);
	}

	[Fact]
	public void InviteBragAndBragStory()
	{
		FB.Host.AddUser("fb1", "Fay Bee", null);
		FB.Host.AddUser("fb2", "Gus Lee", null);
		FB.Host.SetFriends("fb1", "fb2");
		FbLogin("fb1");

		bool? invited = null;
		m.InviteFriends("Play", "Join me", s => invited = s);
		Assert.True(invited);
		m.BragOnFacebook("I scored 900", "the game");
		m.PostBragStory(new PRIDALINUserEnvelope("fb2"), "brag");

		// The three posts come in call order: the invite, the brag and the brag story.
		Assert.Equal(3, FB.Host.Posts.Count);
		Assert.Contains("\"to\":[\"fb2\"]", FB.Host.Posts[0]);
		Assert.Contains("\"caption\":\"I scored 900\"", FB.Host.Posts[1]);
		Assert.Contains("\"action\":\"brag\"", FB.Host.Posts[2]);
		Assert.Contains("\"profile\":\"fb2\"", FB.Host.Posts[2]);

		FB.Host.DialogOutcome = FB.Host.Outcome.Error;
		invited = null;
		m.InviteFriends("Play", "Join me", s => invited = s);
		Assert.False(invited);
	}

	[Fact]
	public void UploadResetScoreDeletesFacebookScore()
	{
		FB.Host.AddUser("fb1", "Fay Bee", null);
		FB.Host.Scores["fb1"] = 900;
		FbLogin("fb1");
		// Reachability is set to a network so that uploadResetScore sends its reset, which removes
		// fb1's Facebook score.
		EngineDriver.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		StarSystem stars = new GameObject("StarSystem").AddComponent<StarSystem>();
		stars.AllData = new DemoFinalStars { MainClass = new DemoAllStarConditions[200] };
		stars.uploadResetScore();
		Assert.False(FB.Host.Scores.ContainsKey("fb1"));
	}

	[Fact]
	public void CallsThatNeedALoginRefuseWithout()
	{
		// found starts as an empty array, so Assert.Null shows that the search callback set it to
		// null.
		bool? score = null, friend = null, invite = null; string photo = null; PRIDALINUserEnvelope[] found = new PRIDALINUserEnvelope[0];
		m.UploadScore("x", s => score = s);
		m.AddFriend("bob", s => friend = s);
		m.InviteFriends("t", "m", s => invite = s);
		m.UploadPhoto(new Texture2D(2, 2), (t, s) => photo = t);
		m.SearchUsers("b", l => found = l);
		// Every refusal arrives within the call, with no frames pumped.
		Assert.False(score); Assert.False(friend); Assert.False(invite);
		Assert.Equal("Not Logged in", photo);
		Assert.Null(found);

		// Only password accounts upload photos.
		FB.Host.AddUser("fb1", "Fay Bee", null);
		FbLogin("fb1");
		m.UploadPhoto(new Texture2D(2, 2), (t, s) => photo = t);
		Assert.Equal("Photo Upload is only Available for ElteTix Account", photo);
	}

	[Fact]
	public void ServerDownAnswersEveryCallWithFailure()
	{
		Register("ann");
		Login("ann");
		// The server is stopped after the login, so each later call fails, yet isLoggedIn stays
		// true.
		server.Stop();
		bool? score = null, friend = null, groups = null, reset = null;
		string loaded = null, created = null, registered = null;
		m.UploadScore("x", s => score = s);
		m.LoadScores((t, s) => loaded = s ? t : "failed");
		m.AddFriend("bob", s => friend = s);
		m.CreateGroup("Crew", (t, s) => created = t);
		m.GetAllGroupsIBelong(s => groups = s);
		m.SendPasswordResetRequest("ann@mail.test", s => reset = s);
		m.UserRegistration("bob", "Bob", "b@mail.test", "pw", (t, s) => registered = s ? "ok" : "failed");
		Until(() => score != null && loaded != null && friend != null && created != null && groups != null && reset != null && registered != null);
		Assert.False(score); Assert.False(friend); Assert.False(groups); Assert.False(reset);
		Assert.Equal("failed", loaded);
		Assert.Equal("Could not connect to Server", created);
		Assert.Equal("failed", registered);
		Assert.True(m.isLoggedIn);
	}

	[Fact]
	public void InitRetriesUntilTheServerAnswers()
	{
		string up = PRIDALINMultiplayerSocialManager.WebServiceURL;
		// Port 1 never answers: after 4 s plus Settle, Init has not finished, and once the URL is
		// restored a retry finishes it.
		PRIDALINMultiplayerSocialManager.WebServiceURL = "http://127.0.0.1:1/Multiplayer.asmx";
		bool done = false;
		m.Init(7, "game", () => done = true, PRIDALINMultiplayerSocialManager.InvitationType.JustInvite);
		EngineDriver.Step(4f);
		Settle();
		Assert.False(done);
		PRIDALINMultiplayerSocialManager.WebServiceURL = up;
		Until(() => done);
	}

	[Fact]
	public void WrongResultsAreFailures()
	{
		Register("ann");
		Login("ann");
		// A server that answers something that is no SOAP result.
		string page = Path.Combine(dir, "page.html");
		File.WriteAllText(page, "<html><body>maintenance</body></html>");
		// A file URI to an HTML page gives replies that are not SOAP: results fail, CreateGroup
		// reports "Invalid response from server", and login is refused.
		PRIDALINMultiplayerSocialManager.WebServiceURL = new Uri(page).AbsoluteUri;
		bool? score = null, friend = null, changed = null;
		string loaded = null, created = null, login = null;
		m.UploadScore("x", s => score = s);
		m.LoadScores((t, s) => loaded = s ? t : "failed");
		m.AddFriend("bob", s => friend = s);
		m.CreateGroup("Crew", (t, s) => created = t);
		m.ChangePassword("pw", "new", s => changed = s);
		Until(() => score != null && loaded != null && friend != null && created != null && changed != null);
		Assert.False(score); Assert.False(friend); Assert.False(changed);
		Assert.Equal("failed", loaded);
		Assert.Equal("Invalid response from server", created);
		Logout();
		m.onLoginFailed = e => login = e;
		m.Login(Account.Eltetix, "ann", "pw");
		Until(() => login != null);
		Assert.Equal("Invalid username or password", login);

		// The real server refusing: an unknown friend, an empty score.
		PRIDALINMultiplayerSocialManager.WebServiceURL = server.ServiceUrl;
		Login("ann");
		friend = null; loaded = null;
		// On the real server, an unknown user cannot be added as a friend, and Ann has no uploaded
		// score to load, because her upload went to the page.
		m.AddFriend("nobody", s => friend = s);
		m.LoadScores((t, s) => loaded = s ? t : "failed");
		Until(() => friend != null && loaded != null);
		Assert.False(friend);
		Assert.Equal("failed", loaded);
	}
}
