// Stands in for the namespace Gardedor (a library prefix), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace Gardedor
{
	internal class Placeholder { }
}
