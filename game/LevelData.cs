/// <summary>
/// Saved results of one level; a zero time or score means no result yet.
/// </summary>
[System.Serializable]
public class LevelData
{
	public int bestScore;
	public int bestTime;
	public int bestGoldTime;
	public int dominosWon;
	public TrophyType trophy;
}
