// Stands in for the namespace IDZSimpleJSON (a SimpleJSON copy), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace IDZSimpleJSON
{
	internal class Placeholder { }
}
