using UnityEngine;

/// <summary>
/// One row of a level's top-ten board: first name, photo and best score on that level.
/// </summary>
public class FriendsScoreDataOfLevel
{
	public string FirstName;
	public Texture profilerPhoto;
	public int bestScore;
}
