/// <summary>
/// Marks a dialog with positive and negative buttons.
/// </summary>
public interface IChoiceDialog {
}
