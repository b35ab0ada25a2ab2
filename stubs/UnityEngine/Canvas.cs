// Stand-in for Unity's UnityEngine.Canvas: plain draw settings, nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
        public Camera worldCamera;
    }
}
