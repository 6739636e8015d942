/*
 * Keeps one persistent component that runs a player's social session against a SOAP-style web
 * service and the Facebook SDK: login, registration, password recovery, friends, groups, scores,
 * invites and push device tokens. Most requests follow one pattern. An XML request naming a
 * service method is posted through PRIDALINHttpClient to WebServiceURL, and in the asynchronous
 * callback GetXMLResult extracts the "<Method>Result" element, where "1" or "true" means success;
 * failures and parse exceptions reach the caller's delegate as false. Init has to run first to fix
 * the game index sent with game-scoped calls and to fetch server addresses. After that, a login,
 * or Start restoring a Facebook session, sets UserID, Self and the logged-in flag that most public
 * methods check before sending anything.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using PRIDALIN;

public class PRIDALINMultiplayerSocialManager : MonoBehaviour  {

	/// <summary>
	/// Chooses the wording of SendInviteNotification; it is set only by Init, so before Init it
	/// holds the enum default, JustInvite.
	/// </summary>
	InvitationType invitationType;

	/// <summary>
	/// Groups for the current game only, rebuilt from scratch by each GetAllGroupsIBelong response.
	/// </summary>
	public List<PRIDALINGroupEnvelop> ListOfGroups =  new List<PRIDALINGroupEnvelop>();

	public OnLoadedFriendsData onLoadedFriendsData;
	/// <summary>
	/// Friend cache keyed by UserName. AddFriendToLocalList keeps names unique, so Facebook pages
	/// and server friend lists can both feed it without duplicates.
	/// </summary>
	public List<PRIDALINUserEnvelope> listOfFriends =  new List<PRIDALINUserEnvelope>();

	/// <summary>
	/// Envelope for the logged-in player, replaced on every successful login and photo upload and
	/// set to null by a non-multiplayer logout; device-token, brag and password code reads it.
	/// </summary>
	public PRIDALINUserEnvelope Self;

	private static PRIDALINMultiplayerSocialManager instance;
	/// <summary>
	/// Becomes true only when InitCoroutine has stored both server addresses from a successful
	/// lookup.
	/// </summary>
	private static bool _isInitDone = false;

	private static string _MasterServerAddress;
	private static string _FacilitatorAddress;

	/// <summary>
	/// Stays -1 until Init runs, and is sent as its decimal string in every GameID field, so
	/// game-scoped calls made before Init carry "-1".
	/// </summary>
	int _GameIndexID = -1;
	public OnServerDataChanged onServerDataChanged;
	
	private string _GameID;
	 
	/// <summary>
	/// Static switch that decides whether Logout must first delete the device token on the server.
	/// </summary>
	public static bool isMultiplayerGame;

	public OnFBInitComplete onFBInitComplete;
	public OnFBHideUnity onFBHideUnity;
	
	public OnLoginSuccessfully onLoginSuccessfully;
	public OnLoginFailed onLoginFailed;

	public string UserID;
	public Account accountType;

	/// <summary>
	/// Holds the user name typed for an Eltetix login until the server accepts it, when it becomes
	/// UserID.
	/// </summary>
	string enteredUserID;
	public string enteredUserPassword;

	public OnFBLoginCancelled onFBLoginCancelled;

	bool _isLoggedIn = false;

	string _DeviceToken;
	/// <summary>
	/// Set only after the server confirms the current token, or when the stored record already
	/// matches; Logout uses it to decide whether a failed token deletion may still end the session.
	/// </summary>
	bool isLatestTokenSent = false;

	
	/// <summary>
	/// Endpoint for every service request here; profile photo downloads and Facebook paging links
	/// go to their own URLs.
	/// </summary>
	public static string WebServiceURL = "https://multiplayer.example/Multiplayer.asmx";

	/// <summary>
	/// Fire-and-forget notification: it builds the text, posts it and only disposes the response
	/// without reading it, so the caller learns nothing of the outcome.
	/// </summary>
	public void SendInviteNotification(string[] toUserIDs)
	{
		string messageEnding = string.Empty;
		if(invitationType == InvitationType.Challenge)
		{
			messageEnding = " challenged you.";
		}else{
			messageEnding = " invited you to play.";
		}

		string message = string.Empty;
		// Only the first space-separated word of the full name is used, for example "Sam Lee" with
		// a challenge gives "Sam challenged you."; an empty FullName gives just the ending.
		message =  Self.FullName.Split(new char[]{' '})[0] + messageEnding;

		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"SendRequestForPlayGame");
		request.AddData("GameID",GameIndexID.ToString());
		request.AddData("Message",message);
		request.AddData("SenderUserName",Self.UserName);
		// Recipients travel as one comma-joined field, so {"a","b"} is sent as "a,b".
		request.AddData("To",string.Join(",",toUserIDs));

		PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			www.Dispose();
		});
		
		client = null;
		request = null;
	}
	
	/// <summary>
	/// An admin cannot simply leave a group that still has other members, so admin rights are first
	/// handed to another member and the real leave runs only if the server confirms that change
	/// with "1". Otherwise the leave goes straight to LeaveGroupActual.
	/// </summary>
	public void LeaveGroup(PRIDALINGroupEnvelop group,OnGroupLeft onGroupLeft)
	{
		if(group.isMainUserAdmin && group.Members.Length > 1)
		{
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"ChangeAdminForGroup");

			string randomUser = string.Empty;
			// Draws random members until one whose UserName differs from the current UserID comes
			// up; with members [me, x, y] a draw of "me" is thrown away and drawn again.
			do{
				randomUser = group.Members[UnityEngine.Random.Range(0,group.Members.Length)].UserName;
			}while(randomUser == UserID);

			request.AddData("UserName",randomUser);
			request.AddData("GroupID",group.GroupID);

			PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
			client.SendData(request.EncodeToBytes());
			client.GetResponse((www,success)=>{
				if(success)
				{
					try{
						string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"ChangeAdminForGroupResult");
						
						if(result == "1")
						{
							// The leave is chained inside the admin-change callback so it starts
							// only after the handover has succeeded.
							LeaveGroupActual(group,onGroupLeft);
						}else{
							onGroupLeft(false);
						}
						
					}catch{
						onGroupLeft(false);
					}
				}else{
					onGroupLeft(false);
				}
			});
		}else{
			LeaveGroupActual(group,onGroupLeft);
		}
	}
	/// <summary>
	/// Sends the actual leave for the current UserID and reports true only for a "1" result.
	/// </summary>
	private void LeaveGroupActual(PRIDALINGroupEnvelop group,OnGroupLeft onGroupLeft)
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"LeaveGroup");
		request.AddData("UserName",UserID);
		request.AddData("GroupID",group.GroupID);

		PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"LeaveGroupResult");

					if(result == "1")
					{
						onGroupLeft(true);
					}else{
						onGroupLeft(false);
					}

				}catch{
					onGroupLeft(false);
				}
			}else{
				onGroupLeft(false);
			}
		});
	}
	/// <summary>
	/// Adds the given friend to the group under the current game index; the delegate gets true only
	/// for a "1" result.
	/// </summary>
	public void AddMemberToGroup(PRIDALINGroupEnvelop group,PRIDALINUserEnvelope friend,OnMemberAddedToGroup onMemberAddedToGroup)
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"AddMemberToGroup");

		request.AddData("UserName",friend.UserName);
		request.AddData("GroupID",group.GroupID);
		request.AddData("GameID",GameIndexID.ToString());

		PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"AddMemberToGroupResult");

					if(result == "1")
					{
						onMemberAddedToGroup(true);
					}else{
						onMemberAddedToGroup(false);
					}

				}catch{
					onMemberAddedToGroup(false);
				}
			}else{
				onMemberAddedToGroup(false);
			}
		});
	}

	/// <summary>
	/// The delegate receives a ready-made message that tells server refusal, unreadable response
	/// and connection failure apart.
	/// </summary>
	public void CreateGroup(string GroupName,OnGroupCreated onGroupCreated)
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"CreateGroup");
		request.AddData("UserName",UserID);
		request.AddData("GameID",GameIndexID.ToString());
		request.AddData("GroupName",GroupName);

		PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"CreateGroupResult");

					if(result == "1")
					{
						onGroupCreated("Group created",true);
					}else{
						onGroupCreated("Failed to create group",false);
					}

				}catch{
					onGroupCreated("Invalid response from server",false);
				}
			}else{
				onGroupCreated("Could not connect to Server",false);
			}
		});
	}

	/// <summary>
	/// Fetches every group the user belongs to as a JSON array wrapped in the XML result, keeps
	/// those whose GameID matches this game, and asks each kept group to load its members.
	/// </summary>
	public void GetAllGroupsIBelong(OnReceivedAllGroupsIBelong onReceivedAllGroupsIBelong)
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"GetAllGroupDetailsByUserName");
		request.AddData("UserName",UserID);
		
		PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					// The list is emptied inside the try, so a response that fails to parse
					// part-way leaves it empty or partly filled while the delegate gets false.
					ListOfGroups.Clear();
					
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"GetAllGroupDetailsByUserNameResult");
					
					List<object> jsonResults = (List<object>)ANMiniJSON.Json.Deserialize(result);
					for (int i = 0; i < jsonResults.Count; i++) 
					{
						Dictionary<string,object> jsonItem = (Dictionary<string,object>)jsonResults[i];

						string GroupID = (string)jsonItem["GroupID"];
						string groupGameID = (string)jsonItem["GameID"];
						bool IsAdmin = jsonItem["IsAdmin"].ToString() == "true" ? true:false;
						string GroupName = (string)jsonItem["GroupName"];
						
						// GameIDs are compared as strings, so a group stored under game "7" is
						// kept only when GameIndexID is 7.
						if(groupGameID == GameIndexID.ToString())
						{
							PRIDALINGroupEnvelop group = new PRIDALINGroupEnvelop();
							group.GameID = groupGameID;
							group.GroupName = GroupName;
							group.GroupID = GroupID;
							group.isMainUserAdmin = IsAdmin;
							
							group.LoadAllMembers();
							
							ListOfGroups.Add(group);
						}
					}
					
					onReceivedAllGroupsIBelong(true);
				}catch{
					onReceivedAllGroupsIBelong(false);
				}
			}else{
				onReceivedAllGroupsIBelong(false);
			}
		});
	}
	
	/// <summary>
	/// Opens a Facebook feed dialog only for a Facebook login; the link carries the app id and the
	/// Facebook user id, or "guest" when the SDK reports no login.
	/// </summary>
	public void BragOnFacebook(string message,string linkName)
	{
		if(isLoggedIn && accountType == Account.Facebook)
		{
			FB.Feed(
				"",
				"http://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest"),
				linkName,
				message,
				"",
				"http://www.friendsmash.com/images/logo_large.jpg"
				);
		}
	}
	
	/// <summary>
	/// Posts an Open Graph style action to "/me/&lt;bragObject&gt;" with the friend's user name as
	/// the profile parameter; it runs only when both players use Facebook accounts, and the result
	/// is only logged.
	/// </summary>
	public void PostBragStory(PRIDALINUserEnvelope friend,string bragObject)
	{
		if(isLoggedIn && accountType == Account.Facebook && friend.accountType == Account.Facebook)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["profile"] = friend.UserName;
			
			FB.API("/me/" + bragObject, Facebook.HttpMethod.POST, (FBResult r) =>
			{
				Debug.Log("Result: " + r.Text);
			}, dict);
		}
	}
	
	/// <summary>
	/// Only Facebook accounts can send app requests. Other account types, or no login at all,
	/// report false at once without contacting anything.
	/// </summary>
	public void InviteFriends(string title,string message,OnFriendsInviteDone onFriendsInviteDone)
	{
		if(isLoggedIn)
		{
			if(accountType == Account.Facebook)
			{
				FB.AppRequest(
					message: message,
					to: null,
					filters: null,
					excludeIds: null,
					maxRecipients: 1000,
					data: message,
					title: title
					,callback: delegate (FBResult result) {
						if(result.Error == null)
						{
							Debug.Log(result.Text);
							onFriendsInviteDone(true);
						}else{
							onFriendsInviteDone(false);
						}
					});
			}else{
				onFriendsInviteDone(false);
			}
			
		}else{
			onFriendsInviteDone(false);
		}
	}
	
	/// <summary>
	/// Starts the coroutine that fills in name and picture for the envelope, doing nothing while
	/// logged out.
	/// </summary>
	public void LoadEnvelopDataInBackground(PRIDALINUserEnvelope refClass)
	{
		if(isLoggedIn)
		{
			StartCoroutine(_LoadEnvelopDataInBackground(refClass));
		}
	}
	
	/// <summary>
	/// Linear scan by UserName; an existing entry makes this a no-op, which is what keeps
	/// listOfFriends free of duplicates.
	/// </summary>
	void AddFriendToLocalList(string friendId)
	{
		for(int i = 0; i < listOfFriends.Count; i++)
		{
			if(listOfFriends[i].UserName == friendId)
			{
				return;
			}
		}
		listOfFriends.Add(new PRIDALINUserEnvelope(friendId));
	}
	
	/// <summary>
	/// Removes only the first entry with that name; since adds are deduplicated there should be at
	/// most one.
	/// </summary>
	void RemoveFriendFromLocalList(string friendID)
	{
		for(int i = 0; i < listOfFriends.Count; i++)
		{
			if(listOfFriends[i].UserName == friendID)
			{
				listOfFriends.RemoveAt(i);
				return;
			}
		}
	}
	
	/// <summary>
	/// Answers from the cached list alone, so it reflects the last load or local add and remove,
	/// not the server.
	/// </summary>
	public bool isFriendLocalCheckOnly(string friendID)
	{
		for(int i = 0; i < listOfFriends.Count; i++)
		{
			if(listOfFriends[i].UserName == friendID)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Routes a loaded score either to Self or to the first friend with that user name; unknown ids
	/// are ignored.
	/// </summary>
	void AssignScoresIds(string id,string score)
	{
		if(id == UserID)
		{
			Self.Score = score;
		}else{
			for(int i = 0; i < listOfFriends.Count; i++)
			{
				if(listOfFriends[i].UserName == id)
				{
					listOfFriends[i].Score = score;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Sends one score request for the player and one per cached friend; the responses arrive in
	/// any order and each writes only its own entry.
	/// </summary>
	public void RefreshMyAndFriendsScores()
	{
		LoadScoresGeneric(UserID,(string score,bool success)=>{
			if(success)
				Self.Score = score;
		});
		
		for(int i = 0; i < listOfFriends.Count; i++)
		{
			// The name is copied per iteration so each callback targets its friend by name rather
			// than by an index that could shift if the list changes before the reply comes back.
			string friendName = listOfFriends[i].UserName;
			LoadScoresGeneric(friendName,(string score,bool success)=>{
				if(success)
					AssignScoresIds(friendName,score);
			});
		}
	}
	
	/// <summary>
	/// Refuses at once while logged out; otherwise stores the score string for this game and user
	/// and reports true only for a "1" result.
	/// </summary>
	public void UploadScore(string score,OnScoreUploaded onScoreUploaded)
	{
		if(!isLoggedIn)
		{
			onScoreUploaded(false);
			return;
		}
		
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"SetScoreByGameIDAndUserName");
		request.AddData("GameID",GameIndexID.ToString());
		request.AddData("UserName",UserID);
		request.AddData("Score",score);
		
		PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			try{
				if(success)
				{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"SetScoreByGameIDAndUserNameResult");
					
					if(result == "1")
					{
						onScoreUploaded(true);
					}else{
						onScoreUploaded(false);
					}
				}else{
					onScoreUploaded(false);
				}
			}catch {
				onScoreUploaded(false);
			}
			
			www.Dispose();
		});
		
		request = null;
		client = null;
	}
	
	public void LoadScores(OnScoresLoaded onScoresLoaded)
	{
		LoadScoresGeneric(UserID,onScoresLoaded);
	}
	
	/// <summary>
	/// The UserID parameter shadows the field of the same name, so this can fetch any user's score
	/// for the current game; LoadScores passes the player's own id.
	/// </summary>
	public void LoadScoresGeneric(string UserID,OnScoresLoaded onScoresLoaded)
	{
		if(isLoggedIn)
		{
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"GetScoreByGameIDAndUserName");
			request.AddData("GameID",GameIndexID.ToString());
			request.AddData("UserName",UserID);
			
			PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
			client.SendData(request.EncodeToBytes());
			client.GetResponse((www,success)=>{
				try{
					if(success)
					{	
						string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"GetScoreByGameIDAndUserNameResult");
						
						// A score arrives as a quoted string, for example "\"42\"" of length 4,
						// which yields 42; an empty quoted value "\"\"" of length 2, or an
						// unquoted result, counts as no score.
						if(result.Contains("\"") && result.Length>2)
						{
							onScoresLoaded(result.Replace("\"",string.Empty),true);
						}else{
							onScoresLoaded(null,false);
						}
					}else{
						onScoresLoaded(null,false);
					}
				}catch{
					onScoresLoaded(null,false);
				}
				
				www.Dispose();
				
				request = null;
				client = null;
			});
		}else{
			onScoresLoaded(null,false);
		}
	}
	
	/// <summary>
	/// Profile textures are destroyed explicitly because clearing the list alone would not free
	/// their native memory.
	/// </summary>
	void ClearAndReleaseFriendsData()
	{
		for(int i = 0; i < listOfFriends.Count; i++)
		{
			Destroy(listOfFriends[i].ProfilePicture);
		}
		Resources.UnloadUnusedAssets();
		listOfFriends.Clear();
	}
	
	/// <summary>
	/// Parses one page of the Facebook friends response, adds each id, then follows "paging.next"
	/// by starting a new coroutine for the next page. onLoadedFriendsData fires once, after the
	/// last page with true or on the first failed page download with false.
	/// </summary>
	IEnumerator DecodeJSonFriends(string json)
	{
		Dictionary<string,object> friendsPage = (Dictionary<string,object>)ANMiniJSON.Json.Deserialize(json);
		
		List<object> listOfIds = (List<object>)friendsPage["data"];
		
		for(int i = 0; i < listOfIds.Count; ++i)
		{
			string id = (string)((Dictionary<string,object>)listOfIds[i])["id"];
			
			AddFriendToLocalList(id);
		}
		
		object temp;
		// A page with no paging block, or paging without a "next" link, is the last page.
		if(friendsPage.TryGetValue("paging",out temp))
		{
			Dictionary<string,object> paging = (Dictionary<string,object>)friendsPage["paging"];
			
			object nextObject;
			if(paging.TryGetValue("next",out nextObject))
			{
				string url = (string)nextObject;
				
				WWW www = new WWW(url);
				yield return www;
				
				if(www.error == null)
				{
					// Each further page is handled by a fresh coroutine, so completion is
					// signalled from whichever one reaches the end of the chain.
					StartCoroutine(DecodeJSonFriends(www.text));
				}else{
					if(onLoadedFriendsData != null)
					{
						onLoadedFriendsData(false);
					}
				}
			}else{
				if(onLoadedFriendsData != null)
				{
					onLoadedFriendsData(true);
				}
			}
		}else{
			if(onLoadedFriendsData != null)
			{
				onLoadedFriendsData(true);
			}
		}
	}
	
	/// <summary>
	/// Always clears the cache first, even when logged out, so a call made without a login leaves
	/// the list empty and fires no callback.
	/// </summary>
	public void LoadFriendsData()
	{
		ClearAndReleaseFriendsData();
	
		if(isLoggedIn)
		{
			if(accountType == Account.Facebook)
			{
				FB.API("me/friends?fields=id",Facebook.HttpMethod.GET,(FBResult result)=>{
					
					if(result.Error == null)
					{
						// For Facebook the server friend list is loaded alongside the Facebook
						// pages with an ignored callback, so onLoadedFriendsData reports only on
						// the Facebook side and server friends may still be arriving when it
						// fires.
						LoadExtraFriendsData((bool success)=>{});
						StartCoroutine(DecodeJSonFriends(result.Text));
					}else{
						print("LoadFriendsData Error : " + result.Error);	
						
						if(onLoadedFriendsData != null)
						{
							onLoadedFriendsData(false);
						}
					}
					
				}
				,new Dictionary<string,string>());
			}else if(accountType == Account.Eltetix){
				// For Eltetix accounts the server list is the only source, and its result is
				// passed straight to onLoadedFriendsData.
				LoadExtraFriendsData((bool success)=>{
					if(onLoadedFriendsData != null)
					{
						onLoadedFriendsData(success);
					}
				});
			}
				
		}
	}

	/// <summary>
	/// Reads the server's friend list as a JSON array of objects with "FriendUserName" and merges
	/// each into listOfFriends through the deduplicating add.
	/// </summary>
	void LoadExtraFriendsData(OnLoadExtraFriendsData onLoadExtraFriendsData)
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"GetAllFriendsByUserName");
		request.AddData("UserName",UserID);
		
		PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"GetAllFriendsByUserNameResult");
					
					List<object> jsonResults = (List<object>)ANMiniJSON.Json.Deserialize(result);

					for (int i = 0; i < jsonResults.Count; i++) 
					{
						Dictionary<string,object> jsonItem = (Dictionary<string,object>)jsonResults[i];

						string userName = (string)jsonItem["FriendUserName"];
						
						AddFriendToLocalList(userName);

						jsonItem.Clear();
						jsonItem = null;
					}
					
					jsonResults.Clear();
					jsonResults = null;
					
					onLoadExtraFriendsData(true);
					
				}catch(Exception e){
					print(e.Message + "\n" + e.StackTrace);
					onLoadExtraFriendsData(false);
				}
			}else{
				onLoadExtraFriendsData(false);
			}
			
			www.Dispose();
		});
		
		client = null;
		request = null;
	}
	
	public delegate void OnLoadExtraFriendsData(bool success);
	
	
	/// <summary>
	/// Fills FullName and ProfilePicture on the given envelope, and also Email for Eltetix
	/// accounts, then sets profilePictureLoaded. RegisterThirdPartyAccounts waits on that flag.
	/// </summary>
	IEnumerator _LoadEnvelopDataInBackground(PRIDALINUserEnvelope refClass)
	{
		yield return new WaitForSeconds(0.1f);
		
		if(refClass.accountType == Account.Facebook)
		{
			FB.API(refClass.UserName + "/?fields=picture,name",Facebook.HttpMethod.GET,
			       (FBResult result) => 
			       {
				if(result.Error == null)
				{
					Dictionary<string,object> deSerialized = (Dictionary<string,object>)ANMiniJSON.Json.Deserialize(result.Text);
					
					refClass.FullName = (string)deSerialized["name"];
					
					Dictionary<string,object> objPicture = (Dictionary<string,object>)deSerialized["picture"];
					Dictionary<string,object> objData = (Dictionary<string,object>)objPicture["data"];
					
					string url = (string)objData["url"];
					
					LoadImage(url,(WWW www)=>{
						if(www.error == null)
						{
							// Responses of two bytes or fewer are not treated as images, and the
							// envelope keeps its unloaded state.
							if(www.bytes.Length > 2)
							{
								// The 1x1 size is a placeholder; Texture2D.LoadImage resizes the
								// texture to the decoded image.
								Texture2D photo = new Texture2D(1,1,TextureFormat.ARGB32,false);
								photo.LoadImage(www.bytes);
								photo.Apply();
								
								www.Dispose();
								
								refClass.ProfilePicture = photo;
								refClass.profilePictureLoaded = true;
							}
						}
					});
				}
			},new Dictionary<string,string>());
		}else if(refClass.accountType == Account.Eltetix)
		{
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"GetUserDetailsByUserName");
			request.AddData("UserName",refClass.UserName);
			
			PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
			client.SendData(request.EncodeToBytes());
			client.GetResponse((www,success)=>{
				if(success)
				{
					try{
						string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"GetUserDetailsByUserNameResult");
						Dictionary<string,object> deSerialized = (Dictionary<string,object>)ANMiniJSON.Json.Deserialize(result);
						
						string FullName = (string)deSerialized["FullName"];
						string Email = (string)deSerialized["Email"];
						string PhotoUrl = (string)deSerialized["PhotoUrl"];
						
						refClass.FullName = FullName;
						refClass.Email = Email;
						
						// The photo URL from the user details is fetched in a second request; an
						// answer of five bytes or fewer leaves the picture unloaded.
						PRIDALINHttpClient photoClient = new PRIDALINHttpClient(PhotoUrl);
						photoClient.ContentType = "text/html";
						photoClient.GetResponse((wwwImg,_success)=>{
							if(_success)
							{
								if(wwwImg.bytes.Length > 5)
								{
									Texture2D photo = new Texture2D(1,1,TextureFormat.ARGB32,false);
									photo.LoadImage(wwwImg.bytes);
									photo.Apply();
									
									refClass.ProfilePicture = photo;
									refClass.profilePictureLoaded = true;
								}
							}
							
							wwwImg.Dispose();
						});
						
					}catch(Exception e){
						print(e.Message + "\n" + e.StackTrace);
					}
				}
				
				www.Dispose();
			});
			
			client = null;
			request = null;
		}
	}
	
	void LoadImage(string url,ImageLoaded imageLoaded)
	{
		StartCoroutine(_LoadImage(url,imageLoaded));
	}
	
	IEnumerator _LoadImage(string url,ImageLoaded imageLoaded)
	{
		WWW www = new WWW(url);
		yield return www;
		
		imageLoaded(www);
	}
	
	public delegate void ImageLoaded(WWW www);


	/// <summary>
	/// Lazily creates a GameObject carrying this component and marks it DontDestroyOnLoad, so one
	/// instance survives scene loads.
	/// </summary>
	public static PRIDALINMultiplayerSocialManager Instance{
		get{
			if(instance == null)
			{
				GameObject go = new GameObject("PRIDALINMultiplayerSocialManager");
				instance = go.AddComponent<PRIDALINMultiplayerSocialManager>();
				GameObject.DontDestroyOnLoad(go);
			}
			
			return instance;
		}
	}
	
	[Obsolete("Init() is deprecated, please use Init(OnInitDone onInitDone) instead.",true)]
	public void Init()
	{
		
	}
	
	public static bool isInitDone{
		get{
			return _isInitDone;
		}
	}
	
	public static string MasterServerAddress{
		get{
			return _MasterServerAddress;
		}
	}
	public static string FacilitatorAddress{
		get{
			return _FacilitatorAddress;
		}
	}
	
	public int GameIndexID{
		get{
			return _GameIndexID;
		}
	}
	
	/// <summary>
	/// Fetches the master server and facilitator addresses. Each failed attempt restarts this
	/// coroutine, so onInitDone is called only on success and never while the lookup keeps failing.
	/// </summary>
	IEnumerator InitCoroutine(OnInitDone onInitDone)
	{
		// A random wait of 2 to 3 seconds comes before every attempt, retries included, which
		// spaces repeated lookups.
		yield return new WaitForSeconds(UnityEngine.Random.Range(2f,3f));
		
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"ServerDetails");
		PRIDALINHttpClient client = new PRIDALINHttpClient(PRIDALINMultiplayerSocialManager.WebServiceURL);
		client.SendData(request.EncodeToBytes());
		bool newLookUpFailed = false;
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"ServerDetailsResult");
					
					result = result.Replace("\"",string.Empty);
					
					// The unquoted result holds one address per line; a result with a single line
					// throws on details[1], which the catch turns into a retry.
					string[] details = result.Split(new char[]{'\n'});
					
					_MasterServerAddress = details[0];
					_FacilitatorAddress = details[1];
					
					// The raw result is also saved under "ServerDetails" in PlayerPrefsX.
					PlayerPrefsX.SetString("ServerDetails",result);
					PlayerPrefsX.Save();
				}catch{
					newLookUpFailed = true;
				}
			}else{
				newLookUpFailed = true;
			}
			
			if(newLookUpFailed)
			{
				// A retry starts a new coroutine on this component, so it stops only if the
				// component or its GameObject is destroyed.
				StartCoroutine(InitCoroutine(onInitDone));
			}else{
				_isInitDone = true;
				onInitDone();
			}
		});
	}
	
	
	public string GameID{
		get{
			return _GameID;
		}
	}
	
	/// <summary>
	/// Records the game identifiers and invite style before the server lookup starts, so
	/// game-scoped calls made while the lookup is still pending already carry the right
	/// GameIndexID.
	/// </summary>
	public void Init(int gameIndexIDGiven,string givenGameID,OnInitDone onInitDone,InvitationType inviteTypeIfMultplayer)
	{
		_GameIndexID = gameIndexIDGiven;
		_GameID = givenGameID;
		invitationType = inviteTypeIfMultplayer;

		StartCoroutine(InitCoroutine(onInitDone));
	}
	

	// Use this for initialization
	void Start () {
		// Initialises the Facebook SDK. If a Facebook session already exists, the init callback
		// restores the login state exactly as a fresh Facebook login would, then registers the
		// device token and the account.
		FB.Init(
			delegate(){
				if(onFBInitComplete != null)
				{
					Debug.Log("FB Login After Init Callback - Admin Changes : " + FB.IsLoggedIn);
					onFBInitComplete();
				}

				// With an existing session, UserID becomes the Facebook user id and accountType is
				// forced to Facebook before any listener runs.
				if(FB.IsLoggedIn)
				{
					UserID = FB.UserId;
					_isLoggedIn = true;
					accountType = Account.Facebook;
					Self = new PRIDALINUserEnvelope(UserID);

					SendDeviceTokenWhenLoggingIn();

					StartCoroutine(RegisterThirdPartyAccounts());
					
					
					
					if(onLoginSuccessfully != null)
					{
						onLoginSuccessfully();
					}	
				}
			}
			,
			delegate(bool isUnityShown){
				if(onFBHideUnity != null)
				{
					onFBHideUnity(isUnityShown);
				}
			}
			,null);
	}
	
	
	/// <summary>
	/// Sends a full registration including a base64 profile photo and the numeric account type.
	/// Exceptions thrown while building or sending are turned into a false result carrying the
	/// exception message.
	/// </summary>
	public void UserRegistration(string userName,string fullName,string email,string imageBase64,string password,Account type,OnRegistrationComplete onRegistrationComplete)
	{
		try{
			
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"UserRegistration");
			
			request.AddData("UserName",userName);
			request.AddData("FullName",fullName);
			request.AddData("Email",email);
			request.AddData("Password",password);
			request.AddData("ProfilePhoto",imageBase64);
			request.AddData("AccountType",((int)type).ToString());
			
			byte[] data = request.EncodeToBytes();
			
			PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
			
			client.SendData(data);
			
			client.GetResponse((www,success)=>{	
				if(success)
				{
					// Success is detected by the raw text containing "<UserRegistrationResult>1";
					// every other successful response is reported as a name or email clash.
					if(www.text.Contains("<UserRegistrationResult>1"))
					{
						onRegistrationComplete(www.text,true);
					}else{
						onRegistrationComplete("Username or email already in use.",false);
					}
				}else{
					onRegistrationComplete(www.error,false);
				}
			});
		}catch(Exception e){
			onRegistrationComplete(e.Message,false);
		}
	}

	
	/// <summary>
	/// Eltetix registration without a photo, sent with an empty ProfilePhoto field.
	/// </summary>
	public void UserRegistration(string userName,string fullName,string email,string password,OnRegistrationComplete onRegistrationComplete)
	{
		UserRegistration(userName,fullName,email,string.Empty,password,Account.Eltetix,onRegistrationComplete);
	}
	
	/// <summary>
	/// Registers a third-party (Facebook) player with the service once per user name on this
	/// device, remembered by a PlayerPrefs flag that is set only after success.
	/// </summary>
	IEnumerator RegisterThirdPartyAccounts()
	{
		string registeredKey = "AlreadyRegistered" + Self.UserName;
		if(PlayerPrefs.GetInt(registeredKey) == 1)
		{
			yield break;
		}
		
		// Polls once a second until the profile picture has loaded, because the registration needs
		// it as PNG data.
		while(!Self.profilePictureLoaded)
		{
			yield return new WaitForSeconds(1);
		}
		
		UserRegistration(Self.UserName,
		                 Self.FullName,
		                 string.Empty,
		                 Convert.ToBase64String(Self.ProfilePicture.EncodeToPNG()),
		                 string.Empty,
		                 Self.accountType,
		                 (message,success)=>{
			
			if(success)
			{
				PlayerPrefs.SetInt(registeredKey,1);
				PlayerPrefs.Save();
			}
		});
	}
	
	
	
	/// <summary>
	/// The integer values are sent as the AccountType field at registration, for example Eltetix as
	/// "3".
	/// </summary>
	public enum Account{
		Facebook = 1,
		Google = 2,
		Eltetix = 3,
		Guest = 4,
	}
	
	/// <summary>
	/// Starts a login for the chosen account type. The result comes back only through
	/// onLoginSuccessfully, onLoginFailed or onFBLoginCancelled; the Guest branch does nothing.
	/// </summary>
	public void Login(Account account,string userName = null,string password = null)
	{
		// The typed user name is kept in enteredUserID because the Eltetix callback needs it to
		// set UserID after the server accepts the login.
		enteredUserID = userName;
		accountType = account;

		if(account == Account.Facebook)
		{
			FB.Login("email,user_friends",(result)=>{
				if(result.Error != null)
				{
					if(onLoginFailed != null)
					{
						onLoginFailed(result.Error);
					}
				}else{
					if(!FB.IsLoggedIn)
					{
						if(onFBLoginCancelled != null)
						{
							onFBLoginCancelled();
						}
					}else
					{
						if(onLoginSuccessfully != null)
						{
							UserID = FB.UserId;
							_isLoggedIn = true;
							Self = new PRIDALINUserEnvelope(UserID);
							onLoginSuccessfully();
							
							SendDeviceTokenWhenLoggingIn();
							StartCoroutine(RegisterThirdPartyAccounts());
							
						}else{
							Debug.LogError("No listener set for 'OnLoginSuccessfully'! ");
						}
					}
				}
			});
		}else if(account == Account.Eltetix)
		{
			LoginElteTix(userName,password,(response,success)=>{
				if(success)
				{
					if(onLoginSuccessfully != null)
					{
						UserID = enteredUserID;
						enteredUserPassword = string.Empty;
						_isLoggedIn = true;
						Self = new PRIDALINUserEnvelope(UserID);
						onLoginSuccessfully();
						
						SendDeviceTokenWhenLoggingIn();
						
					}else{
						Debug.LogError("No listener set for 'OnLoginSuccessfully'! ");
					}
					
				}else{
					if(onLoginFailed != null)
					{
						onLoginFailed(response);
					}
				}
			});
		}else if(account == Account.Guest)
		{
			
		}
	}
	
	void LoginElteTix(string username,string password,OnEltetixLoginComplete onEltetixLoginComplete)
	{
		ActualLoginElteTix(username,password,onEltetixLoginComplete);
	}
	
	/// <summary>
	/// Sends the user name and password as AuthKey to "MultiplayerLogin". A response containing
	/// "&lt;MultiplayerLoginResult&gt;true" is success; anything else is treated as bad
	/// credentials.
	/// </summary>
	void ActualLoginElteTix(string username,string password,OnEltetixLoginComplete onEltetixLoginComplete)
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"MultiplayerLogin");
		request.AddData("UserName",username);
		request.AddData("AuthKey",password);
		
		PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(www.error == null)
			{
				if(www.text.Contains("<MultiplayerLoginResult>true"))
				{
					onEltetixLoginComplete(www.text,true);
				}else{
					onEltetixLoginComplete("Invalid username or password",false);
				}
			}else{
				onEltetixLoginComplete(www.error,false);
			}
			
			www.Dispose();
		});
	}
	
	
	
	/// <summary>
	/// Asks the service to send a recovery email; only a "true" result reports success.
	/// </summary>
	public void SendPasswordResetRequest(string Email,OnResetRequestSent onResetRequestSent)
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"ForgotPassword");
		request.AddData("Email",Email);
		
		PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"ForgotPasswordResult");
					
					if(result == "true")
					{
						onResetRequestSent(true);
					}else{
						onResetRequestSent(false);	
					}
					
				}catch{
					onResetRequestSent(false);
				}
			}else{
				onResetRequestSent(false);
			}
			
		});
		
		client = null;
		request = null;
	}
	
	
	/// <summary>
	/// Recovery path for players who are not logged in. It verifies the emailed token first and
	/// changes the password only after the server answers "true", so a bad token never reaches the
	/// change request.
	/// </summary>
	public void ChangePassword(string email,string newpassword,string verificationCode,OnResetAndChangePasswordDone onResetAndChangePasswordDone)
	{
		if(!isLoggedIn)
		{
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"VerifyPasswordRecoveryToken");
			request.AddData("Email",email);
			request.AddData("Token",verificationCode);
			
			PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
			client.SendData(request.EncodeToBytes());
			client.GetResponse((www,success)=>{
				if(success)
				{
					try{
						string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"VerifyPasswordRecoveryTokenResult");
						
						if(result == "true")
						{
							ChangePasswordWithoutLogin(email,newpassword,verificationCode,onResetAndChangePasswordDone);
						}else{
							onResetAndChangePasswordDone("Invalid token.",false);
						}
						
					}catch{
						onResetAndChangePasswordDone("Invalid response from server",false);
					}
				}else{
					onResetAndChangePasswordDone("Connection error",false);
				}
				
				www.Dispose();
			});
			
			client = null;
			request = null;
		}else{
			onResetAndChangePasswordDone("Coder error: It's unnecessary to reset password after login.",false);
		}
	}
	
	/// <summary>
	/// Reuses the "ChangePassword" service method with no user name or old password, identifying
	/// the account by email and recovery token instead.
	/// </summary>
	void ChangePasswordWithoutLogin(string email,string password,string verificationCode,OnResetAndChangePasswordDone onResetAndChangePasswordDone)
	{
		PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"ChangePassword");
		request.AddData("UserName",null);
		request.AddData("Email",email);
		request.AddData("OldPassword",null);
		request.AddData("NewPassword",password);
		request.AddData("Token",verificationCode);
		
		PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
		client.SendData(request.EncodeToBytes());
		client.GetResponse((www,success)=>{
			if(success)
			{
				try{
					string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"ChangePasswordResult");
					
					if(result == "true")
					{
						onResetAndChangePasswordDone("Password changed successfully",true);
					}else{
						onResetAndChangePasswordDone("Failed to change password",false);
					}
					
				}catch{
					onResetAndChangePasswordDone("Invalid response from server",false);
				}
			}else{
				onResetAndChangePasswordDone("Connection error",false);
			}
			
			www.Dispose();
		});
		
		client = null;
		request = null;
	}
	
	/// <summary>
	/// In-session change, allowed only for Eltetix logins; it identifies the account by Self's user
	/// name and email and needs the old password.
	/// </summary>
	public void ChangePassword(string oldpassword,string newpassword,OnChangePasswordDone onChangePasswordDone)
	{
		if(isLoggedIn && accountType == Account.Eltetix)
		{
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"ChangePassword");
			request.AddData("UserName",Self.UserName);
			request.AddData("Email",Self.Email);
			request.AddData("OldPassword",oldpassword);
			request.AddData("NewPassword",newpassword);
			
			PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
			client.SendData(request.EncodeToBytes());
			client.GetResponse((www,success)=>{
				if(success)
				{
					try{
						string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"ChangePasswordResult");
					
						if(result == "true")
						{
							onChangePasswordDone(true);
						}else{
							onChangePasswordDone(false);
						}
						
					}catch{
						onChangePasswordDone(false);
					}
				}else{
					onChangePasswordDone(false);
				}
				
				www.Dispose();
			});
			
			client = null;
			request = null;
		}else{
			onChangePasswordDone(false);
		}
	}
	
	/// <summary>
	/// Produces a 100x100 copy by bilinear sampling, so any input size or aspect ratio is squeezed
	/// to a square.
	/// </summary>
	Texture2D ReSize(Texture2D texture)
	{
		Texture2D newTexture = new Texture2D(100,100,TextureFormat.ARGB32,false);
		
		for(int i = 0; i < 100; i++)
		{
			
			
			for(int j = 0; j < 100; j++)
			{
				// Coordinates step by 0.01, so pixel 50 samples at 0.5 and pixel 99 at 0.99;
				// sample coordinate 1.0 is never reached.
				newTexture.SetPixel(i,j,texture.GetPixelBilinear(i*0.01f,j*0.01f));
			}
		}
		
		// The texture has no mip chain, and passing false keeps it readable so EncodeToPNG can run
		// on it afterwards.
		newTexture.Apply(true,false);
		
		return newTexture;
	}
	
	/// <summary>
	/// A name already in the local cache counts as added without contacting the server; otherwise
	/// the server must answer "1" before the cache is updated.
	/// </summary>
	public void AddFriend(string userNameOfFriend,OnFriendAdded onFriendAdded)
	{
		if(isLoggedIn)
		{
			if(isFriendLocalCheckOnly(userNameOfFriend))
			{
				onFriendAdded(true);
				return;
			}
			
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"AddFriend");
			request.AddData("Username",UserID);
			request.AddData("FriendUserName",userNameOfFriend);
			
			PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
			client.SendData(request.EncodeToBytes());
			client.GetResponse((www,success)=>{
				if(success)
				{
					try{
						string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"AddFriendResult");
						if(result == "1")
						{
							onFriendAdded(true);
							// The listener runs before the cache is updated, so code inside the
							// callback still sees the old friend list.
							AddFriendToLocalList(userNameOfFriend);
						}else{
							onFriendAdded(false);	
						}
						
					}catch{
						onFriendAdded(false);
					}
				}else{
					onFriendAdded(false);
				}
				
				www.Dispose();
			});
			
			client = null;
			request = null;
			
			GC.Collect();
		}else{
			onFriendAdded(false);
		}
	}
	
	/// <summary>
	/// Only names present in the local cache are sent for removal; a name missing from the cache
	/// fails at once, even if the server still lists it as a friend.
	/// </summary>
	public void RemoveFriend(string userNameOfFriend,OnFriendRemoved onFriendRemoved)
	{
		if(isLoggedIn)
		{
			if(isFriendLocalCheckOnly(userNameOfFriend))
			{
				PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"RemoveFriend");
				request.AddData("UserName",UserID);
				request.AddData("FriendUserName",userNameOfFriend);
				
				PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
				client.SendData(request.EncodeToBytes());
				client.GetResponse((www,success)=>{
					if(success)
					{
						try{
							string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"RemoveFriendResult");
							if(result == "1")
							{
								onFriendRemoved(true);
								RemoveFriendFromLocalList(userNameOfFriend);
							}else{
								onFriendRemoved(false);	
							}
							
						}catch{
							onFriendRemoved(false);
						}
					}else{
						onFriendRemoved(false);
					}
					
					www.Dispose();
				});
				
				client = null;
				request = null;
				
				GC.Collect();
			}else{
				onFriendRemoved(false);
			}
		}else{
			onFriendRemoved(false);
		}
	}
	
	/// <summary>
	/// Only Eltetix accounts can upload. The photo is shrunk to 100x100 and sent as base64 PNG, and
	/// the server's raw text or error is passed back with the outcome.
	/// </summary>
	public void UploadPhoto(Texture2D photo,OnPhotoUploaded onPhotoUploaded)
	{
		if(isLoggedIn)
		{
			if(accountType == Account.Eltetix)
			{
				Texture2D downSizedPhoto = ReSize(photo);
				
				string base64 = Convert.ToBase64String(downSizedPhoto.EncodeToPNG());
				
				// The temporary resized texture is freed as soon as its PNG bytes exist, because
				// only the base64 string is sent.
				Destroy(downSizedPhoto);
				Resources.UnloadUnusedAssets();
				
				PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"UploadProfilePhoto");
				request.AddData("UserName",UserID);
				request.AddData("ProfilePhoto",base64);
				
				PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
				client.SendData(request.EncodeToBytes());
				client.GetResponse((www,success)=>{
					if(success)
					{
						try{
							string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"UploadProfilePhotoResult");
							if(result == "1")
							{
								onPhotoUploaded(www.text,true);
								// A new envelope for the same user replaces Self after success, so
								// references to the previous Self object keep the old data.
								Self = new PRIDALINUserEnvelope(UserID);
							}else{
								onPhotoUploaded(www.text,false);	
							}
							
						}catch{
							onPhotoUploaded(www.text,false);
						}
					}else{
						onPhotoUploaded(www.error,false);
					}
					
					www.Dispose();
				});
				
				client = null;
				request = null;
				
				GC.Collect();
			}else{
				Debug.Log("Photo Upload is only Available for ElteTix Account");
				onPhotoUploaded("Photo Upload is only Available for ElteTix Account",false);
			}
		}else{
			onPhotoUploaded("Not Logged in",false);
		}
	}
	
	/// <summary>
	/// Searches users by name and returns only those not yet friends, as envelopes holding user
	/// name and full name.
	/// </summary>
	public void SearchUsers(string searchQuery,OnReceivedSearchUsersResult onReceivedSearchUsersResult)
	{
		if(isLoggedIn)
		{
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"GetUsersForFriendList");
			request.AddData("UserName",UserID);
			request.AddData("UserNameForFriend",searchQuery);
			
			PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
			client.SendData(request.EncodeToBytes());
			client.GetResponse((www,success)=>{
				if(success)
				{
					try{
						
						string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"GetUsersForFriendListResult");
						
						List<object> jsonResults = (List<object>)ANMiniJSON.Json.Deserialize(result);
						
						List<PRIDALINUserEnvelope> userList = new List<PRIDALINUserEnvelope>();
						
						for (int i = 0; i < jsonResults.Count; i++) 
						{
							Dictionary<string,object> jsonItem = (Dictionary<string,object>)jsonResults[i];
							
							string userName = (string)jsonItem["UserName"];
							
							// The flag goes through its text form, so bool.Parse accepts both
							// "True" and "true"; any other value throws and the whole search
							// reports null.
							bool isFriend = bool.Parse(jsonItem["IsFriend"].ToString());
							
							if(!isFriend)
							{
								PRIDALINUserEnvelope user = new PRIDALINUserEnvelope(userName);
								user.FullName = (string)jsonItem["FullName"];
								
								userList.Add(user);
							}
							
							jsonItem.Clear();
							jsonItem = null;
						}
						
						// A search that succeeds with no matches gives an empty array; null means
						// logged out, a failed request or an unreadable response.
						onReceivedSearchUsersResult(userList.ToArray());
						
						userList.Clear();
						userList = null;
						
						jsonResults.Clear();
						jsonResults = null;
						
						GC.Collect();
						
					}catch(Exception e){
						print(e.Message + "\n" + e.StackTrace);
						onReceivedSearchUsersResult(null);
					}
				}else{
					onReceivedSearchUsersResult(null);
				}
			});
			
			client = null;
			request = null;
		}else{
			onReceivedSearchUsersResult(null);
		}
	}
	
	public bool isLoggedIn{
		get{
			return _isLoggedIn;
		}
	}
	
	//__logout
	
	public void Logout(OnLoggedOut onLoggedOut)
	{
		// Nothing happens while logged out, and onLoggedOut is not called in that case.
		if(isLoggedIn)
		{
			// Multiplayer games must first remove this device's token on the server so
			// notifications stop; the local session ends only in the callback, once that removal
			// succeeds or no token was ever sent.
			if(isMultiplayerGame)
			{
				PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,"DeleteDeviceTokenByUserNameGameIDDeviceToken");
				request.AddData("UserName",Self.UserName);
				request.AddData("DeviceToken",DeviceToken);
				request.AddData("GameID",GameIndexID.ToString());
				
				PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
				client.SendData(request.EncodeToBytes());
				client.GetResponse((www,success)=>{
					if(success)
					{
						try{
							string result = PRIDALINRequestBuilder.GetXMLResult(www.text,"DeleteDeviceTokenByUserNameGameIDDeviceTokenResult");
							
							// A token never sent is not on the server, so any answer lets the logout go on.
							if(!isLatestTokenSent || result == "1" || result == "true")
							{
								_isLoggedIn = false;
								if(accountType == Account.Facebook)
								{
									FB.Logout();
								}
								
								UserID = string.Empty;
								
								// Deleting the record makes the next login reseed it with
								// "NoDeviceID", which differs from any real token, so the token is
								// sent again.
								PlayerPrefs.DeleteKey(LastTokenSentDataKey);
								
								onLoggedOut(true);
							}else{
								onLoggedOut(false);
							}
							
						}catch{
							onLoggedOut(false);
						}
					}else{
						onLoggedOut(false);
					}
					
					www.Dispose();
				});
				
				client = null;
				request = null;
			}else{
				_isLoggedIn = false;
				if(accountType == Account.Facebook)
				{
					FB.Logout();
				}
				
				UserID = string.Empty;
				
				PlayerPrefs.DeleteKey(LastTokenSentDataKey);
				
				onLoggedOut(true);
				
				listOfFriends.Clear();
				ListOfGroups.Clear();

				Self = null;
			}
		}
	}
	
	
	
	
	
	public string DeviceToken{
		get{
			return _DeviceToken;
		}
	}
	
	/// <summary>
	/// Stores a token delivered to this component and persists it under "DeviceToken" in
	/// PlayerPrefs.
	/// </summary>
	void OnAndroidDeviceTokenRegistered(string deviceToken)
	{	
		_DeviceToken = deviceToken; 
		SaveDeviceToken();
	}
	
	public void SaveDeviceToken()
	{
		PlayerPrefs.SetString("DeviceToken",DeviceToken);
		PlayerPrefs.Save();
	}
	
	
	//__DeviceRegistration
	
	public enum Platform
	{
		IOS = 1,
		Android = 2,
		Others = 4,
	}
	
	/// <summary>
	/// Always reports the Android value, sent as "2" in the Platform field.
	/// </summary>
	public int GetPlatform{
		get{
			return (int)Platform.Android;
		}
	}
	
	/// <summary>
	/// PlayerPrefs key holding the encoded pair "userName\ntoken" last confirmed by the server on
	/// this device.
	/// </summary>
	string LastTokenSentDataKey = "LastTokenSentData";
	/// <summary>
	/// Sends the device token at login only when the stored pair differs from the current user and
	/// token. It uses UpdateDeviceToken when only the token changed for the same user and
	/// InsertDeviceToken when the user differs.
	/// </summary>
	void SendDeviceTokenWhenLoggingIn()
	{
		isLatestTokenSent = false;
		
		if(!PlayerPrefs.HasKey(LastTokenSentDataKey))
		{
			// A first run seeds the record with this user and the "NoDeviceID" marker, which makes
			// the comparison below choose an update for this user.
			PlayerPrefs.SetString(LastTokenSentDataKey,(Self.UserName + "\n" + "NoDeviceID").EncodeTo64());
			PlayerPrefs.Save();
		}
		
		string[] lastTokenSentData = PlayerPrefs.GetString(LastTokenSentDataKey).DecodeFrom64().Split(new char[]{'\n'});
		
		// Example: stored "userA\nNoDeviceID" with Self userA and token "t1" gives an update;
		// stored "userB\nt1" with Self userA gives an insert; stored "userA\nt1" with token "t1"
		// sends nothing.
		if(lastTokenSentData[0] != Self.UserName || lastTokenSentData[1] != DeviceToken)
		{
			bool isTokenUpdate = lastTokenSentData[1] != DeviceToken && lastTokenSentData[0] == Self.UserName;
			
			string SOAPMethod = "InsertDeviceToken";
			
			if(isTokenUpdate)
			{
				SOAPMethod = "UpdateDeviceToken";
			}
			
			PRIDALINRequestBuilder request = new PRIDALINRequestBuilder(PRIDALINRequestBuilder.Format.XML,SOAPMethod);
			request.AddData("UserName",Self.UserName);
			request.AddData("DeviceToken",DeviceToken);
			request.AddData("GameID",GameIndexID.ToString());
			request.AddData("Platform",GetPlatform.ToString());
			
			PRIDALINHttpClient client = new PRIDALINHttpClient(WebServiceURL);
			client.SendData(request.EncodeToBytes());
			client.GetResponse((www,success)=>{
				if(success)
				{
					try{
						string result = PRIDALINRequestBuilder.GetXMLResult(www.text,SOAPMethod + "Result");
						if(result == "1" || result == "true")
						{
							// The record is rewritten only after the server confirms, so a failed
							// send is retried at the next login.
							Self.DeviceToken = DeviceToken;
							
							PlayerPrefs.SetString(LastTokenSentDataKey,(Self.UserName + "\n" + DeviceToken).EncodeTo64());
							PlayerPrefs.Save();
							
							isLatestTokenSent = true;
						}
						
					}catch{
					}
				}
				
				www.Dispose();
			});
			
			client = null;
			request = null;
		}else{
			// The stored pair already matches, so the token counts as sent without a request.
			isLatestTokenSent = true;
		}
	}
	
	//__Events
	
	public delegate void OnFBInitComplete();
	public delegate void OnFBHideUnity(bool isUnityShown);
	public delegate void OnFBLoginCancelled();
	
	public delegate void OnInitDone();
	
	public delegate void OnLoginSuccessfully();
	public delegate void OnLoginFailed(string error);
	public delegate void OnEltetixLoginComplete(string response,bool success);
	public delegate void OnRegistrationComplete(string message,bool success);
	public delegate void OnResetRequestSent(bool success);
	public delegate void OnResetAndChangePasswordDone(string response,bool success);
	public delegate void OnChangePasswordDone(bool success);
	
	public delegate void OnFriendAdded(bool success);
	public delegate void OnFriendRemoved(bool success);
	
	public delegate void OnLoggedOut(bool success);
	
	public delegate void OnPhotoUploaded(string response,bool success);
	public delegate void OnReceivedSearchUsersResult(PRIDALINUserEnvelope[] userList);
	
	public delegate void OnLoadedFriendsData(bool success);
	
	public enum ServerLookUpMode{
		HardCoded,
		LastSaved,
		New,
	}
	
	public delegate void OnServerDataChanged(ServerLookUpMode lookUpMode);
	
	public delegate void OnScoreUploaded(bool success);
	public delegate void OnScoresLoaded(string score,bool success);

	public delegate void OnMemberAddedToGroup(bool success);
	public delegate void OnGroupLeft(bool success);
	public delegate void OnGroupCreated(string formattedResponse,bool success);

	public delegate void OnReceivedAllGroupsIBelong(bool success);

	public delegate void OnFriendsInviteDone(bool success);
	
	//__Invite

	public enum InvitationType{
		JustInvite,
		Challenge,
	}

}
