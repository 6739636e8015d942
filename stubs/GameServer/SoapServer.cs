// Stand-in for the game's SOAP multiplayer web service (Multiplayer.asmx); not the real server.
// An HttpListener on 127.0.0.1 (a free port) keeping everything in memory. A SOAP 1.1 POST to any path
// names the method in the first element of soap:Body, whose child elements are the parameters; the
// answer is <MethodResponse><MethodResult>text</MethodResult></MethodResponse>. Stored profile photos
// are served back by GET at their PhotoUrl (/photos/<user>.png).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class SoapServer : IDisposable
	{
		class Account { public string UserName, FullName, Email, Password, AccountType; public byte[] Photo; }
		class Group { public string GroupID, GameID, GroupName, Admin; public List<string> Members = new List<string>(); }

		/// <summary>A play request (invitation) the service was asked to send.</summary>
		public class PlayRequest { public string GameID, Message, SenderUserName, To; }
		/// <summary>A device registered for notifications.</summary>
		public class DeviceToken { public string UserName, Token, GameID, Platform; }

		const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

		readonly object gate = new object();
		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		readonly Dictionary<string, string> scores = new Dictionary<string, string>();
		readonly Dictionary<string, List<string>> friends = new Dictionary<string, List<string>>();
		readonly List<Group> groups = new List<Group>();
		readonly Dictionary<string, string> recoveryTokens = new Dictionary<string, string>();
		readonly Random random = new Random();
		readonly Dictionary<string, Func<Func<string, string>, string>> methods;
		int lastGroupId;
		HttpListener listener;

		/// <summary>The addresses ServerDetails hands out (this machine unless the host says otherwise).</summary>
		public string MasterServerAddress = "127.0.0.1";
		public string FacilitatorAddress = "127.0.0.1";
		public readonly List<PlayRequest> PlayRequests = new List<PlayRequest>();
		public readonly List<DeviceToken> DeviceTokens = new List<DeviceToken>();
		public string BaseUrl { get; private set; }

		public SoapServer()
		{
			methods = new Dictionary<string, Func<Func<string, string>, string>> {
				{ "ServerDetails", p => "\"" + MasterServerAddress + "\n" + FacilitatorAddress + "\"" },
				{ "UserRegistration", UserRegistration },
				{ "MultiplayerLogin", p => {
					Account a = Find(p("UserName"));
					return (a != null && a.Password == p("AuthKey")) ? "true" : "false"; } },
				{ "ForgotPassword", ForgotPassword },
				{ "VerifyPasswordRecoveryToken", p => RecoveryTokenMatches(p("Email"), p("Token")) ? "true" : "false" },
				{ "ChangePassword", ChangePassword },
				{ "SetScoreByGameIDAndUserName", p => {
					scores[p("GameID") + "\n" + p("UserName")] = p("Score");
					return "1"; } },
				{ "GetScoreByGameIDAndUserName", p => {
					string score;
					return scores.TryGetValue(p("GameID") + "\n" + p("UserName"), out score) ? "\"" + score + "\"" : ""; } },
				{ "GetAllFriendsByUserName", p => Json(FriendsOf(p("UserName")).Select(f => new JObject { ["FriendUserName"] = f })) },
				{ "AddFriend", p => {
					if (Find(p("FriendUserName")) == null || p("UserName") == p("FriendUserName")) return "0";
					List<string> list = FriendsOf(p("UserName"));
					if (!list.Contains(p("FriendUserName"))) list.Add(p("FriendUserName"));
					return "1"; } },
				{ "RemoveFriend", p => FriendsOf(p("UserName")).Remove(p("FriendUserName")) ? "1" : "0" },
				{ "GetUsersForFriendList", p => {
					string query = p("UserNameForFriend");
					List<string> mine = FriendsOf(p("UserName"));
					return Json(accounts.Values
						.Where(a => a.UserName != p("UserName") &&
							(a.UserName.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0 ||
							 a.FullName.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0))
						.Select(a => new JObject { ["UserName"] = a.UserName, ["FullName"] = a.FullName,
							["IsFriend"] = mine.Contains(a.UserName) ? "true" : "false" })); } },
				{ "GetUserDetailsByUserName", p => {
					Account a = Find(p("UserName"));
					if (a == null) return "";
					return new JObject { ["UserName"] = a.UserName, ["FullName"] = a.FullName, ["Email"] = a.Email,
						["PhotoUrl"] = PhotoUrl(a.UserName) }.ToString(Newtonsoft.Json.Formatting.None); } },
				{ "UploadProfilePhoto", p => {
					Account a = Find(p("UserName"));
					byte[] photo = Base64(p("ProfilePhoto"));
					if (a == null || photo == null || photo.Length == 0) return "0";
					a.Photo = photo;
					return "1"; } },
				{ "CreateGroup", p => {
					Group g = new Group { GroupID = (++lastGroupId).ToString(), GameID = p("GameID"), GroupName = p("GroupName"), Admin = p("UserName") };
					g.Members.Add(p("UserName"));
					groups.Add(g);
					return "1"; } },
				{ "AddMemberToGroup", p => {
					Group g = FindGroup(p("GroupID"));
					if (g == null || g.GameID != p("GameID")) return "0";
					if (!g.Members.Contains(p("UserName"))) g.Members.Add(p("UserName"));
					return "1"; } },
				{ "ChangeAdminForGroup", p => {
					Group g = FindGroup(p("GroupID"));
					if (g == null || !g.Members.Contains(p("UserName"))) return "0";
					g.Admin = p("UserName");
					return "1"; } },
				{ "LeaveGroup", p => {
					Group g = FindGroup(p("GroupID"));
					if (g == null || !g.Members.Remove(p("UserName"))) return "0";
					if (g.Members.Count == 0) groups.Remove(g);
					return "1"; } },
				{ "GetAllGroupDetailsByUserName", p => Json(groups.Where(g => g.Members.Contains(p("UserName")))
					.Select(g => new JObject { ["GroupID"] = g.GroupID, ["GameID"] = g.GameID, ["GroupName"] = g.GroupName,
						["IsAdmin"] = g.Admin == p("UserName") ? "true" : "false" })) },
				{ "GetAllMembersByGroupID", p => {
					Group g = FindGroup(p("GroupID"));
					if (g == null) return "[]";
					return Json(g.Members.Select(m => new JObject { ["UserName"] = m, ["FullName"] = Find(m) != null ? Find(m).FullName : "",
						["IsAdmin"] = g.Admin == m ? "true" : "false" })); } },
				{ "InsertDeviceToken", p => {
					if (!DeviceTokens.Any(d => d.UserName == p("UserName") && d.GameID == p("GameID") && d.Token == p("DeviceToken")))
						DeviceTokens.Add(new DeviceToken { UserName = p("UserName"), Token = p("DeviceToken"), GameID = p("GameID"), Platform = p("Platform") });
					return "1"; } },
				{ "UpdateDeviceToken", p => {
					DeviceTokens.RemoveAll(d => d.UserName == p("UserName") && d.GameID == p("GameID"));
					DeviceTokens.Add(new DeviceToken { UserName = p("UserName"), Token = p("DeviceToken"), GameID = p("GameID"), Platform = p("Platform") });
					return "1"; } },
				{ "DeleteDeviceTokenByUserNameGameIDDeviceToken", p =>
					DeviceTokens.RemoveAll(d => d.UserName == p("UserName") && d.GameID == p("GameID") && d.Token == p("DeviceToken")) > 0 ? "1" : "0" },
				{ "SendRequestForPlayGame", p => {
					PlayRequests.Add(new PlayRequest { GameID = p("GameID"), Message = p("Message"), SenderUserName = p("SenderUserName"), To = p("To") });
					return "1"; } },
			};
		}

		/// <summary>Starts listening on 127.0.0.1 at a free port; returns the base URL ("http://127.0.0.1:port/").</summary>
		public string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			HttpListener current = listener;
			Task.Run(() => Serve(current));
			return BaseUrl;
		}

		/// <summary>The service address to give the game (any path takes SOAP posts).</summary>
		public string ServiceUrl { get { return BaseUrl + "Multiplayer.asmx"; } }

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		public void Dispose()
		{
			Stop();
		}

		/// <summary>The host's side: an account another sign-in service registered, with its photo and, for a game, its score.</summary>
		public void AddAccount(string userName, string fullName, byte[] photo, string gameId = null, string score = null)
		{
			lock (gate)
			{
				accounts[userName] = new Account { UserName = userName, FullName = fullName, Email = "", Password = "", AccountType = "1", Photo = photo };
				if (score != null) scores[gameId + "\n" + userName] = score;
			}
		}

		/// <summary>The token the last password reset for this email sent by mail (null if none).</summary>
		public string RecoveryToken(string email)
		{
			lock (gate)
			{
				string token;
				return recoveryTokens.TryGetValue(email, out token) ? token : null;
			}
		}

		async Task Serve(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext context;
				try { context = await l.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string path = context.Request.Url.AbsolutePath;
				if (path.StartsWith("/photos/"))
				{
					string user = Uri.UnescapeDataString(path.Substring(8));
					if (user.EndsWith(".png")) user = user.Substring(0, user.Length - 4);
					byte[] photo;
					lock (gate) { Account a = Find(user); photo = a != null ? a.Photo : null; }
					if (photo == null) { response.StatusCode = 404; response.Close(); return; }
					response.ContentType = "image/png";
					response.Close(photo, false);
					return;
				}
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
				string answer;
				int status = 200;
				try { answer = Call(body); }
				catch (Exception e) { answer = Fault(e.Message); status = 500; }
				response.StatusCode = status;
				response.ContentType = "text/xml; charset=utf-8";
				response.Close(Encoding.UTF8.GetBytes(answer), false);
			}
			catch (Exception)
			{
				try { response.Abort(); } catch (Exception) { }
			}
		}

		string Call(string body)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(body);
			XmlElement soapBody = doc.DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Body");
			XmlElement call = soapBody == null ? null : soapBody.ChildNodes.OfType<XmlElement>().FirstOrDefault();
			if (call == null) throw new InvalidOperationException("No method in the SOAP body");
			Func<Func<string, string>, string> method;
			if (!methods.TryGetValue(call.LocalName, out method)) throw new InvalidOperationException("Unknown method " + call.LocalName);

			Dictionary<string, string> args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (XmlElement e in call.ChildNodes.OfType<XmlElement>()) args[e.LocalName] = e.InnerText;
			Func<string, string> p = name => { string v; return args.TryGetValue(name, out v) ? v : ""; };

			string result;
			lock (gate) result = method(p);

			string ns = string.IsNullOrEmpty(call.NamespaceURI) ? "http://tempuri.org/" : call.NamespaceURI;
			StringBuilder sb = new StringBuilder();
			using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				w.WriteStartElement("soap", "Envelope", SoapNs);
				w.WriteStartElement("soap", "Body", SoapNs);
				w.WriteStartElement(call.LocalName + "Response", ns);
				w.WriteElementString(call.LocalName + "Result", ns, result);
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
			}
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + sb;
		}

		static string Fault(string message)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body><soap:Fault>" +
				"<faultcode>soap:Client</faultcode><faultstring>" + System.Security.SecurityElement.Escape(message) +
				"</faultstring></soap:Fault></soap:Body></soap:Envelope>";
		}

		string UserRegistration(Func<string, string> p)
		{
			string userName = p("UserName"), email = p("Email");
			if (userName == "" || accounts.ContainsKey(userName)) return "0";
			if (email != "" && accounts.Values.Any(a => a.Email == email)) return "0";
			byte[] photo = Base64(p("ProfilePhoto"));
			if (photo == null) return "0";
			accounts[userName] = new Account { UserName = userName, FullName = p("FullName"), Email = email,
				Password = p("Password"), AccountType = p("AccountType"), Photo = photo.Length > 0 ? photo : null };
			return "1";
		}

		string ForgotPassword(Func<string, string> p)
		{
			string email = p("Email");
			if (email == "" || !accounts.Values.Any(a => a.Email == email)) return "false";
			recoveryTokens[email] = random.Next(100000, 1000000).ToString();
			return "true";
		}

		string ChangePassword(Func<string, string> p)
		{
			Account a;
			if (p("UserName") != "")
			{
				// Logged in: the old password proves the user.
				a = Find(p("UserName"));
				if (a == null || a.Password != p("OldPassword")) return "false";
			}
			else
			{
				// Reset: the request carries the email's recovery token.
				string email = p("Email");
				a = accounts.Values.FirstOrDefault(x => email != "" && x.Email == email);
				if (a == null || !RecoveryTokenMatches(email, p("Token"))) return "false";
				recoveryTokens.Remove(email);
			}
			if (p("NewPassword") == "") return "false";
			a.Password = p("NewPassword");
			return "true";
		}

		bool RecoveryTokenMatches(string email, string token)
		{
			string sent;
			return recoveryTokens.TryGetValue(email, out sent) && sent == token;
		}

		Account Find(string userName)
		{
			Account a;
			return accounts.TryGetValue(userName ?? "", out a) ? a : null;
		}

		Group FindGroup(string id)
		{
			return groups.FirstOrDefault(g => g.GroupID == id);
		}

		List<string> FriendsOf(string userName)
		{
			List<string> list;
			if (!friends.TryGetValue(userName, out list)) friends[userName] = list = new List<string>();
			return list;
		}

		string PhotoUrl(string userName)
		{
			return BaseUrl + "photos/" + Uri.EscapeDataString(userName) + ".png";
		}

		static byte[] Base64(string text)
		{
			try { return Convert.FromBase64String(text); }
			catch (FormatException) { return null; }
		}

		static string Json(IEnumerable<JObject> items)
		{
			return new JArray(items).ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
