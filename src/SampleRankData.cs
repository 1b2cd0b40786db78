/// <summary>
/// One row of a level's friend ranking.
/// </summary>
public class SampleRankData {
	public string id;
	public string name;
	public int score;
	public int rank;
}
