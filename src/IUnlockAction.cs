using System.Collections;

/// <summary>
/// What the world map does when a level node unlocks; SignalUnlock runs as a coroutine.
/// </summary>
public interface IUnlockAction {
	void Initialize();
	IEnumerator SignalUnlock();
	void Finish();
}
