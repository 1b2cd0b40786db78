/// <summary>
/// Objective text and icons of one objective type on ObjectiveSummaryScreen.
/// </summary>
public interface IObjectiveSummary {
	void Initialize(LocalizedLabel messageLabel, UISprite[] spriteIcons);
	void UpdateView(Parameters neededData);
}
