/// <summary>
/// Marks a dialog with one neutral button.
/// </summary>
public interface IPopupDialog {
}
