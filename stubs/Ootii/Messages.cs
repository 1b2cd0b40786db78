// Stands in for the namespace com.ootii.Messages (the ootii message dispatcher), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace com.ootii.Messages
{
	internal class Placeholder { }
}
