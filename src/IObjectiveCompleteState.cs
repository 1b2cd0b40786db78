/// <summary>
/// Marks an objective view that shows when its objective is complete.
/// </summary>
public interface IObjectiveCompleteState {
}
