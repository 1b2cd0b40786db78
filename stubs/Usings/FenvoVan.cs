// Stands in for the namespace FenvoVan (a renamed library prefix), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace FenvoVan
{
	internal class Placeholder { }
}
