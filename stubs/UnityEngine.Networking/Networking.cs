// Stand-in for Unity's UnityEngine.Networking namespace: the game only imports it.
namespace UnityEngine.Networking
{
    internal static class Placeholder
    {
    }
}
