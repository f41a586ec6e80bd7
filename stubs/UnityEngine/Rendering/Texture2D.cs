// Stand-in for UnityEngine (not Unity's code): Texture2D, created by size (no pixels).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }
}
