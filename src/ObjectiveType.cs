/// <summary>
/// Level goal kinds as the objectives data stores them (ints, from 0 without gaps): 1 destroy, 2
/// collect cubes, 3 clear impurities, 4 collect objects, 5 boss, 6 disease.
/// </summary>
public enum ObjectiveType {
	TARGET_SCORE = 0,
	DESTROY_BLOCKER = 1,
	COLLECT_CUBES = 2,
	CLEAR_IMPURITIES = 3,
	COLLECT_OBJECTS = 4,
	DEFEAT_BOSS = 5,
	REMOVE_DISEASE = 6,
	MAX_SCORE = 7
}
