/*
 * Drives social login and score syncing for the leaderboard. Start subscribes to the social
 * manager's init event and registers callbacks. A successful login checks whether the account
 * changed, starts SyncMyScore, stores the user ID and requests the friend list. A loaded friend
 * list schedules CallFriendsData two seconds later; it merges online and local best scores, sets
 * profile pictures and persists the result. Failure or cancellation hides the processing HUD with
 * an error after two seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using PRIDALIN;

public class LeaderBoard : MonoBehaviour {


	public const int GameIndexID = 4;
	public const string GameNameID = "com.eltetix.WaterRingtoss3d";


	public static LeaderBoard Instance;
	public GameObject Friend;
	public List< GameObject> MyFriendList;

	public Shader PhotoShader;
	
	int TotalFriend;
	int CurentPage;
	
	public TextMesh VisibalGamename;
	
	int Visibalgameindex;
	public Transform ProfilePic;
	public GameObject DataNotRetrive;
	
	bool firsttimescorechek;
	
	public Material SimpleFb;
	
	List<PRIDALINUserEnvelope> FriendList;

	private LeaderBoard()
	{
		Instance = this;
	}
	public void Start()
	{
		print("Calling start");
		
		PRIDALINMultiplayerSocialManager.isMultiplayerGame = false;

		// Init is requested only once the social manager reports that Facebook initialisation has
		// finished.
		PRIDALINMultiplayerSocialManager.Instance.onFBInitComplete+=delegate
		{
			InitCalling();
		};

		// Three callbacks are assigned with =, replacing any earlier handler. The cancel handler
		// is added with +=, so it accumulates if this runs again.
		IntiComplated();

	}


	void InitCalling()
	{
		PRIDALINMultiplayerSocialManager.Instance.Init(GameIndexID, GameNameID, delegate () {
			
		}, PRIDALINMultiplayerSocialManager.InvitationType.JustInvite);

	}


	public void LateCall2()
	{
		// Starts a Facebook login and shows the processing HUD only when not already logged in;
		// the login callbacks below hide the HUD.
		if(!FB.IsLoggedIn){
			PRIDALINMultiplayerSocialManager.Instance.Login(PRIDALINMultiplayerSocialManager.Account.Facebook);
			PRIDALIN.PRIDALINHud.Instance.ShowProcessingHud ("Processing..".TranslateIfAvailable ());
		}
	}
	
	
	/// <summary>
	/// True only when a stored user ID exists and differs from the account just logged in.
	/// SyncMyScore and CallFriendsData then let online scores overwrite local ones.
	/// </summary>
	static bool forceScoreWrite;
	
	static PRIDALINMultiplayerSocialManager.OnInitDone pk;
	
	void IntiComplated()
	{
		
		PRIDALINMultiplayerSocialManager.Instance.onLoginSuccessfully = delegate 
		{
			// Invoke finds the method by its name string, so renaming ShowEndWithSuccess or
			// ShowEndWithSuccessFailed silently breaks these delayed calls.
			Invoke("ShowEndWithSuccess",2);
			Debug.Log("onLoginSuccessfully: "+FB.UserId);
			forceScoreWrite= false;
			string ID;
			// With no stored ID, forceScoreWrite stays false and scores are merged.
			if(PlayerPrefs.HasKey("currentLoggedInUser"))
			{
				if(PRIDALIN.PlayerPrefsX.GetString("currentLoggedInUser", out ID))
				{
					if(ID==PRIDALINMultiplayerSocialManager.Instance.UserID)
					{
						forceScoreWrite =false;
					}else 
					{
						// For a different account, the local star records are dropped before that
						// account's online scores are written.
						PlayerPrefs.DeleteKey("LevelStarsPlayerPref");
						forceScoreWrite =true;
					}
				}
			}
			
			StartCoroutine(SyncMyScore());
			
			// Stored after the comparison above, so the next login compares against this user.
			PRIDALIN.PlayerPrefsX.SetString("currentLoggedInUser",PRIDALINMultiplayerSocialManager.Instance.UserID);
			
			PRIDALINMultiplayerSocialManager.Instance.LoadFriendsData();
			
		};
		
		PRIDALINMultiplayerSocialManager.Instance.onLoginFailed =delegate (string error)
		{
			Invoke("ShowEndWithSuccessFailed",2);
			
			print("Failed");
		
		};
		
		
		PRIDALINMultiplayerSocialManager.Instance.onFBLoginCancelled += delegate ()
		{
			Invoke("ShowEndWithSuccessFailed",2);
		};
		
		PRIDALINMultiplayerSocialManager.Instance.onLoadedFriendsData = delegate (bool success) 
		{
			if(success){
				
				Debug.Log("Friend List Fetched "+success);
				FriendList = PRIDALINMultiplayerSocialManager.Instance.listOfFriends;
				
				Debug.Log("My Friend "+FriendList.Count);
				
				// The two-second delay comes before CallFriendsData reads the friends and the
				// player's own score.
				Invoke("CallFriendsData",2);
				
				if(ScrollView.instance)
				{
					ScrollView.instance.CallthisLater();
				}
				
			}else {print("Not Loaded");}
			
			
		};
	}



	IEnumerator SyncMyScore()
	{
		// Checks at 5, 8, 12, 17 and 23 seconds after starting, then gives up at 30 seconds
		// without any message if no score arrives.
		yield return new WaitForSeconds(5);
		
		for (int i=0;i<5;i++)
		{
			string selfScore = PRIDALINMultiplayerSocialManager.Instance.Self.Score;
			
			
			if(selfScore!=null && selfScore.Length >= 1)
			{
				if(forceScoreWrite)
				{
					// Stored in the form StarSystem reads back (per-level records), not the compact score list.
					int[] myScoresOnline= StarSystem.Instance.DeserializeScore(selfScore).s;
					
					DemoFinalStars onlineLevels= new DemoFinalStars();
					// One record for each online entry, the last one included. Only BestScore is
					// filled; other fields keep their defaults.
					onlineLevels.MainClass= new DemoAllStarConditions[myScoresOnline.Length];
					
					for(int j=0;j<myScoresOnline.Length;j++)
					{
						onlineLevels.MainClass[j]= new DemoAllStarConditions();
						onlineLevels.MainClass[j].BestScore =myScoresOnline[j];
					}
					
					PRIDALIN.PlayerPrefsX.SetString("LevelStarsPlayerPref",Newtonsoft.Json.JsonConvert.SerializeObject(onlineLevels));
					PRIDALIN.PlayerPrefsX.Save();
				}
				else 
				{
					DummyFinalScore selfScoreObject= StarSystem.Instance.DeserializeScore(selfScore);
					
					
					int[] myScoresOnline= selfScoreObject.s;
					
					int[] newScore= new int[myScoresOnline.Length];
						


					// The last online entry holds the level number, not a score, so the merge
					// stops one short of it. For example, local 120 and online 90 keep 120 both in
					// StarSystem and in newScore.
					for(int j=0;j<myScoresOnline.Length-1;j++)
					{
						
						
						if(StarSystem.Instance.AllData.MainClass[j].BestScore>myScoresOnline[j])
						{
							newScore[j]= StarSystem.Instance.AllData.MainClass[j].BestScore;
							
						}else newScore[j]=myScoresOnline[j];
						
						StarSystem.Instance.AllData.MainClass[j].BestScore =newScore[j];
					}
					
					// The online level number replaces the local one with no comparison.
					LevelScreenScript.LevelNo =myScoresOnline[myScoresOnline.Length-1];
					
					
					
					// Serialized after the merge, so the upload carries the merged best scores.
					string scoreString = StarSystem.Instance.SerializeScore();
					
					PRIDALINMultiplayerSocialManager.Instance.UploadScore(scoreString,new PRIDALINMultiplayerSocialManager.OnScoreUploaded( 	(bool a)=>
					                                                                                                                {
						print("Player already logged in so sync the score...");
						
					} 	));
				}
				
				// Stops after the first check that finds a score, whichever branch ran.
				yield break;
			}
			
			yield return new WaitForSeconds(i+3);
		}
	}
	
	void ShowEndWithSuccess()
	{
		PRIDALIN.PRIDALINHud.Instance.HideProcessingWithSuccess("Successfully Logged In".TranslateIfAvailable());
	}
	
	void ShowEndWithSuccessFailed()
	{
		PRIDALIN.PRIDALINHud.Instance.HideProcessingWithError("Cancelled".TranslateIfAvailable());
	}
	
	/// <summary>
	/// Runs 2 s after the friend list loads. After another player it copies the online scores over
	/// the local ones; for the same player it keeps the higher of each. It persists them. With no
	/// online score it copies nothing.
	/// </summary>
	void CallFriendsData()
	{
		// Places friends' markers on the level map first; the array it returns is not used here.
		LeaderBoardController.Instance.GetFrendsData();
		ProfilePic.gameObject.GetComponent<Renderer>().material.mainTexture =PRIDALINMultiplayerSocialManager.Instance.Self.ProfilePicture;
		
		string selfScore = PRIDALINMultiplayerSocialManager.Instance.Self.Score;
		
		if(selfScore!=null && selfScore.Length >= 1)
		{
			DummyFinalScore selfScoreObject= StarSystem.Instance.DeserializeScore(selfScore);
			
			
			int[] myScoresOnline= selfScoreObject.s;
			
			for(int j=0;j<myScoresOnline.Length-1;j++)
			{
				
				
				// After another player the online best scores replace the local ones; the same
				// player keeps the higher of the two, as SyncMyScore does.
				if(forceScoreWrite || myScoresOnline[j]>StarSystem.Instance.AllData.MainClass[j].BestScore)
				{
					StarSystem.Instance.AllData.MainClass[j].BestScore =myScoresOnline[j];
				}
			}
			
			// As in SyncMyScore, the last online entry is the level number.
			LevelScreenScript.LevelNo =myScoresOnline[myScoresOnline.Length-1];
			
			// For the same player, the higher of the online level and LevelCompleteInt wins.
			// Online 7 and local 9 give 9 only when forceScoreWrite is false; after an account
			// change, 7 is kept.
			if(!forceScoreWrite && LevelScreenScript.LevelCompleteInt>LevelScreenScript.LevelNo)
			{
				LevelScreenScript.LevelNo =LevelScreenScript.LevelCompleteInt;
			}
			
			PlayerPrefsX.SetInt("levelcompleted",LevelScreenScript.LevelNo);
			
			string jsonlevelScore =Newtonsoft.Json.JsonConvert.SerializeObject(StarSystem.Instance.AllData);
			
			PlayerPrefsX.SetString("LevelStarsPlayerPref",jsonlevelScore);
			
			PlayerPrefsX.Save();
		}
		
		
		if(ScoreCounter.instance)
		{
			
			ScoreCounter.instance.SelfProPic.GetComponent<Renderer>().material.mainTexture  = PRIDALINMultiplayerSocialManager.Instance.Self.ProfilePicture;
			ScoreCounter.instance.FbBtnTrans.localPosition = new Vector3(1.51598f,-1.468895f,-3.71701f);
		}
		if(ScrollView.instance)
		{
			ScrollView.instance.CallthisLater();
		}
		
		MainScreenScript.instance.OnInitComplete();
		
		
		// Stars are recounted last, after the best scores have been changed and saved.
		StarSystem.Instance.CountStars();
	}
	
	void LateCall()
	{
		
		PRIDALINMultiplayerSocialManager.Instance.LoadFriendsData();
	}


	public void RefreshFriendData()
	{
		PRIDALINMultiplayerSocialManager.Instance.RefreshMyAndFriendsScores();
	}
}
