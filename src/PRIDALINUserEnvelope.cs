using UnityEngine;

/// <summary>
/// One player (self, a friend or a search result) as the social manager knows them. Name, email
/// and photo arrive in the background from the account the manager is logged in with; the score
/// string (DummyFinalScore JSON) from the game server.
/// </summary>
public class PRIDALINUserEnvelope
{
	public string UserName;
	public string FullName;
	public string Email;
	public string Score;
	public string DeviceToken;

	public Texture2D ProfilePicture;
	public bool profilePictureLoaded;

	public PRIDALINMultiplayerSocialManager.Account accountType;

	/// <summary>
	/// Takes the account type of the current login and starts loading name, photo and score.
	/// Nothing loads while logged out.
	/// </summary>
	public PRIDALINUserEnvelope(string userName)
	{
		UserName = userName;
		accountType = PRIDALINMultiplayerSocialManager.Instance.accountType;

		PRIDALINMultiplayerSocialManager.Instance.LoadEnvelopDataInBackground(this);

		PRIDALINMultiplayerSocialManager.Instance.LoadScoresGeneric(userName,(string score,bool success)=>{
			if(success)
				Score = score;
		});
	}
}
