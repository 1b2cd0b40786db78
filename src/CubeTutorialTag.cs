/// <summary>
/// Tutorial tags of cubes; HINT_COLLIDER is the first focused tag, whose cubes stay lit when the
/// board is darkened.
/// </summary>
public enum CubeTutorialTag {
	HINT_COLLIDER = 1
}
