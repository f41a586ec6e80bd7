// Stand-in for UnityEngine (not Unity's code): Sprite, a rectangle of a texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Sprite() { }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
    }
}
