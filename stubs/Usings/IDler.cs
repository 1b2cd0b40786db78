// Stands in for the namespace IDler (a library prefix of the publisher's), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace IDler
{
	internal class Placeholder { }
}
