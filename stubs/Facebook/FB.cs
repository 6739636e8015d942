// Stand-in for the Facebook Unity SDK (sign-in service); not the real SDK.
// Users, friends and dialog outcomes live in memory and are set by the host through FB.Host; the
// signed-in user is kept in the engine's data folder until Logout, as the SDK keeps its session.
// Every callback is delivered synchronously, inside the call that asks for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public class FBResult
{
	internal FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	static string currentUser;
	static string SessionFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "signed-in-user"); } }

	public static bool IsLoggedIn { get { return currentUser != null; } }
	public static string UserId { get { return currentUser ?? ""; } }
	public static string AppId { get { return Host.AppId; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		currentUser = File.Exists(SessionFile) ? File.ReadAllText(SessionFile) : null;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		FBResult result;
		if (Host.LoginOutcome == Host.Outcome.Cancel)
			result = new FBResult("{\"cancelled\":true}", null);
		else if (Host.LoginOutcome == Host.Outcome.Error)
			result = Failure("Login failed");
		else if (Host.LoginUser == null || !Host.users.ContainsKey(Host.LoginUser))
			result = Failure("No account entered in the login dialog");
		else
		{
			currentUser = Host.LoginUser;
			File.WriteAllText(SessionFile, currentUser);
			result = new FBResult("{}", null);
		}
		if (callback != null) callback(result);
	}

	public static void Logout()
	{
		currentUser = null;
		File.Delete(SessionFile);
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		FBResult result = Graph(query, method, formData);
		if (callback != null) callback(result);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
		string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		FBResult result = Dialog(() => {
			string id = currentUser + "_" + (Host.Posts.Count + 1);
			Host.Posts.Add(new JObject { ["type"] = "feed", ["id"] = id, ["from"] = currentUser, ["to"] = toId, ["link"] = link,
				["name"] = linkName, ["caption"] = linkCaption, ["description"] = linkDescription, ["picture"] = picture }.ToString(Formatting.None));
			return new JObject { ["id"] = id };
		});
		if (callback != null) callback(result);
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		FBResult result = Dialog(() => {
			// With no recipients named, the picker's user selects all of their friends.
			IEnumerable<string> recipients = to ?? Host.FriendsOf(currentUser);
			if (excludeIds != null) recipients = recipients.Except(excludeIds);
			if (maxRecipients.HasValue) recipients = recipients.Take(maxRecipients.Value);
			string id = (Host.Posts.Count + 1).ToString();
			var toArray = new JArray(recipients.ToArray());
			Host.Posts.Add(new JObject { ["type"] = "request", ["request"] = id, ["from"] = currentUser, ["to"] = toArray,
				["message"] = message, ["data"] = data, ["title"] = title }.ToString(Formatting.None));
			return new JObject { ["request"] = id, ["to"] = toArray };
		});
		if (callback != null) callback(result);
	}

	static FBResult Dialog(Func<JObject> post)
	{
		if (!IsLoggedIn) return Failure("Nobody is signed in");
		if (Host.DialogOutcome == Host.Outcome.Cancel) return new FBResult("{\"cancelled\":true}", null);
		if (Host.DialogOutcome == Host.Outcome.Error) return Failure("Dialog failed");
		return new FBResult(post().ToString(Formatting.None), null);
	}

	static FBResult Failure(string message)
	{
		return new FBResult(new JObject { ["error"] = new JObject { ["message"] = message } }.ToString(Formatting.None), message);
	}

	static FBResult Graph(string query, Facebook.HttpMethod method, Dictionary<string, string> formData)
	{
		if (!IsLoggedIn) return Failure("Nobody is signed in");

		string path = query, fields = null;
		int q = query.IndexOf('?');
		if (q >= 0)
		{
			path = query.Substring(0, q);
			foreach (string pair in query.Substring(q + 1).Split('&'))
				if (pair.StartsWith("fields=")) fields = Uri.UnescapeDataString(pair.Substring(7));
		}
		string[] parts = path.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return Failure("This stand-in does not answer: " + query);
		string node = parts[0] == "me" ? currentUser : parts[0];
		string edge = parts.Length > 1 ? parts[1] : null;

		if (method == Facebook.HttpMethod.GET && edge == "friends")
		{
			// One page: "paging" holds no "next", and an empty list comes without "paging".
			JObject page = new JObject { ["data"] = new JArray(Host.FriendsOf(node).Select(f => new JObject { ["id"] = f })) };
			if (Host.FriendsOf(node).Any()) page["paging"] = new JObject();
			return new FBResult(page.ToString(Formatting.None), null);
		}
		if (method == Facebook.HttpMethod.GET && edge == null)
		{
			Host.User user;
			if (!Host.users.TryGetValue(node, out user)) return Failure("No such user: " + node);
			var answer = new JObject { ["id"] = user.Id };
			foreach (string field in (fields ?? "name").Split(','))
			{
				if (field == "name") answer["name"] = user.Name;
				else if (field == "picture")
					answer["picture"] = new JObject { ["data"] = new JObject { ["url"] = user.PictureUrl } };
			}
			return new FBResult(answer.ToString(Formatting.None), null);
		}
		if (method == Facebook.HttpMethod.DELETE && edge == "scores" && node == currentUser)
		{
			Host.Scores.Remove(currentUser);
			return new FBResult("true", null);
		}
		if (method == Facebook.HttpMethod.POST && edge != null && node == currentUser)
		{
			// An open-graph action (a brag story) posted by the user.
			string id = (Host.Posts.Count + 1).ToString();
			var story = new JObject { ["type"] = "action", ["id"] = id, ["from"] = currentUser, ["action"] = edge };
			if (formData != null) foreach (var kv in formData) story[kv.Key] = kv.Value;
			Host.Posts.Add(story.ToString(Formatting.None));
			return new FBResult(new JObject { ["id"] = id }.ToString(Formatting.None), null);
		}
		return Failure("This stand-in does not answer: " + method + " " + query);
	}

	/// <summary>The host's side of the sign-in service: accounts, friends and what the dialogs answer.</summary>
	public static class Host
	{
		public enum Outcome { Success, Cancel, Error }

		internal class User { public string Id, Name, PictureUrl; public List<string> Friends = new List<string>(); }
		internal static readonly Dictionary<string, User> users = new Dictionary<string, User>();

		/// <summary>The account the player signs in with at the next Login dialog.</summary>
		public static string LoginUser;
		/// <summary>What the Login dialog answers (stays until changed).</summary>
		public static Outcome LoginOutcome = Outcome.Success;
		/// <summary>What the Feed and AppRequest dialogs answer (stays until changed).</summary>
		public static Outcome DialogOutcome = Outcome.Success;
		public static string AppId = "";
		/// <summary>Feed posts, app requests and action stories, as JSON, in order.</summary>
		public static readonly List<string> Posts = new List<string>();
		/// <summary>Scores the service holds per user ("/me/scores" DELETE removes the user's one).</summary>
		public static readonly Dictionary<string, int> Scores = new Dictionary<string, int>();

		public static void AddUser(string id, string name, string pictureUrl)
		{
			users[id] = new User { Id = id, Name = name, PictureUrl = pictureUrl };
		}

		/// <summary>Sets whom "me/friends" lists for the user (one direction).</summary>
		public static void SetFriends(string id, params string[] friendIds)
		{
			users[id].Friends = new List<string>(friendIds);
		}

		internal static IEnumerable<string> FriendsOf(string id)
		{
			User user;
			return users.TryGetValue(id, out user) ? user.Friends : Enumerable.Empty<string>();
		}

		/// <summary>Signs the session out and forgets all accounts, posts and settings.</summary>
		public static void Reset()
		{
			currentUser = null;
			users.Clear();
			Posts.Clear();
			Scores.Clear();
			LoginUser = null;
			LoginOutcome = Outcome.Success;
			DialogOutcome = Outcome.Success;
			AppId = "";
		}
	}
}
