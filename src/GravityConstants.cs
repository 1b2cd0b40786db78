/// <summary>
/// Move scores of the player simulation, which also groups elements for hints.
/// </summary>
public static class GravityConstants
{
	public const int SIMULATION_MIN_ELEMENTS_TO_TOUCH = 3;

	public const int SCORE_DESTROY_CUBE = 1;
	public const int SCORE_BOMB_ACTIVATE = 3;
	public const int SCORE_HIT_BLOCKER = 2;
	public const int SCORE_HIT_DESTROYED_BLOCKER = 3;

	// A score goal only needs cubes, so blockers count less there.
	public const int SCORE_HIT_BLOCKER_HIGH_SCORE = 1;
	public const int SCORE_HIT_DESTROYED_BLOCKER_HIGH_SCORE = 2;

	public const int SCORE_DESTROY_CUBE_NEAR_COLLECTIBLE = 2;
	public const int SCORE_DESTROY_CUBE_COLLECTIBLE_PATH = 3;
	public const int SCORE_HIT_BLOCKER_COLLECTIBLE = 3;
}
