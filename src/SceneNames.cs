/// <summary>
/// Holds each scene's name as a compile-time string constant, so callers share one identifier per
/// scene instead of repeating literals.
/// </summary>
public class SceneNames  {
    public const string SPLASH_SCENE_STRING = "SplashScene";
    public const string MAIN_MENU_SCENE_STRING = "MainMenuScene";
    /// <summary>
    /// The level-select constant's value is "LevelWorldMap", not a level-select name.
    /// </summary>
    public const string LEVEL_SELECT_SCENE_STRING = "LevelWorldMap";
    public const string GAME_SCENE = "GameScene";
    public const string ARTIST_WORLD_MAP_WORKSPACE = "ArtistWorldMap";
    public const string CLEANUP_SCENE = "CleanupScene";
    public const string WORLD_MAP_LOAD_TEST_SCENE = "WorldMapLoadTest";
}
