// Stands in for the namespace Gravity.ObjectExtentions (object extensions not shipped with src/), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace Gravity.ObjectExtentions
{
	internal class Placeholder { }
}
