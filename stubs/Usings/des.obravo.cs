// Stands in for the namespace des.obravo (a renamed library prefix), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace des.obravo
{
	internal class Placeholder { }
}
