/// <summary>
/// Single-method contract; each implementer performs its own setup when Setup is called.
/// </summary>
public interface IWorldMapElement 
{
	void Setup();
}
