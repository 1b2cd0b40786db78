/// <summary>
/// Marks a dialog that closes itself after a time.
/// </summary>
public interface ITimedDialog {
}
