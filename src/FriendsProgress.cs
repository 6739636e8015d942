using UnityEngine;

/// <summary>
/// A friend's photo and the level they reached, for their marker on the level map.
/// </summary>
public class FriendsProgress
{
	public Texture profilerPhoto;
	public int LevelIndex;
}
