/*
 * A lazily created singleton that wraps the ScoreData loaded from JSON and serves score values by
 * key. The constants are the keys looked up in that file, and GetScore returns a default for keys
 * the file lacks.
 */
using UnityEngine;

public class GravityScoreData
{
	/// <summary>
	/// These strings must match the keys stored in the score file; a mismatch silently yields the
	/// default score.
	/// </summary>
	public const string SCORE_CUBE = "cubeScore";
	public const string SCORE_BOMBEDCUBE = "bombedCubeScore";
	public const string SCORE_AREABOMB = "areaBombScore";
	public const string SCORE_LINEBOMB = "lineBombScore";
	public const string SCORE_COLORBOMB = "colorBombScore";
	public const string SCORE_DOUBLEAREABOMB = "doubleBombScore";
	public const string SCORE_STANDARDBLOCKER = "standardBlockerScore";
	public const string SCORE_HEAVYBLOCKER = "heavyBlockerScore";
	public const string SCORE_STANDARDCAGE = "standardCageScore";
	public const string SCORE_HEAVYCAGE = "heavyCageScore";
	public const string SCORE_JOINT = "jointObstacleScore";
	public const string SCORE_ADDITIVE = "additiveObstacleScore";
	public const string SCORE_TRAP = "trapObstacleScore";
	public const string SCORE_THREEBOMBBLAST = "threeBombBlast";
	public const string SCORE_MOREBOMBBLAST = "4AndUpBombBlast";

	public const string SCORE_MOVESCOMPENSATION = "movesCompensation";

	private ScoreData scoreData;
	private static GravityScoreData instance;

	/// <summary>
	/// Private and empty; loading happens in Instance instead.
	/// </summary>
	private GravityScoreData()
	{
	
	}

	public static GravityScoreData Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GravityScoreData();
				// Loads right after creation, so scoreData is set before the first caller uses it.
				instance.Load();
			}

			return instance;
		}
	}

	public void Save()
	{
		scoreData.Save();
	}
	
	/// <summary>
	/// Replaces scoreData with a fresh read, discarding any values changed since the last Save.
	/// </summary>
	public void Load(){
		scoreData = ScoreData.Load();
	}

	public int GetScore(string scoreName)
	{
		return GetScore(scoreName, 0);
	}

	/// <summary>
	/// Checks Exists before indexing, because indexing a missing key would throw. For example,
	/// GetScore("cubeScore", 10) returns 10 when the key is absent.
	/// </summary>
	public int GetScore(string scoreName, int defaultScore)
	{
		if(scoreData.Exists(scoreName)){
			return scoreData[scoreName];
		}
		return defaultScore;
	}

}
