// Stand-in for Unity's UnityEngine.Renderer and SpriteRenderer: nothing is drawn; a blank sprite has
// no size, so the bounds are an empty box at the object's position.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
}
