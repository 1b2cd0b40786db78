// PLACEHOLDER: an empty GameScene so that loading it works; the gameplay builder replaces this file.
static class GameScenePlaceholder
{
	[Scene("GameScene")]
	static void Build(SceneContext ctx) { }
}
