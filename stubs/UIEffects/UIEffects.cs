// Stand-in for the Coffee.UIEffects namespace: src only imports it.
namespace Coffee.UIEffects
{
    internal static class NamespaceMarker
    {
    }
}
