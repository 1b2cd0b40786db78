/// <summary>
/// Obstacle kinds as level data stores them (ints). 9 is the plain impurity; 4, 11, 12, 13 and 15
/// are the other kinds an impurity icon may come from, and 8 is the contagious (exploding)
/// impurity whose icon the disease goals show (GravityObstacleData, GravitySimpleLevelData).
/// </summary>
public enum BlockerType {
	NONE = 0,
	WOOD_BOX = 1,
	WOOD_BARREL = 2,
	STONE_BOX = 3,
	IMPURITY_WEB = 4,
	WOOD_LINE = 5,
	STONE_LINE = 6,
	BRICK = 7,
	IMPURITY_CONTAGIOUS = 8,
	IMPURITY = 9,
	LEVEL_DIVIDER = 10,
	IMPURITY_HELMET = 11,
	IMPURITY_CAGE = 12,
	IMPURITY_SICKNESS = 13,
	DIAMOND_WOOD = 14,
	ROTTEN_MEAT = 15,
	DIAMOND_STONE = 16,
	AREA_DESTROYER = 17,
	BANDIT = 18,
	BOSS = 19
}
