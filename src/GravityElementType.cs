/// <summary>
/// What a board element is.
/// </summary>
public enum GravityElementType {
	CUBE = 0,
	BOMB = 1,
	BLOCKER = 2,
	IMPURITY = 3,
	COLLECTIBLE = 4
}
