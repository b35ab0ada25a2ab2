// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: only its enabled flag matters here (no pointer raycasts).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
