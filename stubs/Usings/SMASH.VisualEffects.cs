// Stands in for the namespace SMASH.VisualEffects (the SMASH effects toolkit), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace SMASH.VisualEffects
{
	internal class Placeholder { }
}
