// Stands in for the namespace SMASH.UI (the SMASH UI toolkit), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace SMASH.UI
{
	internal class Placeholder { }
}
