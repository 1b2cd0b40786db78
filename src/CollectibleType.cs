/// <summary>
/// Collectible object kinds as level data stores them (ints).
/// </summary>
public enum CollectibleType {
	HAM = 0,
	NEWCOLLECTIBLE = 1
}
