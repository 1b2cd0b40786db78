/// <summary>
/// Marks a board marker (MarkerCircle).
/// </summary>
public interface MarkerInterface {
}
