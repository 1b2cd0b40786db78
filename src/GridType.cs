/// <summary>
/// Two grid kinds with fixed integers: passable is 0, impassable is 1.
/// </summary>
public enum GridType {
	PASSABLE = 0, 
	IMPASSABLE = 1
}
