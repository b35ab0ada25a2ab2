// Stand-in for Unity's UnityEngine.Camera: an orthographic camera whose view maps world units to
// Screen pixels with plain arithmetic.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The scene's camera, or a new one when the scene has none.
        public static Camera main
        {
            get
            {
                Camera cam = FindObjectOfType<Camera>();
                return cam != null ? cam : new GameObject("Main Camera").AddComponent<Camera>();
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        // Screen pixels per world unit: the view is 2 * orthographicSize units high.
        private float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = (position - transform.position) * PixelsPerUnit;
            return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, position.z - transform.position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(
                cam.x + (position.x - Screen.width / 2f) / PixelsPerUnit,
                cam.y + (position.y - Screen.height / 2f) / PixelsPerUnit,
                cam.z + position.z);
        }
    }
}
