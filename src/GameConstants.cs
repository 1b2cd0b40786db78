/// <summary>
/// Keys into the bundled constants file. Get&lt;T&gt; must use the type the entry was stored as: an
/// INT entry read as float throws InvalidCastException, and a missing key throws
/// NullReferenceException.
/// </summary>
public class GameConstants
{
	//AREA_CUBE_COUNT: it determines how many cubes must be destroyed, before the area bomb is created
	//LINE_CUBE_COUNT: it determines how many cubes must be destroyed, before the line bomb is created
	//COLOR_CUBE_COUNT: it determines how many cubes of the same color must be destroyed, before the color bomb is created
	public const string AREA_CUBE_COUNT = "BOMB_CUBECOUNT_AREA";
	public const string LINE_CUBE_COUNT = "BOMB_CUBECOUNT_LINE";
	public const string COLOR_CUBE_COUNT = "BOMB_CUBECOUNT_COLOR";
	public const string DOUBLEAREA_CUBE_COUNT = "BOMB_CUBECOUNT_DOUBLEAREA";


	//AREA_BOMB_MIN_LEVEL: determine the minimum bomb-level of the AreaBomb
	//LINE_BOMB_MIN_LEVEL: determine the minimum bomb-level of the LineBomb
	//COLOR_BOMB_MIN_LEVEL: determine the minimum bomb-level of the ColorBomb
	public const string AREA_BOMB_MIN_LEVEL = "BOMB_MINLEVEL_AREA";
	public const string LINE_BOMB_MIN_LEVEL = "BOMB_MINLEVEL_LINE";
	public const string COLOR_BOMB_MIN_LEVEL = "BOMB_MINLEVEL_COLOR";
	public const string DOUBLEAREA_BOMB_MIN_LEVEL = "BOMB_MINLEVEL_DOUBLEAREA";

	/*
	 * PREBOOSTER_WHIRLWIND_TUTORIAL
	 * The level id that will trigger pre-game booster whirlwind tutorial
	 */
	public const string PREBOOSTER_WHIRLWIND_TUTORIAL = "PREBOOSTER_WHIRLWIND_TUTORIAL";

	//BOMB_FORCE: determines how much force will be applied to the removed cubes from the bomb
	public const string BOMB_FORCE = "BOMB_FORCE";
	//BOMB_RADIUS: determines the radius of other cubes affected on the bomb

	public const string BOMB_RADIUS = "BOMB_RADIUS";
	//CUBE_COMBO_FORCE: determines how much force will be applied to the removed cubes from + shaped swap
	public const string CUBE_COMBO_FORCE = "CUBE_COMBO_FORCE";

	//CUBE_COMBO_RADIUS: determines the radius of other cubes affected on + shaped swapped cube
	public const string CUBE_COMBO_RADIUS = "CUBE_COMBO_RADIUS";

	//OBSTACLE_HINT_TIME: determines what is the delay before hinting will show up
	public const string OBSTACLE_HINT_TIME = "OBSTACLE_HINT_TIME";
	public const string COLLECTIBLE_HINT_TIME = "COLLECTIBLE_HINT_TIME";
	public const string BOMB_IDLE_TIME = "BOMB_IDLE_TIME";
	//SHUFFLE_TIME: determines how long(seconds) does shuffling take 
	public const string SHUFFLE_TIME = "SHUFFLE_TIME";
	public const string FB_CONNECT_LEVELS = "FB_CONNECT_LEVELS";

	public GameConstantsData constantsData;

	static GameConstants instance;
	/// <summary>
	/// Reads the JSON once, on first access to Instance. Later changes to the file are not seen by
	/// this instance.
	/// </summary>
	GameConstants()
	{
		constantsData = GameConstantsData.Load();
	}

	public static GameConstants Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameConstants();
			}
			return instance;
		}
	}

	public T Get<T>(string key)
	{
		return constantsData.Get<T>(key);
	}
}
