/// <summary>
/// Two element kinds, cube and blocker, fixed to the integers 0 and 1.
/// </summary>
public enum ElementType {
	CUBE = 0, 
	BLOCKER = 1
}
