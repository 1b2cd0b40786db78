/*
 * Shows a chapter gate as either locked or completed from the current torch count. Opening the
 * gate reports the level completed, spends the gate's torch limit and loads the world map.
 * isPressed allows one action per show and is cleared again only if the progression report fails.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ChapterGateCompleteScreen : View {

	[SerializeField]
	private GameObject lockedChapterGate;
	[SerializeField]
	private GameObject completedChapterGate;
	[SerializeField]
	private LocalizedLabel torchLabel;
	[SerializeField]
	private UILabel torchCountLimitLabel;

	private int chapterGateLevel;
	/// <summary>
	/// Stops a double tap from spending torches twice or hiding twice; each show accepts one action.
	/// </summary>
	private bool isPressed;

	public override void OnShowEvent() {
		base.OnShowEvent();
		isPressed = false;
		// The current level is used as the gate level for the limit lookups below.
		chapterGateLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		UpdateTorchLabel();
		bool isComplete = ChapterGateScreen.IsChapterCompleted();
		SwitchGateView(isComplete);
	}

	public override void OnHideEvent() {
		base.OnHideEvent();
	}

	public override void Hide() {
		base.Hide();
		SoundManager.Instance.PlaySFX("button");
	}

	public void OnCloseButtonClick() {
		if (isPressed) {
			return;
		}
		isPressed = true;
		Hide();
	}

	public void OnOpenGateButtonClick() {
		if(isPressed) {
			return;
		}
		isPressed = true;
		// The full limit is captured first so that exactly that many torches are spent. Example:
		// 23 torches against a limit of 20 leaves 3.
		int torchCount = ChapterGateScreen.GetTorchLimitByGateLevel(chapterGateLevel);
		if (LevelProgressionManager.Instance.ReportLevelCompleted()) {
			//deduct torches in current chapter
			ChapterGateScreen.DeductCurrentTorchCount(torchCount);
			LoadingManager.LoadScene("LevelWorldMap");
		} else {
			// Re-arms the buttons so the player can try again when progression refuses the
			// completion.
			isPressed = false;
		}
	}

	private void SwitchGateView(bool isComplete) {
		lockedChapterGate.SetActive(!isComplete);
		completedChapterGate.SetActive(isComplete);
	}

	/// <summary>
	/// When exactly one torch is held, every "es" substring is removed from the localized counter
	/// text before formatting.
	/// </summary>
	private void UpdateTorchLabel() {
		int torchLimit = ChapterGateScreen.GetTorchLimitByGateLevel(chapterGateLevel);
		int currentTorchCount = ChapterGateScreen.GetCurrentTorchCount();
		string localString = Localization.Get("TORCH_COUNTER_STRING");
		if (currentTorchCount == 1) {
			localString = localString.Replace("es", string.Empty);
		}
		torchLabel.FormatText(localString, currentTorchCount);
		torchCountLimitLabel.text = torchLimit.ToString();
	}
}
