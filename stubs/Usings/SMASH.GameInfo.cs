// Stands in for the namespace SMASH.GameInfo (the SMASH game-info toolkit), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace SMASH.GameInfo
{
	internal class Placeholder { }
}
