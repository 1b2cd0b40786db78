// Stands in for the namespace GravityEditor (editor tools not shipped with src/), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace GravityEditor
{
	internal class Placeholder { }
}
