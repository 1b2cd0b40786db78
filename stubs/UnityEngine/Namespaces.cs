// Stands in for the Unity engine: the UnityEngine.Events and UnityEngine.UI namespaces, which src/ imports
// without using anything from them; each holds one small type so that the namespace exists.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}

namespace UnityEngine.UI
{
	public static class LayoutUtility { }
}
