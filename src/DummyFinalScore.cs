/// <summary>
/// Compact score list sent to and read from the game server as JSON: one best score per level,
/// then the level number as the last element (see DemoFinalStars.ToDummy).
/// </summary>
[System.Serializable]
public class DummyFinalScore
{
	public int[] s;
}
