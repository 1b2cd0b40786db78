/// <summary>
/// A node button of the world map: level, boss, chapter gate or transition.
/// </summary>
public interface ILevelButton {
	void Lock();
	void Unlock();
	void Show();
	void Hide();
	void SetLevelToPlay(int chapter, int level);
	void PlayUnlockAnimation();
	bool IsUnlockAnimationPlaying();
	void Reveal();
	bool IsRevealing();
}
