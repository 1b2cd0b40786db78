/// <summary>
/// Cube colour of a level: the value is the index into the level's cubesList, so the values run
/// from 0 without gaps; one name per dragon colour.
/// </summary>
public enum TileType {
	Type1 = 0,
	Type2 = 1,
	Type3 = 2,
	Type4 = 3,
	Type5 = 4,
	Type6 = 5
}
