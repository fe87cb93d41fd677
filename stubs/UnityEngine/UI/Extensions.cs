// Stand-in for the UI Extensions add-on's namespace UnityEngine.UI.Extensions (the add-on is not on this
// machine): src only imports the namespace, so it holds nothing but this marker.
namespace UnityEngine.UI.Extensions
{
    static class NamespaceMarker { }
}
