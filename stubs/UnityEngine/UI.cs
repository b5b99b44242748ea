// Stand-in for the Unity engine: the UnityEngine.UI and UnityEngine.EventSystems namespaces, which the client imports but does not use.
namespace UnityEngine.UI
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.EventSystems
{
    internal static class NamespaceMarker { }
}
