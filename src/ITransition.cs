/// <summary>
/// The world-map walk from one level node to the next.
/// </summary>
public interface ITransition {
	void Initialize();
	void TransitionUpdate();
	void Finish();
}
