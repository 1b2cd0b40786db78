// Stands in for the namespace SMASH.Tweening (the SMASH tweening toolkit), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace SMASH.Tweening
{
	internal class Placeholder { }
}
