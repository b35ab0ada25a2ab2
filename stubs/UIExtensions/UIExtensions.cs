// Stand-in for the UnityEngine.UI.Extensions namespace: src only imports it.
namespace UnityEngine.UI.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
