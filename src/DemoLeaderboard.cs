/*
 * Fills a ten-slot level leaderboard display with the logged-in player's friends each time the
 * object is enabled. It asks LeaderBoardController for the friends ranked by best score on the
 * current level, then copies each one's photo, first name and score into the matching renderer and
 * text slots.
 */
using UnityEngine;

public class DemoLeaderBoard : MonoBehaviour {

	public static DemoLeaderBoard Instance;

	public Renderer[] ProfilePhotoRender = new Renderer[10];
	public TextMesh[] NameTextMesh = new TextMesh[10];
	public TextMesh[] ScoreTextMesh = new TextMesh[10];

	void Awake ()
	{
		Instance = this;
	}

	public void OnEnable()
	{
		if(LeaderBoardController.Instance && PRIDALINMultiplayerSocialManager.Instance.isLoggedIn)
		{
			// LevelNo minus one is passed as the index into each friend's score array. Slots past
			// the number of friends returned keep whatever they showed before.
			FriendsScoreDataOfLevel[] MyFriends = LeaderBoardController.Instance.GetTop10FriendsDataOfLevel(LevelScreenScript.LevelNo - 1);

			if(MyFriends.Length < 10)
			{
				for(int i = 0; i < MyFriends.Length; i++)
				{
					ProfilePhotoRender[i].material.mainTexture = MyFriends[i].profilerPhoto;
					NameTextMesh[i].text = MyFriends[i].FirstName;
					ScoreTextMesh[i].text = MyFriends[i].bestScore.ToString();

				}
			}
			else
			{
				for(int i = 0; i < 10; i++)
				{
					ProfilePhotoRender[i].material.mainTexture = MyFriends[i].profilerPhoto;
					NameTextMesh[i].text = MyFriends[i].FirstName;
					ScoreTextMesh[i].text = MyFriends[i].bestScore.ToString();
				}

			}
		}
	}
}
