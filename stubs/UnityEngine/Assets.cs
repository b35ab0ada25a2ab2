// Stand-in for Unity's art assets (Sprite, Texture, Texture2D, AudioClip): blank, named placeholders;
// nothing is drawn or played.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
    }
}
