// Stand-in for Unity's UnityEngine.Animator: no animation runs; only enabled (from Behaviour) is used.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
