namespace LevelDifficulty
{
	/// <summary>
	/// One per-level difficulty adjustment, loaded and saved per level by LevelDifficultyHandler.
	/// </summary>
	public interface LevelDifficultyInterface
	{
		void Load(int level);
		void Save();
	}
}
