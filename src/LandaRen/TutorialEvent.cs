namespace LandaRen
{
	/// <summary>
	/// Player actions a tutorial waits for. Gameplay posts these numbers as the int "event" of
	/// TUTORIAL_EVENT, and prefabs store them, so they keep their values.
	/// </summary>
	public enum TutorialEvent
	{
		NONE = 0,
		COMBINED_CUBES = 1,
		BOMB_CREATED_AREA = 2,
		BOMB_CREATED_LINE = 3,
		BOMB_CREATED_COLOR = 4,
		BOMB_EXPLODED_AREA = 5,
		BOMB_EXPLODED_LINE = 6,
		BOMB_EXPLODED_COLOR = 7,
		DELAY_EVENT = 8,
		BOSS_HIT = 9,
		OBS_BLOCKER_DESTROYED = 10,
		BOOSTER_CLICKED = 12,
		ROTTENMEAT_DESTROYED = 13,
		BOMB_CREATED_DOUBLEAREA = 16,
		BOMB_TRIGGERED = 18
	}
}
