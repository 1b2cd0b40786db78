/// <summary>
/// HUD view of one objective type, driven by ObjectiveViewHandler.
/// </summary>
public interface IObjectiveImplementor {
	void UpdateView(Parameters neededData);
	void ShowView();
	void HideView();
	void MarkComplete();
	float GetCompleteDelay();
	void Destroy();
}
