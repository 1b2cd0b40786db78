// PLACEHOLDER: an empty LevelWorldMap so that loading it works; the world-map builder replaces this file.
static class LevelWorldMapPlaceholder
{
	[Scene("LevelWorldMap")]
	static void Build(SceneContext ctx) { }
}
