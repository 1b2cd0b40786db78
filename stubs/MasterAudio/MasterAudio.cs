// Stands in for the namespace DarkTonic.MasterAudio (the MasterAudio audio plugin), which src/ names only in a `using`
// line; nothing in it is used, so it only has to exist.
namespace DarkTonic.MasterAudio
{
	internal class Placeholder { }
}
