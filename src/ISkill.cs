/// <summary>
/// A boss skill: Execute does it, GetStatement gives the text shown for it.
/// </summary>
public interface ISkill {
	void Execute();
	string GetStatement();
}
