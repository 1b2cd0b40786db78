/// <summary>
/// Level goal kinds under their progression names; each number equals its ObjectiveType.
/// </summary>
public class MultiProgressionRule {
	public enum LEVEL_OBJECTIVES {
		HIT_SCORE = (int)ObjectiveType.TARGET_SCORE,
		DESTROY_BLOCKER = (int)ObjectiveType.DESTROY_BLOCKER,
		COLLECT_CUBE = (int)ObjectiveType.COLLECT_CUBES,
		CLEAR_THE_IMPURITY = (int)ObjectiveType.CLEAR_IMPURITIES,
		COLLECT_OBJECT = (int)ObjectiveType.COLLECT_OBJECTS,
		DEFEAT_BOSS = (int)ObjectiveType.DEFEAT_BOSS,
		REMOVE_DISEASE = (int)ObjectiveType.REMOVE_DISEASE
	}
}
