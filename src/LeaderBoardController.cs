/*
 * Turns the social manager's friend list into game data. GetFrendsData reads each friend's level
 * from the last entry of their decoded score array and shows their photo on the marker at that
 * index. GetTop10FriendsDataOfLevel collects every friend's best score on one level, sorts the
 * scores in descending order and keeps at most ten. Both return null when the player is not logged
 * in or the friend list is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderBoardController : MonoBehaviour {

	/// <summary>
	/// Indexed by a friend's level number, so it needs an entry for every level a friend can reach.
	/// </summary>
	public Transform[] MyFriend;

	public static LeaderBoardController Instance;

	public int TotalFriends;

	public int SelfLevelIndex;

	// Use this for initialization
	void Start () 
	{
		Instance = this;
	
	}

	public FriendsProgress[] GetFrendsData()
	{
		if(PRIDALINMultiplayerSocialManager.Instance.isLoggedIn)
		{
			if(ScrollView.instance)
			{
				ScrollView.instance.CallthisLater();
			}

			List<PRIDALINUserEnvelope> friends = PRIDALINMultiplayerSocialManager.Instance.listOfFriends;

			if(friends != null && friends.Count > 0)
			{
				FriendsProgress[] myFriends = new FriendsProgress[friends.Count];
				for(int i = 0; i < friends.Count; i++)
				{
					myFriends[i] = new FriendsProgress();
					myFriends[i].profilerPhoto = friends[i].ProfilePicture;

					TotalFriends = friends.Count;

					// A score that fails to decode leaves LevelIndex at whatever FriendsProgress
					// starts it at, and the friend is still placed.
					try
					{
							int[] friendScores = StarSystem.Instance.DeserializeScore(friends[i].Score).s;
							print("Name[" + friends[i].UserName + "].Score : " +friends[i].Score );
						
						  myFriends[i].LevelIndex = friendScores[friendScores.Length -1];
					}
					catch
					{
					
					}

					int index = myFriends[i].LevelIndex;

					print("***************Level Index**********************\n" + myFriends[i].LevelIndex);
					ProfilePic p = MyFriend[index].GetComponent<ProfilePic>();

					if(p != null)
					{
						if(p.pics==null)
							p.pics = new List<Texture>();

						// Photos accumulate in the marker's list, and check() then runs with the
						// updated list.
						p.pics.Add(myFriends[i].profilerPhoto);
						p.check();
					}
					MyFriend[index].gameObject.SetActive(true);
				}

				System.GC.Collect();

				return myFriends;
			}

		}
		return null;
	}

	public FriendsScoreDataOfLevel[] GetTop10FriendsDataOfLevel(int levelIndex)
	{
		if(PRIDALINMultiplayerSocialManager.Instance.isLoggedIn)
		{
			List<PRIDALINUserEnvelope> friends = PRIDALINMultiplayerSocialManager.Instance.listOfFriends;
			if(friends != null && friends.Count > 0)
			{
				int maxCount = 10;
				FriendsScoreDataOfLevel[] myFriends = new FriendsScoreDataOfLevel[friends.Count];
				for(int i = 0; i < friends.Count; i++)
				{
					myFriends[i] = new FriendsScoreDataOfLevel();

					// A decoding failure, or a level index past the end of a friend's array,
					// leaves bestScore at its default.
					try
					{
						DummyFinalScore myScoreObject = StarSystem.Instance.DeserializeScore(friends[i].Score);

						myFriends[i].bestScore = myScoreObject.s[levelIndex];
					}
					catch
					{
					}
					// Takes the first word of the full name; a name without spaces is used whole.
					myFriends[i].FirstName = friends[i].FullName.Split(' ')[0];
					myFriends[i].profilerPhoto = friends[i].ProfilePicture;
				}

				// Each position i ends up holding the largest remaining score. Scores 3, 7, 5
				// become 7, 3, 5 and then 7, 5, 3. Equal scores are never swapped.
				for(int i = 0;i < myFriends.Length;i++)
				{

					for(int j = i + 1;j < myFriends.Length;j++)
					{
						
					
						if(myFriends[i].bestScore < myFriends[j].bestScore)
						{
							FriendsScoreDataOfLevel data = myFriends[i];
							myFriends[i] =  myFriends[j];
							myFriends[j] = data;
						}
					}
				}

				// Truncated after sorting, so only the ten highest remain.
				if(myFriends.Length > maxCount)
					System.Array.Resize(ref myFriends, maxCount);

				System.GC.Collect();
				
				return myFriends;
			}
		
		}
		return null;
	}


}
