// Stands in for the namespace GravityHint (hint tools not shipped with src/), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace GravityHint
{
	internal class Placeholder { }
}
