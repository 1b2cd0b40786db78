/*
 * Shared scoring values for the simulated player. SimulateCollectCubes reads SCORE_ELEMENT for
 * non-target elements and SCORE_BOMB_EXPLODED once per bomb.
 */
namespace GravityPlayerSimulation
{
	public class SimulationConstants
	{
		public const int MINIMUM_ELEMENT_COMBO = 3;
		
		// BASE SCORES
		public const int SCORE_ELEMENT = 1;
		public const int SCORE_BOMB_CREATED = 2;
		/// <summary>
		/// Added once per exploded bomb, before any tile or blocker points.
		/// </summary>
		public const int SCORE_BOMB_EXPLODED = 3;
		public const int SCORE_BLOCKER_DAMAGED = 2;
		public const int SCORE_BLOCKER_DESTROYED = 3;
		public const int SCORE_GOALBLOCKER_DAMAGED = 3;
		public const int SCORE_GOALBLOCKER_DESTROYED = 5;

		// COLLECT OBJECT
		public const int SCORE_COLLECTOBJECT_CUBE_BESIDE = 2;
		public const int SCORE_COLLECTOBJECT_CUBE_UNDER = 3;
		public const int SCORE_COLLECTOBJECT_BOMBCREATED_UNDER = 3;
		public const int SCORE_COLLECTOBJECT_BOMBDESTROYED_UNDER = 5;
		public const int SCORE_COLLECTOBJECT_BLOCKERHIT_UNDER = 3;
		public const int SCORE_COLLECTOBJECT_BLOCKERDESTROYED_UNDER = 5;

		// COLLECT CUBE
		public const int SCORE_COLLECTCUBE_TOUCHED_TARGET = 4;
		public const int SCORE_COLLECTCUBE_HIT_TARGET = 3;

		// GRIP DISTANCE
		public const float COLLECTOBJECT_RANGE_X = 1f;
	}
}
